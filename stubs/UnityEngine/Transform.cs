// Stand-in for Unity's UnityEngine.Transform (engine code): hierarchy and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        [SerializeField] internal Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        #region Local and world values
        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentValue == null ? m_LocalPosition : parentValue.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentValue == null ? m_LocalRotation : parentValue.rotation * m_LocalRotation;
            set => m_LocalRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// Unlike Unity, which derives lossyScale from the whole world matrix, this multiplies
        /// local scales axis by axis and ignores rotation, so the two differ under rotated,
        /// non-uniformly scaled parents.
        /// </summary>
        public Vector3 lossyScale => parentValue == null ? m_LocalScale : Vector3.Scale(parentValue.lossyScale, m_LocalScale);

        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + m_LocalPosition;
            return parentValue == null ? q : parentValue.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = parentValue == null ? p : parentValue.InverseTransformPoint(p);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition), m_LocalScale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.World ? translation : TransformDirection(translation);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => Rotate(Quaternion.Euler(eulers), relativeTo);
        void Rotate(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        /// <summary>Turns the transform about a world axis through a world point, moving and rotating it.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        #endregion

        #region Hierarchy
        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentValue) if (t == p) return true;
            return false;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue) return;
            if (p != null && p.IsChildOf(this)) { Debug.LogError("Can't make " + name + " a child of its own descendant"); return; }
            var (pos, rot, scale) = (position, rotation, lossyScale);
            var rect = this as RectTransform;
            var anchored = rect != null ? rect.anchoredPosition : Vector2.zero;
            bool wasActive = gameObject.activeInHierarchy;

            parentValue?.children.Remove(this);
            parentValue = p;
            p?.children.Add(this);

            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_LocalScale = p == null ? scale : Divide(scale, p.lossyScale);
            }
            else if (rect != null) rect.anchoredPosition = anchored;

            bool nowActive = gameObject.activeInHierarchy;
            if (!wasActive && nowActive) Engine.Activated(gameObject);
            else if (wasActive && !nowActive) Engine.Deactivated(gameObject);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetSiblingIndex(int index)
        {
            // A transform without a parent is left where it is, whereas Unity also reorders root
            // objects within their scene.
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(Math.Clamp(index, 0, parentValue.children.Count), this);
        }

        // Turns the object's Transform into a RectTransform in place (AddComponent<RectTransform>, RequireComponent).
        internal RectTransform ReplaceWithRectTransform()
        {
            var rt = new RectTransform { m_LocalPosition = m_LocalPosition, m_LocalRotation = m_LocalRotation, m_LocalScale = m_LocalScale };
            rt.gameObjectValue = gameObjectValue;
            rt.parentValue = parentValue;
            if (parentValue != null) parentValue.children[parentValue.children.IndexOf(this)] = rt;
            foreach (var c in children) { c.parentValue = rt; rt.children.Add(c); }
            gameObjectValue.components[0] = rt;
            gameObjectValue.transformValue = rt;
            Engine.ReplaceComponent(this, rt);
            destroyed = true;
            return rt;
        }
        #endregion
    }
}
