/*
 * Level button that stores its level number on click and lights as many stars as the player
 * earned; buttons marked IsFreeMode keep their sprites.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MenuBtLevelSelection : MenuBtBase {

	public int value;

	[System.Serializable]
	public class BtnLevel
	{
		public bool IsFreeMode;
		public List<Image> Stars;
	}

	public BtnLevel btn;

	public override void Awake()
	{
		base.Awake();

		goToMenu = MenuController.Menus.none;
	}

	public override void ButtonClick()
	{
		GameManager.SetMiniGameLevel(value);

		base.ButtonClick();
	}

	public void HideStars()
	{
		if (btn.IsFreeMode)
			return;

		foreach (var item in btn.Stars)
		{
			item.sprite = GameManager.starOFF;
		}
	}

	public void ShowStars(int qtd)
	{
		if (btn.IsFreeMode)
		{
			return;
		}

		foreach (var item in btn.Stars)
		{
			// A star is lit when qtd exceeds its index: with qtd 2 and three stars, indices 0 and
			// 1 are on and 2 is off.
			item.sprite = (qtd > btn.Stars.IndexOf(item)) ? GameManager.starON : GameManager.starOFF;
		}
	}

}
