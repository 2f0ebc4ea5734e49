// Stand-in for Unity's UnityEngine.Gizmos (outside engine code): editor drawing; there is no editor, so nothing is drawn.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
