/*
 * Victory panel: Start wires the next, restart and menu buttons to close the panel and act through
 * GameManager. Open writes the score, sets the star sprites, hides Next on the last mini game,
 * shows the panel and blocks UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasVictory : LocalMonoBehaviour
{
    public Button btnNext;
    public Button btnRestart;
    public Button btnMainMenu;

    public List<Image> stars;
    public Text score;

    private void Start()
    {
        btnNext.SetAction(() =>
        {
            Close();
            GameManager.LoadNextLevel();
        });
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

    public void Open(int score, int qtdStars)
    {
        this.score.text = score.ToString();
        foreach (var star in stars)
        {
            // The star at index i is lit when qtdStars > i; for example, 2 stars out of three
            // images lights indexes 0 and 1. An image listed twice gets its first index.
            star.sprite = qtdStars > stars.IndexOf(star) ? GameManager.starON : GameManager.starOFF;
        }

        btnNext.gameObject.SetActive(!GameManager.IsLastMiniGame);
        this.gameObject.SetActive(true);
        TimeManager.BlockUI(true);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}
