// Stand-in for Unity's UnityEngine.Events.UnityEvent (outside engine code): runtime listeners only.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [System.Serializable]
    public class UnityEvent
    {
        // Runtime listeners: Instantiate does not copy them, as in Unity.
        [System.NonSerialized] List<UnityAction> _calls;
        List<UnityAction> _listeners { get { return _calls ?? (_calls = new List<UnityAction>()); } }

        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        // Listeners added or removed by a listener take effect from the next Invoke.
        public void Invoke()
        {
            foreach (var call in _listeners.ToArray()) call();
        }
    }

    [System.Serializable]
    public class UnityEvent<T0>
    {
        [System.NonSerialized] List<UnityAction<T0>> _calls;
        List<UnityAction<T0>> _listeners { get { return _calls ?? (_calls = new List<UnityAction<T0>>()); } }

        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in _listeners.ToArray()) call(arg0);
        }
    }
}
