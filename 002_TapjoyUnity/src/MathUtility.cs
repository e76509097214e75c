// Small math helpers of the placement code.
using System;

public static class MathUtility
{
    public const float Rad2Deg = (float)(180.0 / Math.PI);
    /// <summary>Half the square root of 2 (half the diagonal of a unit square).</summary>
    public const float s_HalfSqrt2 = 0.70710678f;

    /// <summary>Acos with the argument clamped to -1..1, so rounding never gives NaN.</summary>
    public static double Safe_Acos(float value)
    {
        return Math.Acos(Math.Max(-1f, Math.Min(1f, value)));
    }

    /// <summary>a / b, or 0 when b is 0.</summary>
    public static float SafeDevide(float a, float b)
    {
        return b == 0f ? 0f : a / b;
    }
}
