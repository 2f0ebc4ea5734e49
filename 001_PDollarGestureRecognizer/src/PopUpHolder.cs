/*
 * References to the popup panel, its texts and its Yes, No and OK buttons, used by
 * PopUpController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PopUpHolder : MonoBehaviour
{
    public GameObject goHolder;
    public Text txtTitle;
    public Text txtYes;
    public Text txtNo;
    public TextMeshProUGUI txtMsg;
    public Button btYes;
    public Button btNo;
    public Button btOk;
}
