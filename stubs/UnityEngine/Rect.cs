// Stand-in for Unity's UnityEngine.Rect (outside engine code): a stored rectangle (x, y, width, height).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 center => new Vector2(x + width * 0.5F, y + height * 0.5F);
        public Vector2 size => new Vector2(width, height);

        /// <summary>
        /// This accepts rects of negative width or height, which Unity's Contains(Vector2) rejects
        /// unless allowInverse is given.
        /// </summary>
        public bool Contains(Vector2 p) =>
            p.x >= Math.Min(xMin, xMax) && p.x < Math.Max(xMin, xMax) && p.y >= Math.Min(yMin, yMax) && p.y < Math.Max(yMin, yMax);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }
}
