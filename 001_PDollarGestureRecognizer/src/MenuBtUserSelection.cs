/*
 * Pooled button for one saved user. Enable fills it with an ID and name and shows it, Disable
 * hides it, and a click makes that user current and opens the main menu.
 */
using UnityEngine.UI;
using System;

public class MenuBtUserSelection : MenuBtBase {

	public int UserID { get; private set; }

	Text _txtName;

	private void OnEnable()
	{
		// Set again on every enable so a reused button always leads to the main menu.
		goToMenu = MenuController.Menus.mainMenu;
	}

	public override void Awake()
	{
		base.Awake();

		goToMenu = MenuController.Menus.mainMenu;

		_txtName = GetComponentInChildren<Text>();

	}

	public void Enable(int userID, string name)
	{
		UserID = userID;

		_txtName.text = name;

		gameObject.SetActive(true);

		base.name = "#UserButton_" + UserID;
	}

	public void Disable()
	{
		gameObject.SetActive(false);

		name = "#UserButton_X";
	}

	public override void ButtonClick()
	{
		// When UserManager.SetCurrent reports failure, no menu opens; the button is destroyed and
		// an exception names the user.
		if (UserManager.SetCurrent(UserID))
		{
			base.ButtonClick();
		}
		else
		{
			Destroy(gameObject);
			throw new Exception("Não foi possível encontrar o registro para o usuário " + _txtName.text + "(" + UserID + ")");
		}
	}

}
