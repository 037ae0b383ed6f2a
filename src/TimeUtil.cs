/*
 * Time helpers. Unix timestamps are whole seconds since 1970-01-01 UTC. CalculateDays counts the
 * calendar days from the last date's day to the current date's day, ignoring the time of day, so
 * 23:59 and 00:01 of the next day are one day apart. IsSameDay compares two timestamps by their
 * local calendar day.
 */
using System;

public static class TimeUtil
{
    public static int GetCurrentUnixTimeStamp()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static long CalculateDays(DateTime current, DateTime last)
    {
        return (current.Date - last.Date).Days;
    }

    public static bool IsSameDay(long timestamp1, long timestamp2)
    {
        DateTime day1 = DateTimeOffset.FromUnixTimeSeconds(timestamp1).LocalDateTime.Date;
        DateTime day2 = DateTimeOffset.FromUnixTimeSeconds(timestamp2).LocalDateTime.Date;
        return day1 == day2;
    }
}
