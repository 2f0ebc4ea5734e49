/*
 * Pipe-puzzle step that unblocks pipe 3 and finishes when pipe 4 connects, then re-blocks pipe 3
 * and unsubscribes. A skip deletes the tutorial structure and calls the base finish directly.
 */
using UnityEngine;

public class G4SisTratE11RotateDistribuicaoController : GuideEventController
{
    G4SistTratamentoController manager;
    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;
    }

    public override void StartEvent()
    {
        manager._pipesList[3].isBlocked = false;
        manager._pipesList[4].OnConect += EventFinished;

        base.StartEvent();
    }

    public override void EventFinished()
    {
        manager._pipesList[3].isBlocked = true;
        manager._pipesList[4].OnConect -= EventFinished;

        base.EventFinished();
    }

    public override void OnSkip()
    {
        manager = (G4SistTratamentoController)MiniGameManager;
        manager.DeleteTutorialStructure();

        base.EventFinished();
    }
}
