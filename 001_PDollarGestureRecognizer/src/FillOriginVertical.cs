/// <summary>
/// Three values, none (0), top and bottom; an unset field holds none.
/// </summary>
public enum FillOriginVertical
{
    none,
    top,
    bottom
}
