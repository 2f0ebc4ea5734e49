/// <summary>
/// Nine anchors, 0 to 8; UpperLeft is 3 here, not 4 as in BoxAnchor.
/// </summary>
public enum ImageAnchor
{
    LowerLeft,
    LowerCenter,
    LowerRight,
    UpperLeft,
    UpperCenter,
    UpperRight,
    MiddleLeft,
    MiddleCenter,
    MiddleRight
}
