using UnityEngine;

/// <summary>
/// Holders that follow the tracked hands; the raycasters hang the avatar's hand bones on them.
/// </summary>
public class FollowKinectHand : MonoBehaviour
{
    public Transform holderRightHand, holderLeftHand;
}
