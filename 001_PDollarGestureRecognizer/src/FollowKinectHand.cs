using UnityEngine;

/// <summary>
/// Holders that follow the tracked hands; the raycasters hang the avatar's hand bones on them.
/// </summary>
public class FollowKinectHand : MonoBehaviour
{
    public Transform holderRightHand, holderLeftHand;

    /// <summary>
    /// The tracked hand's cursor on the screen, in pixels (read by DepoQuiHeal in the sensor build).
    /// </summary>
    public Vector3 MousePositionScreen { get; private set; }
}
