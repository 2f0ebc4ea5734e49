using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

/// <summary>
/// Classe responsável por controlar todos os minigames
/// </summary>
public abstract class MiniGameController : LocalMonoBehaviour
{
    //Referências ao CanvasController, GameController...
    protected GameController gameController;
    protected TimeController timeController;
    protected CanvasController canvasController;
    protected KinectController kinectController;
    internal float Health = 1;
    public float GetHealth => Health;

    public ScoreManager score;
    protected StatusBarUI statusBar;

    //Dificuldades
    protected int levelStage;

    /// <summary>
    /// ID do jogo atual
    /// </summary>
    protected int currentGameID;

    /// <summary>
    /// Função carregar jogo
    /// </summary>
    public abstract void LoadGame();

    /// <summary>
    /// Função iniciar jogo
    /// </summary>
    /// <param name="level">Dificuldades do minigame</param>
    public abstract void StartGame(int level = 1);

    /// <summary>
    /// Função pausar jogo
    /// </summary>
    /// <param name="pause"></param>
    public abstract void PauseGame(bool pause);

    /// <summary>
    /// Função para parar o jogo
    /// </summary>
    public abstract void StopGame();

    /// <summary>
    /// Função para carregar as referências dos controllers
    /// </summary>
    protected virtual void LoadControllers()
    {
        // Registers this game's ID first so the log line and the later score start read the right
        // current game and level.
        if (GameController.CurrentMiniGameId != currentGameID)
            GameManager.SetMiniGame(currentGameID);

        // IDs and levels are zero-based; one is added only for display.
        print($"{(GameController.VersaoTablet ? "Mobile" : "Kinect")} - (Game:{GameController.CurrentMiniGameId + 1}//Level:{GameController.CurrentMiniGameLevel+1})");

        gameController = GameManager;

        // Without a game controller no other manager is fetched, so loading fails here with the
        // scene name instead of later with null references.
        if (gameController)
        {
            timeController = TimeManager;
            canvasController = CanvasManager;

            // The Kinect controller is only fetched outside the tablet build and stays null there.
            if (!GameController.VersaoTablet)
                kinectController = KinectManager;

            statusBar = canvasController.StatusBarUI;
        }
        else
            throw new Exception("Game Controller não encontrado! Level:" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        levelStage = 0;
    }

    /// <summary>
    /// Função para tirar vida
    /// </summary>
    /// <param name="dmg">Quantidade de vida</param>
    public virtual void TakeDamage(float dmg)
    {
        // Health stays in the 0 to 1 range; damage of 0.3 at health 0.2 gives 0, not -0.1.
        Health = Mathf.Clamp01(Health - dmg);
        CanvasManager.StatusBarUI.SetBar(Health);
    }


    private void Update()
    {
        // Pause
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            // While the UI is blocked the pause keys are ignored; otherwise the same keys toggle
            // pause on and off.
            if (!TimeController.UIBlocked)
            {
                canvasController.DefaultCanvas.GetComponentInChildren<CanvasPause>().SetPause(!TimeController.GamePaused);
            }
        }
    }

    /// <summary>
    /// Função para mostrar o resultado do jogo
    /// </summary>
    public virtual void ShowResult()
    {
        AudioManager.PlayOneShot(AudioEvent.All_EndGame);
        // Health is passed as a whole percentage: 0.423 becomes 43.
        score.Finish((int)Math.Ceiling(Health * 100f));

        // Finish must run before this so the performance record holds the final values.
        UserManager.NewScore(score.performanceData);

        CanvasManager.gameWin.Open(score.Score, score.Stars);
    }

    /// <summary>
    /// While this runs the score manager treats the next point as part of a combo; a new point
    /// stops and restarts it.
    /// </summary>
    public IEnumerator ComboCounter(float cooldown)
    {
        score.isCounting = true;
        yield return new WaitForSeconds(cooldown);
        score.isCounting = false;
    }

    public virtual void OnEndGame()
    {
        AudioManager.StopAllSounds();
    }

}
