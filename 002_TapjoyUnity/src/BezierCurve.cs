// The quadratic Bezier curve the flying icons and effects of the screens follow.
using UnityEngine;

public static class BezierCurve
{
    /// <summary>The point at t (0..1) of the curve from p1 to p3 drawn towards p2.</summary>
    public static Vector2 ComputeBezier3(Vector2 p1, Vector2 p2, Vector2 p3, float t)
    {
        float u = 1f - t;
        return p1 * (u * u) + p2 * (2f * u * t) + p3 * (t * t);
    }
}
