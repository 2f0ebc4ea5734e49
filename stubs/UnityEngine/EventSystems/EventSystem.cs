// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (outside engine code): the current one and the selection.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> _enabled = new List<EventSystem>();
        GameObject _selected;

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
    }
}
