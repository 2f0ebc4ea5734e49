// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (outside engine code): the current one, the selection,
// and pointer enter and exit for a touch.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> _enabled = new List<EventSystem>();
        GameObject _selected, _touched;

        // The most recently enabled event system that is still enabled.
        public static EventSystem current
        {
            get
            {
                _enabled.RemoveAll(e => e == null);
                return _enabled.Count > 0 ? _enabled[_enabled.Count - 1] : null;
            }
        }

        public GameObject currentSelectedGameObject { get { return _selected; } }

        public void SetSelectedGameObject(GameObject selected) { _selected = selected; }

        protected override void OnEnable()
        {
            _enabled.Remove(this);
            _enabled.Add(this);
        }

        protected override void OnDisable() { _enabled.Remove(this); }

        // The touch part of Unity's input module: the topmost UI object under a held touch gets pointer
        // enter, and exit when the touch leaves it or lifts (the host's click command sends a whole tap).
        void Update()
        {
            if (current != this) return;
            var data = new PointerEventData(this) { position = Input.mousePosition };
            GameObject hit = null;
            if (Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended)
            {
                var results = new List<RaycastResult>();
                foreach (var raycaster in FindObjectsOfType<BaseRaycaster>().Reverse()) raycaster.Raycast(data, results);
                hit = results.Select(x => x.gameObject).FirstOrDefault();
            }
            if (hit == _touched) return;
            if (_touched) foreach (var handler in _touched.GetComponentsInParent<IPointerExitHandler>()) handler.OnPointerExit(data);
            _touched = hit;
            if (hit) foreach (var handler in hit.GetComponentsInParent<IPointerEnterHandler>()) handler.OnPointerEnter(data);
        }
    }
}
