/*
 * Finishes when pipe 0 rotates, using EventFinished subscribed to its OnRotate at load. Finishing
 * sets isBlocked back to true and unsubscribes, so later rotations cannot end the event again.
 */
using UnityEngine;
using UnityEngine.Events;

public class G4SisTratE3KInputRotatePipeController : GuideEventController
{
    private G4SistTratamentoController manager;

    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        // Needs the stage from an earlier step, with at least one entry in _pipesList.
        manager._pipesList[0].OnRotate += EventFinished;
    }

    public override void StartEvent()
    {
        base.StartEvent();
    }



    public override void OnSkip()
    {
        manager = (G4SistTratamentoController)MiniGameManager;
        manager.DeleteTutorialStructure();
        base.EventFinished();
    }

    public override void EventFinished()
    {
        manager._pipesList[0].isBlocked = true;
        manager._pipesList[0].OnRotate -= EventFinished;
        base.EventFinished();
    }
}
