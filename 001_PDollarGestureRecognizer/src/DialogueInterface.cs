/*
 * Holds a dialogue's scene references and shows or hides them together through their parent
 * object.
 */
using UnityEngine;

public class DialogueInterface : LocalMonoBehaviour
{
    [Header("References")]
    public DialogueGO references;

    public void SetItensActive(bool isOn)
    {
        references.Parent.SetActive(isOn);
    }
}
