/*
 * Holds a game-wide time scale in static state, which the scaled delta times, the pause flag and
 * LeanTween's manual clock all follow. Init must run before SetTimeScale so the change delegate is
 * not null when it is invoked.
 */
using UnityEngine;

public class TimeController : MonoBehaviour
{
    static float _timeScale = 1f;
    public static float timeScale => _timeScale;
    public static float deltaTime => Time.deltaTime * timeScale;
    public static float fixedDeltaTime => Time.fixedDeltaTime * timeScale;
    
    /// <summary>
    /// Any scale below 1 counts as paused, not only 0.
    /// </summary>
    public static bool GamePaused => timeScale < 1f;
    public static bool UIBlocked = false;

    public GameObject goMenuPause;

    public delegate void TimeScaleChanged();
    public TimeScaleChanged OnTimeScaleChanged;

    public void Empty() { }

    public void Init()
    {
        OnTimeScaleChanged = new TimeScaleChanged(Empty);
        UIBlocked = false;
    }

    // Tweens on manual time (LeanTween's setUseManualTime) follow the game's time.
    void Update() => LeanTween.dtManual = deltaTime;

    public void SetTimeScale(float scale)
    {
        _timeScale = scale;
        OnTimeScaleChanged();
    }
    
    public void BlockUI(bool active)
    {
        SetTimeScale(active ? 0 : 1);
        // While UIBlocked is set, the minigame's pause keys are ignored.
        UIBlocked = active;
    }

    public void SetPause(bool pause, bool raiseInterface = true)
    {
        SetTimeScale(pause ? 0 : 1);
        if (goMenuPause) goMenuPause.SetActive(pause ? raiseInterface : false);
    }

    public static System.Collections.IEnumerator WaitForSeconds(float timer)
    {
        // Counts down scaled time, so at a scale of 0 the wait never ends.
        while (timer > 0)
        {
            timer -= deltaTime;
            yield return null;
        }
    }
}
