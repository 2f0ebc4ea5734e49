/*
 * Keeps the scene's canvases in order and tracks the screen scale. Init must run first: it
 * collects the CanvasHolder children that every canvas property searches, names and orders the
 * game, default, menu and pop-up canvases, and subscribes ResetResolution to resolutionChanged.
 * Each canvas property finds its holder on first use and caches it. The pop-up and mouse canvases
 * are created from Resources prefabs when no child has that type. Each frame, Update compares the
 * screen size with the last recorded one and, on any change, recomputes ScreenScale and
 * ProportionalScale.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class CanvasController : MonoBehaviour
{
	public LoadingController loading;
	public CanvasGameOver gameOver;
	public CanvasVictory gameWin;
	public GameObject upperItens;
	public GameObject pauseItens;

	/// <summary>
	/// Searches below DefaultCanvas, so a default canvas must be present.
	/// </summary>
	public StatusBarUI StatusBarUI {
		get {
			if (_statusBarUI == null) {
				_statusBarUI = DefaultCanvas.GetComponentInChildren<StatusBarUI> ();
			}
			return _statusBarUI;
		}
	}

	private StatusBarUI _statusBarUI;

	#region proprieties

	private CanvasHolder _gameCanvas;
	public CanvasHolder GameCanvas {
		get {
			if (_gameCanvas == null) {
				_gameCanvas = _canvasHolder.FirstOrDefault (x => x.type == CanvasType.gameCanvas);
			}
			return _gameCanvas;
		}
	}

	private CanvasHolder _sceneCanvas;
	public CanvasHolder SceneCanvas {
		get {
			if (_sceneCanvas == null) {
				_sceneCanvas = _canvasHolder.FirstOrDefault (x => x.type == CanvasType.sceneCanvas);
			}
			return _sceneCanvas;
		}
	}

	private CanvasHolder _defaultCanvas;
	public CanvasHolder DefaultCanvas {
		get {
			if (_defaultCanvas == null) {
				_defaultCanvas = _canvasHolder.FirstOrDefault (x => x.type == CanvasType.defaultCanvas);
			}
			return _defaultCanvas;
		}
	}

	private CanvasHolder _menuCanvas;
	public CanvasHolder MenuCanvas {
		get {
			if (_menuCanvas == null) {
				_menuCanvas = _canvasHolder.FirstOrDefault (x => x.type == CanvasType.menuCanvas);
			}
			return _menuCanvas;
		}
	}

	private CanvasHolder _popUpCanvas;
	public CanvasHolder PopUpCanvas {
		get {
			if (_popUpCanvas == null) {
				_popUpCanvas = _canvasHolder.FirstOrDefault (x => x.type == CanvasType.popUpCanvas);
				if (_popUpCanvas == null) {
					// Instantiated under this object while keeping its world position. Because
					// Init reads PopUpCanvas, a pop-up canvas exists after Init even when no child
					// had that type.
					_popUpCanvas = Instantiate (Resources.Load ("ArtsContents/Misc/Prefab/Canvas/CanvasPopUp", typeof(CanvasHolder)) as CanvasHolder, transform, true);
				}

			}
			return _popUpCanvas;
		}
	}

	private CanvasHolder _mouseCanvas;
	public CanvasHolder MouseCanvas {
		get {
			if (_mouseCanvas == null) {
				_mouseCanvas = _canvasHolder.FirstOrDefault (x => x.type == CanvasType.mouseCanvas);
				if (_mouseCanvas == null) {
					_mouseCanvas = Instantiate (Resources.Load ("ArtsContents/Misc/Prefab/Canvas/CanvasMouse", typeof(CanvasHolder)) as CanvasHolder, transform, true);
				}
				_mouseCanvas.name = "Mouse Canvas";
			}
			return _mouseCanvas;
		}
	}

	/// <summary>
	/// Uses the scale of the first present canvas in the order default, menu, game, and 1 when none
	/// exists.
	/// </summary>
	public float CanvasScale {
		get {
			if (DefaultCanvas) {
				return DefaultCanvas.RectTransform.localScale.x;
			} else if (MenuCanvas) {
				return MenuCanvas.RectTransform.localScale.x;
			} else if (GameCanvas) {
				return GameCanvas.RectTransform.localScale.x;
			} else {
				return 1;
			}
		}
	}
	private float _proportionalScale;

	public float ProportionalScale {
		get {
			return _proportionalScale;
		}
	}

	public Vector2 ReferenceResolution {
		get {
			return new Vector2 (1920, 1080);
		}
	}

	private Vector2 _screenScale;

	public Vector2 ScreenScale {
		get {
			return _screenScale;
		}
	}

	#endregion proprieties

	public delegate void UpdateResolution ();

	public UpdateResolution resolutionChanged;
	List<CanvasHolder> _canvasHolder;

	/// <summary>
	/// Starts at (0, 0), so the first Update after Init sees a change and fills in the scale
	/// values.
	/// </summary>
	private Vector2 _currentRes;

	#region Private Methods

	public void Init ()
	{
		resolutionChanged += this.ResetResolution;

		_canvasHolder = GetComponentsInChildren<CanvasHolder> (true).ToList ();

		if (GameCanvas) {
			SetCanvas ("Game Canvas", 0, ref _gameCanvas);
		}

		if (DefaultCanvas) {
			SetCanvas ("Default Canvas", 1, ref _defaultCanvas);
		}

		if (MenuCanvas) {
			SetCanvas ("Menu Canvas", 2, ref _menuCanvas);
		}

		if (PopUpCanvas) {
			SetCanvas ("PopUp Canvas", 3, ref _popUpCanvas);
		}
	}

	/// <summary>
	/// id sets both the sibling index and the sorting order, so the game canvas (0) draws under
	/// default (1), menu (2) and pop-up (3).
	/// </summary>
	private void SetCanvas (string name, int id, ref CanvasHolder canvas)
	{
		canvas.name = name;
		canvas.transform.SetSiblingIndex (id);
		canvas.Canvas.sortingOrder = id;
	}

	private void ResetResolution ()
	{
		_currentRes = new Vector2 (Screen.width, Screen.height);
		// For a 1280x720 screen this gives (0.667, 0.667); with a CanvasScale of 0.5,
		// ProportionalScale becomes about 0.333.
		_screenScale = new Vector2 (Screen.width / this.ReferenceResolution.x, Screen.height / this.ReferenceResolution.y);
		_proportionalScale = _screenScale.x * CanvasScale;
	}

	public void Update ()
	{
		// True when the width or height differs from the recorded size in either direction.
		if (Screen.width > _currentRes.x || Screen.width < _currentRes.x || Screen.height > _currentRes.y || Screen.height < _currentRes.y) {
			// Needs Init to have added ResetResolution; the delegate is null before that.
			resolutionChanged.Invoke ();
		}
	}
	#endregion

	public void SetActiveDefaultInterface (bool isOn)
	{
		upperItens.SetActive (isOn);
		pauseItens.SetActive (isOn);

		// The scene canvas is optional and is toggled only when one was found.
		if (SceneCanvas) {
			SceneCanvas.gameObject.SetActive (isOn);
		}
	}
}
