// Stand-in for V_Lib's GameObjectExtensions (outside package): creating a named object with a component.
using UnityEngine;

namespace V_Lib
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// A new GameObject called name under parent (local position zero, rotation identity, scale one)
        /// and its T component (the existing one, e.g. its Transform, or a new one).
        /// Called as GameObjectExtensions.New&lt;T&gt;(name, parent) or name.New&lt;T&gt;(parent).
        /// </summary>
        public static T New<T>(this string name, Transform parent) where T : Component
        {
            var go = new GameObject(name);
            T component = go.GetComponent<T>();
            if (component == null)
                component = go.AddComponent<T>();
            go.SetParentAndZero(parent);
            return component;
        }
    }
}
