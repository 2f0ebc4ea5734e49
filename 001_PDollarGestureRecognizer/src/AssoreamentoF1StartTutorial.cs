/*
 * Registers the first tutorial phase as three guided steps. Each TutorialEvent's EventMethod
 * starts a guide set in the inspector, its OnFinish reports the step's type to EventFineshed, and
 * its OnSkip forwards to that guide's OnSkip. E1CenterInput, E2DrawGesture and E3DrawTwoGesture
 * must be assigned, or starting or skipping their step throws.
 */
using UnityEngine;

public class AssoreamentoF1StartTutorial : TutorialController {
	[Header("Local References")]
	public GuideEventController E1CenterInput;
	public GuideEventController E2DrawGesture;
	public GuideEventController E3DrawTwoGesture;

	public override void Init() {
		base.Init();

		// Steps are appended after base.Init in the order E1, E2, E3, so anything base.Init
		// already put in events stays ahead of them.
		events.Add(new TutorialEvent {
			Type = TutorialEventsType.G1AssoreamentoE1CenterInput,
			LoadEvent = Empty,
			EventMethod = G1AssoreamentoE1CenterInput,
			OnFinish = G1AssoreamentoE1CenterInputOnFinish,
			OnSkip = G1AssoreamentoE1CenterInputOnSkip,
		});

		events.Add(new TutorialEvent {
			Type = TutorialEventsType.G1AssoreamentoE2DrawGesture,
			LoadEvent = Empty,
			EventMethod = G1AssoreamentoE2DrawGesture,
			OnFinish = G1AssoreamentoE2DrawGestureOnFinish,
			OnSkip = G1AssoreamentoE2DrawGestureOnSkip,
		});

		events.Add(new TutorialEvent {
			Type = TutorialEventsType.G1AssoreamentoE3DrawTwoGesture,
			LoadEvent = Empty,
			EventMethod = G1AssoreamentoE3DrawTwoGesture,
			OnFinish = G1AssoreamentoE3DrawTwoGestureOnFinish,
			OnSkip = G1AssoreamentoE3DrawTwoGestureOnSkip,
		});
	}

	public void G1AssoreamentoE1CenterInput() {
		// OnFinished is assigned before StartEvent, so when the guide finishes it calls back here
		// and the step is reported as done.
		E1CenterInput.OnFinished = G1AssoreamentoE1CenterInputOnFinish;
		E1CenterInput.StartEvent();
	}

	public void G1AssoreamentoE1CenterInputOnFinish() {
		EventFineshed(TutorialEventsType.G1AssoreamentoE1CenterInput);
	}

	public void G1AssoreamentoE1CenterInputOnSkip() {
		E1CenterInput.OnSkip();
	}

	public void G1AssoreamentoE2DrawGesture() {
		E2DrawGesture.OnFinished = G1AssoreamentoE2DrawGestureOnFinish;
		E2DrawGesture.StartEvent();
	}

	public void G1AssoreamentoE2DrawGestureOnFinish() {
		EventFineshed(TutorialEventsType.G1AssoreamentoE2DrawGesture);
	}

	public void G1AssoreamentoE2DrawGestureOnSkip() {
		E2DrawGesture.OnSkip();
	}

	public void G1AssoreamentoE3DrawTwoGesture() {
		E3DrawTwoGesture.OnFinished = G1AssoreamentoE3DrawTwoGestureOnFinish;
		E3DrawTwoGesture.StartEvent();
	}

	public void G1AssoreamentoE3DrawTwoGestureOnFinish() {
		EventFineshed(TutorialEventsType.G1AssoreamentoE3DrawTwoGesture);
	}

	public void G1AssoreamentoE3DrawTwoGestureOnSkip() {
		E3DrawTwoGesture.OnSkip();
	}
}
