// Stand-in for Unity's UnityEngine.UI.HorizontalLayoutGroup and UnityEngine.TextAnchor (outside engine code): settings kept as set; no layout is done.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : EventSystems.UIBehaviour
    {
        public float spacing;
        public TextAnchor childAlignment;
        public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth, childControlHeight;
    }
}
