/*
 * Button that plays a confirm sound and asks GameManager to open the scene in goToMenu; unlike
 * MenuBtBase it opens no menu and plays no hover sound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class MenuBtSceneSelection : LocalMonoBehaviour, IPointerEnterHandler
{
	public Button button { get; private set; }
	public ScenesName goToMenu;

	public virtual void Awake()
	{
		button = GetComponent<Button>();

		if (button.onClick == null)
			button.onClick = new Button.ButtonClickedEvent();

		// The lambda dispatches to the virtual ButtonClick, so a subclass override is what runs.
		button.onClick.AddListener(() => ButtonClick());
	}

	public virtual void ButtonClick()
	{
		AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);
		GameManager.OpenScene(goToMenu);
	}

	public virtual void OnPointerEnter(PointerEventData eventData)
	{
	}
}
