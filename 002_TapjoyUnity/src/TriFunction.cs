// Sine and cosine by whole degree, 0 to 360.
using System;

/// <summary>
/// Precomputed sine and cosine tables indexed by whole degree, filled once by Make from the given
/// double function.
/// </summary>
public static class TriFunction
{
    public static readonly float[] Sin = Make(Math.Sin);
    public static readonly float[] Cos = Make(Math.Cos);

    static float[] Make(Func<double, double> f)
    {
        // 361 entries so both 0 and 360 are valid indices; for example Sin[90] holds 1.
        float[] table = new float[361];
        for (int degree = 0; degree <= 360; ++degree)
        {
            table[degree] = (float)f(degree * Math.PI / 180.0);
        }
        return table;
    }
}
