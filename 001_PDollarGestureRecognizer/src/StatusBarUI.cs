/*
 * Animates a fill bar with a trailing damage bar. SetBar changes the main fill at once. On a rise
 * it tints the bar to colorHeal for about a second and then aligns the damage bar. On a fall it
 * waits about a second, then drains the damage bar toward the main fill. A call made while a timer
 * runs resets that timer to 1 instead of starting another coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class StatusBarUI : LocalMonoBehaviour
{
    public Color colorDefault = Color.white;
    public Color colorHeal = Color.green;

    public float dmgSpeed;

    public Image imgBar;
    public Image imgDmgBar;

	public Text txtPercentual;

    float _damageTimer;
    float _healTimer;

    int audioSourceID = -1;

    public void SetBar(float currentValue)
    {
        // A value equal to the current fill takes the damage branch.
        if (currentValue > imgBar.fillAmount) //Heal
        {
            if (_healTimer > 0)
            {
                _healTimer = 1;
            }
            else
            {
                StartCoroutine(SetHealBar());
            }
        }
        else //Dmg
        {
            if (_damageTimer > 0)
            {
                _damageTimer = 1;
            }
            else
            {
                StartCoroutine(SetDamageBar());
            }

            // The loop sound starts only on damage and when none is playing; SetDamageBar stops it
            // and resets the id to -1.
            if (audioSourceID < 0)
            {
                audioSourceID = AudioManager.PlayLoop(AudioEvent.All_Damage);
            }
        }

		imgBar.fillAmount = currentValue;

		if (txtPercentual)
		{
			// For example, 0.456 is shown as 46%.
			txtPercentual.text = Mathf.RoundToInt(currentValue * 100) + "%";
		}
	}

    IEnumerator SetHealBar()
    {
        _healTimer = 1;
        LeanTween.color(imgBar.rectTransform, colorHeal, 0.5f);

        while (_healTimer > 0)
        {
            _healTimer -= TimeController.deltaTime;
            yield return null;
        }

        // Brings the trailing bar up to the healed fill, since it still holds an older value.
        imgDmgBar.fillAmount = imgBar.fillAmount;
        LeanTween.color(imgBar.rectTransform, colorDefault, 0.5f);
    }

    IEnumerator SetDamageBar()
    {
        _damageTimer = 1;
        while (_damageTimer > 0)
        {
            _damageTimer -= TimeController.deltaTime;
            yield return null;
        }

        AudioManager.StopDelayed(audioSourceID, AudioManager.LeftTime(audioSourceID));
        audioSourceID = -1;
         
        while (imgDmgBar.fillAmount > imgBar.fillAmount)
        {
            // For example, dmgSpeed 0.5 drains half the bar per second of game time; the
            // assignment after the loop removes any undershoot.
            imgDmgBar.fillAmount -= TimeController.deltaTime * dmgSpeed;
            yield return null;
        }

        imgDmgBar.fillAmount = imgBar.fillAmount;
    }
}
