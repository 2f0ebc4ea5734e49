// Stand-in for Unity's UnityEngine.Camera (outside engine code): orthographic or perspective projection between world, viewport and screen pixels.
using System;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5F;
        public float fieldOfView = 60F;
        public float nearClipPlane = 0.3F;
        public float farClipPlane = 1000F;

        private float _aspect = -1F;

        /// <summary>Width over height of the screen, unless set.</summary>
        public float aspect
        {
            get { return _aspect > 0F ? _aspect : (float)Screen.width / Screen.height; }
            set { _aspect = value; }
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                    if (cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        // Half the view's height at a distance along the forward axis.
        private float HalfHeightAt(float depth) =>
            orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * 0.5F * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfH = HalfHeightAt(local.z), halfW = halfH * aspect;
            if (halfH == 0F) return new Vector3(0.5F, 0.5F, local.z);
            return new Vector3(0.5F + 0.5F * local.x / halfW, 0.5F + 0.5F * local.y / halfH, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float halfH = HalfHeightAt(position.z), halfW = halfH * aspect;
            var local = new Vector3((position.x - 0.5F) * 2F * halfW, (position.y - 0.5F) * 2F * halfH, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        /// <summary>Pixels from the bottom-left of the screen; z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        /// <summary>The world point under a pixel, position.z world units in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));

        /// <summary>A ray from the near plane through the pixel.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            if (orthographic) return new Ray(near, transform.forward);
            return new Ray(near, near - transform.position);
        }
    }
}
