/// <summary>
/// Three values, none (0), left and right; an unset field holds none.
/// </summary>
public enum FillOriginHorizontal
{
    none,
    left,
    right
}
