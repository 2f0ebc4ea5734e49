/*
 * Guide step where a gesture is drawn. StartEvent wires the child painter's start, update and
 * finish callbacks to the child GesturesHolder's recording, unpauses TimeManager and shows draw.
 */
using UnityEngine;
using System;

public class G1AssoreamentoE2DrawGestureController : GuideEventController {
	public GameObject draw;
	AssoreamentoPainter painter;
	GesturesHolder gesturesHolder;
	int audioSourceID;

	public override void StartEvent() {
		base.StartEvent();
		painter = GetComponentInChildren<AssoreamentoPainter>();
		painter.Init(transform, true);
		painter.OnStartDraw = StartDraw;
		painter.OnUpdateDraw = UpdateDraw;
		painter.OnFinished = FinishDraw;
		painter.Unblock();
		TimeManager.SetPause(false, true);
		gesturesHolder = GetComponentInChildren<GesturesHolder>();
		gesturesHolder.Init();
		draw.SetActive(true);
	}

	public override void EventFinished() {
		draw.SetActive(false);
		TimeManager.SetPause(true, true);
		base.EventFinished();
	}

	public override void OnSkip() {
		EventFinished();
	}

	public void StartDraw(Vector2 position) {
		gesturesHolder.StartRecording(position);
		audioSourceID = AudioManager.PlayLoop(AudioEvent.G1_Drawing);
	}

	public void UpdateDraw(Vector2 position) {
		gesturesHolder.UpdateRecording(position);
	}

	public void FinishDraw() {
		try {
			AudioManager.Stop(audioSourceID);
			// The stroke is checked against the first gesture item's name; false or null (too few
			// points) plays the error sound and leaves the step waiting for another stroke.
			bool? succesRecognizer = gesturesHolder.Recognize(gesturesHolder.gestureItens[0].name);
			if (succesRecognizer.HasValue && succesRecognizer.Value) {
				AudioManager.PlayOneShot(AudioEvent.G1_Success);
				EventFinished();
			} else {
				AudioManager.PlayOneShot(AudioEvent.G1_Error);
			}
		} catch (Exception e) {
			print(e.Message);
		}
	}
}
