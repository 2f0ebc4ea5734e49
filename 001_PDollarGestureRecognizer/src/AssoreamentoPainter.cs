/*
 * Paints freehand strokes into a working copy of a base texture that a stretched UI Image
 * displays, driven either by the mouse on tablets or by a Kinect hand opening and closing. Update
 * reads the pointer each frame and scales it to base-texture pixels with y flipped. While a stroke
 * is active, UpdatePainting has Brush draw a segment from the previous point to the current one.
 * StartPainting, UpdatePainting and StopPainting report the screen position either to the tutorial
 * delegates or to the game controller. Init must run before Update does anything, and Block wipes
 * the board and ignores input until Unblock.
 */
using UnityEngine;
using UnityEngine.UI;
using V_Lib;

public partial class AssoreamentoPainter : LocalMonoBehaviour
{
    public delegate void OnStartDrawEvent(Vector2 position);
    public delegate void OnUpdateDrawEvent(Vector2 position);

    public delegate void OnFinishedEvent();

    public OnStartDrawEvent OnStartDraw;
    public OnUpdateDrawEvent OnUpdateDraw;
    public OnFinishedEvent OnFinished;

    public float lineWidth = 5.0f;
    public float strokeWidth = 1.0f;
    public Samples2D AntiAlias = Samples2D.Samples4;

    public Image imgMouse;
    public GameObject hand;
    public ParticleSystem particle;
    public Color colorBrush;
    public BrushTool2D brush;

    private bool _painting;
    private bool _blocked;

    private Image _imgCanvas;

    public bool isBlocked
    {
        get
        {
            return _blocked;
        }
    }

    private bool isInited = false;
    private bool isTutorial;

    private Texture2D _baseTex;
    private Texture2D _tempTexture;

    private Vector2 _dragStart;
    private Vector2 _dragEnd;
    private Vector2 _preDrag;
    private Vector2 _baseTexInvDim;

    private Vector2 _mouse;
    private Vector2 _screenPosition;
    private Rect _imgRect;

    private int audioSourceID;

    private CanvasController _canvasController;
    private KinectMouse _kinectMouse;

    private G1AssoreamentoController _controller;

    /// <summary>
    /// Caches the inverse texture size so Brush can turn pixel positions into fractions. In the
    /// Kinect branch it subscribes SetHand, which OnDestroy unsubscribes.
    /// </summary>
    public void Init(Transform imgParent, bool isTutorial)
    {
        isInited = true;
        this.isTutorial = isTutorial;
        _baseTex = Resources.Load("ArtsContents/MiniGames/G1 - Assoreamento/Textures/TEX_G1_DrawOver", typeof(Texture2D)) as Texture2D;
        _baseTexInvDim = new Vector2(1f / _baseTex.width, 1f / _baseTex.height);

        _controller = (G1AssoreamentoController)MiniGameManager;
        _canvasController = CanvasManager;

        _canvasController.resolutionChanged += ResetResolution;

        // Anchors spanning 0 to 1 with zero offsets make the image fill its parent at any
        // resolution.
        _imgCanvas = GameObjectExtensions.New<Image>("#ImgCanvas", imgParent);
        // image strech prametrization
        _imgCanvas.rectTransform.anchorMin = new Vector2(0, 0);
        _imgCanvas.rectTransform.anchorMax = new Vector2(1, 1);
        _imgCanvas.rectTransform.offsetMin = new Vector2(0, 0);
        _imgCanvas.rectTransform.offsetMax = new Vector2(0, 0);

        if (GameController.VersaoTablet)
        {
            imgMouse.enabled = false;
        }
        else
        {
            _kinectMouse = KinectManager.KinectMouse;
            _kinectMouse.OnHandStateChange += SetHand;
        }
        ResetResolution();
        ClearBoard();
    }

    public void ResetResolution()
    {
        Vector2 screenSize = _canvasController.ReferenceResolution * _canvasController.CanvasScale;
        screenSize.x = Screen.width;
        screenSize.y = Screen.height;
        _imgRect = new Rect(0, 0, _baseTex.width, _baseTex.height);
    }

    /// <summary>
    /// Swaps in a fresh copy of the base texture, which throws away every stroke. The old sprite
    /// and texture are destroyed before they are replaced, so repeated clears do not pile up
    /// textures.
    /// </summary>
    public void ClearBoard()
    {
        _painting = false;
        // The previous copy and its sprite are destroyed.
        if (_tempTexture)
        {
            if (_imgCanvas != null)
                Destroy(_imgCanvas.sprite);
            Destroy(_tempTexture);
        }
        _tempTexture = Texture2D.Instantiate(_baseTex);
        if (_imgCanvas != null)
            _imgCanvas.sprite = Sprite.Create(_tempTexture, new Rect(0, 0, _tempTexture.width, _tempTexture.height), Vector2.zero, 1);
    }

    /// <summary>
    /// The clear runs before the blocked check, so a press while blocked still wipes the board.
    /// Seeding _preDrag with the end point makes the first segment begin where the press happened.
    /// </summary>
    public void StartPainting()
    {
        ClearBoard();
        if (_blocked)
            return;
        particle.Play();
        AudioManager.PlayOneShot(AudioEvent.G1_CloseHand);
        audioSourceID = AudioManager.PlayLoop(AudioEvent.G1_Drawing);

        SetDrag(false, ref _dragStart);
        SetDrag(true, ref _dragEnd);
        _painting = true;
        _preDrag = _dragEnd;

        if (isTutorial)
        {
            // In the tutorial the delegates are called without a null check, so they must be
            // assigned before a stroke starts.
            OnStartDraw(_screenPosition);
        }
        else
        {
            _controller.StartDraw(_screenPosition);
        }

        // Puts the particles at the mouse position projected 10 units in front of the main camera.
        if (particle)
        {
            Vector3 pos = Input.mousePosition;
            pos.z = 10f;
            pos = Camera.main.ScreenToWorldPoint(pos);
            particle.transform.position = pos;
        }
    }

    /// <summary>
    /// Keeps the latest point as the previous one, so each frame's segment joins the last one
    /// without a gap.
    /// </summary>
    public void UpdatePainting()
    {
        if (_blocked)
            return;
        SetDrag(true, ref _dragEnd);
        Brush(_dragEnd, _preDrag);
        _preDrag = _dragEnd;
        if (isTutorial)
        {
            OnUpdateDraw(_screenPosition);
        }
        else
        {
            _controller.UpdateDraw(_screenPosition);
        }

        if (particle)
        {
            Vector3 pos = Input.mousePosition;
            pos.z = 10f;
            pos = Camera.main.ScreenToWorldPoint(pos);
            particle.transform.position = pos;
        }
    }

    /// <summary>
    /// Zeroed drag points are what Brush reads as having no previous point. Completion is reported
    /// only when the game is not paused, so a stroke that Update aborts on pause ends without a
    /// finish call.
    /// </summary>
    public void StopPainting()
    {
        if (_blocked)
            return;
        particle.Stop();
        AudioManager.StopDelayed(audioSourceID, 0.5f);
        _dragStart = _dragEnd = Vector2.zero;
        _painting = false;
        if (!TimeController.GamePaused)
        {
            if (isTutorial)
            {
                OnFinished();
            }
            else
            {
                _controller.Finish();
            }
        }
    }

    /// <summary>
    /// Runs on each Kinect hand-state change and compares against the previous state, so repeated
    /// events with the same state do nothing.
    /// </summary>
    public void SetHand()
    {
        bool wasPainting = _painting;
        // A closed hand counts as painting. Only a change of state starts or stops a stroke.
        _painting = _kinectMouse.HandIsClosed;
        imgMouse.color = _painting ? Color.magenta : Color.white;
        if (wasPainting)
        {
            if (!_painting)
                StopPainting();
        }
        else
        {
            if (_painting)
                StartPainting();
        }
    }

    private void OnDestroy()
    {
        if (_kinectMouse != null)
            _kinectMouse.OnHandStateChange -= SetHand;
    }

    public void Unblock()
    {
        _blocked = false;
    }

    public void Block()
    {
        // A stroke in progress loses its particles and drawing sound here, since StopPainting
        // returns early once blocked.
        if (_painting)
        {
            particle.Stop();
            AudioManager.StopDelayed(audioSourceID, 0.5f);
        }
        ClearBoard();
        _blocked = true;
    }

    private void Update()
    {
        if (!isInited)
            return;

        // Outside the tutorial, a pause or an open dialogue ends any stroke and wipes it, and
        // pointer input is not read.
        if ((TimeController.GamePaused && !isTutorial) || (GameController.IsOnDialoge && !isTutorial))
        {
            if (_painting)
            {
                StopPainting();
                ClearBoard();
            }
            return;
        }
        if (_blocked)
            return;
        if (GameController.VersaoTablet)
        {
            _screenPosition = Input.mousePosition;
            _mouse = Input.mousePosition;
            _mouse = new Vector2(_mouse.x / Screen.width, _mouse.y / Screen.height);
        }
        else
        {
            _mouse = _kinectMouse.NormalizedPosition;
            _screenPosition = _kinectMouse.GetRelativePosition(new Vector2(Screen.width, Screen.height));
            imgMouse.rectTransform.anchoredPosition = _kinectMouse.GetRelativePosition(_canvasController.ReferenceResolution);
        }
        // The normalized position becomes base-texture pixels. For example, (0.25, 0.8) on a
        // 512×256 texture gives y 0.2, then (128, 51.2).
        _mouse.y = 1f - _mouse.y;
        _mouse.x *= _baseTex.width;
        _mouse.y *= _baseTex.height;
        if (_painting)
            UpdatePainting();

        if (GameController.VersaoTablet)
        {
            if (Input.GetMouseButtonDown(0))
            {
                StartPainting();
            }
            // Only a release that ends a stroke finishes one.
            if (Input.GetMouseButtonUp(0) && _painting)
            {
                StopPainting();
            }
        }
    }

    /// <summary>
    /// Takes pixel positions and scales them back to 0–1 fractions for PaintLinePercent, so 128 on
    /// a 512-wide texture becomes 0.25. A zero p2 collapses the segment to a dot at p1. Apply
    /// uploads the changed pixels on every call.
    /// </summary>
    private void Brush(Vector2 p1, Vector2 p2)
    {
        Drawing2D.NumSamples = AntiAlias;

        if (p2 == Vector2.zero)
            p2 = p1;

        p1.x *= _baseTexInvDim.x;
        p1.y *= _baseTexInvDim.y;
        p2.x *= _baseTexInvDim.x;
        p2.y *= _baseTexInvDim.y;

        Drawing2D.PaintLinePercent(p1, p2, brush.width, colorBrush, brush.hardness, _tempTexture);
        _tempTexture.Apply();
        if (GameController.VersaoTablet)
        {
            _imgCanvas.color = colorBrush;
        }
    }
}
