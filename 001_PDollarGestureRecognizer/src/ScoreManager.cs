/*
 * Tracks a minigame's hits and combo, then turns them into a final score and star count. The
 * owning MiniGameController runs the coroutines that time the combo window. Start must run before
 * Scored counts anything, and Finish or Fail closes the session and writes the result into
 * performanceData. Score and Stars are recomputed on every read from the stored percentages.
 */
using System;
using UnityEngine;

public class ScoreManager {

    public bool isCounting;
    public PerformanceData performanceData;

    private ScoreConfig config;
    private MiniGameController manager;
    private Coroutine scoreCount;
    private int score, combo;
    float lifePercentage, remainPercentage;

    private bool isFineshed, isStarted;

    /// <summary>
    /// Until Finish stores lifePercentage it is 0, so Score reads as 0 before then.
    /// </summary>
    public int Score => GetScoreValue();
    public int Stars => GetStarsValue();

    private float BaseScore => config.BaseScore;
    private float Cooldown => config.Cooldown;
    private float MinLimit => config.MinLimit;
    private float MaxLimit => config.MaxLimit;

    public ScoreManager(ScoreConfig config, MiniGameController manager)
    {
        score = 0;
        combo = 1;
        remainPercentage = 0;

        isFineshed = false;
        isStarted = false;

        this.manager = manager;
        this.config = config;
        performanceData = new PerformanceData();
    }

    public void Start()
    {
        isStarted = true;
        performanceData.Start(GameController.CurrentMiniGameId, GameController.CurrentMiniGameLevel);
    }

    public void Scored()
    {
        if (!isStarted || isFineshed) return;

        score++;

        // A hit while the previous cooldown window is still open grows the combo; the old window
        // is stopped so each hit restarts a full Cooldown.
        if (isCounting)
        {
            combo++;
            manager.StopCoroutine(scoreCount);
        }

        scoreCount = manager.StartCoroutine(manager.ComboCounter(Cooldown));
    }

    /// <summary>
    /// Folds each new value into a running average that weights later values more: 60 then 80 gives
    /// 70, then 100 gives 85. A stored 0 counts as unset, so the next value replaces it.
    /// </summary>
    public void Scored(float remainPercentage)
    {
        if (this.remainPercentage == 0)
            this.remainPercentage = remainPercentage;
        else
            this.remainPercentage = (this.remainPercentage + remainPercentage) / 2;
    }

    public void Finish(int lifePercentage)
    {
        this.lifePercentage = lifePercentage;
        isFineshed = true;

        //Add performance & score
        float aciertos = config.IsDifCalc ? remainPercentage : lifePercentage;
        performanceData.Finish(aciertos / 100f, Score, Stars);
    }

    public void Fail()
    {
        isFineshed = true;

        //Add performance  & score
        performanceData.Finish(0, 0, 0);
    }

    private int GetStarsValue()
    {
        int stars = 0;

        if (lifePercentage >= MaxLimit)
            stars = 3;
        else if (lifePercentage >= MinLimit && lifePercentage < MaxLimit)
            stars = 2;
        else
            stars = 1;

        return stars;
    }

    private int GetScoreValue()
    {
        float finalScore = 0;

        // Example without IsDifCalc: BaseScore 10, combo 3 and lifePercentage 80 give 2400.
        if (config.IsDifCalc)
            finalScore = BaseScore * remainPercentage * lifePercentage;
        else
            finalScore = BaseScore * combo * lifePercentage;
        
        return (int)Math.Ceiling(finalScore);
    }

}

public class ScoreConfig
{
    public float BaseScore;
    public float Cooldown;
    public float MinLimit;
    public float MaxLimit;
    public bool IsDifCalc;

    public ScoreConfig(float baseScore, float cooldown, float minLimit, float maxLimit, bool isDifCalc = false)
    {
        BaseScore = baseScore;
        Cooldown = cooldown;
        MinLimit = minLimit;
        MaxLimit = maxLimit;
        IsDifCalc = isDifCalc;
    }
}
