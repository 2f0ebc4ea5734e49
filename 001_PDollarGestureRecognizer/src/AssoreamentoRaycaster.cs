/*
 * Binds the Kinect hand to a rigged model. Init hooks KinectMouse hand-state changes to the Hands
 * helper and parents the chosen hand bone to the follower.
 */
using UnityEngine;
using UnityEngine.UI;
using V_Lib;
using Windows.Kinect;

public class AssoreamentoRaycaster : LocalMonoBehaviour
{
    public Animator animator;
    public FollowKinectHand follower;
    /// <summary>
    /// Inspector ranges limit the selection time to 1–3 and both stretch ratios to 0.75–1.
    /// </summary>
    [Range(1, 3)] public float selectionTimerDefault;
    [Range(0.75f, 1f)] public float percentStreched = 0.95f;
    [Range(0.75f, 1f)] public float percentRetracted = 0.88f;

    private Camera _cameraUI;
    private GraphicRaycaster _raycaster;
    private SisTratPipeHolder _currentPipe;
    private KinectController _kinectController;
    private KinectMouse _kinectMouse;

    private Hands _hands;

    public void Init()
    {
        // On the tablet build the component removes itself, so nothing below runs there.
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

        // Only the user's preferred hand bone is reparented under the follower's matching holder,
        // so that model hand tracks the Kinect hand.
        if (UserManager.UsingRightHand)
        {
            animator.GetBoneTransform(HumanBodyBones.RightHand).gameObject.SetParentAndZero(follower.holderRightHand);
        }
        else
        {
            animator.GetBoneTransform(HumanBodyBones.LeftHand).gameObject.SetParentAndZero(follower.holderLeftHand);
        }
    }


    private void HandChanged()
    {
        // Hand states ordered below Closed are treated as open.
        _hands.SetState(false, _kinectMouse.HandState < HandState.Closed);
    }
}
