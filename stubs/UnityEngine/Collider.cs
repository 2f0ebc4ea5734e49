// Stand-in for Unity's UnityEngine.Collider, BoxCollider and Bounds (outside engine code): shapes for raycasts and trigger overlaps.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] private bool _enabled = true;
        public bool isTrigger;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        /// <summary>
        /// The base collider's bounds are an empty box at the object's position in this stub, while
        /// Unity gives the world box around the collider's actual shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>
        /// In this stub a ray never hits the base collider, while Unity tests the ray against the
        /// collider's actual shape.
        /// </summary>
        internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>The world-space box that holds the collider's eight corners.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 h = size * 0.5F;
                var b = new Bounds(transform.TransformPoint(center - h), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
                return b;
            }
        }

        // The ray is taken into the collider's local space, where the box is axis aligned; the ray's
        // parameter is the same in both spaces, so with a unit world direction it is the world distance.
        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = center - size * 0.5F, max = center + size * 0.5F;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axisNear = -1; float signNear = 0F;
            for (int a = 0; a < 3; a++)
            {
                float oa = a == 0 ? o.x : a == 1 ? o.y : o.z, da = a == 0 ? d.x : a == 1 ? d.y : d.z;
                float lo = a == 0 ? min.x : a == 1 ? min.y : min.z, hi = a == 0 ? max.x : a == 1 ? max.y : max.z;
                if (Math.Abs(da) < 1E-12F)
                {
                    if (oa < lo || oa > hi) return false;
                    continue;
                }
                float t1 = (lo - oa) / da, t2 = (hi - oa) / da, s = -1F;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1F; }
                if (t1 > tNear) { tNear = t1; axisNear = a; signNear = s; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            // A ray starting inside the box does not hit it, as in Unity.
            if (tNear < 0F || tNear > maxDistance || axisNear < 0) return false;
            Vector3 localNormal = new Vector3(axisNear == 0 ? signNear : 0F, axisNear == 1 ? signNear : 0F, axisNear == 2 ? signNear : 0F);
            hit.collider = this;
            hit.distance = tNear;
            hit.point = ray.GetPoint(tNear);
            hit.normal = (transform.rotation * localNormal).normalized;
            return true;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5F; }

        public Vector3 size { get { return extents * 2F; } set { extents = value * 0.5F; } }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;

        public void Encapsulate(Vector3 point)
        {
            Vector3 mn = min, mx = max;
            mn = new Vector3(Math.Min(mn.x, point.x), Math.Min(mn.y, point.y), Math.Min(mn.z, point.z));
            mx = new Vector3(Math.Max(mx.x, point.x), Math.Max(mx.y, point.y), Math.Max(mx.z, point.z));
            center = (mn + mx) * 0.5F;
            extents = (mx - mn) * 0.5F;
        }

        public override string ToString() => "Center: " + center + ", Extents: " + extents;
    }
}
