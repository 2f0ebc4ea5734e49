/*
 * Registers two tutorial steps in order, first showing the water heal and then healing the water,
 * and each step is run by a GuideEventController assigned in the inspector. Init appends them to
 * the base events list after base.Init. Each step method points its guide's OnFinished at a
 * handler that reports the step type through EventFineshed. A skip forwards to that guide's
 * OnSkip.
 */
using UnityEngine;

public class DepoQuiF2Start : TutorialController
{
    [Header("Local References")]
    public GuideEventController E3ShowWaterHeal;
    public GuideEventController E4HealWater;

    #region Initialization
    public override void Init()
    {
        base.Init();

        // 01
        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G2DepoQuiE3ShowWaterHeal,
            LoadEvent = Empty,
            EventMethod = G2DepoQuiE3ShowWaterHeal,
            OnFinish = G2DepoQuiE3ShowWaterHealOnFinish,
            OnSkip = G2DepoQuiE3ShowWaterHealOnSkip
        });

        // 02
        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G2DepoQuiE4HealWater,
            LoadEvent = Empty,
            EventMethod = G2DepoQuiE4HealWater,
            OnFinish = G2DepoQuiE4HealWaterOnFinish,
            OnSkip = G2DepoQuiE4HealWaterOnSkip
        });
    }
    #endregion

    #region Events
    public void G2DepoQuiE3ShowWaterHeal()
    {
        // The callback is wired before StartEvent so it is in place whenever the guide finishes.
        E3ShowWaterHeal.OnFinished = G2DepoQuiE3ShowWaterHealOnFinish;
        E3ShowWaterHeal.StartEvent();
    }
    public void G2DepoQuiE3ShowWaterHealOnFinish()
    {
        EventFineshed(TutorialEventsType.G2DepoQuiE3ShowWaterHeal);
    }
    public void G2DepoQuiE3ShowWaterHealOnSkip()
    {
        E3ShowWaterHeal.OnSkip();
    }

    public void G2DepoQuiE4HealWater()
    {
        E4HealWater.OnFinished = G2DepoQuiE4HealWaterOnFinish;
        E4HealWater.StartEvent();
    }
    public void G2DepoQuiE4HealWaterOnFinish()
    {
        EventFineshed(TutorialEventsType.G2DepoQuiE4HealWater);
    }
    public void G2DepoQuiE4HealWaterOnSkip()
    {
        E4HealWater.OnSkip();
    }
    #endregion
}
