/// <summary>
/// Only cast to int as an index into the image arrays; no value is named.
/// </summary>
public enum TutorialImageType
{
}
