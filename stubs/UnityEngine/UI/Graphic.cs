// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic (outside engine code): colour, material and raycast target.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_defaultMaterial;
        [SerializeField] Material _material;

        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // Without a material of its own a graphic uses one shared default, as Unity does.
        public static Material defaultGraphicMaterial
        {
            get { return s_defaultMaterial ?? (s_defaultMaterial = new Material((Shader)null) { name = "Default UI Material" }); }
        }

        public virtual Material material
        {
            get { return _material != null ? _material : defaultGraphicMaterial; }
            set { _material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic { }
}
