/// <summary>
/// Three camera kinds, Main (0), Canvas (1) and Other (2).
/// </summary>
public enum CameraType
{
    Main,
    Canvas,
    Other
}
