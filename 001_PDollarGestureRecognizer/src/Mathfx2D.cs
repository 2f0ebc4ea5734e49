using UnityEngine;

public static class Mathfx2D
{
    /// <summary>
    /// The point at t (0..1) of the cubic Bezier curve from p0 to p3 with handles p1 and p2.
    /// </summary>
    public static Vector2 CubicBezier(float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        float u = 1 - t;
        return u * u * u * p0 + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3;
    }
}
