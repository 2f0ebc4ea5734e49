// Stand-in for Unity's UnityEngine.UI.Selectable (outside engine code): interactable, selection and navigation.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        static readonly List<Selectable> s_enabled = new List<Selectable>();

        public bool interactable = true;
        public Navigation navigation = Navigation.defaultNavigation;

        protected override void OnEnable() { if (!s_enabled.Contains(this)) s_enabled.Add(this); }
        protected override void OnDisable() { s_enabled.Remove(this); }

        // Interactable unless it or an enabled CanvasGroup above it says otherwise.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            // Every enabled CanvasGroup up the hierarchy is checked here; Unity stops at the first
            // group that has ignoreParentGroups set, and this stub never does.
            foreach (var group in GetComponentsInParent<CanvasGroup>())
                if (group.enabled && !group.interactable) return false;
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None) Select();
        }

        public Selectable FindSelectableOnUp() { return Find(navigation.selectOnUp, Vector3.up, Navigation.Mode.Vertical); }
        public Selectable FindSelectableOnDown() { return Find(navigation.selectOnDown, Vector3.down, Navigation.Mode.Vertical); }
        public Selectable FindSelectableOnLeft() { return Find(navigation.selectOnLeft, Vector3.left, Navigation.Mode.Horizontal); }
        public Selectable FindSelectableOnRight() { return Find(navigation.selectOnRight, Vector3.right, Navigation.Mode.Horizontal); }

        Selectable Find(Selectable explicitTarget, Vector3 localDir, Navigation.Mode axisMode)
        {
            if (navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
            if (navigation.mode == Navigation.Mode.Automatic || navigation.mode == axisMode)
                return FindSelectable(transform.rotation * localDir);
            return null;
        }

        // The enabled, interactable selectable whose centre lies in that direction, preferring the one most
        // in line and closest (largest dot / squared distance).
        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // Measures from this selectable's rect centre, whereas Unity measures from the point
            // on its rect edge in the search direction, so near neighbours can score differently.
            Vector3 from = Center(this);
            Selectable best = null;
            float bestScore = 0;
            foreach (var sel in s_enabled.ToArray())
            {
                if (sel == null || sel == this || !sel.isActiveAndEnabled || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None)
                    continue;
                Vector3 to = Center(sel) - from;
                float dot = Vector3.Dot(dir, to);
                if (dot <= 0) continue;
                float score = dot / to.sqrMagnitude;
                if (score > bestScore) { bestScore = score; best = sel; }
            }
            return best;
        }

        static Vector3 Center(Selectable sel)
        {
            var rt = sel.transform as RectTransform;
            return rt != null ? rt.TransformPoint(rt.rect.center) : sel.transform.position;
        }
    }
}
