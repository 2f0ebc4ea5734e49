/// <summary>
/// Values below 4 are the lower anchors; the controllers test (int)BoxAnchor &lt; 4.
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
