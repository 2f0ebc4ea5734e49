/*
 * Clears isBlocked on pipes 3 and 6 and finishes when pipe 6 raises OnConect. manager is assigned
 * in StartEvent, so EventFinished depends on StartEvent having run first. Finishing re-blocks only
 * pipe 3 and removes the handler, leaving pipe 6 unblocked.
 */
using UnityEngine;
using UnityEngine.Events;

public class G4SisTratE5ConnectAtCaptacaoBombeamentoController : GuideEventController
{

    private G4SistTratamentoController manager;

    public override void LoadEvent()
    {
        base.LoadEvent();
    }

    public override void StartEvent()
    {
        base.StartEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        manager._pipesList[3].isBlocked = false;
        manager._pipesList[6].isBlocked = false;

        manager._pipesList[6].OnConect += EventFinished;
    }

    public override void EventFinished()
    {
        manager._pipesList[3].isBlocked = true;
        manager._pipesList[6].OnConect -= EventFinished;
        base.EventFinished();
    }

    public override void OnSkip()
    {
        manager = (G4SistTratamentoController)MiniGameManager;
        manager.DeleteTutorialStructure();
        base.EventFinished();
    }
}
