/*
 * Runs the dialogue and tutorial sequence around a mini-game, branching on
 * GameController.CurrentMiniGameLevel. Init calls TimeManager.SetPause and, depending on the
 * level, plays the opening dialogue, offers the tutorial or goes straight to the start counter.
 * When the counter finishes, StartGame hides the guide and starts the mini-game. LoadEndDialogue
 * plays the level's closing dialogue, and its finish shows the results. Each step chains to the
 * next by assigning the OnFinish or OnFinished callback of the object it starts.
 */
using UnityEngine;

public class GuideController : LocalMonoBehaviour {
    [Header("Start Game References")]
    public StartGameCounterController counter;

    #region Guide Properties

    [Header("Guide References")]
    public GuideGO references;

    /// <summary>
    /// Pass-through getters onto the GuideGO assigned in the inspector, so the level branches below
    /// reach each scene object by its role.
    /// </summary>
    public DialogueController Fase1StartDialogue
    {
        get { return references.Fase1StartDialogue; }
    }
    public TutorialController Fase1StartTutorial
    {
        get { return references.Fase1StartTutorial; }
    }
    public DialogueController Fase1End
    {
        get { return references.Fase1End; }
    }
    public TutorialController Fase2Start
    {
        get { return references.Fase2Start; }
    }
    public DialogueController Fase2End
    {
        get { return references.Fase2End; }
    }
    public DialogueController Fase3End
    {
        get { return references.Fase3End; }
    }
    #endregion

    /// <summary>
    /// Level 0 plays the opening dialogue and then offers the tutorial. Level 1 offers the tutorial
    /// directly. Levels 2 and 3 skip both and go to the start counter. Any other level leaves the
    /// guide interface on and starts nothing.
    /// </summary>
    public virtual void Init()
    {
        GameController.IsOnDialoge = true;

        RefreshInterfaces(true);

        TimeManager.SetPause(true, false);
        switch (GameController.CurrentMiniGameLevel)
        {
            case 0:
                Fase1StartDialogue.Init();
                // The callback is set after Init returns, so it only takes effect if the dialogue
                // finishes later than that.
                Fase1StartDialogue.OnFinish = LoadTutorial;
                break;

            case 1:
                LoadTutorial();
                break;

            case 2:
                TutorialFineshed();
                break;

            case 3:
                TutorialFineshed();
                break;
        }
    }
    /// <summary>
    /// Levels 0 to 2 each start a closing dialogue that leads to EndDialogueFineshed. Level 3 and
    /// any other level start no dialogue here.
    /// </summary>
    public virtual void LoadEndDialogue()
    {
        TimeManager.SetPause(true, false);

        switch (GameController.CurrentMiniGameLevel)
        {
            case 0:
                Fase1End.Init();
                Fase1End.OnFinish = EndDialogueFineshed;
                break;

            case 1:
                Fase2End.Init();
                Fase2End.OnFinish = EndDialogueFineshed;
                break;

            case 2:
                Fase3End.Init();
                Fase3End.OnFinish = EndDialogueFineshed;
                break;

            case 3:
                break;

            default:
                break;
        }

        RefreshInterfaces(true);
    }
    /// <summary>
    /// Hides the dialogue items while the popup asks its yes/no question. OpenTutorial receives the
    /// answer.
    /// </summary>
    public virtual void LoadTutorial()
    {
        DialogueInterface.SetItensActive(false);

        PopUpManager.ShowQuestion("Você deseja pular o tutorial?", "Sim", "Não");
        PopUpManager.OnQuestionAnswered += OpenTutorial;

    }

    /// <summary>
    /// True skips to the start counter. False shows the dialogue items and starts the tutorial for
    /// level 0 or 1, whose finish leads to the counter. For levels 2 and 3, false starts nothing.
    /// </summary>
    void OpenTutorial(bool isClose)
    {
        if (!isClose)
        {
            DialogueInterface.SetItensActive(true);
            switch (GameController.CurrentMiniGameLevel)
            {
                case 0:
                    Fase1StartTutorial.Init();
                    Fase1StartTutorial.OnFinish = TutorialFineshed;
                    break;

                case 1:
                    Fase2Start.Init();
                    Fase2Start.OnFinish = TutorialFineshed;
                    break;

                case 2:
                    break;

                case 3:
                    break;

                default:
                    break;
            }
        }
        else
        {
            TutorialFineshed();
        }
    }

    /// <summary>
    /// Switches back to the default interface before MiniGameManager.ShowResult runs.
    /// </summary>
    public virtual void EndDialogueFineshed()
    {
        RefreshInterfaces(false);

        MiniGameManager.ShowResult();
    }
    /// <summary>
    /// OnFinished is assigned before counter.Init, so a counter that finishes during Init still
    /// reaches StartGame.
    /// </summary>
    public virtual void TutorialFineshed()
    {
        DialogueInterface.SetItensActive(false);
        TimeManager.SetPause(false, false);
        counter.OnFinished = StartGame;
        counter.Init();
    }
    /// <summary>
    /// IsOnDialoge is cleared here, when play actually begins rather than when the tutorial ends.
    /// </summary>
    public virtual void StartGame()
    {
        RefreshInterfaces(false);

        GameController.IsOnDialoge = false;

        MiniGameManager.StartGame(1);
    }

    /// <summary>
    /// True shows the dialogue interface and hides the default one, and false does the reverse, so
    /// exactly one of the two is active.
    /// </summary>
    public void RefreshInterfaces(bool isGuideOn)
    {
        CanvasManager.SetActiveDefaultInterface(!isGuideOn);
        DialogueInterface.SetItensActive(isGuideOn);
    }
}

#region GuideScreen Class

/// <summary>
/// Holds the scene objects for each guide step so they can be assigned together in the inspector.
/// GuideController reads each field through a property of the same name.
/// </summary>
[System.Serializable]
public class GuideGO
{
    public DialogueController Fase1StartDialogue;
    public TutorialController Fase1StartTutorial;
    public DialogueController Fase1End;
    public TutorialController Fase2Start;
    public DialogueController Fase2End;
    public DialogueController Fase3End;
}

#endregion
