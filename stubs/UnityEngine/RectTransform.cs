// Stand-in for Unity's UnityEngine.RectTransform (engine code): anchors, pivot, size and anchored position, no layout.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5F, 0.5F);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5F, 0.5F);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100F, 100F);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5F, 0.5F);

        internal RectTransform() { }

        // Setting anchors or pivot keeps anchoredPosition, as Unity does; the local position follows.
        public Vector2 anchorMin { get => m_AnchorMin; set { var a = anchoredPosition; m_AnchorMin = value; anchoredPosition = a; } }
        public Vector2 anchorMax { get => m_AnchorMax; set { var a = anchoredPosition; m_AnchorMax = value; anchoredPosition = a; } }
        public Vector2 pivot { get => m_Pivot; set { var a = anchoredPosition; m_Pivot = value; anchoredPosition = a; } }
        public Vector2 sizeDelta { get => m_SizeDelta; set { var a = anchoredPosition; m_SizeDelta = value; anchoredPosition = a; } }

        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference(); return new Vector2(m_LocalPosition.x - r.x, m_LocalPosition.y - r.y); }
            set { var r = AnchorReference(); m_LocalPosition = new Vector3(value.x + r.x, value.y + r.y, m_LocalPosition.z); }
        }

        // The lower-left and upper-right corners of the rect relative to the anchors; setting one moves that corner only.
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }

        // The rectangle in local space, relative to the pivot.
        public Rect rect
        {
            get
            {
                var size = Size;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        Vector2 Size
        {
            get
            {
                var p = parentValue as RectTransform;
                if (p == null) return m_SizeDelta;
                var ps = p.Size;
                return new Vector2(m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * ps.x, m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ps.y);
            }
        }

        // Where, in the parent's local space, the anchors put this pivot when anchoredPosition is zero.
        Vector2 AnchorReference()
        {
            var p = parentValue as RectTransform;
            if (p == null) return Vector2.zero;
            var pr = p.rect;
            return new Vector2(pr.x + (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x) * pr.width,
                               pr.y + (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y) * pr.height);
        }
    }
}
