/*
 * Game-over panel: Start wires the restart and main-menu buttons to close the panel and act
 * through GameManager. Open blocks UI input through the time manager and shows the panel. In a
 * free mini game it also hides Next and the stars, then finishes, saves and displays the score.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasGameOver : LocalMonoBehaviour
{
    public Button btnRestart;
    public Button btnMainMenu;
    public Button btnNext;

    public Text score;
    public Text title;
    public GameObject stars;

    private void Start()
    {
        btnRestart.SetAction(() =>
        {
            Close();
            GameManager.ReloadScene();
        });
        btnMainMenu.SetAction(() =>
        {
            Close();
            GameManager.OpenMenu();
        });
    }

    public void Open()
    {
        TimeManager.BlockUI(true);
        this.gameObject.SetActive(true);

        // Se for um mini game
        if (GameManager.IsFreeMiniGame)
        {
            title.text = "Muito Bem!";
            btnNext.gameObject.SetActive(false);
            stars.SetActive(false);

            // Finish runs before performanceData and Score are read, so the saved and shown values
            // include it.
            MiniGameManager.score.Finish(100);
            UserManager.NewScore(MiniGameManager.score.performanceData);

            score.text = MiniGameManager.score.Score.ToString();
        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
