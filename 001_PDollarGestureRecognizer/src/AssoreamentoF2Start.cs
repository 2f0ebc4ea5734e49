/*
 * Registers the second tutorial phase as two steps. E4 waits E4ShowTrashTime seconds through
 * WaitAndCall and then reports itself finished. E5 hands control to the E5DrawGesture guide and
 * reports finished when that guide calls back.
 */
using UnityEngine;

/// <summary>
/// The E4 step has no guide; skipping it has nothing to stop. It ends through WaitAndCall with
/// E4ShowTrashTime, which the inspector keeps within 0 to 5.
/// </summary>
public class AssoreamentoF2Start : TutorialController {
	[Header("Local References")]
	public GuideEventController E5DrawGesture;
	[Header("Configs")]
	[Range(0f,5f)]
	public float E4ShowTrashTime;

	public override void Init() {
		base.Init();

		// E4 is added before E5, so events holds them in that order after whatever base.Init
		// added.
		events.Add(new TutorialEvent {
			Type = TutorialEventsType.G1AssoreamentoE4ShowTrash,
			LoadEvent = Empty,
			EventMethod = G1AssoreamentoE4ShowTrash,
			OnFinish = G1AssoreamentoE4ShowTrashOnFinish,
			OnSkip = Empty,
		});

		events.Add(new TutorialEvent {
			Type = TutorialEventsType.G1AssoreamentoE5DrawGesture,
			LoadEvent = Empty,
			EventMethod = G1AssoreamentoE5DrawGesture,
			OnFinish = G1AssoreamentoE5DrawGestureOnFinish,
			OnSkip = G1AssoreamentoE5DrawGestureOnSkip,
		});
	}
	
	public void G1AssoreamentoE4ShowTrash() {
		WaitAndCall(E4ShowTrashTime, G1AssoreamentoE4ShowTrashOnFinish);
	}

	public void G1AssoreamentoE4ShowTrashOnFinish() {
		EventFineshed(TutorialEventsType.G1AssoreamentoE4ShowTrash);
	}

	public void G1AssoreamentoE5DrawGesture() {
		// Wiring OnFinished before StartEvent routes the guide's completion into EventFineshed for
		// E5.
		E5DrawGesture.OnFinished = G1AssoreamentoE5DrawGestureOnFinish;
		E5DrawGesture.StartEvent();
	}

	public void G1AssoreamentoE5DrawGestureOnFinish() {
		EventFineshed(TutorialEventsType.G1AssoreamentoE5DrawGesture);
	}

	public void G1AssoreamentoE5DrawGestureOnSkip() {
		E5DrawGesture.OnSkip();
	}
}
