/*
 * Tutorial step with two cracks bound to holders 18 and 22, each holder with its own heal
 * callback. Update tests both holders every frame while the step is waiting. The step finishes
 * once the heal callbacks have run twice in total. EventFinished re-pauses time before the base
 * finish.
 */
using UnityEngine;

public class G2DepoQuiE2HealTwoCrackController : GuideEventController
{
    #region Local
    private G2DepoQuiController manager;
    private DepoQuiCrack crackOne;
    private DepoQuiCrack crackTwo;

    [Header("Local Configs")]
    [Range(1, 10)]
    public float clicksToFinish = 3;
    [Range(0.1f, 10)]
    public float secondsToFinish = 3;

    private int crackHealed;
    #endregion

    #region Delegate && Events
    public override void StartEvent()
    {
        base.StartEvent();

        manager = (G2DepoQuiController)MiniGameManager;
        crackOne = NewCrack();
        crackTwo = NewCrack();

        TimeManager.SetPause(false, true);

        manager._holders[18].ActivateTutorialMode(crackOne, CrackOneHealed, secondsToFinish, clicksToFinish);
        manager._holders[22].ActivateTutorialMode(crackTwo, CrackTwoHealed, secondsToFinish, clicksToFinish);
    }

    public override void OnSkip()
    {
        if (manager != null)
        {
            manager._holders[18].DisableTutorialMode();
            manager._holders[22].DisableTutorialMode();
        }

        // A skip goes straight to EventFinished, which still re-pauses time.
        EventFinished();
    }
    #endregion

    #region Methods
    void Update()
    {
        if(IsWaiting)
        {
            manager.TestHolder(manager._holders[18]);
            manager.TestHolder(manager._holders[22]);
        }

    }

    DepoQuiCrack NewCrack()
    {
        DepoQuiCrack crack = Instantiate(Resources.Load("ArtsContents/MiniGames/G2 - Depositos Quimicos/Prefabs/PRF_G2_Crack", typeof(DepoQuiCrack)) as DepoQuiCrack);
        crack.transform.localScale = Vector3.one * 0.35f;
        crack.transform.SetParent(manager.cracksHolder);
        crack.Init();
        return crack;
    }

    public void CrackOneHealed()
    {
        crackHealed++;
        // Both callbacks share one counter, so the order of healing does not matter. After one
        // heal the counter is 1, and after the second it is 2 and the step ends.
        if (crackHealed > 1)
            EventFinished();
    }

    public void CrackTwoHealed()
    {
        crackHealed++;
        if (crackHealed > 1)
            EventFinished();
    }

    public override void EventFinished()
    {
        TimeManager.SetPause(true, true);

        base.EventFinished();
    }
    #endregion
}
