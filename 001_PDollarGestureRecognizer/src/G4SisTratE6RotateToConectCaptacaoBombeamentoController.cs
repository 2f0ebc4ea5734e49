/*
 * Lets pipe 7 move and finishes when it connects, even if that happens between LoadEvent and
 * StartEvent. The OnConect handler is attached at load, and isFineshed records an early
 * connection. isStarted holds back the real finish until StartEvent replays it. That finish
 * re-blocks pipes 6 and 7, unsubscribes and calls the base.
 */
using UnityEngine;
using UnityEngine.Events;

public class G4SisTratE6RotateToConectCaptacaoBombeamentoController : GuideEventController
{
    private G4SistTratamentoController manager;
    private bool isStarted;
    private bool isFineshed;

    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        manager._pipesList[7].isBlocked = false;

        manager._pipesList[7].OnConect += EventFinished;
    }

    public override void StartEvent()
    {
        base.StartEvent();

        isStarted = true;

        // Checking IsConnected directly also covers a connection that was already in place before
        // the handler was attached.
        if (isFineshed || manager._pipesList[7].IsConnected)
        {
            EventFinished();
        }
    }

    public override void EventFinished()
    {
        isFineshed = true;
        // Before StartEvent this only sets the flag, so the base finish never runs ahead of the
        // start.
        if (isStarted)
        {
            manager._pipesList[6].isBlocked = true;
            manager._pipesList[7].isBlocked = true;
            manager._pipesList[7].OnConect -= EventFinished;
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
