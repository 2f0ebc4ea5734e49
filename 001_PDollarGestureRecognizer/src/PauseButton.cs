/*
 * Adds a click listener to this object's button that loads the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PauseButton : MonoBehaviour
{
    public void Awake()
    {
        var btn = GetComponent<Button>();
        // Creates the event if none exists before the listener is added.
        if (btn.onClick == null)
            btn.onClick = new Button.ButtonClickedEvent();
        btn.onClick.AddListener(() => SceneManager.LoadScene(0));
    }

    
}
