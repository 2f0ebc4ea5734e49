using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the 5 by 5 tutorial board and shows it for timeDelay seconds.
/// </summary>
public class G4SisTratE13ShowPipesStepsController : GuideEventController
{
    [Range(0f, 5)]
    public float timeDelay;

    G4SistTratamentoController manager;
    public override void LoadEvent()
    {
        base.LoadEvent();

        manager = (G4SistTratamentoController)MiniGameManager;

        manager.tutorialLevelConfig = new G4SisTratLevelConfig
        {
            Collums = 5,
            Rows = 5,
            SpecialPipes = 5,
            Steps = 4,
        };

        // Path positions 0 to 4 each get a special pipe.
        List<int> indexSpecialPipes = new List<int>() { 0, 1, 2, 3, 4 };

        manager.CreateStageTutorial(0, indexSpecialPipes, false);
    }

    public override void StartEvent()
    {
        base.StartEvent();

        // Finishes on its own after timeDelay, with no player input. The call is tied to this
        // object, so a skip, which destroys it, cancels the call.
        LeanTween.delayedCall(gameObject, timeDelay, EventFinished);
    }

    public override void OnSkip()
    {
        manager = (G4SistTratamentoController)MiniGameManager;
        // Fetched again because a skip can come before LoadEvent.
        manager.DeleteTutorialStructure();

        base.EventFinished();
    }
}
