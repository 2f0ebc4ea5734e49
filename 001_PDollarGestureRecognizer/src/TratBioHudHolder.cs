using UnityEngine;

/// <summary>
/// The bin of the board's HUD.
/// </summary>
public class TratBioHudHolder : LocalMonoBehaviour
{
}
