/*
 * Pipe-puzzle step that unblocks pipe 4 and finishes when the fixed last pipe connects. Finishing
 * re-blocks pipe 4, unsubscribes and fades the pipe holder out. Only in the fade's callback does
 * it destroy the game and call the base finish. A skip deletes the tutorial structure instead.
 */
using UnityEngine;

public class G4SisTratE12ResidenciasController : GuideEventController
{
    G4SistTratamentoController manager;
    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;
    }

    public override void StartEvent()
    {
        manager._pipesList[4].isBlocked = false;
        manager._fixedLastPipe.OnConect += EventFinished;

        base.StartEvent();
    }
    public override void EventFinished()
    {
        manager._pipesList[4].isBlocked = true;
        manager._fixedLastPipe.OnConect -= EventFinished;

        manager.FadePipeHolder(false, () =>
        {
            manager.DestroyGame(); base.EventFinished();
        });
    }

    public override void OnSkip()
    {
        manager = (G4SistTratamentoController)MiniGameManager;
        manager.DeleteTutorialStructure();

        base.EventFinished();
    }
}
