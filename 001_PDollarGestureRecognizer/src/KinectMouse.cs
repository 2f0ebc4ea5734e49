/*
 * Turns the tracked Kinect body into a screen cursor and a hand state. Init loads the cursor
 * prefab onto the mouse canvas, stores the reciprocal size of the reach box, and subscribes to
 * hand, time-scale and Kinect-connection events; Update relies on the fields it sets. Each frame
 * with a tracked body, Update picks an arm, maps the wrist offset from the shoulder in arm lengths
 * through the min–max box to 0..1, and eases NormalizedPosition toward that value. Hand changes
 * reach listeners through OnHandStateChange, and KinectMouseClicker reads NormalizedPosition for
 * hover and push clicks.
 */
using System;
using Windows.Kinect;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KinectMouse : LocalMonoBehaviour
{
    // Inputs
    public Vector3 screenPosition;
    public Vector3 NormalizedPosition { get; private set; }
    public HandState HandState { get; private set; }
    /// <summary>
    /// True for HandState values ordered after Open, which in the Kinect SDK enum are Closed and
    /// Lasso.
    /// </summary>
    public bool HandIsClosed { get { return HandState > HandState.Open; } }
    public KinectMouseHolder mouseHolder { get; private set; }

    #region Internal variables
    private KinectController _kinectController;
    private KinectMouseClicker _mouseClicker;
    private RectTransform _rtMouse;
    private HandState _prevHandState;
    private Vector3 _space, _wristDistance, _shoulder, _elbow, _wrist;
    private Vector2 _referenceResolution;
    private bool _usingRightHandPriority, _usingRightHandLocal;

    /// <summary>
    /// The reach box is in arm lengths relative to the shoulder; only x and y are used.
    /// </summary>
    public Vector3 min = new Vector2(-0.1f, -0.6f), max = new Vector2(0.6f, 0f);
    [Range(2f, 10f)]
    public float smoothAmount = 4;

    [Range(0f, 0.95f)]
    public float cursorSmoothing = 0.95f;

    [Range(1f, 5f)]
    public float mouseSensitivity = 2;
    #endregion

    public void Init()
    {
        if (GameController.VersaoTablet)
        {
            enabled = false;
            return;
        }

        _kinectController = KinectManager;
        _mouseClicker = _kinectController.KinectMouseClicker;

        var canvasParent = CanvasManager.MouseCanvas;
        var mouseHolderPrefab = Resources.Load("ArtsContents/Misc/Prefab/Canvas/PRF_MouseHolder", typeof(KinectMouseHolder)) as KinectMouseHolder;
        mouseHolder = Instantiate(mouseHolderPrefab, canvasParent.RectTransform, true);
        mouseHolder.Init();

        _rtMouse = mouseHolder.holder;
        // With both anchors at zero, anchoredPosition counts from the canvas's bottom-left corner,
        // which matches the 0..1 mapping in GetRelativePosition.
        _rtMouse.anchorMin = _rtMouse.anchorMax = Vector2.zero;

        _referenceResolution = canvasParent.CanvasScaler.referenceResolution;

        // Stores reciprocals so SetMousePosition can multiply instead of divide; the default box
        // size (0.7, 0.6) gives about (1.43, 1.67).
        _space = max - min;
        _space.x = 1 / _space.x;
        _space.y = 1 / _space.y;

        UserManager.OnHandChanged += OnHandChanged;
        OnHandChanged();

        TimeManager.OnTimeScaleChanged += SetMouseActive;
        _kinectController.OnKinectChange += SetMouseActive;
        SetMouseActive();

        // Gives OnHandStateChange a target, since SetHandState invokes it without a null check.
        OnHandStateChange += Empty;
    }

    public void Empty() { }

    #region Update Routine

    public delegate void HandStateChange();
    public HandStateChange OnHandStateChange;


    void OnHandChanged()
    {
        _usingRightHandPriority = UserManager.UsingRightHand;
    }

    /// <summary>
    /// The cursor and clicker are live only while the Kinect is connected and either MenuManager's
    /// bool conversion is true or, when there is no MenuManager, the game is paused.
    /// </summary>
    void SetMouseActive()
    {
        bool active =
            _kinectController.KinectConnected &&
            ((object)MenuManager != null ? (bool)MenuManager : TimeController.GamePaused);

        _mouseClicker.enabled = active;
        _rtMouse.gameObject.SetActive(active);
    }

    void Update()
    {

        // Without a tracked body the cursor freezes at its last position and hand state.
        // The body read at the physics step may have been lost since (its joints then read zero).
        var body = _kinectController.MainBody;
        // This also skips hand-state updates, so HandState keeps its last value.
        if (body == null || !body.IsTracked) return;

        VerifyHigherHand();

        SetMousePosition(body);

        if (_rtMouse.gameObject.activeSelf)
            _rtMouse.anchoredPosition = GetRelativePosition(_referenceResolution);

        if (_usingRightHandLocal)
        {
            SetHandState(body.HandRightState, body.HandRightConfidence);
        }
        else
        {
            SetHandState(body.HandLeftState, body.HandLeftConfidence);
        }
    }
    /// <summary>
    /// A hand counts as raised above a line half the spine length above SpineBase. If exactly one
    /// hand is raised, that hand is used; if both or neither are, the user's preferred hand is
    /// used. Example: spine base y 0 and shoulder 0.5 straight above give minY 0.25, so left 0.4
    /// with right 0.1 selects the left hand.
    /// </summary>
    private void VerifyHigherHand()
    {
        var spineBase = _kinectController.GetJointPosition(JointType.SpineBase);
        var spineShoulder = _kinectController.GetJointPosition(JointType.SpineShoulder);

        var handLeft = _kinectController.GetJointPosition(JointType.HandLeft);
        var handRight = _kinectController.GetJointPosition(JointType.HandRight);

        // Altura minima para ser considerada "acima da cintura"
        float minY = spineBase.y + (Vector3.Distance(spineBase, spineShoulder) / 2);
        if (handLeft.y > minY || handRight.y > minY)
        {
            if (handLeft.y > minY && handRight.y < minY)
            {
                _usingRightHandLocal = false;
            }
            else if (handRight.y > minY && handLeft.y < minY)
            {
                _usingRightHandLocal = true;
            }
            else
            {
                _usingRightHandLocal = _usingRightHandPriority;
            }
        }
        else
        {
            _usingRightHandLocal = _usingRightHandPriority;
        }
    }

    void SetMousePosition(Body body)
    {
        // Pontos do braço
        if (_usingRightHandLocal)
        {
            _shoulder = _kinectController.GetJointPosition(JointType.ShoulderRight);
            _elbow = _kinectController.GetJointPosition(JointType.ElbowRight);
            _wrist = _kinectController.GetJointPosition(JointType.WristRight);
        }
        else
        {
            _shoulder = _kinectController.GetJointPosition(JointType.ShoulderLeft);
            _elbow = _kinectController.GetJointPosition(JointType.ElbowLeft);
            _wrist = _kinectController.GetJointPosition(JointType.WristLeft);
        }

        // Posição normalizada em relação aos pontos
        _wristDistance = _wrist - _shoulder;
        // Dividing by the shoulder–elbow plus elbow–wrist length makes the offset independent of
        // body size and of distance to the sensor.
        float armLength = Vector3.Distance(_shoulder, _elbow) + Vector3.Distance(_elbow, _wrist);
        _wristDistance /= armLength;

        // Clampa a posição pra dentro da area do mouse
        _wristDistance.x = Mathf.Clamp(_wristDistance.x, min.x, max.x);
        _wristDistance.y = Mathf.Clamp(_wristDistance.y, min.y, max.y);

        // Subtracting min and scaling by the reciprocal size maps the box to 0..1. Example: offset
        // (0.25, -0.3) becomes (0.35, 0.3), then (0.5, 0.5).
        _wristDistance -= min;
        // z carries the raw wrist depth, not a normalized value; KinectMouseClicker watches it for
        // a push.
        var normalizedMousePos = new Vector3(
            _wristDistance.x * _space.x,
            _wristDistance.y * _space.y,
            _wrist.z
            );

        // Suaviza o input do mouse
        normalizedMousePos.x = Mathf.Clamp01(normalizedMousePos.x);
        normalizedMousePos.y = Mathf.Clamp01(normalizedMousePos.y);

        // Joints that read zero give a zero arm length, so the division yields NaN, and the clamps
        // pass NaN through. Once NormalizedPosition is NaN, the next sample replaces it outright,
        // because lerping from NaN stays NaN.
        if (float.IsNaN(NormalizedPosition.x) || float.IsNaN(NormalizedPosition.y))
        {
            NormalizedPosition = normalizedMousePos;
            return;
        }

        // Each frame closes deltaTime*smoothAmount of the gap; at 60 fps with the default 4, that
        // is about 6.7%.
        NormalizedPosition = Vector3.Lerp(NormalizedPosition, normalizedMousePos, Time.deltaTime * smoothAmount);
        return;
    }

    /// <summary>
    /// Reports only high-confidence states from Open upward that differ from the last one reported.
    /// </summary>
    void SetHandState(HandState stateToTest, TrackingConfidence confidence)
    {
        if (stateToTest > HandState.NotTracked && stateToTest != _prevHandState && confidence == TrackingConfidence.High)
        {
            _prevHandState = HandState = stateToTest;
            OnHandStateChange();
        }
    }

    #endregion
    /// <summary>
    /// Scales the 0..1 position to a given size: the reference resolution for the cursor, or screen
    /// pixels in KinectMouseClicker.
    /// </summary>
    public Vector2 GetRelativePosition(Vector2 relativeTo)
    {
        return new Vector2(relativeTo.x * NormalizedPosition.x, relativeTo.y * NormalizedPosition.y);
    }
}
