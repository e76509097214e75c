// Conversions of the FILETIME values the server sends (100 ns ticks since 1601-01-01 UTC).
using System;
using System.Runtime.InteropServices.ComTypes;

public static class TimeUtil
{
    public static long FileTimeToLong(FILETIME fileTime)
    {
        return ((long)fileTime.dwHighDateTime << 32) | (uint)fileTime.dwLowDateTime;
    }

    /// <summary>The UTC time; a value out of range (such as 0 for "never") gives DateTime.MinValue.</summary>
    public static DateTime FileTimeToDateTimeUtc(FILETIME fileTime)
    {
        long ticks = FileTimeToLong(fileTime);
        if (ticks <= 0 || ticks > DateTime.MaxValue.ToFileTimeUtc())
        {
            return DateTime.MinValue;
        }
        return DateTime.FromFileTimeUtc(ticks);
    }
}
