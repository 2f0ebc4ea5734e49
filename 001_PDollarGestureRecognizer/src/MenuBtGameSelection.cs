/*
 * Menu button that records a mini-game or level choice in GameManager before the base click opens
 * the next menu.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuBtGameSelection : MenuBtBase {

	public enum BtMenuGameFunction
	{
		none,
		SelecteGame,
		SelectLevel
	}

	public int value;
	public BtMenuGameFunction function;

	public override void Awake()
	{
		base.Awake();

		// Replaces any inspector value of goToMenu: choosing a game leads to level selection, and
		// the other functions open no menu.
		switch (function)
		{
			case BtMenuGameFunction.SelecteGame:

				goToMenu = MenuController.Menus.levelSelection;

				break;
			default:

				goToMenu = MenuController.Menus.none;

				break;
		}
	}

	public override void ButtonClick()
	{
		switch (function)
		{
			case BtMenuGameFunction.SelecteGame:

				// Stored before base.ButtonClick so the menu it opens already sees the chosen
				// game.
				GameManager.SetMiniGame(value);

				break;
			case BtMenuGameFunction.SelectLevel:

				GameManager.SetMiniGameLevel(value);

				break;
		}

		base.ButtonClick();
	}
}
