/*
 * Pause menu: Start hides the holder and wires pause and continue to the time manager. Restart
 * ends the mini game and reloads the active scene, and main menu ends it and opens the menu. The
 * holder is then handed to the time manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasPause : LocalMonoBehaviour
{
    public GameObject holder;

    public Button btPause;
    public Button btContinue;
    public Button btRestart;
    public Button btMainMenu;

    private void Start()
    {
        holder.SetActive(false);

        btPause.SetAction(() => SetPause(true));
        btContinue.SetAction(() => SetPause(false));

        btRestart.SetAction(() =>
        {
            MiniGameManager.OnEndGame();
            // Reloads by the active scene's name, so the same scene starts over.
            UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        });

        btMainMenu.SetAction(() =>
        {
            MiniGameManager.OnEndGame();
            GameManager.OpenMenu();
        });

        TimeManager.goMenuPause = holder;
    }

    public void SetPause(bool set)
    {
        TimeManager.SetPause(set, true);
    }
}
