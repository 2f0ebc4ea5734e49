/*
 * Guide step that ends when a central target is hit: on tablet by a pointer press on it, otherwise
 * by the tracked right hand being over it. StartEvent sizes the target for the platform and
 * unpauses TimeManager. EventFinished pauses it again before the base finish, and skipping simply
 * finishes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class G1AssoreamentoE1CenterInputController : GuideEventController, IPointerDownHandler {
	public Vector2 mobileSize, kinectSize;
	public FollowKinectHand follower;

	public override void StartEvent() {
		base.StartEvent();
		RectTransform rt = GetComponent<RectTransform>();
		rt.sizeDelta = GameController.VersaoTablet ? mobileSize : kinectSize;
		TimeManager.SetPause(false, true);
	}

	public override void OnSkip() {
		EventFinished();
	}

	public override void EventFinished() {
		TimeManager.SetPause(true, true);
		base.EventFinished();
	}

	void Update() {
		if (IsWaiting && !GameController.VersaoTablet) {
			List<RaycastResult> results = new List<RaycastResult>();
		    PointerEventData pointerEventData = new PointerEventData(null);
		    pointerEventData.position = CameraManager.CameraMain.WorldToScreenPoint(follower.holderRightHand.position + Vector3.forward);
			CanvasManager.DefaultCanvas.GraphicRaycaster.Raycast(pointerEventData, results);
			// controller stays null when nothing is hit; only the first hit carrying this
			// component counts, so another such target in front of this one keeps it from
			// finishing.
			G1AssoreamentoE1CenterInputController controller = null;
			if (results.Count > 0) {
				for (int i = 0; i < results.Count; i++) {
					controller = results[i].gameObject.GetComponent<G1AssoreamentoE1CenterInputController>();
					if (controller) {
						break;
					}
				}
			}
			if (controller == this) {
				EventFinished();
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData) {
		if (GameController.VersaoTablet && IsWaiting) {
			EventFinished();
		}
	}
}
