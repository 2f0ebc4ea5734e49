using UnityEngine;

public partial class Painter2D
{
    /// <summary>
    /// Sets point to the pointer in texels of the image; with clamp it is kept inside the image,
    /// so a stroke that leaves it runs along the edge.
    /// </summary>
    void SetDrag(bool clamp, ref Vector2 point)
    {
        point = _mouse - new Vector2(_imgRect.x, _imgRect.y);
        if (clamp)
        {
            point.x = Mathf.Clamp(point.x, 0, _imgRect.width);
            point.y = Mathf.Clamp(point.y, 0, _imgRect.height);
        }
    }
}
