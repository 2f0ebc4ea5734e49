/// <summary>
/// Two values: singleClip (0) for one clip, multiplesClips (1) for several.
/// </summary>
public enum AudioSourceType
{
    singleClip,
    multiplesClips
}
