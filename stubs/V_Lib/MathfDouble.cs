// Stand-in for V_Lib's MathfDouble (outside package): the cubic Bezier point the game calls.
using UnityEngine;

namespace V_Lib
{
    public static class MathfDouble
    {
        /// <summary>Point at t (0..1) of the cubic Bezier from p0 to p1 with handles h0 and h1.</summary>
        public static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 h0, Vector3 h1, Vector3 p1)
        {
            double u = 1 - (double)t, tt = t;
            double a = u * u * u, b = 3 * u * u * tt, c = 3 * u * tt * tt, d = tt * tt * tt;
            return new Vector3(
                (float)(a * p0.x + b * h0.x + c * h1.x + d * p1.x),
                (float)(a * p0.y + b * h0.y + c * h1.y + d * p1.y),
                (float)(a * p0.z + b * h0.z + c * h1.z + d * p1.z));
        }
    }
}
