/*
 * Holds an invincibility window from Common.timestamp until duration seconds later.
 */
using UnityEngine;

public class CrowdControl_Invincible
{
    public double startTime;
    public double endTime;

    public CrowdControl_Invincible(float duration)
    {
        startTime = Common.timestamp;
        endTime = startTime + duration;
    }
}
