/*
 * Sets up hand tracking for the Kinect build and answers whether a screen point hits a named UI
 * element; on the tablet build Init destroys the component. Init caches the Kinect controller, UI
 * camera and game-canvas GraphicRaycaster. It also routes hand-state changes into the Hands
 * animator helper and parents the active hand's bone to the follower's holder. Init must run
 * before RaycastHealPosition, which uses the cached raycaster.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using V_Lib;
using Windows.Kinect;

public class DepoQuiRaycaster : LocalMonoBehaviour
{
    #region Variables
    [Range(0.75f, 1f)]
    public float percentStreched = 0.95f;

    [Range(0.75f, 1f)]
    public float percentRetracted = 0.88f;

    public Animator animator;
    public FollowKinectHand follower;

    [Range(1f, 3f)]
    public float selectionTimerDefault;
    #endregion

    #region Inits
    Camera _cameraUI;
    GraphicRaycaster _raycaster;
    KinectController _kinectController;
    KinectMouse _kinectMouse;
    Hands _hands;
    #endregion

    #region Initial Methods
    public void Init()
    {
        if(GameController.VersaoTablet)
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

        // Only the hand the user plays with is attached to the follower.
        if (UserManager.UsingRightHand)
        {
            animator.GetBoneTransform(HumanBodyBones.RightHand).gameObject.SetParentAndZero(follower.holderRightHand);
        }
        else
        {
            animator.GetBoneTransform(HumanBodyBones.LeftHand).gameObject.SetParentAndZero(follower.holderLeftHand);
        }
    }
    #endregion

    #region Monobehaviour

    void Update()
    {
        if (TimeController.GamePaused || _kinectController.MainBody == null)
            return;
    }
    #endregion

    #region Hands
    void HandChanged()
    {
        // Passes true for HandState values ordered before Closed in the Kinect enum, such as Open,
        // and false for Closed or Lasso.
        _hands.SetState(false, _kinectMouse.HandState < HandState.Closed);
    }
    #endregion

    #region Raycast
    /// <summary>
    /// Runs a graphic raycast at the screen position and returns true if any hit object's name
    /// equals name, so every object sharing that name matches.
    /// </summary>
    public bool RaycastHealPosition(Vector3 position, string name)
    {
        bool checkResult = false;

        PointerEventData ped = new PointerEventData(null);

        ped.position = position;
        List<RaycastResult> results = new List<RaycastResult>();

        _raycaster.Raycast(ped, results);

        foreach (RaycastResult result in results)
        {
            if (result.gameObject.name == name)
            {
                checkResult = true;
            }
        }

        return checkResult;
    }
    #endregion
}
