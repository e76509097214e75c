// Flag helpers over enums and integers (a flag is set when its bits are in the value).
using System;

public static class BitMask
{
    static long ToLong<T>(T value)
    {
        return Convert.ToInt64(value);
    }

    static T FromLong<T>(long value)
    {
        Type type = typeof(T);
        if (type.IsEnum)
        {
            return (T)Enum.ToObject(type, value);
        }
        return (T)Convert.ChangeType(value, type);
    }

    /// <summary>True when value has any bit of flag (false for a flag of 0).</summary>
    public static bool IsSet<T>(T value, T flag)
    {
        return (ToLong(value) & ToLong(flag)) != 0;
    }

    public static bool IsSet(long value, long flag)
    {
        return (value & flag) != 0;
    }

    /// <summary>True when value has every bit of flag.</summary>
    public static bool IsCheck(long value, long flag)
    {
        return (value & flag) == flag;
    }

    public static void Set<T>(ref T value, T flag)
    {
        value = FromLong<T>(ToLong(value) | ToLong(flag));
    }

    public static void Unset<T>(ref T value, T flag)
    {
        value = FromLong<T>(ToLong(value) & ~ToLong(flag));
    }

    /// <summary>Sets flag when on, clears it otherwise.</summary>
    public static void SetMask<T>(ref T value, T flag, bool on)
    {
        if (on)
        {
            Set(ref value, flag);
        }
        else
        {
            Unset(ref value, flag);
        }
    }
}
