/*
 * Paged list of active users sorted by name, with usersDisplayed users per page. Two panels
 * alternate: MovePanel swaps them, fills the new active one with the next or previous page, and
 * places the other one a reference-width to the right. OnMovePanelFinished enables only the arrows
 * that lead to an existing page. AddUser opens the edit screen.
 */
using UnityEngine.UI;
using System.Linq;
using UnityEngine;

public class MenuScreenUserSelection : MenuScreenBase
{
    public MenuBtUserSelection prfMenuBtUserHolder;

    public MenuUserSelectionPanel userPanel_Active, userPanel_Other;

    public Button btLeft, btRight;

    [Range(4,12)]
    public int usersDisplayed = 8;

    public GameObject goNoUser;

    int _currentPanelID;

    public override void Init()
    {
        base.Init();

        // The prefab is active while cloned so each clone runs Awake and finds its Text before
        // Enable writes to it; it is hidden again afterwards.
        prfMenuBtUserHolder.gameObject.SetActive(true);

        userPanel_Active.Init(usersDisplayed, prfMenuBtUserHolder);

        userPanel_Other.Init(usersDisplayed, prfMenuBtUserHolder);

        prfMenuBtUserHolder.gameObject.SetActive(false);

		if (btRight.onClick == null)
			btRight.onClick = new Button.ButtonClickedEvent();

		if (btLeft.onClick == null)
			btLeft.onClick = new Button.ButtonClickedEvent();


		btRight.onClick.AddListener(() => MovePanel(true));
        btLeft.onClick.AddListener(() => MovePanel(false));
    }

    public void OnEnable()
    {
        // Before Init, panel.Set returns at once because the panel has no buttons yet.
        SetButtons(userPanel_Active, 0);
    }

    public override void Open()
    {
        base.Open();

		if (_needToInitialize)
			return;

		UserManager.SetCurrent(-1);

        goNoUser.SetActive(UserManager.AllUsersActive.Count == 0);
        btRight.gameObject.SetActive(!goNoUser.activeSelf);
        btLeft.gameObject.SetActive(!goNoUser.activeSelf);

        SetButtons(userPanel_Active, 0);
    }

    public void SetButtons(MenuUserSelectionPanel panel, int id)
    {
        _currentPanelID = id;

        var users = UserManager.AllUsersActive.OrderBy(x => x.Name).ToArray();

        if (users.Length > 0)
        {
            // A page starts at usersDisplayed * id: with 19 users and 8 per page, page 2 skips 16
            // and takes 3.
            panel.Set(id, users.Skip(usersDisplayed * id).Take(Mathf.Min(users.Length - usersDisplayed * id, usersDisplayed)).ToArray());
            OnMovePanelFinished();
        }
        else
        {
            // With no users the panel is set to page 0 and every button is hidden; the arrows are
            // not updated here.
            panel.Set(0, users);

        }
    }

    public void OnMovePanelFinished()
    {
        btLeft.interactable = btRight.interactable = false;

        if (userPanel_Active.ID > 0)
            btLeft.interactable = true;

        // Right stays disabled on the last page: on page 2 of 19 users, (2 + 1) * 8 = 24 is not
        // below 19.
        if (((userPanel_Active.ID + 1) * usersDisplayed) < UserManager.AllUsersActive.Count)
            btRight.interactable = true;
    }

    public void MovePanel(bool moveToRight)
    {
        // Both arrows go off first; SetButtons below turns the valid ones back on through
        // OnMovePanelFinished when users exist.
        btLeft.interactable = btRight.interactable = false;

        AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);

        var aux = userPanel_Other;
        userPanel_Other = userPanel_Active;
        userPanel_Active = aux;

        SetButtons(userPanel_Active, _currentPanelID + (moveToRight ? 1 : -1));

		// The new page is placed at x 0 and the previous one a reference-width to the right, both
		// 100 units down.
		userPanel_Active.rectTransform.anchoredPosition = new Vector2(0, -100);
		userPanel_Other.rectTransform.anchoredPosition = new Vector2(CanvasManager.ReferenceResolution.x, -100);
	}

    public void AddUser()
    {
        _menuController.OpenMenu(MenuController.Menus.editUser);
    }
}
