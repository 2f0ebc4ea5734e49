/*
 * Rebuilds the 3x3 tutorial stage at load, then waits for pipe 0 to rotate. isBlocked is cleared
 * and OnRotate is subscribed only in StartEvent, so a rotation before the start cannot finish the
 * event. OnSkip checks manager because LoadEvent may never have assigned it.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class G4SisTratE4MInputRotatePipeController : GuideEventController
{

    private G4SistTratamentoController manager;

    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        manager.tutorialLevelConfig = new G4SisTratLevelConfig() { Collums = 3, Rows = 3, SpecialPipes = 3, Steps = 6 };

        List<int> indexSpecialPipes = new List<int>() { 2, 4, 6 };
        manager.CreateStageTutorial(4, indexSpecialPipes, false);
    }

    public override void StartEvent()
    {
        manager._pipesList[0].isBlocked = false;
        manager._pipesList[0].OnRotate += EventFinished;

        base.StartEvent();
    }

    public override void EventFinished()
    {
        // Undoes both StartEvent changes in the reverse role, blocking the pipe and removing the
        // handler, before the base finish.
        manager._pipesList[0].isBlocked = true;
        manager._pipesList[0].OnRotate -= EventFinished;
        base.EventFinished();
    }

    public override void OnSkip()
    {
        if (manager)
        {
            manager.DeleteTutorialStructure();
        }
        base.EventFinished();
    }
}
