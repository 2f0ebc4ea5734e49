/*
 * Move-and-grab tutorial step: loading passes the object on, lets the player move and unpauses
 * time, and the step finishes once the object is collected. A collect during load, before
 * StartEvent, is remembered in isFineshed and replayed when StartEvent runs.
 */
using UnityEngine;

public class G5FontPoluicaoE2MoveAndGrabObjectController : GuideEventController
{
    public G5FontPoluicaoE3ThrowObjectController nextEvent;
    internal FontesPoluicaoObject instance;
    private bool isFineshed;
    private bool isStarted;

    public override void LoadEvent()
    {
        nextEvent.instance = instance;
        instance.CollectTutorial(EventFinished);
        TimeManager.SetPause(false, true);
        PlayerMoviment.enabled = true;
        var control = (G5FontesDePoluicaoController)MiniGameManager;
        control.character.CurrentChar.canMove = true;
    }
    public override void StartEvent()
    {
        base.StartEvent();
        isStarted = true;
        if (isFineshed)
            EventFinished();
    }

    public override void EventFinished()
    {
        PlayerMoviment.enabled = false;
        // Time is paused again once the grab is done, and a throw resumes it.
        TimeManager.SetPause(true, true);
        if (isStarted)
            base.EventFinished();
        else
            isFineshed = true;
    }

    public override void OnSkip()
    {
        if (instance)
            Destroy(instance.gameObject);
        // Movement is disabled as on a normal finish.
        PlayerMoviment.enabled = false;
        base.EventFinished();
    }
}
