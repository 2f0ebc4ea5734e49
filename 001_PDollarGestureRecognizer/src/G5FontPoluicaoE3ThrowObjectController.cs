/*
 * Throw tutorial step: loading lets the player move and throw, and the step finishes when the
 * object from the grab step is absorbed. An absorb before StartEvent is held in isFineshed and
 * completed when StartEvent runs; skipping destroys the object and finishes directly.
 */
using UnityEngine;

public class G5FontPoluicaoE3ThrowObjectController : GuideEventController
{
    internal FontesPoluicaoObject instance;
    private bool isStarted;
    private bool isFineshed;

    public override void LoadEvent()
    {
        base.LoadEvent();
        // instance must already have been set by the grab step's load.
        instance.AbsorbTutorial(EventFinished);
        TimeManager.SetPause(false, true);
        PlayerMoviment.enabled = true;
        var control = (G5FontesDePoluicaoController)MiniGameManager;
        control.character.CurrentChar.canMove = true;
        control.canThrow = true;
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
