/*
 * Converts between a DateTime and a whole number of seconds counted from the Unix epoch after
 * TimeZone.CurrentTimeZone moves that epoch to local time.
 */
using System;

public class DateTimeUtil
{
    public static int FromDateTime(DateTime dt)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        long timeInTicks = dt.Subtract(startTime).Ticks;
        // There are ten million ticks in a second, and integer division drops any fraction.
        timeInTicks /= 10000000;
        return (int)timeInTicks;
    }

    public static DateTime ToDateTime(int d)
    {
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        long timeInTicks = d * 10000000L;
        return startTime.Add(new TimeSpan(timeInTicks));
    }
}
