/*
 * Sets up a tutorial step on a 3x3 stage built through G4SistTratamentoController, unpauses time
 * and turns on the Kinect raycast, then finishes once the hand hovers pipe 0. Finishing clears the
 * hover callback, while skipping deletes the tutorial structure instead.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class G4SisTratE1KInputContactController : GuideEventController
{

    private G4SistTratamentoController manager;
    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        // The config is assigned before CreateStageTutorial is called, which gets indices 2, 4 and
        // 6 as its special pipes.
        manager.tutorialLevelConfig = new G4SisTratLevelConfig() { Collums = 3, Rows = 3, SpecialPipes = 3, Steps = 6 };

        TimeManager.SetPause(false, true);

        List<int> indexSpecialPipes = new List<int>() { 2, 4, 6 };
        manager.CreateStageTutorial(4, indexSpecialPipes, false);

        manager._kinectHands.onHover = OnKinectHover;

        manager.KinectRaycastStatus(true);
        // Pipe 0 is the only entry whose isBlocked this step clears, and it is the same entry
        // OnKinectHover compares against.
        manager._pipesList[0].isBlocked = false;
    }

    public override void EventFinished()
    {
        // manager stays null until LoadEvent runs, so this check avoids a null dereference when
        // the event ends before loading.
        if (manager)
        {
            manager._kinectHands.onHover = null;
        }
        base.EventFinished();
    }

    public override void OnSkip()
    {
        manager = (G4SistTratamentoController)MiniGameManager;
        manager.DeleteTutorialStructure();
        base.EventFinished();
    }

    public void OnKinectHover(SisTratPipeHolder pipe)
    {
        // Hovers over any other pipe are ignored.
        if (pipe == manager._pipesList[0])
        {
            EventFinished();
        }
    }
}
