/*
 * Tracks a timed status window on the shared PhotonNetwork clock. The window can be extended, cut
 * short, and sent to another peer as a "start#end" string, which the string constructor parses
 * back.
 */
using System;
using System.Globalization;
using UnityEngine;

public class CrowdControl_Base {
    /// <summary>
    /// The result is negative once the window has passed, and the double difference is narrowed to
    /// float.
    /// </summary>
    public float timeLeft {
        get {
            return (float)(endTime - PhotonNetwork.time);
        }
    }

    public double startTime;
    public double endTime;

    public CrowdControl_Base() {
    }

    /// <summary>
    /// If the input does not split into exactly two numbers, both times stay 0, so isActivated
    /// reports false. If only one number parses, neither value is stored.
    /// </summary>
    public CrowdControl_Base(string package) {
        string[] packages = package.Split('#');
        if (packages.Length == 2) {
            double _startTime, _endTime;
            if (double.TryParse(packages[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _startTime) && double.TryParse(packages[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _endTime)) {
                startTime = _startTime;
                endTime = _endTime;
            }
        }
    }

    public bool isExpired { get { return endTime <= PhotonNetwork.time; } }
    public bool isActivated { 
        get { 
            // A start of 0 or less means the window was never set, which is the state the default
            // constructor and a failed parse leave.
            if (startTime <= 0)
                return false;
            if (isExpired)
                return false;
            return PhotonNetwork.time >= startTime;
        } 
    }

    /// <summary>
    /// Simultaneous mode restarts the window now, and a shorter duration never cuts an existing
    /// end: at time 100 with an end of 105, a duration of 3 keeps 105. Otherwise durations stack:
    /// the same call gives 108. An expired window restarts from now, so it gets now plus duration.
    /// </summary>
    public void ExtendTime(float duration, bool isSimultaneous = true) {
        if (isSimultaneous) {
            startTime = PhotonNetwork.time;
            endTime = Math.Max(endTime, startTime + duration);
        } else {
            if (startTime > PhotonNetwork.time || isExpired)
                startTime = PhotonNetwork.time;
            endTime = Math.Max(endTime + duration, startTime + duration);
        }
    }

    /// <summary>
    /// The end moves only forward, and the start becomes now, even if the window had not yet begun.
    /// </summary>
    public void ExtendTimeTo(double timeTo) {
        startTime = PhotonNetwork.time;
        endTime = Math.Max(endTime, timeTo);
    }

    public void Expire() {
        endTime = PhotonNetwork.time;
    }

    /// <summary>
    /// Uses the format the string constructor parses, in the invariant culture on both peers.
    /// </summary>
    public string GetPackage() {
        return startTime.ToString(CultureInfo.InvariantCulture) + '#' + endTime.ToString(CultureInfo.InvariantCulture);
    }
}
