/// <summary>
/// The values before UpperLeft are the lower anchors; the controllers test BoxAnchor &lt; BoxAnchor.UpperLeft.
/// </summary>
public enum BoxAnchor
{
    LowerLeft,
    LowerCenter,
    LowerRight,
    UpperLeft = 4,
    UpperCenter,
    UpperRight
}
