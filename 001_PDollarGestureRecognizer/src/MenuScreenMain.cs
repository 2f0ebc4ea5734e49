/*
 * Main menu screen that shows the current user's name and enables encerramentButton only when that
 * user's IsEncerramentoUnlocked is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuScreenMain : MenuScreenBase {

    public Button encerramentButton;

    public Text txtUserSelected;

    public override void Open()
    {
        base.Open();

        bool unLock = false;

        // With no current user the button stays locked and the name text keeps its previous value.
        if (UserController.Current != null)
        {
            txtUserSelected.text = UserController.Current.Name;
            unLock = UserController.Current.IsEncerramentoUnlocked;
		}


        encerramentButton.interactable = unLock;

    }

}
