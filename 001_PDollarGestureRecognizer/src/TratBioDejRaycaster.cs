using UnityEngine;

/// <summary>
/// The sensor's hands over the board; the game starts it outside the tablet build and releases it
/// from the tutorial when the game starts.
/// </summary>
public class TratBioDejRaycaster : LocalMonoBehaviour
{
    public bool isTutorial;

    public void Init()
    {
        isTutorial = true;
    }
}
