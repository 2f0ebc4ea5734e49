// Stand-in for Unity's UnityEngine.Texture and Texture2D (outside engine code): a size and, for Texture2D, the pixels as set; nothing is uploaded or drawn.

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        [SerializeField] private Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        // Coordinates outside the texture are clamped to its edge.
        private int Index(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);

        public Color GetPixel(int x, int y) => _pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color; }

        // RGBA32 bytes, row by row from the bottom, one byte a channel.
        public void LoadRawTextureData(byte[] data)
        {
            for (int i = 0; i < _pixels.Length && i * 4 + 3 < data.Length; i++)
                _pixels[i] = new Color(data[i * 4] / 255F, data[i * 4 + 1] / 255F, data[i * 4 + 2] / 255F, data[i * 4 + 3] / 255F);
        }

        public void Apply() { }
    }
}
