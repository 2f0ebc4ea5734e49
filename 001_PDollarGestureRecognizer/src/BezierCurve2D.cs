/*
 * Precomputes a cubic Bezier curve as an array of evenly spaced parameter samples, along with the
 * bounding box of its four control points. BezierPoint2D holds an anchor with two handles and
 * references to the curves on either side of it. Get looks up the nearest stored sample instead of
 * evaluating the curve again.
 */
using System.Collections.Generic;
using UnityEngine;

#region Processos de bezier
public class BezierPoint2D
{
    public Vector2 main, control1, control2;
    public BezierCurve2D curve1, curve2;

    public BezierPoint2D(Vector2 m, Vector2 l, Vector2 r)
    {
        main = m;
        control1 = l;
        control2 = r;
    }
}

public class BezierCurve2D
{
    public Vector2[] points;
    public float aproxLength;
    public Rect rect;

    public BezierCurve2D(Vector2 main, Vector2 control1, Vector2 control2, Vector2 end)
    {
        Init(main, control1, control2, end);
    }

    /// <summary>
    /// Maps t to the nearest sample index. With 11 points, t = 0.33 gives round(3.3) = 3. A t
    /// outside 0 to 1 indexes past the array.
    /// </summary>
    public Vector2 Get(float t)
    {
        int i = (int)Mathf.Round(t * (points.Length - 1));
        return points[i];
    }

    public void Init(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
    {
        // The box bounds the four control points, and a cubic Bezier curve always lies inside
        // their convex hull, so the box also contains the curve.
        Vector2 min = Vector2.one * float.PositiveInfinity;
        Vector2 max = Vector2.one * float.NegativeInfinity;

        min.x = Mathf.Min(min.x, p0.x);
        min.x = Mathf.Min(min.x, p1.x);
        min.x = Mathf.Min(min.x, p2.x);
        min.x = Mathf.Min(min.x, p3.x);

        min.y = Mathf.Min(min.y, p0.y);
        min.y = Mathf.Min(min.y, p1.y);
        min.y = Mathf.Min(min.y, p2.y);
        min.y = Mathf.Min(min.y, p3.y);

        max.x = Mathf.Max(max.x, p0.x);
        max.x = Mathf.Max(max.x, p1.x);
        max.x = Mathf.Max(max.x, p2.x);
        max.x = Mathf.Max(max.x, p3.x);

        max.y = Mathf.Max(max.y, p0.y);
        max.y = Mathf.Max(max.y, p1.y);
        max.y = Mathf.Max(max.y, p2.y);
        max.y = Mathf.Max(max.y, p3.y);

        rect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);

        List<Vector2> pts = new List<Vector2>();

        // Sums the chord lengths between samples at t from 0 to 0.15 and from 0.5 to 0.6, then
        // multiplies by 4 to estimate the length.
        Vector2 t0 = Mathfx2D.CubicBezier(0f, p0, p1, p2, p3);
        Vector2 t025 = Mathfx2D.CubicBezier(0.05f, p0, p1, p2, p3);
        Vector2 t05 = Mathfx2D.CubicBezier(0.1f, p0, p1, p2, p3);
        Vector2 t075 = Mathfx2D.CubicBezier(0.15f, p0, p1, p2, p3);
        Vector2 t1 = Mathfx2D.CubicBezier(0.5f, p0, p1, p2, p3);
        Vector2 t125 = Mathfx2D.CubicBezier(0.55f, p0, p1, p2, p3);
        Vector2 t15 = Mathfx2D.CubicBezier(0.6f, p0, p1, p2, p3);
        aproxLength = Vector2.Distance(t0, t025) + Vector2.Distance(t025, t05) + Vector2.Distance(t05, t075) + Vector2.Distance(t1, t125) + Vector2.Distance(t125, t15);
        Debug.Log(Vector2.Distance(t0, t025) + "     " + Vector2.Distance(t05, t075) + "   " + Vector2.Distance(t125, t15));

        aproxLength *= 4;

        // Takes about two samples per unit of estimated length: an estimate of 100 gives a step of
        // 0.005, about 200 points. If the estimate is zero the step is infinite, and only the t =
        // 0 point is stored.
        float step = 0.5f / aproxLength;

        float t = 0;

        while (t < 1)
        {
            pts.Add(Mathfx2D.CubicBezier(t, p0, p1, p2, p3));
            t += step;
        }
        points = pts.ToArray();
    }
}
#endregion
