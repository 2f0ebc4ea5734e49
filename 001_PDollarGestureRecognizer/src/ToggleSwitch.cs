/*
 * Shows groupOn or groupOff to match the Toggle. Awake sets them without sound; every later value
 * change refreshes them and plays the menu confirm sound.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleSwitch : LocalMonoBehaviour
{
    public GameObject groupOn, groupOff;

    public Toggle toggle { get; private set; }

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        if (toggle.onValueChanged == null) toggle.onValueChanged = new Toggle.ToggleEvent();
        // The listener ignores the passed value and reads toggle.isOn.
        toggle.onValueChanged.AddListener(a => { Set(true); });
        Set(false);
    }

    public void Set(bool runAudio)
    {
        if (runAudio)
        {
            AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);
        }

        if (groupOn) groupOn.SetActive(toggle.isOn);
        if (groupOff) groupOff.SetActive(!toggle.isOn);
    }
}
