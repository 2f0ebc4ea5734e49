/*
 * Registers the two DepoQui tutorial steps, healing one crack and then two, and runs each through
 * its GuideEventController. Starting a step hooks the controller's OnFinished to a handler that
 * reports completion through EventFineshed. Skipping a step forwards to the controller's OnSkip.
 */
using System;
using UnityEngine;

public class DepoQuiF1StartTutorial : TutorialController
{
    [Header("Local References")]
    public GuideEventController E1HealCrack;
    public GuideEventController E2HealTwoCrack;

    #region Initial Methods
    public override void Init()
    {
        base.Init();

        // Events are added in play order, after base.Init has run.
        events.Add(new TutorialEvent
        {
            Type = TutorialEventsType.G2DepoQuiE1HealCrack,

            LoadEvent = Empty,
            EventMethod = G2DepoQuiE1HealCrack,

            OnFinish = G2DepoQuiE1HealCrackOnFinish,
            OnSkip = G2DepoQuiE1HealCrackOnSkip
        });

        events.Add(new TutorialEvent
        {
            Type = TutorialEventsType.G2DepoQuiE2HealTwoCrack,

            LoadEvent = Empty,
            EventMethod = G2DepoQuiE2HealTwoCrack,

            OnFinish = G2DepoQuiE2HealTwoCrackOnFinish,
            OnSkip = G2DepoQuiE2HealTwoCrackOnSkip
        });
    }
    #endregion

    #region E1HealCrack
    public void G2DepoQuiE1HealCrack()
    {
        // The finish hook is set before StartEvent so it is in place while the step runs.
        E1HealCrack.OnFinished = G2DepoQuiE1HealCrackOnFinish;
        E1HealCrack.StartEvent();
    }

    public void G2DepoQuiE1HealCrackOnFinish()
    {
        EventFineshed(TutorialEventsType.G2DepoQuiE1HealCrack);
    }

    public void G2DepoQuiE1HealCrackOnSkip()
    {
        E1HealCrack.OnSkip();
    }
    #endregion

    #region E2HealTwoCrack
    public void G2DepoQuiE2HealTwoCrack()
    {
        // Same pattern as the first step: hook first, then start.
        E2HealTwoCrack.OnFinished = G2DepoQuiE2HealTwoCrackOnFinish;
        E2HealTwoCrack.StartEvent();
    }

    public void G2DepoQuiE2HealTwoCrackOnFinish()
    {
        EventFineshed(TutorialEventsType.G2DepoQuiE2HealTwoCrack);
    }

    public void G2DepoQuiE2HealTwoCrackOnSkip()
    {
        E2HealTwoCrack.OnSkip();
    }
    #endregion
}
