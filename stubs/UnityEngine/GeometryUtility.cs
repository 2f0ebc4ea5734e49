// Stand-in for Unity's UnityEngine.Plane and GeometryUtility (outside engine code): the camera's frustum planes.
namespace UnityEngine
{
    /// <summary>A plane: the points p with Dot(normal, p) + distance == 0; the normal's side is positive.</summary>
    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }
    }

    public static class GeometryUtility
    {
        /// <summary>Unity's order: left, right, bottom, top, near, far; each normal points into the frustum.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Vector3 Corner(float x, float y, float depth) => camera.ViewportToWorldPoint(new Vector3(x, y, depth));
            float n = camera.nearClipPlane, f = camera.farClipPlane;
            Vector3 inside = Corner(0.5F, 0.5F, (n + f) * 0.5F);
            Plane Face(Vector3 a, Vector3 b, Vector3 c)
            {
                Vector3 normal = Vector3.Cross(b - a, c - a).normalized;
                return new Plane(Vector3.Dot(normal, inside - a) < 0F ? -normal : normal, a);
            }
            return new[]
            {
                Face(Corner(0, 0, n), Corner(0, 1, n), Corner(0, 0, f)),
                Face(Corner(1, 0, n), Corner(1, 1, n), Corner(1, 0, f)),
                Face(Corner(0, 0, n), Corner(1, 0, n), Corner(0, 0, f)),
                Face(Corner(0, 1, n), Corner(1, 1, n), Corner(0, 1, f)),
                Face(Corner(0, 0, n), Corner(1, 0, n), Corner(0, 1, n)),
                Face(Corner(0, 0, f), Corner(1, 0, f), Corner(0, 1, f))
            };
        }
    }
}
