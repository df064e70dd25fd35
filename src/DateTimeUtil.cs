/*
 * Returns the local system time, giving callers one place to read the clock.
 */
using System;

public static class DateTimeUtil
{
    public static DateTime GetCurrentTime()
    {
        return DateTime.Now;
    }
}
