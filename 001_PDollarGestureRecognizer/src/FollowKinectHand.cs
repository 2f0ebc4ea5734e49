using UnityEngine;

/// <summary>
/// Holders that follow the tracked hands; the raycasters hang the avatar's hand bones on them.
/// Sensor build only: each frame both holders move to where handsCamera sees the Kinect cursor,
/// at the depth they started at.
/// </summary>
public class FollowKinectHand : LocalMonoBehaviour
{
    public Transform holderRightHand, holderLeftHand;
    public Camera handsCamera;

    /// <summary>
    /// The tracked hand's cursor on the screen, in pixels (read by DepoQuiHeal in the sensor build).
    /// </summary>
    public Vector3 MousePositionScreen { get; private set; }

    KinectMouse _kinectMouse;
    float _depthRight, _depthLeft;

    void Start()
    {
        if (GameController.VersaoTablet)
        {
            enabled = false;
            return;
        }

        _kinectMouse = KinectManager.KinectMouse;
        _depthRight = handsCamera.WorldToScreenPoint(holderRightHand.position).z;
        _depthLeft = handsCamera.WorldToScreenPoint(holderLeftHand.position).z;
    }

    /// <summary>
    /// Runs after the cursor has moved this frame.
    /// </summary>
    void LateUpdate()
    {
        MousePositionScreen = _kinectMouse.GetRelativePosition(new Vector2(Screen.width, Screen.height));

        Follow(holderRightHand, _depthRight);
        Follow(holderLeftHand, _depthLeft);
    }

    void Follow(Transform holder, float depth)
    {
        Vector3 screenPoint = MousePositionScreen;
        screenPoint.z = depth;
        holder.position = handsCamera.ScreenToWorldPoint(screenPoint);
    }
}
