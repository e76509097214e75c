// Easing curves: value at time t of a change c from b over the duration d (t is clamped to 0..d).
using System;

public static class EaseAnimation
{
    static float Part(float t, float d)
    {
        if (d <= 0f)
        {
            return 1f;
        }
        return Math.Min(Math.Max(t / d, 0f), 1f);
    }

    public static float Linear(float t, float b, float c, float d)
    {
        return c * Part(t, d) + b;
    }

    public static float QuadEaseOut(float t, float b, float c, float d)
    {
        float p = Part(t, d);
        return -c * p * (p - 2f) + b;
    }

    public static float CubicEaseOut(float t, float b, float c, float d)
    {
        float p = Part(t, d) - 1f;
        return c * (p * p * p + 1f) + b;
    }

    public static float QuartEaseIn(float t, float b, float c, float d)
    {
        float p = Part(t, d);
        return c * p * p * p * p + b;
    }

    public static float ExpoEaseIn(float t, float b, float c, float d)
    {
        float p = Part(t, d);
        return (p <= 0f) ? b : c * (float)Math.Pow(2.0, 10.0 * (p - 1.0)) + b;
    }
}
