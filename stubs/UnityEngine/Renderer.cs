// Stand-in for Unity's UnityEngine.Renderer, MeshRenderer, SpriteRenderer, LineRenderer and MeshFilter (outside engine code): what the game sets on them is kept; nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool _enabled = true;
        [SerializeField] private Material _sharedMaterial;
        [NonSerialized] private bool _ownsMaterial;

        public bool enabled { get => _enabled; set => _enabled = value; }

        public Material sharedMaterial
        {
            get => _sharedMaterial;
            set { _sharedMaterial = value; _ownsMaterial = false; }
        }

        // As in Unity, reading material gives this renderer its own copy of the shared material the first time.
        public Material material
        {
            get
            {
                if (!_ownsMaterial)
                {
                    _sharedMaterial = _sharedMaterial != null ? new Material(_sharedMaterial) { name = _sharedMaterial.name + " (Instance)" } : new Material((Shader)null);
                    _ownsMaterial = true;
                }
                return _sharedMaterial;
            }
            set { _sharedMaterial = value; _ownsMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] _positions = new Vector3[0];
        public float startWidth = 1F, endWidth = 1F;

        public int positionCount
        {
            get => _positions.Length;
            set { var p = _positions; Array.Resize(ref p, Math.Max(0, value)); _positions = p; }
        }

        /// <summary>Unity's older name for positionCount.</summary>
        public int numPositions { get => positionCount; set => positionCount = value; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _positions.Length) throw new IndexOutOfRangeException("LineRenderer.SetPosition index out of bounds");
            _positions[index] = position;
        }

        public Vector3 GetPosition(int index) => _positions[index];
    }
}
