// Stand-in for Unity's UnityEngine.Canvas (outside engine code): render settings kept as set, and a root
// screen-space canvas placed and sized to cover the screen, as the engine does, so UI raycasts have positions.
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
        public bool overrideSorting;
        public float planeDistance = 100;

        public bool isRootCanvas
        {
            get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
        }

        public float scaleFactor
        {
            get
            {
                var scaler = GetComponent<CanvasScaler>();
                return scaler != null ? scaler.ComputeScale() : 1;
            }
        }

        void OnEnable() { PlaceOnScreen(); }

        // Overlay: centred on the screen in pixels. Camera (with a camera): facing it at planeDistance,
        // scaled so the canvas fills its view. World space, nested canvases and a camera-less camera
        // mode canvas are left where they are (Unity draws the latter as overlay).
        internal void PlaceOnScreen()
        {
            var rt = transform as RectTransform;
            if (rt == null || !isRootCanvas || renderMode == RenderMode.WorldSpace) return;
            float scale = scaleFactor;
            var size = new Vector2(Screen.width / scale, Screen.height / scale);
            if (rt.sizeDelta != size || rt.pivot != new Vector2(0.5f, 0.5f))
            {
                // Children keep their anchored positions when the canvas changes size, as in Unity.
                var below = rt.GetComponentsInChildren<RectTransform>(true);
                var anchored = new Vector2[below.Length];
                for (int i = 0; i < below.Length; i++) anchored[i] = below[i].anchoredPosition;
                rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
                rt.sizeDelta = size;
                for (int i = 0; i < below.Length; i++) if (below[i] != rt) below[i].anchoredPosition = anchored[i];
            }
            if (renderMode == RenderMode.ScreenSpaceCamera && worldCamera != null)
            {
                var cam = worldCamera.transform;
                float viewHeight = worldCamera.orthographic
                    ? 2 * worldCamera.orthographicSize
                    : 2 * planeDistance * (float)System.Math.Tan(worldCamera.fieldOfView * 0.5 * System.Math.PI / 180);
                rt.position = cam.position + cam.forward * planeDistance;
                rt.rotation = cam.rotation;
                SetWorldScale(rt, viewHeight * scale / Screen.height);
            }
            else
            {
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
                rt.rotation = Quaternion.identity;
                SetWorldScale(rt, scale);
            }
        }

        static void SetWorldScale(Transform t, float s)
        {
            var ps = t.parent != null ? t.parent.lossyScale : Vector3.one;
            t.localScale = new Vector3(ps.x != 0 ? s / ps.x : s, ps.y != 0 ? s / ps.y : s, ps.z != 0 ? s / ps.z : s);
        }

        // Where a world point of this canvas shows on the screen.
        internal Vector2 WorldToScreen(Vector3 world)
        {
            if (renderMode != RenderMode.ScreenSpaceOverlay && worldCamera != null)
                return worldCamera.WorldToScreenPoint(world);
            return world;
        }
    }
}
