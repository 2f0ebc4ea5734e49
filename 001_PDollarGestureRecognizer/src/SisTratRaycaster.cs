/*
 * Drives pipe selection and rotation from Kinect body tracking. While enabled, it projects the
 * hand position through the UI camera each frame and raycasts the game canvas to highlight the
 * first unblocked pipe under it. Keeping the hand closed on that pipe for one second selects it.
 * While the selection timer is set, Update reads the legs instead: bending a leg and then
 * stretching it spins the selected pipe, and the raised foot picks the direction. Init must run
 * first, and nothing is raycast until Status(true).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using V_Lib;
using UnityEngine.EventSystems;
using Windows.Kinect;

public class SisTratRaycaster : LocalMonoBehaviour
{
    public Color colorHover, colorSelection;
    public Animator animator;
    public FollowKinectHand follower;

    /// <summary>
    /// Null while waiting for a bent leg; once set, it holds the spin direction chosen by which
    /// foot was raised.
    /// </summary>
    private bool? _testingLeftFoot;

    /// <summary>
    /// Leg straightness ratios: below percentRetracted counts as bent, above percentStreched as
    /// stretched.
    /// </summary>
    [Range(0.75f, 1f)]
    public float percentStreched = 0.95f, percentRetracted = 0.88f;

    [Range(1, 3)]
    public float selectionTimerDefault;
    private float _selectionTimer, _handClosedTimer;

    private Camera _cameraUI;

    private UnityEngine.UI.GraphicRaycaster _raycaster;
    private SisTratPipeHolder _currentPipe;
    private KinectController _kinectController;
    private KinectMouse _kinectMouse;
    private Hands _hands;
    private bool _canTryRaycast;

    /// <summary>
    /// Invoked with the pipe under the hand on each hover frame, and with the selected pipe when
    /// the hold completes.
    /// </summary>
    public Action<SisTratPipeHolder> onHover, onHandClosed;
    
    public void Init()
    {
        // The tablet build has no Kinect input, so the component removes itself before any Kinect
        // lookup.
        if (GameController.VersaoTablet)
        {
            Destroy(this);
            return;
        }

        _kinectController = KinectManager;
        _cameraUI = CameraManager.CameraUI;
        _raycaster = CanvasManager.GameCanvas.GraphicRaycaster;
        _kinectMouse = _kinectController.KinectMouse;
        _kinectMouse.OnHandStateChange += HandChanged;
        _hands = new Hands();
        _hands.Init(animator);
        // The rig's hand bone is attached to the follower holder for the hand the user plays with.
        if(UserManager.UsingRightHand)
            animator.GetBoneTransform(HumanBodyBones.RightHand).gameObject.SetParentAndZero(follower.holderRightHand);
        else
            animator.GetBoneTransform(HumanBodyBones.LeftHand).gameObject.SetParentAndZero(follower.holderLeftHand);

        _handClosedTimer = 1;
        _canTryRaycast = false;
    }

    void Update()
    {
        if (TimeController.GamePaused || _kinectController.MainBody == null || !_canTryRaycast)
            return;

        // A nonzero selection timer switches Update from hovering to leg-driven spinning.
        if (_selectionTimer > 0)
            TestSpin();
        else
        {
            TestHover();
            if (_currentPipe)
                TestSelection();
        }
    }

    void HandChanged()
    {
        // The hand animation shows open for any Kinect state below Closed.
        _hands.SetState(false, _kinectMouse.HandState < HandState.Closed);
    }

    void TestSelection()
    {
        // Any state below Closed restarts the one-second hold.
        if (_kinectMouse.HandState < HandState.Closed)
        {
            _handClosedTimer = 1;
        }
        else
        {
            // At 30 frames per second the timer runs out after about 30 closed frames; it then
            // resets to 1 so the hold is not triggered twice.
            _handClosedTimer -= TimeController.deltaTime;
            if (_handClosedTimer < 0)
            {
                _handClosedTimer = 1;
                StartCoroutine(KeepCurrentPipe());
                if (onHandClosed != null)
                    onHandClosed(_currentPipe);
            }
        }
    }

    void TestHover()
    {
        List<RaycastResult> results = new List<RaycastResult>();
        PointerEventData pointerEvent = new PointerEventData(null);
        // The point one unit in front of the right-hand holder is projected to screen space and
        // used as the pointer position.
        pointerEvent.position = _cameraUI.WorldToScreenPoint(follower.holderRightHand.position + Vector3.forward); //posição do "mouse" da kinect
        _raycaster.Raycast(pointerEvent, results);
        SisTratPipeHolder pipeHolder = null;
        if (results.Count > 0)
        {
            // The first result that carries a SisTratPipeHolder is used, so overlapping non-pipe
            // graphics do not block selection.
            for (int i = 0; i < results.Count; i++)
            {
                pipeHolder = results[i].gameObject.GetComponent<SisTratPipeHolder>();
                if (pipeHolder)
                    break;
            }
        }
        // Moving off the current pipe clears its highlight and restarts the hold timer.
        if (_currentPipe && _currentPipe != pipeHolder)
        {
            _currentPipe.imgSelection.color = Color.clear;
            _handClosedTimer = 1;
        }
        if (pipeHolder != null && !pipeHolder.isBlocked)
        {
            if (pipeHolder != _currentPipe)
                AudioManager.PlayOneShot(AudioEvent.Menu_MouseOver);
            
            _currentPipe = pipeHolder;
            _currentPipe.imgSelection.color = colorHover;
            if (onHover != null)
                onHover(_currentPipe);
        }
        // A pipe that became blocked while hovered loses its highlight and cannot finish a hold.
        if (_currentPipe != null && _currentPipe.isBlocked)
        {
            _currentPipe.imgSelection.color = Color.clear;
            _handClosedTimer = 1;
        }
    }

    IEnumerator KeepCurrentPipe()
    {
        _selectionTimer = selectionTimerDefault;
        _currentPipe.imgSelection.color = colorSelection;
        AudioManager.PlayOneShot(AudioEvent.Menu_Confirm);
        // Selection lasts while the hand stays Closed (or any later state) and raycasting is
        // enabled; Status(false) therefore also ends it.
        while (_kinectMouse.HandState >= HandState.Closed && _canTryRaycast)
            yield return null;

        _selectionTimer = 0f;
        _currentPipe.imgSelection.color = Color.clear;
        _currentPipe = null;
        AudioManager.PlayOneShot(AudioEvent.Menu_Back);
    }

    void TestSpin()
    {

        if (TimeController.GamePaused || _kinectController.MainBody == null || !_canTryRaycast)
            return;

        // The Kinect joint map is read directly, so it must hold both ankles and both knees and
        // hips.
        Vector3 jointPositionRight = _kinectController.JointsData[JointType.AnkleRight].position, jointPositionLeft = _kinectController.JointsData[JointType.AnkleLeft].position;


        float percent = 0f;

        // The leg whose ankle has the larger y is measured.
        if (jointPositionRight.y > jointPositionLeft.y)
        {
            Vector3 jointPositionRightKnee = _kinectController.JointsData[JointType.KneeRight].position;
            Vector3 jointPositionRightHip = _kinectController.JointsData[JointType.HipRight].position;
            float completeDistance = Vector3.Distance(jointPositionRight, jointPositionRightKnee) + Vector3.Distance(jointPositionRightKnee, jointPositionRightHip);
            float thisDistance = Vector3.Distance(jointPositionRight, jointPositionRightHip);
            // Straight-line ankle-hip distance over the sum of the shin and thigh lengths. A
            // straight leg gives about 1; with shin and thigh both 0.4 and ankle-hip 0.6 the ratio
            // is 0.75, which counts as bent.
            percent = (thisDistance) / (completeDistance);
        }
        else
        {
            Vector3 jointPositionLeftKnee = _kinectController.JointsData[JointType.KneeLeft].position;
            Vector3 jointPositionLeftHip = _kinectController.JointsData[JointType.HipLeft].position;
            float completeDistance = Vector3.Distance(jointPositionLeft, jointPositionLeftKnee) + Vector3.Distance(jointPositionLeftKnee, jointPositionLeftHip);
            float thisDistance = Vector3.Distance(jointPositionLeft, jointPositionLeftHip);
            percent = (thisDistance) / (completeDistance);
        }
        // A spin takes two stages: first a bent leg records the foot, then a stretch past
        // percentStreched spins and resets.
        if (_testingLeftFoot.HasValue)
        {
            if (percent > percentStreched)
            {
                _currentPipe.TrySpin(_testingLeftFoot.Value);
                _selectionTimer = selectionTimerDefault;
                _testingLeftFoot = null;
            }
        }
        else
        {
            if (percent < percentRetracted)
            {
                // True when the left ankle is higher, so raising the left foot spins clockwise and
                // raising the right spins counter-clockwise.
                _testingLeftFoot = jointPositionRight.y < jointPositionLeft.y;
            }
        }
    }

    /// <summary>
    /// Resets both timers so that enabling or disabling always starts from hover mode with a fresh
    /// one-second hold.
    /// </summary>
    public void Status(bool isOn)
    {
        _canTryRaycast = isOn;
        _handClosedTimer = 1;
        _selectionTimer = 0;
    }
}
