// Stand-in for Unity's UnityEngine.Material and Shader (outside engine code): properties kept as set.
namespace UnityEngine
{
    public sealed class Shader : Object { }

    public sealed class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        [SerializeField] private Vector2 _mainTextureScale = Vector2.one;
        public Vector2 mainTextureOffset;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTexture = source.mainTexture;
            _mainTextureScale = source._mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }

        // Only the main texture ("_MainTex") is kept; other names are ignored, as no shader reads them.
        public void SetTextureScale(string name, Vector2 value) { if (name == "_MainTex") _mainTextureScale = value; }
        public Vector2 GetTextureScale(string name) => name == "_MainTex" ? _mainTextureScale : Vector2.one;
    }
}
