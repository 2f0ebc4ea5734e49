/*
 * Paints brush lines onto a copy of baseTex shown in imgCanvas. Update converts the mouse to
 * baseTex pixel coordinates every frame. A left press over the image starts a drag, and each held
 * frame paints from the previous drag point to the current one through Brush, which hands 0 to 1
 * coordinates to Drawing2D.
 */
using UnityEngine;
using UnityEngine.UI;

public enum Samples2D {
	None,
	Samples1,
	Samples4,
	Samples8,
	Samples16
}

public enum Tool2D {
	Brush,
	Smear,
	Im,
	Eraser,
	DrawShape,
	DrawStroke,
	Eyedropper
}

[System.Serializable]
public class EraserTool2D {
	public float width = 1;
	public float hardness = 1;
}

[System.Serializable]
public class BrushTool2D {
	public float hardness;
	public float width = 1;
	public float spacing = 10;
}

public partial class Painter2D : LocalMonoBehaviour {
	public Texture2D baseTex;
	public Image imgCanvas;

	public Samples2D AntiAlias = Samples2D.Samples4;
	public Color colorBrush;
	Tool2D tool = Tool2D.Brush;
	public float lineWidth = 5;
	public float strokeWidth = 1;
	public BrushTool2D brush;
	bool _dragging;
	bool _mouseIn;
	Texture2D _tempTexture;
	MouseOverUIHelper _helper;
	Vector2 _dragStart;
	Vector2 _dragEnd;
	Vector2 _preDrag;
	Vector2 _mouse;
	Rect _imgRect;
	CanvasController _canvasController;

	void Start() {
		_canvasController = CanvasManager;
		_canvasController.resolutionChanged += ResetResolution;

		_helper = imgCanvas.GetComponent<MouseOverUIHelper>();
		ResetResolution();
		ClearBoard();
	}

	public void ResetResolution() {
		Vector2 lastSize = _canvasController.ReferenceResolution * _canvasController.CanvasScale;
		lastSize.x = Screen.width;
		lastSize.y = Screen.height;
		_imgRect = new Rect(0, 0, baseTex.width, baseTex.height);
	}

	public void ClearBoard() {
		_dragging = false;
		// Painting goes to a copy of baseTex, so every clear starts again from the untouched base
		// image. The previous copy and its sprite are destroyed.
		if (_tempTexture) {
			Destroy(imgCanvas.sprite);
			Destroy(_tempTexture);
		}
		_tempTexture = Instantiate(baseTex);
		imgCanvas.sprite = Sprite.Create(_tempTexture, new Rect(0, 0, _tempTexture.width, _tempTexture.height), Vector2.zero, 1f);
	}

	void OnGUI() {
	}

	void Update() {
		_mouse = Input.mousePosition;
		// Screen y grows upward, so it is flipped before scaling; e.g. on 1920x1080 with a 512x512
		// baseTex, mouse (960, 270) becomes (0.5, 0.75) and then (256, 384).
		_mouse.y = Screen.height - _mouse.y;
		_mouse = new Vector2(_mouse.x / Screen.width, _mouse.y / Screen.height);
		_mouse.x *= baseTex.width;
		_mouse.y *= baseTex.height;
		if (Input.GetMouseButtonDown(1)) {
			ClearBoard();
		}

		_mouseIn = _helper.PointerIn;
		// Every left press clears first, so each stroke starts over on the untouched base image.
		if (Input.GetMouseButtonDown(0)) {
			ClearBoard();
			if (_mouseIn) {
				_dragging = true;
				SetDrag(false, ref _dragStart);
				SetDrag(true, ref _dragEnd);
				_preDrag = _dragEnd;
			} else {
				_dragStart = Vector3.zero;
				_dragging = false;
			}
		}

		if (_mouseIn && Input.GetMouseButton(0)) {
			if (_dragging) {
				SetDrag(true, ref _dragEnd);
				switch (tool) {
					case Tool2D.Brush:
						Brush(_dragEnd, _preDrag);
						break;

					default:
						break;
				}
			} else {
				// Holding over the image without a drag returns early, skipping the release check
				// and the _preDrag update.
				return;
			}
		}

		if (Input.GetMouseButtonUp(0) && _dragging) {
			_dragStart = _dragEnd = Vector2.zero;
			_dragging = false;
		}
		_preDrag = _dragEnd;
	}

	void Brush(Vector2 p1, Vector2 p2) {
		Drawing2D.NumSamples = AntiAlias;
		// A zero p2 is replaced by p1, so the line shrinks to a dot at p1.
		if (p2 == Vector2.zero) {
			p2 = p1;
		}
		p1.x /= baseTex.width;
		p1.y /= baseTex.height;
		p2.x /= baseTex.width;
		p2.y /= baseTex.height;
		Drawing2D.PaintLinePercent(p1, p2, brush.width, colorBrush, brush.hardness, _tempTexture);
		// Apply uploads the changed pixels so the sprite shows them.
		_tempTexture.Apply();
	}
}
