using UnityEngine;

/// <summary>
/// Paints soft lines on a texture. Positions are fractions of the texture (0..1), the width is in
/// texels.
/// </summary>
public static class Drawing2D
{
    /// <summary>
    /// Anti-aliasing: samples per texel along each axis (Samples4 takes 2x2).
    /// </summary>
    public static Samples2D NumSamples = Samples2D.Samples4;

    public static void PaintLinePercent(Vector2 from, Vector2 to, float width, Color color, float hardness, Texture2D texture)
    {
        Vector2 size = new Vector2(texture.width, texture.height);
        PaintLine(Vector2.Scale(from, size), Vector2.Scale(to, size), width, color, hardness, texture);
    }

    /// <summary>
    /// Each texel within width of the segment takes color blended by coverage; hardness 1 gives a
    /// hard edge, 0 fades from the centre line out.
    /// </summary>
    static void PaintLine(Vector2 from, Vector2 to, float width, Color color, float hardness, Texture2D texture)
    {
        int grid = NumSamples == Samples2D.Samples16 ? 4 : NumSamples == Samples2D.Samples8 ? 3 : NumSamples == Samples2D.Samples4 ? 2 : 1;
        int minX = Mathf.Max((int)(Mathf.Min(from.x, to.x) - width), 0), maxX = Mathf.Min((int)(Mathf.Max(from.x, to.x) + width), texture.width - 1);
        int minY = Mathf.Max((int)(Mathf.Min(from.y, to.y) - width), 0), maxY = Mathf.Min((int)(Mathf.Max(from.y, to.y) + width), texture.height - 1);
        for (int y = minY; y <= maxY; y++)
        {
            for (int x = minX; x <= maxX; x++)
            {
                float strength = 0;
                for (int sy = 0; sy < grid; sy++)
                    for (int sx = 0; sx < grid; sx++)
                    {
                        Vector2 sample = new Vector2(x + (sx + 0.5f) / grid, y + (sy + 0.5f) / grid);
                        float distance = DistanceToSegment(sample, from, to) / width;
                        if (distance <= 1)
                            strength += Mathf.Clamp01((1 - distance) / (1 - hardness + 0.0001f));
                    }
                strength /= grid * grid;
                if (strength > 0)
                    texture.SetPixel(x, y, Color.Lerp(texture.GetPixel(x, y), color, strength));
            }
        }
    }

    static float DistanceToSegment(Vector2 point, Vector2 from, Vector2 to)
    {
        Vector2 line = to - from;
        float t = line.sqrMagnitude > 0 ? Mathf.Clamp01(((point.x - from.x) * line.x + (point.y - from.y) * line.y) / line.sqrMagnitude) : 0;
        return Vector2.Distance(point, from + line * t);
    }
}
