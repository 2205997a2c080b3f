using System;

/// <summary>
/// A point in time, from a server timestamp in seconds (UTC) or from now, in local time.
/// </summary>
public class ITime
{
    public DateTime dateTime { get; private set; }

    public ITime()
    {
        dateTime = DateTime.Now;
    }

    public ITime(int timestamp)
    {
        dateTime = DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
    }

    public void AddSecond(int seconds)
    {
        dateTime = dateTime.AddSeconds(seconds);
    }

    /// <summary>
    /// Time passed since this point; negative while it is still ahead.
    /// </summary>
    public TimeSpan GetTimeSpanFromNow()
    {
        return DateTime.Now - dateTime;
    }

    public float GetSecondFromNow()
    {
        return (float)GetTimeSpanFromNow().TotalSeconds;
    }

    /// <summary>
    /// The time passed in its largest whole unit: "3d", "5h", "12m", else "0m".
    /// </summary>
    public string GetTimeSpanString()
    {
        TimeSpan span = GetTimeSpanFromNow();
        if (span.TotalDays >= 1) return (int)span.TotalDays + "d";
        if (span.TotalHours >= 1) return (int)span.TotalHours + "h";
        return Math.Max(0, (int)span.TotalMinutes) + "m";
    }

    /// <summary>
    /// True once this point is reached, so a new ITime() is already expired.
    /// </summary>
    public bool isExpired { get { return DateTime.Now >= dateTime; } }
}
