/*
 * Clears isBlocked on pipes 8 and 5 at load and ends the step when pipe 2 connects. For example,
 * if pipe 2 connects during load, EventFinished only sets isFineshed. StartEvent then sees that
 * flag and completes, re-blocking 8 and 5 and removing the handler.
 */
using UnityEngine;
using UnityEngine.Events;

public class G4SisTratE7ConectCloracaoController : GuideEventController
{

    private G4SistTratamentoController manager;
    private bool isStarted;
    private bool isFineshed;

    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        manager._pipesList[8].isBlocked = false;
        manager._pipesList[5].isBlocked = false;

        // The connection that counts is pipe 2's, although pipes 8 and 5 are the ones unblocked.
        manager._pipesList[2].OnConect += EventFinished;
    }

    public override void StartEvent()
    {
        base.StartEvent();

        isStarted = true;
        // IsConnected is checked as well, in case pipe 2 was already connected before this step
        // subscribed.
        if (isFineshed || manager._pipesList[2].IsConnected)
        {
            EventFinished();
        }
    }

    public override void EventFinished()
    {
        isFineshed = true;
        if (isStarted)
        {
            manager._pipesList[8].isBlocked = true;
            manager._pipesList[5].isBlocked = true;
            manager._pipesList[2].OnConect -= EventFinished;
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
