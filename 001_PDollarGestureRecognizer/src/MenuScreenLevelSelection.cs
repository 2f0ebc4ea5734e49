/*
 * Level-selection screen for the current mini-game. Open reads the current user's performances for
 * that game and unlocks levels up to one past the highest level with a nonzero score. It shows
 * each unlocked level's best star count and switches between the free-level on and off objects.
 * The character toggle writes the player's choice back through UserManager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class MenuScreenLevelSelection : MenuScreenBase {

	public Text txtLevel;
	public ToggleSwitch toggleCharacter;
	public MenuBtLevelSelection[] btLevel;
	public GameObject freeLevelOn, freeLevelOff;

	public override void Init()
	{
		base.Init();

		if (toggleCharacter.toggle.onValueChanged == null)
			toggleCharacter.toggle.onValueChanged = new Toggle.ToggleEvent();

		toggleCharacter.toggle.onValueChanged.AddListener((a) => OnToggleChange());
	}

	public override void Open()
	{
		// Before Init only the base screen is shown, with none of the user data below.
		if (_needToInitialize)
		{
			base.Open();
			return;
		}
		// Assigning isOn can raise onValueChanged, which stores the same value back through
		// OnToggleChange.
		toggleCharacter.toggle.isOn = UserController.Current.useMaleChar;
		toggleCharacter.Set(false);

		txtLevel.text = GameManager.CurrentMiniGameName;
		var userData = UserController.Current.Games[GameController.CurrentMiniGameId];
		int lastUnlockedLevel = 0;
		var unlockFreeMode = false;

		if (userData.Performances.Count > 0)
		{
			var performaceOfTheGame = userData.Performances.Where(x => x.Performance != 0 && x.Game == GameController.CurrentMiniGameId).ToArray();
			if (performaceOfTheGame.Length > 0)
			{
				var lastPerformaceOfTheGame = performaceOfTheGame.OrderByDescending(x => x.Level).First();
				// With the highest scored level at 1, levels 0 to 2 are enabled; records with a
				// score of 0 do not count.
				lastUnlockedLevel = lastPerformaceOfTheGame.Level + 1;

				// Free mode opens once level index 2, or the free level itself, has a scored run.
				unlockFreeMode = lastPerformaceOfTheGame.Level >= 2;
			}
		}

		for (int i = 0; i < btLevel.Length; i++)
		{
			// Buttons up to and including lastUnlockedLevel can be pressed; with no history only
			// level 0 is enabled.
			btLevel[i].button.interactable = (i <= lastUnlockedLevel);
			if (i <= lastUnlockedLevel)
			{
				if (userData.Performances.Count > 0)
				{
					// The lambda captures i, but FirstOrDefault runs the query at once, so each
					// pass uses its own level; the record with the best score for this level sets
					// the stars.
					var performanceOfLevel = userData.Performances.Where(x => x.Level == i && x.Game == GameController.CurrentMiniGameId).OrderByDescending(x => x.Performance).FirstOrDefault();
					if (performanceOfLevel != null)
						btLevel[i].ShowStars(performanceOfLevel.Stars);
					else
						btLevel[i].HideStars();
				}
				else
				{
					btLevel[i].HideStars();
				}
			}
			else
			{
				btLevel[i].HideStars();
			}
		}

		if (unlockFreeMode)
		{
			freeLevelOff.gameObject.SetActive(false);
			freeLevelOn.gameObject.SetActive(true);
		}
		else
		{
			freeLevelOff.gameObject.SetActive(true);
			freeLevelOn.gameObject.SetActive(false);
		}

        base.Open();
	}

	/// <summary>
	/// Listener registered in Init; stores whether the male character is used.
	/// </summary>
	public void OnToggleChange()
	{
		UserManager.SetCharToUse(toggleCharacter.toggle.isOn);
	}

}
