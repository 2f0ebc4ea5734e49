/*
 * Form screen for creating or editing a user. Open fills the fields from UserController.Current,
 * or clears them for a new user, and blocks the Kinect while remembering its earlier state so
 * Close can restore it. Save validates the form, then either creates a user and returns to user
 * selection or saves the existing one and shows a confirmation. Delete asks first through
 * PopUpManager and acts in DeleteConfirm.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

public class MenuScreenUserData : MenuScreenBase
{
	public InputField txtName;
	public InputField txtAge;
	public InputField txtSchoolName;
	public InputField txtSchoolYear;
	public Toggle useRightHand;
	public Toggle isBoy;

	public Button btDelete, btSwitch;

	bool _kinectWasBlocked;

	public override void Init()
	{
		base.Init();
	}

	public override void Open()
	{
		base.Open();

		if (KinectManager != null)
		{
			_kinectWasBlocked = KinectManager.KinectBlocked;
			KinectManager.BlockKinect(true);
		}

		if (UserController.Current != null)
		{

			// An existing user returns to the main menu and gets the delete and switch buttons; a
			// new user returns to user selection without them.
			returnTo = MenuController.Menus.mainMenu;

			var curUser = UserController.Current;
			txtName.text = curUser.Name;
			txtAge.text = curUser.Age.ToString();
			txtSchoolYear.text = curUser.SchoolYear.ToString();
			txtSchoolName.text = curUser.SchoolName;
			useRightHand.isOn = curUser.useRightHand;
			isBoy.isOn = curUser.isBoy;

			btDelete.gameObject.SetActive(true);
			btSwitch.gameObject.SetActive(true);
		}
		else
		{
			returnTo = MenuController.Menus.userSelection;

			txtName.text = string.Empty;
			txtAge.text = string.Empty;
			txtSchoolYear.text = string.Empty;
			txtSchoolName.text = string.Empty;
			// A new user's hand defaults to the one UserManager is currently using.
			useRightHand.isOn = UserManager.UsingRightHand;
			isBoy.isOn = false;

			btDelete.gameObject.SetActive(false);
			btSwitch.gameObject.SetActive(false);
		}
	}

	public override void Close()
	{
		AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);

		if (KinectManager)
		{
			KinectManager.BlockKinect(_kinectWasBlocked);
		}

		base.Close();
	}

	public void ButtonDelete()
	{
		AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);
		PopUpManager.ShowQuestion("Você tem certeza de que deseja deletar o registro desse jogador?", "Sim", "Não");
		// Subscribed after the question is shown; DeleteConfirm removes itself on either answer,
		// so a later question cannot delete a user.
		PopUpManager.OnQuestionAnswered += DeleteConfirm;
	}

	public void DeleteConfirm(bool result)
	{
		if (result)
		{
			UserManager.Delete(UserController.Current);
			_menuController.OpenMenu(MenuController.Menus.userSelection);
		}

		PopUpManager.OnQuestionAnswered -= DeleteConfirm;
	}

	public void ButtonSwitch()
	{
		AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);
		_menuController.OpenMenu(MenuController.Menus.userSelection);
	}

	public void ButtonSave()
	{
		AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);
		// VerifyForm returns true when it found errors, so any error aborts the save here.
		if (VerifyForm())
			return;

		// Editing changes the current user's object in place; a new UserData is made only when no
		// user is current.
		var curUser = UserController.Current ?? new UserData();
		curUser.Name = txtName.text;
		// VerifyForm has checked that both numbers parse.
		curUser.Age = int.Parse(txtAge.text);
		curUser.SchoolYear = int.Parse(txtSchoolYear.text);
		curUser.SchoolName = txtSchoolName.text;
		curUser.isBoy = isBoy.isOn;
		// The character choice is reset to match isBoy on every save.
		curUser.useMaleChar = isBoy.isOn;
		curUser.useRightHand = useRightHand.isOn;

		if (UserController.Current == null)
		{
			// A new user goes through CreateNew and the screen returns to the list; an existing
			// one is saved and the form stays open.
			UserManager.CreateNew(curUser);
			_menuController.OpenMenu(MenuController.Menus.userSelection);
		}
		else
		{
			UserManager.SaveData(curUser);
			PopUpManager.ShowWarning("Dados de usuário atualizados com sucesso!", "OK");
		}

	}

	/// <summary>
	/// Collects every problem instead of stopping at the first, so one popup lists them all, each
	/// on its own line; returns true when that popup was shown.
	/// </summary>
	private bool VerifyForm()
	{
		List<string> errors = new List<string>();

		if (String.IsNullOrEmpty(txtName.text))
			errors.Add("O campo Nome do Jogador precisa ser preeenchido.\n");

		if (String.IsNullOrEmpty(txtSchoolName.text))
			errors.Add("O campo Nome da Escola precisa ser preeenchido.\n");

		if (String.IsNullOrEmpty(txtAge.text))
			errors.Add("O campo Idade precisa ser preeenchido.\n");
		else if (!int.TryParse(txtAge.text, out _))
			errors.Add("O campo Idade precisa ser um número.\n");

		if (String.IsNullOrEmpty(txtSchoolYear.text))
			errors.Add("O campo Ano Escolar precisa ser preeenchido.\n");
		else if (!int.TryParse(txtSchoolYear.text, out _))
			errors.Add("O campo Ano Escolar precisa ser um número.\n");

		if (errors.Count > 0)
		{
			string message = string.Empty;

			errors.ForEach(errorMessage =>  message += errorMessage);

			PopUpManager.ShowWarning(message, "OK");

			return true;
		}

		return false;
	}
}
