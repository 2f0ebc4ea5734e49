/*
 * Manages the menu screens. Init collects every MenuScreenBase under the menu canvas and runs each
 * through Open, Init and Close. It then opens the first screen based on whether a user is logged
 * in, the version, and LAST_SCENE_LOADED. OpenMenu closes the current screen, opens the one whose
 * screen value matches, and shows the return button only when that screen has a returnTo target.
 */
using V_AnimationSystem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using V_Lib;

public class MenuController : LocalMonoBehaviour
{
	public enum Menus
	{
		none,
		userSelection,
		mainMenu,
		miniGameSelection,
		levelSelection,
		credits,
		editUser,
		intro,
		ending,
		selectHand
	}

	// Used to return to last scene loaded.
	public static ScenesName LAST_SCENE_LOADED;

	public MenuBtBase btReturn;

	private List <MenuScreenBase> _menus;
	private MenuScreenBase _currentMenu;

	public void Init()
	{

		Screen.orientation = ScreenOrientation.AutoRotation;

		_menus = CanvasManager.MenuCanvas.GetComponentsInChildren <MenuScreenBase> (true).ToList ();

		// Each screen is opened for its Init and closed afterwards, so all of them start closed
		// and only OpenMenu shows one.
		foreach (var menu in _menus) {
			menu.Open ();
			menu.Init ();
			menu.Close ();
		}

		// Verifica se ainda não há usuário logado
		if (UserController.Current == null) {

			if (GameController.VersaoTablet)
            {
                OpenMenu(Menus.userSelection);
            }
            else
            {
                OpenMenu(Menus.selectHand);
            }
		} else {

	        // Pausa o jogo
	        TimeManager.SetPause (true, false);

			// Desbloqueia o kinect
			if (!GameController.VersaoTablet)
				KinectManager.BlockKinect(false);

	        if (LAST_SCENE_LOADED == ScenesName.SCN_Introducao || LAST_SCENE_LOADED == ScenesName.SCN_Encerramento)
	        {
	            OpenMenu(Menus.mainMenu);
	        }
	        else
	        {
	            OpenMenu(Menus.levelSelection);
	        }
		}

		// Reset once the first screen is chosen. Scenes opened later overwrite it before the menu
		// loads again, as SetMiniGameLevel and IntroducaoController.Exit do.
		LAST_SCENE_LOADED = ScenesName.SCN_Menu;
	}

	/// <summary>
	/// Take a menu as a parameter and opens it.
	/// </summary>
	/// <param name="menuToOpen">Menu to open.</param>
	public void OpenMenu (Menus menuToOpen)
	{
		if (_currentMenu) {
			_currentMenu.Close ();    
		}

		// If no screen matches, _currentMenu becomes null, nothing is shown, and the return button
		// keeps its previous state.
		_currentMenu = _menus.FirstOrDefault (x => x.screen == menuToOpen);

		if (_currentMenu) {
			_currentMenu.Open ();

			btReturn.gameObject.SetActive(_currentMenu.returnTo != Menus.none);
			btReturn.goToMenu = _currentMenu.returnTo;
		}
	}
}
