/*
 * Fixed pool of user buttons for one page. Init clones the prefab buttonsToCreate times under this
 * panel, and Set shows one button per user and hides the rest.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(RectTransform))]
public class MenuUserSelectionPanel : MonoBehaviour
{
	public int ID { get; private set; }

	public RectTransform rectTransform { get; private set; }

	MenuBtUserSelection[] _buttons;

	public void Init(int buttonsToCreate, MenuBtUserSelection prefab)
	{
		rectTransform = GetComponent<RectTransform>();

		_buttons = new MenuBtUserSelection[buttonsToCreate];

		for (int i = 0; i < buttonsToCreate; i++)
		{
			MenuBtUserSelection btn = Instantiate(prefab);
			btn.transform.SetParent(transform);
			// Reset after parenting, since SetParent keeps the world transform and can leave the
			// clone scaled by the canvas.
			btn.transform.localScale = Vector3.one;
			btn.Disable();
			_buttons[i] = btn;
		}
	}

	public void Set(int id, UserData[] users)
	{
		// Before Init there are no buttons, so the call does nothing and ID keeps its old value.
		if (_buttons == null)
			return;

		ID = id;

		for(int i = 0; i < _buttons.Length; i++)
		{
			// Users beyond the pool size are not shown; an empty array hides every button.
			if (i < users.Length)
				_buttons[i].Enable(users[i].UserID, users[i].Name);
			else
				_buttons[i].Disable();
		}
	}
}
