/*
 * Registers two tutorial steps in order, first throwing an object and then moving the player, and
 * each step is run by a GuideEventController assigned in the inspector. Init appends them to the
 * base events list after base.Init. Each step method points its guide's OnFinished at a handler
 * that reports the step type through EventFineshed. A skip forwards to that guide's OnSkip.
 */
using UnityEngine;

public class DejSolF1StartTutorial : TutorialController
{
    [Header("Local References")]
    public GuideEventController E1ThrowObject;
    public GuideEventController E2MovePlayer;

    #region Initialization
    public override void Init()
    {
        base.Init();

        // 01
        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G3DejSolE1ThrowObject,
            LoadEvent = Empty,
            EventMethod = G3DejSolE1ThrowObject,
            OnFinish = G3DejSolE1ThrowObjectOnFinish,
            OnSkip = G3DejSolE1ThrowObjectOnSkip
        });

        // 02
        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G3DejSolE2MovePlayer,
            LoadEvent = Empty,
            EventMethod = G3DejSolE2MovePlayer,
            OnFinish = G3DejSolE2MovePlayerOnFinish,
            OnSkip = G3DejSolE2MovePlayerOnSkip
        });
    }
    #endregion

    #region Events
    public void G3DejSolE1ThrowObject()
    {
        // The callback is assigned before StartEvent so it is already in place whenever the guide
        // finishes.
        E1ThrowObject.OnFinished = G3DejSolE1ThrowObjectOnFinish;
        E1ThrowObject.StartEvent();
    }
    public void G3DejSolE1ThrowObjectOnFinish()
    {
        EventFineshed(TutorialEventsType.G3DejSolE1ThrowObject);
    }
    public void G3DejSolE1ThrowObjectOnSkip()
    {
        E1ThrowObject.OnSkip();
    }

    public void G3DejSolE2MovePlayer()
    {
        E2MovePlayer.OnFinished = G3DejSolE2MovePlayerOnFinish;
        E2MovePlayer.StartEvent();
    }
    public void G3DejSolE2MovePlayerOnFinish()
    {
        EventFineshed(TutorialEventsType.G3DejSolE2MovePlayer);
    }
    public void G3DejSolE2MovePlayerOnSkip()
    {
        E2MovePlayer.OnSkip();
    }
    #endregion
}
