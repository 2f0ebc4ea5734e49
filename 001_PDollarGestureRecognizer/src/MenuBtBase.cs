/*
 * Base for menu buttons. Awake caches the MenuController and hooks the Button's click to the
 * virtual ButtonClick, which opens goToMenu and plays a back or confirm sound. Hovering an
 * interactable button plays a mouse-over sound. Subclasses override Awake and ButtonClick and call
 * the base versions.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

[RequireComponent(typeof(Button))]
public class MenuBtBase : LocalMonoBehaviour, IPointerEnterHandler
{
	public Button button { get; private set; }
	public MenuController.Menus goToMenu;
	public bool isBackBtn;

	protected MenuController controller;

	public virtual void Awake()
	{
		controller = MenuManager;

		button = GetComponent<Button>();

		if (button.onClick == null)
			button.onClick = new Button.ButtonClickedEvent();

		// The lambda calls the virtual method, so a subclass override is what runs on click.
		button.onClick.AddListener(() => ButtonClick());
	}

	List<MenuController.Menus> changeScene = new List<MenuController.Menus>
	{
		MenuController.Menus.ending,
		MenuController.Menus.intro,
		MenuController.Menus.miniGameSelection
	};

	public virtual void ButtonClick()
	{
		controller.OpenMenu(goToMenu);

		if (isBackBtn)
		{
			AudioManager.PlayOneShot(AudioEvent.Menu_Back);
		}
		else 
		{
			AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);
		}

	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
		if (button.interactable)
			AudioManager.PlayOneShot(AudioEvent.Menu_MouseOver);
	}
}
