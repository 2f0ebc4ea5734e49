// Stand-in for Unity's UnityEngine.Ray and RaycastHit (outside engine code): a ray and what a raycast hit.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

        public Vector3 origin;
        public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }

        public Vector3 GetPoint(float distance) => origin + _direction * distance;

        public override string ToString() => "Origin: " + origin + ", Dir: " + _direction;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;

        public Transform transform => collider != null ? collider.transform : null;

        /// <summary>Only mesh colliders give texture coordinates; box colliders report zero, as in Unity.</summary>
        public Vector2 textureCoord => Vector2.zero;
    }
}
