/*
 * Registers nine guide steps with the TutorialController base, adding them to events in the order
 * E1 to E9. Each TutorialEvent joins the step's own LoadEvent with three local wrappers. One binds
 * OnFinished back to this controller and starts the step, one reports completion by event type,
 * and one forwards a skip to the step. The steps share the manager's stage: E5 to E8 index pipes
 * that E1 or E4 built, while E9 builds its own.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
public class SisTratF1StartTutorial : TutorialController
{
    [Header("Local References")]
    public GuideEventController E1KInputContact;
    public GuideEventController E2KInputCloseHand;
    public GuideEventController E3KInputRotatePipe;
    public GuideEventController E4MInputRotatePipe;
    public GuideEventController E5ConnectAtCaptacaoBombeamento;
    public GuideEventController E6RotateToConectCaptacaoBombeamento;
    public GuideEventController E7ConectCloracao;
    public GuideEventController E8RotateToConectCloracao;
    public GuideEventController E9SolveNew; 

    public override void Init()
    {
        base.Init();

        // E1 builds the 3x3 stage at load. E2 and E3 act only on pipe 0 of that stage.
        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE1KInputContact,
            LoadEvent = E1KInputContact.LoadEvent,
            EventMethod = G4SisTratE1KInputContact,
            OnFinish = G4SisTratE1KInputContactOnFinish,
            OnSkip = G4SisTratE1KInputContactOnSkip
        });

        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE2KInputCloseHand,
            LoadEvent = E2KInputCloseHand.LoadEvent,
            EventMethod = G4SisTratE2KInputCloseHand,
            OnFinish = G4SisTratE2KInputCloseHandOnFinish,
            OnSkip = G4SisTratE2KInputCloseHandOnSkip
        });

        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE3KInputRotatePipe,
            LoadEvent = E3KInputRotatePipe.LoadEvent,
            EventMethod = G4SisTratE3KInputRotatePipe,
            OnFinish = G4SisTratE3KInputRotatePipeOnFinish,
            OnSkip = G4SisTratE3KInputRotatePipeOnSkip
        });

        // E4 builds the 3x3 stage again at load, with the same special indices 2, 4 and 6.
        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE4MInputRotatePipe,
            LoadEvent = E4MInputRotatePipe.LoadEvent,
            EventMethod = G4SisTratE4MInputRotatePipe,
            OnFinish = G4SisTratE4MInputRotatePipeOnFinish,
            OnSkip = G4SisTratE4MInputRotatePipeOnSkip
        });

        // E5 through E8 create no stage. They index pipes 2, 3, 5, 6, 7 and 8 directly, which
        // needs at least nine pipes from the earlier build.
        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE5ConnectAtCaptacaoBombeamento,
            LoadEvent = E5ConnectAtCaptacaoBombeamento.LoadEvent,
            EventMethod = G4SisTratE5ConnectAtCaptacaoBombeamento,
            OnFinish = G4SisTratE5ConnectAtCaptacaoBombeamentoOnFinish,
            OnSkip = G4SisTratE5ConnectAtCaptacaoBombeamentoOnSkip
        });

        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE6RotateToConectCaptacaoBombeamento,
            LoadEvent = E6RotateToConectCaptacaoBombeamento.LoadEvent,
            EventMethod = G4SisTratE6RotateToConectCaptacaoBombeamento,
            OnFinish = G4SisTratE6RotateToConectCaptacaoBombeamentoOnFinish,
            OnSkip = G4SisTratE6RotateToConectCaptacaoBombeamentoOnSkip
        });

        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE7ConectCloracao,
            LoadEvent = E7ConectCloracao.LoadEvent,
            EventMethod = G4SisTratE7ConectCloracao,
            OnFinish = G4SisTratE7ConectCloracaoOnFinish,
            OnSkip = G4SisTratE7ConectCloracaoOnSkip
        });

        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE8RotateToConectCloracao,
            LoadEvent = E8RotateToConectCloracao.LoadEvent,
            EventMethod = G4SisTratE8RotateToConectCloracao,
            OnFinish = G4SisTratE8RotateToConectCloracaoOnFinish,
            OnSkip = G4SisTratE8RotateToConectCloracaoOnSkip
        });

        // E9 destroys and rebuilds the whole stage, so it does not depend on the pipe states
        // earlier steps leave.
        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE9SolveNew,
            LoadEvent = E9SolveNew.LoadEvent,
            EventMethod = G4SisTratE9SolveNew,
            OnFinish = G4SisTratE9SolveNewOnFinish,
            OnSkip = G4SisTratE9SolveNewOnSkip
        });
        
        
    }

    /// <summary>
    /// OnFinished is assigned just before StartEvent, so the step holds this controller's finish
    /// method when it starts. Assigning replaces any earlier value.
    /// </summary>
    public void G4SisTratE1KInputContact()
    {
        E1KInputContact.OnFinished = G4SisTratE1KInputContactOnFinish;
        E1KInputContact.StartEvent();
    }

    /// <summary>
    /// Reports completion to the base by event type. The same method is also set as
    /// TutorialEvent.OnFinish.
    /// </summary>
    public void G4SisTratE1KInputContactOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE1KInputContact);
    }

    /// <summary>
    /// Forwards to the step's OnSkip, which deletes the tutorial structure.
    /// </summary>
    public void G4SisTratE1KInputContactOnSkip()
    {
        E1KInputContact.OnSkip();
    }
    /// <summary>
    /// E2 only adds a hand-close check, so it expects E1's stage to still exist.
    /// </summary>
    public void G4SisTratE2KInputCloseHand()
    {
        E2KInputCloseHand.OnFinished = G4SisTratE2KInputCloseHandOnFinish;
        E2KInputCloseHand.StartEvent();
    }

    public void G4SisTratE2KInputCloseHandOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE2KInputCloseHand);
    }

    public void G4SisTratE2KInputCloseHandOnSkip()
    {
        E2KInputCloseHand.OnSkip();
    }
    /// <summary>
    /// E3 subscribed to pipe 0's OnRotate during its load, so a rotation can finish it as soon as
    /// it loads.
    /// </summary>
    public void G4SisTratE3KInputRotatePipe()
    {
        E3KInputRotatePipe.OnFinished = G4SisTratE3KInputRotatePipeOnFinish;
        E3KInputRotatePipe.StartEvent();
    }

    public void G4SisTratE3KInputRotatePipeOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE3KInputRotatePipe);
    }

    public void G4SisTratE3KInputRotatePipeOnSkip()
    {
        E3KInputRotatePipe.OnSkip();
    }
    public void G4SisTratE4MInputRotatePipe()
    {
        E4MInputRotatePipe.OnFinished = G4SisTratE4MInputRotatePipeOnFinish;
        E4MInputRotatePipe.StartEvent();
    }

    public void G4SisTratE4MInputRotatePipeOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE4MInputRotatePipe);
    }

    public void G4SisTratE4MInputRotatePipeOnSkip()
    {
        E4MInputRotatePipe.OnSkip();
    }
    /// <summary>
    /// E5 assigns its manager only inside StartEvent, so this wrapper must run before any
    /// connection can finish it.
    /// </summary>
    public void G4SisTratE5ConnectAtCaptacaoBombeamento()
    {
        E5ConnectAtCaptacaoBombeamento.OnFinished = G4SisTratE5ConnectAtCaptacaoBombeamentoOnFinish;
        E5ConnectAtCaptacaoBombeamento.StartEvent();
    }

    public void G4SisTratE5ConnectAtCaptacaoBombeamentoOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE5ConnectAtCaptacaoBombeamento);
    }

    public void G4SisTratE5ConnectAtCaptacaoBombeamentoOnSkip()
    {
        E5ConnectAtCaptacaoBombeamento.OnSkip();
    }
    /// <summary>
    /// E6 may see its pipe connect before it starts. Its flags defer completion, so this OnFinish
    /// arrives only after StartEvent.
    /// </summary>
    public void G4SisTratE6RotateToConectCaptacaoBombeamento()
    {
        E6RotateToConectCaptacaoBombeamento.OnFinished = G4SisTratE6RotateToConectCaptacaoBombeamentoOnFinish;
        E6RotateToConectCaptacaoBombeamento.StartEvent();
    }

    public void G4SisTratE6RotateToConectCaptacaoBombeamentoOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE6RotateToConectCaptacaoBombeamento);
    }

    public void G4SisTratE6RotateToConectCaptacaoBombeamentoOnSkip()
    {
        E6RotateToConectCaptacaoBombeamento.OnSkip();
    }
    /// <summary>
    /// E7 likewise defers completion until started, replaying an early connection of pipe 2.
    /// </summary>
    public void G4SisTratE7ConectCloracao()
    {
        E7ConectCloracao.OnFinished = G4SisTratE7ConectCloracaoOnFinish;
        E7ConectCloracao.StartEvent();
    }

    public void G4SisTratE7ConectCloracaoOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE7ConectCloracao);
    }

    public void G4SisTratE7ConectCloracaoOnSkip()
    {
        E7ConectCloracao.OnSkip();
    }
    /// <summary>
    /// E8 completes right away if _fixedLastPipe is already connected when it starts.
    /// </summary>
    public void G4SisTratE8RotateToConectCloracao()
    {
        E8RotateToConectCloracao.OnFinished = G4SisTratE8RotateToConectCloracaoOnFinish;
        E8RotateToConectCloracao.StartEvent();
    }

    public void G4SisTratE8RotateToConectCloracaoOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE8RotateToConectCloracao);
    }

    public void G4SisTratE8RotateToConectCloracaoOnSkip()
    {
        E8RotateToConectCloracao.OnSkip();
    }
    /// <summary>
    /// E9 reports its finish only from inside its fade-out callback, so this OnFinish comes after
    /// the board is destroyed.
    /// </summary>
    public void G4SisTratE9SolveNew()
    {
        E9SolveNew.OnFinished = G4SisTratE9SolveNewOnFinish;
        E9SolveNew.StartEvent();
    }

    public void G4SisTratE9SolveNewOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE9SolveNew);
    }

    /// <summary>
    /// E9's skip deletes the tutorial structure instead of taking its fade and DestroyGame path.
    /// </summary>
    public void G4SisTratE9SolveNewOnSkip()
    {
        E9SolveNew.OnSkip();
    }
}
