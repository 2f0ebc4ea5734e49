// Stand-in for Unity's UnityEngine.Sprite (outside engine code): a named image reference; nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100F) =>
            new Sprite { texture = texture, rect = rect };
    }
}
