// Stand-in for the Unity engine's object bookkeeping (engine code): registries, messages, activation, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        // While > 0, Awake/OnEnable wait for the end of the scene builder; objects made while assetDepth > 0 are assets.
        internal static int deferDepth, assetDepth;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        static bool dirty;

        #region Registries
        internal static void AddObject(GameObject g) { if (!g.isAsset) objects.Add(g); }
        internal static void AddComponent(Component c) { if (!c.gameObjectValue.isAsset) components.Add(c); }
        internal static void ReplaceComponent(Component old, Component now)
        {
            int i = components.IndexOf(old);
            if (i >= 0) components[i] = now;
        }

        static void Compact()
        {
            if (!dirty) return;
            objects.RemoveAll(g => g.destroyed || g.isAsset);
            components.RemoveAll(c => c.destroyed || c.gameObjectValue.isAsset);
            dirty = false;
        }
        internal static IReadOnlyList<GameObject> LiveObjects() { Compact(); return objects; }
        internal static IReadOnlyList<Component> LiveComponents() { Compact(); return components; }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject)) return LiveObjects().Where(g => g.activeInHierarchy).ToArray();
            return LiveComponents().Where(c => type.IsInstanceOfType(c) && c.gameObjectValue.activeInHierarchy).ToArray();
        }

        // Takes a hierarchy out of the scene: it becomes an asset (a prefab) that gets no messages and is never found.
        internal static void MakeAsset(GameObject root)
        {
            foreach (var g in Subtree(root)) g.isAsset = true;
            dirty = true;
        }

        internal static List<GameObject> Subtree(GameObject root, bool activeOnly = false)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g)
            {
                if (activeOnly && g != root && !g.activeSelfValue) return;
                list.Add(g);
                foreach (var t in g.transformValue.children.ToArray()) Walk(t.gameObject);
            }
            Walk(root);
            return list;
        }
        #endregion

        #region Messages
        sealed class Message { public MethodInfo method; public int parameters; }
        static readonly Dictionary<(Type, string), Message> messages = new Dictionary<(Type, string), Message>();

        // The first declaration of the name, walking up from the runtime type, as Unity does; any visibility.
        static Message Lookup(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1);
                if (m != null) { found = new Message { method = m, parameters = m.GetParameters().Length }; break; }
            }
            return messages[(type, name)] = found;
        }

        // Calls the message if the component's type has it; an exception is logged and does not propagate.
        internal static bool Send(Component c, string name, object arg = null)
        {
            var m = Lookup(c.GetType(), name);
            if (m == null) return false;
            try
            {
                var result = m.method.Invoke(c, m.parameters == 0 ? null : new[] { arg });
                // In this stub any message that returns an IEnumerator runs as a coroutine. Unity
                // allows this for Start and some event messages, and reports an error for Awake
                // and Update.
                if (result is IEnumerator routine && c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, c); }
            catch (Exception e) { Debug.LogException(e, c); }
            return true;
        }

        // Sends a per-frame message to every running component (awake, enabled, active and started).
        internal static void Broadcast(string name)
        {
            foreach (var c in LiveComponents().ToArray())
                if (c.started && c.enableSent && !c.destroyed) Send(c, name);
        }
        #endregion

        #region Lifecycle
        internal static bool IsEnabled(Component c) => !(c is Behaviour b) || b.enabled;

        internal static void ComponentAdded(Component c)
        {
            var g = c.gameObjectValue;
            if (!g.isAsset && deferDepth == 0 && g.activeInHierarchy) Wake(c);
        }

        // Awake (once) then OnEnable, for one component of an active object.
        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                pendingStart.Add(c);
                Send(c, "Awake");
            }
            if (!c.destroyed && !c.enableSent && IsEnabled(c) && c.gameObjectValue.activeInHierarchy)
            {
                c.enableSent = true;
                Send(c, "OnEnable");
            }
        }

        static void Disable(Component c)
        {
            if (c.enableSent) { c.enableSent = false; Send(c, "OnDisable"); }
        }

        internal static void Activated(GameObject root)
        {
            if (root.isAsset || deferDepth > 0) return;
            foreach (var g in Subtree(root, true))
                foreach (var c in g.components.ToArray())
                    if (!c.destroyed && g.activeInHierarchy) Wake(c);
        }

        internal static void Deactivated(GameObject root)
        {
            if (root.isAsset) return;
            foreach (var g in Subtree(root, true))
                foreach (var c in g.components.ToArray())
                {
                    Disable(c);
                    if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
                }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var g = b.gameObjectValue;
            if (g == null || g.isAsset || b.destroyed) return;
            if (!b.enabled) Disable(b);
            else if (b.awoken && !b.enableSent && g.activeInHierarchy) { b.enableSent = true; Send(b, "OnEnable"); }
        }

        // Start for every component that is running and has not started yet; those made by a Start start too.
        internal static void RunStarts()
        {
            for (int pass = 0; pass < 100 && pendingStart.Count > 0; pass++)
            {
                pendingStart.RemoveAll(c => c.destroyed || c.started);
                var ready = pendingStart.Where(c => c.enableSent && !c.gameObjectValue.isAsset).ToList();
                if (ready.Count == 0) return;
                foreach (var c in ready)
                {
                    if (c.destroyed || !c.enableSent) continue;
                    c.started = true;
                    Send(c, "Start");
                }
            }
        }

        // Runs a scene builder with Awake/OnEnable deferred, then wakes every active component in creation order.
        internal static void RunDeferred(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth > 0) return;
            foreach (var c in LiveComponents().ToArray())
                if (!c.destroyed && c.gameObjectValue.activeInHierarchy) Wake(c);
        }

        internal static GameObject BuildAsset(Func<GameObject> build)
        {
            assetDepth++;
            try { var g = build(); if (g != null) MakeAsset(g); return g; }
            finally { assetDepth--; }
        }
        #endregion

        #region Destruction
        internal static void ScheduleDestroy(Object obj, float delay) => pendingDestroy.Add((obj, Time.timeD + delay));

        internal static void ProcessDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                double now = Time.timeD + 1e-9;
                var due = pendingDestroy.Where(p => p.due <= now).ToList();
                if (due.Count == 0) return;
                pendingDestroy.RemoveAll(p => p.due <= now);
                foreach (var p in due) if (!Object.IsNull(p.obj)) DestroyNow(p.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject g: DestroyObject(g); break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c: DestroyComponent(c); break;
                default: obj.destroyed = true; break;
            }
        }

        // OnDisable for what runs, then OnDestroy for what woke, over the whole subtree; then it is gone.
        static void DestroyObject(GameObject root)
        {
            var all = Subtree(root);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    Disable(c);
                    if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
                }
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
            foreach (var g in all)
            {
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            root.transformValue.parentValue?.children.Remove(root.transformValue);
            dirty = true;
        }

        static void DestroyComponent(Component c)
        {
            Disable(c);
            if (c is MonoBehaviour mb) Coroutine.StopAll(mb);
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            c.gameObjectValue.components.Remove(c);
            dirty = true;
        }

        // Scene change: every root object not marked DontDestroyOnLoad goes, with its children.
        internal static void DestroyScene()
        {
            foreach (var g in LiveObjects().ToArray())
                if (!g.destroyed && g.transformValue.parentValue == null && !g.dontDestroyOnLoad) DestroyObject(g);
        }
        #endregion
    }
}
