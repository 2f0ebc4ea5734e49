/// <summary>
/// Kind of a floating waste object: keys a level's types to their prefabs; no value is named.
/// </summary>
public enum DejSolObjType
{
}
