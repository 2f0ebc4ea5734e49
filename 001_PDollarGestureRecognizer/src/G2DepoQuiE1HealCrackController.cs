/*
 * Tutorial step that spawns one crack under the controller's crack holder, unpauses time and puts
 * holder 21 into tutorial mode with that crack, a heal callback and the configured seconds and
 * clicks. While the step is waiting, Update tests that holder every frame. Healing the crack or
 * skipping re-pauses time and finishes the step, and isFineshed stops the per-frame tests.
 */
using UnityEngine;

public class G2DepoQuiE1HealCrackController : GuideEventController
{
    #region Local
    private G2DepoQuiController manager;
    private DepoQuiCrack crack;

    [Header("Local Configs")]
    [Range(1, 10)]
    public float clicksToFinish = 3;
    [Range(0.1f, 10)]
    public float secondsToFinish = 3;

    private bool isFineshed;
    #endregion

    #region Delegate && Events
    public override void StartEvent()
    {
        base.StartEvent();

        manager = (G2DepoQuiController)MiniGameManager;
        NewCrack();

        TimeManager.SetPause(false, true);

        manager._holders[21].ActivateTutorialMode(crack, CrackHealed, secondsToFinish, clicksToFinish);
    }
    #endregion

    #region Methods
    void Update()
    {
        if(IsWaiting && !isFineshed)
        {
            manager.TestHolder(manager._holders[21]);
        }
    }

    public override void EventFinished()
    {
        isFineshed = true;
        base.EventFinished();
    }

    public override void OnSkip()
    {
        // manager is still null if a skip comes before StartEvent, so only the holder reset is
        // guarded.
        if (manager != null)
            manager._holders[21].DisableTutorialMode();

        CrackHealed();
    }

    void NewCrack()
    {
        crack = Instantiate(Resources.Load("ArtsContents/MiniGames/G2 - Depositos Quimicos/Prefabs/PRF_G2_Crack", typeof(DepoQuiCrack)) as DepoQuiCrack);
        crack.transform.localScale = Vector3.one * 0.35f;
        crack.transform.SetParent(manager.cracksHolder);
        crack.Init();
    }

    public void CrackHealed()
    {
        TimeManager.SetPause(true, true);
        EventFinished();
    }
    #endregion
}
