/*
 * Runs a tutorial step in which three gestures, chosen by the gestures list, must be drawn in
 * order. Painter callbacks feed the GesturesHolder recording, and each finished stroke is checked
 * only against the current gesture. After a match, the two flags move on to the next gesture.
 * Images mark progress with yellow for current, green for done and white for pending; the third
 * match ends the step.
 */
using Windows.Kinect;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class G1AssoreamentoE5DrawGestureController : GuideEventController {
    public GameObject draw;

    /// <summary>
    /// Each GestureType is cast to int and used as an index into gestureItens; entries with int
    /// values 2, 0 and 1 ask first for gestureItens[2].
    /// </summary>
    public List<GestureType> gestures;
    /// <summary>
    /// Needs at least three images, one per gesture.
    /// </summary>
    public List<Image> images;

    AssoreamentoPainter painter;
    GesturesHolder gesturesHolder;
    bool gestureOneDrawed;
    bool gestureTwoDrawed;

    public override void StartEvent() {
        base.StartEvent();

        painter = GetComponentInChildren<AssoreamentoPainter>();
        painter.Init(transform, true);
        painter.OnStartDraw = StartDraw;
        painter.OnUpdateDraw = UpdateDraw;
        painter.OnFinished = FinishDraw;

        gesturesHolder = GetComponentInChildren<GesturesHolder>();
        gesturesHolder.Init();

        // Time runs only while the step is active; EventFinished pauses it again.
        TimeManager.SetPause(false);
        draw.SetActive(true);

        images[0].color = Color.yellow;
        images[1].color = Color.white;
        images[2].color = Color.white;
    }
    public override void EventFinished() {
        draw.SetActive(false);
        TimeManager.SetPause(true);
        base.EventFinished();
    }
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
                if (gesturesHolder.Recognize(gesturesHolder.gestureItens[(int)gestures[0]].name) == true) {
                    //success event
                    gestureOneDrawed = true;

                    images[0].color = Color.green;
                    images[1].color = Color.yellow;
                    images[2].color = Color.white;
                }

            } else if (gestureTwoDrawed == false) {
                if (gesturesHolder.Recognize(gesturesHolder.gestureItens[(int)gestures[1]].name) == true) {
                    gestureTwoDrawed = true;

                    images[1].color = Color.green;
                    images[2].color = Color.yellow;
                }

            } else {
                if (gesturesHolder.Recognize(gesturesHolder.gestureItens[(int)gestures[2]].name) == true) {
                    EventFinished();
                }
            }
        } catch (Exception e) {
            // Any error, such as a list shorter than three, is printed and the stroke ignored.
            print(e.Message);
        }
    }

}
