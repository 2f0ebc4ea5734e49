/*
 * Tutorial controller for the second phase, registering two guided steps with the base tutorial.
 * Both steps bind their GuideEventController's LoadEvent directly in Init, so E5ThrowObjectQuimico
 * and E6ThrowObjectAlgas must be assigned first. Each start handler points the controller's
 * OnFinished back at the matching finish handler before starting it. The finish handler then
 * reports that step's type through EventFineshed.
 */
using UnityEngine;

public class FontesPoluicaoF2Start : TutorialController
{
    [Header("Local References")]
    public GuideEventController E5ThrowObjectQuimico;
    public GuideEventController E6ThrowObjectAlgas;

    public override void Init()
    {
        base.Init();
        events.Add(new TutorialEvent
        {
            Type = TutorialEventsType.G5FontPoluicaoE5ThrowObjectQuimico,
            LoadEvent = E5ThrowObjectQuimico.LoadEvent,
            EventMethod = G5FontPoluicaoE5ThrowObjectQuimico,
            OnFinish = G5FontPoluicaoE5ThrowObjectQuimicoOnFinish,
            OnSkip = G5FontPoluicaoE5ThrowObjectQuimicoOnSkip
        });
        events.Add(new TutorialEvent
        {
            Type = TutorialEventsType.G5FontPoluicaoE6ThrowObjectAlgas,
            LoadEvent = E6ThrowObjectAlgas.LoadEvent,
            EventMethod = G5FontPoluicaoE6ThrowObjectAlgas,
            OnFinish = G5FontPoluicaoE6ThrowObjectAlgasOnFinish,
            OnSkip = G5FontPoluicaoE6ThrowObjectAlgasOnSkip
        });
    }
    public void G5FontPoluicaoE5ThrowObjectQuimico()
    {
        // Hooked before StartEvent so that a finish raised during the start call still reports the
        // E5 type.
        E5ThrowObjectQuimico.OnFinished = G5FontPoluicaoE5ThrowObjectQuimicoOnFinish;
        E5ThrowObjectQuimico.StartEvent();
    }
    public void G5FontPoluicaoE5ThrowObjectQuimicoOnFinish()
    {
        EventFineshed(TutorialEventsType.G5FontPoluicaoE5ThrowObjectQuimico);
    }
    public void G5FontPoluicaoE5ThrowObjectQuimicoOnSkip()
    {
        E5ThrowObjectQuimico.OnSkip();
    }
    public void G5FontPoluicaoE6ThrowObjectAlgas()
    {
        // Same ordering as E5: hook the finish handler first, then start.
        E6ThrowObjectAlgas.OnFinished = G5FontPoluicaoE6ThrowObjectAlgasOnFinish;
        E6ThrowObjectAlgas.StartEvent();
    }
    public void G5FontPoluicaoE6ThrowObjectAlgasOnFinish()
    {
        EventFineshed(TutorialEventsType.G5FontPoluicaoE6ThrowObjectAlgas);
    }
    public void G5FontPoluicaoE6ThrowObjectAlgasOnSkip()
    {
        E6ThrowObjectAlgas.OnSkip();
    }
}
