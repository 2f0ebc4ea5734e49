/*
 * Unblocks pipe 2 and finishes when _fixedLastPipe connects, recording early connections in
 * isFineshed and holding the real finish until isStarted. If the last pipe is already connected
 * when StartEvent runs, the step completes at once. The finish re-blocks pipe 2 and removes the
 * OnConect handler.
 */
using UnityEngine;
using UnityEngine.Events;

public class G4SisTratE8RotateToConectCloracaoController : GuideEventController
{
    private G4SistTratamentoController manager;
    private bool isStarted;
    private bool isFineshed;
    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        manager._pipesList[2].isBlocked = false;
        manager._fixedLastPipe.OnConect += EventFinished;
    }

    public override void StartEvent()
    {
        base.StartEvent();

        isStarted = true;
        if (isFineshed || manager._fixedLastPipe.IsConnected)
        {
            EventFinished();
        }
    }

    public override void EventFinished()
    {
        isFineshed = true;
        if (isStarted)
        {
            manager._pipesList[2].isBlocked = true;
            // Unsubscribing keeps later connections from calling the base finish a second time.
            manager._fixedLastPipe.OnConect -= EventFinished;
            base.EventFinished();
        }
    }

    public override void OnSkip()
    {
        manager = (G4SistTratamentoController)MiniGameManager;
        manager.DeleteTutorialStructure();
        base.EventFinished();
    }
}
