/*
 * Waits for a Kinect hand close on pipe 0 and then finishes, clearing onHandClosed. It needs
 * _pipesList to already hold at least one pipe. Skipping deletes the tutorial structure and ends
 * the event without clearing the callback.
 */
using UnityEngine;
using UnityEngine.Events;

public class G4SisTratE2KInputCloseHandController : GuideEventController
{

    private G4SistTratamentoController manager;

    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        manager._kinectHands.onHandClosed = OnKinectHandClosed;
    }

    public override void StartEvent()
    {
        base.StartEvent();
    }

    public override void EventFinished()
    {
        manager._kinectHands.onHandClosed = null;
        base.EventFinished();
    }

    public override void OnSkip()
    {
        manager = (G4SistTratamentoController)MiniGameManager;
        manager.DeleteTutorialStructure();
        base.EventFinished();
    }

    public void OnKinectHandClosed(SisTratPipeHolder pipe)
    {
        // A closed hand over any other pipe does nothing.
        if (pipe == manager._pipesList[0])
        {
            EventFinished();
        }
    }
}
