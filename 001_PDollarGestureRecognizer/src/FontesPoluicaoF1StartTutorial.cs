/*
 * Tutorial controller that registers four guided steps with the base tutorial, from showing an
 * object to throwing one of a second kind. Each TutorialEvent pairs an event type with load,
 * start, finish and skip callbacks. The start callback points the matching GuideEventController's
 * OnFinished back here and then starts it. The finish callback reports the same type through
 * EventFineshed, and the skip callback hands cleanup to the guide controller's own OnSkip.
 */
using System;
using UnityEngine;

public class FontesPoluicaoF1StartTutorial : TutorialController
{
    [Header("Local References")]
    public GuideEventController E1ShowObject;
    public GuideEventController E2MoveAndGrabObject;
    public GuideEventController E3ThrowObject;
    public GuideEventController E4ThrowObjectOrganico;

    public override void Init()
    {
        base.Init();

        // E1's load goes through a wrapper, so E1ShowObject is read only when the event loads; the
        // other three bind their controller's LoadEvent right here, so those fields must already
        // be assigned when Init runs.
        events.Add(new TutorialEvent
        {
            Type = TutorialEventsType.G5FontPoluicaoE1ShowObject,
            LoadEvent = G5FontPoluicaoE1ShowObjectLoadEvent,
            EventMethod = G5FontPoluicaoE1ShowObject,
            OnFinish = G5FontPoluicaoE1ShowObjectOnFinish,
            OnSkip = G5FontPoluicaoE1ShowObjectOnSkip
        });
        events.Add(new TutorialEvent
        {
            Type = TutorialEventsType.G5FontPoluicaoE2MoveAndGrabObject,
            LoadEvent = E2MoveAndGrabObject.LoadEvent,
            EventMethod = G5FontPoluicaoE2MoveAndGrabObject,
            OnFinish = G5FontPoluicaoE2MoveAndGrabObjectOnFinish,
            OnSkip = G5FontPoluicaoE2MoveAndGrabObjectOnSkip
        });
        events.Add(new TutorialEvent
        {
            Type = TutorialEventsType.G5FontPoluicaoE3ThrowObject,
            LoadEvent = E3ThrowObject.LoadEvent,
            EventMethod = G5FontPoluicaoE3ThrowObject,
            OnFinish = G5FontPoluicaoE3ThrowObjectOnFinish,
            OnSkip = G5FontPoluicaoE3ThrowObjectOnSkip
        });
        events.Add(new TutorialEvent
        {
            Type = TutorialEventsType.G5FontPoluicaoE4ThrowObjectOrganico,
            LoadEvent = E4ThrowObjectOrganico.LoadEvent,
            EventMethod = G5FontPoluicaoE4ThrowObjectOrganico,
            OnFinish = G5FontPoluicaoE4ThrowObjectOrganicoOnFinish,
            OnSkip = G5FontPoluicaoE4ThrowObjectOrganicoOnSkip
        });
    }

    /// <summary>
    /// Defers reading E1ShowObject until load time instead of binding it during Init.
    /// </summary>
    private void G5FontPoluicaoE1ShowObjectLoadEvent()
    {
        E1ShowObject.LoadEvent();
    }

    public void G5FontPoluicaoE1ShowObject()
    {
        // OnFinished is set before StartEvent so that a finish raised by the guide controller,
        // even during the start call, is reported under this event's type.
        E1ShowObject.OnFinished = G5FontPoluicaoE1ShowObjectOnFinish;
        E1ShowObject.StartEvent();
    }
    public void G5FontPoluicaoE1ShowObjectOnFinish()
    {
        // The type passed here is the one registered for this step in Init; the E2 to E4 handlers
        // below follow the same start, finish and skip pattern.
        EventFineshed(TutorialEventsType.G5FontPoluicaoE1ShowObject);
    }
    public void G5FontPoluicaoE1ShowObjectOnSkip()
    {
        E1ShowObject.OnSkip();
    }
    public void G5FontPoluicaoE2MoveAndGrabObject()
    {
        E2MoveAndGrabObject.OnFinished = G5FontPoluicaoE2MoveAndGrabObjectOnFinish;
        E2MoveAndGrabObject.StartEvent();
    }
    public void G5FontPoluicaoE2MoveAndGrabObjectOnFinish()
    {
        EventFineshed(TutorialEventsType.G5FontPoluicaoE2MoveAndGrabObject);
    }
    public void G5FontPoluicaoE2MoveAndGrabObjectOnSkip()
    {
        E2MoveAndGrabObject.OnSkip();
    }
    public void G5FontPoluicaoE3ThrowObject()
    {
        E3ThrowObject.OnFinished = G5FontPoluicaoE3ThrowObjectOnFinish;
        E3ThrowObject.StartEvent();
    }
    public void G5FontPoluicaoE3ThrowObjectOnFinish()
    {
        EventFineshed(TutorialEventsType.G5FontPoluicaoE3ThrowObject);
    }
    public void G5FontPoluicaoE3ThrowObjectOnSkip()
    {
        E3ThrowObject.OnSkip();
    }
    public void G5FontPoluicaoE4ThrowObjectOrganico()
    {
        E4ThrowObjectOrganico.OnFinished = G5FontPoluicaoE4ThrowObjectOrganicoOnFinish;
        E4ThrowObjectOrganico.StartEvent();
    }
    public void G5FontPoluicaoE4ThrowObjectOrganicoOnFinish()
    {
        EventFineshed(TutorialEventsType.G5FontPoluicaoE4ThrowObjectOrganico);
    }
    public void G5FontPoluicaoE4ThrowObjectOrganicoOnSkip()
    {
        E4ThrowObjectOrganico.OnSkip();
    }
}
