/*
 * Pipe-puzzle tutorial step. Loading unpauses time. Starting unblocks pipes 0 to 2 and waits for
 * pipe 3's OnConect. Finishing blocks those pipes again and unsubscribes before the base finish. A
 * skip deletes the tutorial structure and calls the base finish directly, without re-blocking.
 */
using UnityEngine;

public class G4SisTratE10RotateReservatorioController : GuideEventController
{
    G4SistTratamentoController manager;
    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        TimeManager.SetPause(false, true);
    }

    public override void StartEvent()
    {
        base.StartEvent();

        manager._pipesList[0].isBlocked = false;
        manager._pipesList[1].isBlocked = false;
        manager._pipesList[2].isBlocked = false;

        manager._pipesList[3].OnConect += EventFinished;
    }

    public override void EventFinished()
    {
        manager._pipesList[0].isBlocked = true;
        manager._pipesList[1].isBlocked = true;
        manager._pipesList[2].isBlocked = true;

        manager._pipesList[3].OnConect -= EventFinished;

        base.EventFinished();
    }

    public override void OnSkip()
    {
        manager = (G4SistTratamentoController)MiniGameManager;
        manager.DeleteTutorialStructure();
        
        base.EventFinished();
    }
}
