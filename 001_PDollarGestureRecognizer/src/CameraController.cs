/*
 * Finds the main, canvas and other cameras among the CameraHolder components under holder, each on
 * first use, and caches the result. If several holders share a type, the last one found wins,
 * since the loops do not stop at a match. A type with no holder returns null and is searched for
 * again on every access. Init calls Adjust on every CameraHolder found.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public Transform holder;

	private Camera _cameraMain;
	private Camera _cameraCanvas;
	private Camera _cameraOther;

	public Camera CameraMain {
		get {
			if (_cameraMain == null) {
				CameraHolder[] cams = holder.GetComponentsInChildren<CameraHolder> ();
				foreach (CameraHolder cam in cams) {
					if (cam.type == CameraType.Main) {
						_cameraMain = cam.camera;
					}
				}
			}
			return _cameraMain;
		}
	}

	public Camera CameraUI {
		get {
			if (_cameraCanvas == null) {
				CameraHolder[] cams = holder.GetComponentsInChildren<CameraHolder> ();
				foreach (CameraHolder cam in cams) {
					if (cam.type == CameraType.Canvas) {
						_cameraCanvas = cam.camera;
					}
				}
			}
			return _cameraCanvas;
		}
	}

	public Camera CameraOther {
		get {
			if (_cameraOther == null) {
				CameraHolder[] cams = holder.GetComponentsInChildren<CameraHolder> ();
				foreach (CameraHolder cam in cams) {
					if (cam.type == CameraType.Other) {
						_cameraOther = cam.camera;
					}
				}
			}
			return _cameraOther;
		}
	}

	public void Init ()
	{
		CameraHolder[] cams = holder.GetComponentsInChildren<CameraHolder> ();
		foreach (CameraHolder cam in cams) {
			cam.Adjust ();
		}
	}
}
