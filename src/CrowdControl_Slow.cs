/*
 * Holds a slow window from Common.timestamp until duration seconds later.
 */
using UnityEngine;

public class CrowdControl_Slow
{
    public double startTime;
    public double endTime;

    public CrowdControl_Slow(float duration)
    {
        startTime = Common.timestamp;
        endTime = startTime + duration;
    }
}
