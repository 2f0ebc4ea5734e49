// Stand-in for Unity's UnityEngine.Component (engine code): the link to its GameObject and the lookups it forwards.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectValue;
        // Lifecycle state: Awake sent, OnEnable sent (and no OnDisable since), Start sent.
        [NonSerialized] internal bool awoken, enableSent, started;

        public GameObject gameObject => gameObjectValue;
        public Transform transform => gameObjectValue?.transformValue;
        public string tag { get => gameObjectValue.tag; set => gameObjectValue.tag = value; }
        internal override string GetName() => gameObjectValue != null ? gameObjectValue.name : base.GetName();
        internal override void SetName(string value) { if (gameObjectValue != null) gameObjectValue.name = value; else base.SetName(value); }

        /// <summary>
        /// Any string is compared in this stub, unlike Unity, which reports an error for a tag that
        /// is not defined.
        /// </summary>
        public bool CompareTag(string tag) => gameObjectValue.tag == tag;

        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
        public Component GetComponent(Type type) => gameObjectValue.GetComponent(type);
        public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();
        public Component[] GetComponents(Type type) => gameObjectValue.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObjectValue.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObjectValue.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObjectValue.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObjectValue.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => gameObjectValue.GetComponentInParent(type, includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectValue.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => gameObjectValue.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObjectValue.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => gameObjectValue.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObjectValue.SendMessage(methodName, value, options);
    }
}
