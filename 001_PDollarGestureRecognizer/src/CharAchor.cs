/// <summary>
/// Two values, Left (0) and Right (1); Left is the default.
/// </summary>
public enum CharAchor
{
    Left,
    Right
}
