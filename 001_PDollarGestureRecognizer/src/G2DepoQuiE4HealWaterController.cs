/*
 * Tutorial step that unpauses time and enables healing input on the controller. The tablet build
 * uses the swipe controller, and other builds use the foot-heal component in tutorial mode. On
 * tablet the swipe callback ends the step through TimeFineshed. Otherwise KinectCounter counts
 * foot-heal callbacks and ends the step on the 30th.
 */
using UnityEngine;

public class G2DepoQuiE4HealWaterController : GuideEventController
{
    #region Local
    [Range(0, 30)]
    public float delayTime;
    public ParticleSystem healParticle;

    G2DepoQuiController manager;

    int counter;
    #endregion

    #region Delegate && Events
    public override void StartEvent()
    {
        base.StartEvent();
        
        manager = (G2DepoQuiController)MiniGameManager;

        TimeManager.SetPause(false, true);

        ActivateHeal(true);

    }
    #endregion

    #region Methods
    public override void OnSkip()
    {
        TimeFineshed();
    }

    public void ActivateHeal(bool isOn)
    {
        if (GameController.VersaoTablet)
        {
            manager._swipeController.SetState(isOn, isOn, TimeFineshed);
        }
        else
        {
            manager._footHeal.enabled = isOn;
            manager._footHeal.isTutorial = isOn;

            manager._footHeal.callBackTutorial = KinectCounter;
        }
    }

    public void TimeFineshed()
    {
        // The foot-heal example particle belongs only to the non-tablet path, so it is stopped
        // only there.
        if(!GameController.VersaoTablet)
            manager._footHeal.particleExample.Stop();

        ActivateHeal(false);

        healParticle.Stop();
        EventFinished();
    }

    public void KinectCounter()
    {
        counter++;
        if(counter >= 30)
        {
            TimeFineshed();
        }
    }
    #endregion
}
