using UnityEngine;

/// <summary>
/// Phase 1 tutorial. It registers the step that shows a polluted tank, with load, start, finish
/// and skip hooks.
/// </summary>
public class TratBioF1StartTutorial : TutorialController
{
    [Header("Local References")]
    public GuideEventController E1ShowFocoPoluicao;

    public override void Init()
    {
        // The base Init runs first, so that events exists before the step is added to it.
        base.Init();

        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G6TratBioE1ShowFocoPoluicao,
            LoadEvent = E1ShowFocoPoluicao.LoadEvent,
            EventMethod = G6TratBioE1ShowFocoPoluicao,
            OnFinish = G6TratBioE1ShowFocoPoluicaoOnFinish,
            OnSkip = G6TratBioE1ShowFocoPoluicaoOnSkip
        });
    }

    /// <summary>
    /// OnFinished is set again on every start, so the step's finish is reported back to this
    /// tutorial.
    /// </summary>
    public void G6TratBioE1ShowFocoPoluicao()
    {
        E1ShowFocoPoluicao.OnFinished = G6TratBioE1ShowFocoPoluicaoOnFinish;
        E1ShowFocoPoluicao.StartEvent();
    }

    public void G6TratBioE1ShowFocoPoluicaoOnFinish()
    {
        EventFineshed(TutorialEventsType.G6TratBioE1ShowFocoPoluicao);
    }

    public void G6TratBioE1ShowFocoPoluicaoOnSkip()
    {
        E1ShowFocoPoluicao.OnSkip();
    }
}
