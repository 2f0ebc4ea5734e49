// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData and PointerEventData (outside engine code).
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// Ignores its event system, which Unity's constructor stores.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public Vector2 position;
        public InputButton button;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
}
