/*
 * Runs a tutorial step in which two gestures must be drawn in order. StartEvent wires the
 * painter's start, update and finish callbacks to the GesturesHolder recording, unpauses time and
 * shows the drawing area; EventFinished hides it and pauses again. FinishDraw checks each finished
 * stroke against gestureItens[0] until it is recognised, then against gestureItens[1], whose match
 * ends the step.
 */
using Windows.Kinect;
using System;
using UnityEngine;
using UnityEngine.UI;

public class G1AssoreamentoE3DrawTwoGestureController : GuideEventController {
    public GameObject draw;

    public Image imageOne, imageTwo;

    AssoreamentoPainter painter;
    GesturesHolder gesturesHolder;
    bool gestureOneDrawed;

    public override void StartEvent() {
        base.StartEvent();

        painter = GetComponentInChildren<AssoreamentoPainter>();
        painter.Init(transform, true);
        painter.OnStartDraw = StartDraw;
        painter.OnUpdateDraw = UpdateDraw;
        painter.OnFinished = FinishDraw;

        TimeManager.SetPause(false);

        gesturesHolder = GetComponentInChildren<GesturesHolder>();
        gesturesHolder.Init();
        draw.SetActive(true);
    }
    public override void EventFinished() {
        draw.SetActive(false);
        TimeManager.SetPause(true);
        base.EventFinished();
    }
    /// <summary>
    /// Skipping ends the step the same way as success.
    /// </summary>
    public override void OnSkip() {
        EventFinished();
    }

    public void StartDraw(Vector2 position) {
        gesturesHolder.StartRecording(position);
    }
    public void UpdateDraw(Vector2 position) {
        gesturesHolder.UpdateRecording(position);
    }
    public void FinishDraw() {

        try {
            if (gestureOneDrawed == false) {
                if (gesturesHolder.Recognize(gesturesHolder.gestureItens[0].name) == true) {
                    //success event
                    gestureOneDrawed = true;
                    // Green marks the gesture just done, yellow the next one.
                    imageOne.color = Color.green;
                    imageTwo.color = Color.yellow;
                }

            } else {
                if (gesturesHolder.Recognize(gesturesHolder.gestureItens[1].name) == true) {
                    EventFinished();
                }
            }
        } catch (Exception e) {
            // Recognition errors, such as fewer than two gesture items, are printed and the stroke
            // is ignored.
            print(e.Message);
        }
    }

}
