// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster (outside engine code): finds the graphics of its canvas
// under a screen point, topmost first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isActiveAndEnabled) return;
            canvas.PlaceOnScreen();

            var hits = new List<RaycastResult>();
            // Children come in hierarchy order, which is drawing order: a later graphic lies on top.
            var graphics = canvas.GetComponentsInChildren<Graphic>();
            for (int i = 0; i < graphics.Length; i++)
            {
                var g = graphics[i];
                if (!g.isActiveAndEnabled || !g.raycastTarget || g.rectTransform == null || !BlocksRaycasts(g)) continue;
                if (!Contains(canvas, g.rectTransform, eventData.position)) continue;
                hits.Add(new RaycastResult { gameObject = g.gameObject, module = this, depth = i });
            }
            hits.Sort((a, b) => b.depth.CompareTo(a.depth));
            resultAppendList.AddRange(hits);
        }

        static bool BlocksRaycasts(Graphic g)
        {
            foreach (var group in g.GetComponentsInParent<CanvasGroup>())
                if (group.enabled && !group.blocksRaycasts) return false;
            return true;
        }

        // The rect's four corners on the screen form a convex quad; the point is inside when it lies on
        // the same side of all four edges.
        static bool Contains(Canvas canvas, RectTransform rt, Vector2 point)
        {
            Rect r = rt.rect;
            if (r.width <= 0 || r.height <= 0 || float.IsNaN(point.x) || float.IsNaN(point.y)) return false;
            var c = new Vector2[]
            {
                canvas.WorldToScreen(rt.TransformPoint(new Vector3(r.xMin, r.yMin, 0))),
                canvas.WorldToScreen(rt.TransformPoint(new Vector3(r.xMin, r.yMax, 0))),
                canvas.WorldToScreen(rt.TransformPoint(new Vector3(r.xMax, r.yMax, 0))),
                canvas.WorldToScreen(rt.TransformPoint(new Vector3(r.xMax, r.yMin, 0))),
            };
            bool anyPos = false, anyNeg = false;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = c[i], b = c[(i + 1) % 4];
                float cross = (b.x - a.x) * (point.y - a.y) - (b.y - a.y) * (point.x - a.x);
                if (cross > 0) anyPos = true;
                if (cross < 0) anyNeg = true;
            }
            return !(anyPos && anyNeg);
        }
    }
}
