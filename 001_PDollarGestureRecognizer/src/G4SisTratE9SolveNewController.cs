/*
 * Has the player solve a full 3x3 stage with every pipe unblocked and a fill duration set in the
 * inspector. CreateStage fades the pipe holder out, destroys the current game and builds a fresh
 * stage in the fade callback. It then points the manager's dialogue callbacks here, so success
 * finishes the step and failure rebuilds the stage. Finishing uses the same started and finished
 * flags to wait for StartEvent. It then marks every pipe finished, switches to the completion fill
 * duration and fades out before destroying the game.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class G4SisTratE9SolveNewController : GuideEventController
{
    [Header("Configs")]
    [Range(0, 60f)]
    public float fillDurationTutorial;
    private G4SistTratamentoController manager;
    private bool isStarted;
    private bool isFineshed;

    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        TimeManager.SetPause(false, true);

        CreateStage();
    }

    private void CreateStage()
    {
        manager.tutorialLevelConfig = new G4SisTratLevelConfig() { Collums = 3, Rows = 3, SpecialPipes = 3, Steps = 6, FillDuration = fillDurationTutorial };

        List<int> indexSpecialPipes = new List<int>() { 2, 4, 6 };

        // The stage is rebuilt inside the fade callback, so _pipesList only holds the new,
        // unblocked pipes after the fade ends.
        manager.FadePipeHolder(false, delegate ()
        {
            manager.DestroyGame();
            manager.CreateStageTutorial(-1, indexSpecialPipes, true);

            foreach (SisTratPipeHolder pipe in manager._pipesList)
            {
                pipe.isBlocked = false;
            }
        });

        // These are plain assignments, so they replace any earlier handlers. Because PipeFail
        // calls CreateStage, each failure rebuilds the stage with the same config.
        manager.onDialogueFineshed = EventFinished;
        manager.onDialogueFail = PipeFail;
    }

    public override void StartEvent()
    {
        base.StartEvent();

        isStarted = true;
        if (isFineshed) { EventFinished(); }
    }
    public override void EventFinished()
    {
        isFineshed = true;

        if (isStarted)
        {
            // The last pipe is forced connected, and its image scale reset to one, before every
            // pipe is finished.
            manager._fixedLastPipe.IsConnected = true;
            manager._fixedLastPipe.rtImgsHolder.localScale = Vector3.one;

            manager._fillDuration = manager._fillDurationOnComplete;

            for (int i = 0; i < manager._pipesList.Count; i++)
            {
                manager._pipesList[i].SetFinish();
            }
            manager.FadePipeHolder(false, delegate ()
            {
                manager.DestroyGame();
                // The base finish runs only after the fade completes, so the step ends once the
                // board has been destroyed.
                base.EventFinished();
            });
        }
    }

    public void PipeFail()
    {
        CreateStage();
    }

    public override void OnSkip()
    {
        manager = (G4SistTratamentoController)MiniGameManager;
        manager.DeleteTutorialStructure();
        base.EventFinished();
    }
}
