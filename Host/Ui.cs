/*
 * Creates UI objects in code for the scene builders. Node is the base: a named GameObject with a
 * RectTransform, parented without changing its local values and set active or inactive. Add,
 * Label, Picture, Button, Toggle, Field and Canvas build on Node, while Child and Source make
 * objects with a plain Transform. Grid and the builders' positions need a RectTransform, which
 * only the Node-based helpers give.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the scene objects that the scene files hold: canvases, images, texts, buttons, toggles
    /// and fields, each on a RectTransform under its parent.
    /// </summary>
    internal static class Ui
    {
        public static GameObject Node(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            // With worldPositionStays false, the object keeps its local position, rotation and
            // scale. A null parent leaves it at the scene root.
            if (parent != null) go.transform.SetParent(parent, false);
            // Activation is set after parenting and before any component is added. With active
            // false, the components that Add puts on run Awake only once the object is activated.
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Node(name, parent, active).AddComponent<T>();
        }

        public static T Child<T>(string name, GameObject parent) where T : Component
        {
            // No RectTransform here, and parent must not be null or parent.transform throws.
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        public static Image Picture(string name, Transform parent, Sprite sprite = null)
        {
            Image image = Add<Image>(name, parent);
            image.sprite = sprite;
            return image;
        }

        /// <summary>
        /// A button with an image and a child label; T is the game's button component, if any.
        /// </summary>
        public static Button Button(string name, Transform parent, string label, UnityAction onClick = null)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            // A null label means no child. An empty string still makes an empty label child.
            if (label != null) Label(name + " Label", go.transform, label);
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        public static T Button<T>(string name, Transform parent, string label) where T : Component
        {
            return Button(name, parent, label).gameObject.AddComponent<T>();
        }

        public static Toggle Toggle(string name, Transform parent, string label)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<Image>();
            Toggle toggle = go.AddComponent<Toggle>();
            Label(name + " Label", go.transform, label);
            return toggle;
        }

        public static InputField Field(string name, Transform parent)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<Image>();
            return go.AddComponent<InputField>();
        }

        public static CanvasHolder Canvas(string name, Transform parent, CanvasType type)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>();
            // Each canvas is sized 1920x1080, and the positions used in the scene files lie within
            // that size.
            go.AddComponent<GraphicRaycaster>();
            ((RectTransform)go.transform).sizeDelta = new Vector2(1920, 1080);
            CanvasHolder holder = go.AddComponent<CanvasHolder>();
            holder.type = type;
            return holder;
        }

        /// <summary>
        /// A plain layout, so each button has its own rect (the Kinect cursor finds buttons by their
        /// rects): the children in rows of 400x80, 100 apart from TOP down, COLUMNS to a row, 450 apart.
        /// </summary>
        public static void Grid(Transform parent, float top = 440, int columns = 1)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                // The cast assumes every child has a RectTransform; a child made with Child or
                // Source throws here. Inactive children count too and keep their slot.
                var rt = (RectTransform)parent.GetChild(i);
                rt.sizeDelta = new Vector2(400, 80);
                // x centres each row: with three columns, i % 3 of 0, 1 and 2 gives -450, 0 and
                // 450, and with one column x is always 0. y drops 100 per row, so with top 440
                // child 4 of a single column sits at 40.
                rt.anchoredPosition = new Vector2((i % columns - (columns - 1) * 0.5f) * 450, top - i / columns * 100);
            }
        }

        public static AudioSourcePlus Source(string name, GameObject parent, AudioClip clip)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<AudioSource>();
            AudioSourcePlus source = go.AddComponent<AudioSourcePlus>();
            source.clips = new[] { clip };
            source.sourceType = AudioSourceType.singleClip;
            // Volume and pitch each have equal minimum and maximum, both 1.
            source.minVol = source.maxVol = 1;
            source.minPitch = source.maxPitch = 1;
            return source;
        }
    }
}
