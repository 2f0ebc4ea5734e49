/*
 * Registers four guide steps, E10 to E13, with the TutorialController base. Each TutorialEvent
 * joins the step's LoadEvent with three local wrappers: a start wrapper that sets OnFinished and
 * calls StartEvent, a finish wrapper that reports the event type, and a skip wrapper that forwards
 * to the step's OnSkip. Steps are added to events in the order written.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

public class SisTratF2Start : TutorialController
{
    [Header("Local References")]
    public GuideEventController E10RotateReservatorio;
    public GuideEventController E11RotateDistribuicao;
    public GuideEventController E12Residencias;
    public GuideEventController E13ShowPipesSteps;

    public override void Init()
    {
        base.Init();

        // Appended after base.Init runs, in the order E10, E11, E12, E13.
        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE10RotateReservatorio,
            LoadEvent = E10RotateReservatorio.LoadEvent,
            EventMethod = G4SisTratE10RotateReservatorio,
            OnFinish = G4SisTratE10RotateReservatorioOnFinish,
            OnSkip = G4SisTratE10RotateReservatorioOnSkip
        });

        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE11RotateDistribuicao,
            LoadEvent = E11RotateDistribuicao.LoadEvent,
            EventMethod = G4SisTratE11RotateDistribuicao,
            OnFinish = G4SisTratE11RotateDistribuicaoOnFinish,
            OnSkip = G4SisTratE11RotateDistribuicaoOnSkip
        });

        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE12Residencias,
            LoadEvent = E12Residencias.LoadEvent,
            EventMethod = G4SisTratE12Residencias,
            OnFinish = G4SisTratE12ResidenciasOnFinish,
            OnSkip = G4SisTratE12ResidenciasOnSkip
        });
        events.Add(new TutorialEvent()
        {
            Type = TutorialEventsType.G4SisTratE13ShowPipesSteps,
            LoadEvent = E13ShowPipesSteps.LoadEvent,
            EventMethod = G4SisTratE13ShowPipesSteps,
            OnFinish = G4SisTratE13ShowPipesStepsOnFinish,
            OnSkip = G4SisTratE13ShowPipesStepsOnSkip
        });
    }

    /// <summary>
    /// OnFinished is bound before the step starts. Assigning overwrites any value left from a
    /// previous run.
    /// </summary>
    public void G4SisTratE10RotateReservatorio()
    {
        E10RotateReservatorio.OnFinished = G4SisTratE10RotateReservatorioOnFinish;
        E10RotateReservatorio.StartEvent();
    }

    /// <summary>
    /// Reports completion by event type. TutorialEvent.OnFinish holds this same method.
    /// </summary>
    public void G4SisTratE10RotateReservatorioOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE10RotateReservatorio);
    }

    /// <summary>
    /// The skip is handled entirely by the step's own OnSkip.
    /// </summary>
    public void G4SisTratE10RotateReservatorioOnSkip()
    {
        E10RotateReservatorio.OnSkip();
    }

    public void G4SisTratE11RotateDistribuicao()
    {
        E11RotateDistribuicao.OnFinished = G4SisTratE11RotateDistribuicaoOnFinish;
        E11RotateDistribuicao.StartEvent();
    }

    public void G4SisTratE11RotateDistribuicaoOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE11RotateDistribuicao);
    }

    public void G4SisTratE11RotateDistribuicaoOnSkip()
    {
        E11RotateDistribuicao.OnSkip();
    }

    public void G4SisTratE12Residencias()
    {
        E12Residencias.OnFinished = G4SisTratE12ResidenciasOnFinish;
        E12Residencias.StartEvent();
    }

    public void G4SisTratE12ResidenciasOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE12Residencias);
    }

    public void G4SisTratE12ResidenciasOnSkip()
    {
        E12Residencias.OnSkip();
    }

    /// <summary>
    /// E13 is wired the same way as the other three steps.
    /// </summary>
    public void G4SisTratE13ShowPipesSteps()
    {
        E13ShowPipesSteps.OnFinished = G4SisTratE13ShowPipesStepsOnFinish;
        E13ShowPipesSteps.StartEvent();
    }

    public void G4SisTratE13ShowPipesStepsOnFinish()
    {
        EventFineshed(TutorialEventsType.G4SisTratE13ShowPipesSteps);
    }

    /// <summary>
    /// The last registered step's skip is also forwarded unchanged to the step.
    /// </summary>
    public void G4SisTratE13ShowPipesStepsOnSkip()
    {
        E13ShowPipesSteps.OnSkip();
    }
}
