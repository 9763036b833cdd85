/*
 * Unix time in whole seconds (UTC), and the time elapsed since such a stamp.
 */
using System;

public class Utils
{
    public static long GetTimeStamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static TimeSpan GetTimeSpan(long stamp)
    {
        return DateTimeOffset.UtcNow - DateTimeOffset.FromUnixTimeSeconds(stamp);
    }
}
