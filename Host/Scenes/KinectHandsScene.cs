using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The Kinect part of G1, G2 and G4: the avatar's hands that a raycaster poses (each hand bone with the
    /// proximal and intermediate bones of its five fingers) and the follower whose holders carry them, and a
    /// text telling where the hand carried stands on the screen and whether it is closed, for show.
    /// </summary>
    internal static class KinectHandsScene
    {
        static readonly string[] Fingers = { "Thumb", "Index", "Middle", "Ring", "Little" };

        /// <summary>
        /// Adds the animator and the follower to the raycaster's object; the holders are seen through
        /// CAMERA. RIGHT, if given, is the right hand's holder.
        /// </summary>
        public static FollowKinectHand Build(GameObject raycaster, Camera camera, Transform right = null)
        {
            Animator animator = raycaster.AddComponent<Animator>();
            FollowKinectHand follower = raycaster.AddComponent<FollowKinectHand>();
            follower.handsCamera = camera;
            follower.holderRightHand = right ?? Ui.Node("Right Hand Holder", raycaster.transform).transform;
            follower.holderLeftHand = Ui.Node("Left Hand Holder", raycaster.transform).transform;
            foreach (string side in new[] { "Right", "Left" })
            {
                Transform hand = Ui.Node(side + " Hand", raycaster.transform).transform;
                animator.SetBoneTransform(Bone(side + "Hand"), hand);
                foreach (string finger in Fingers)
                {
                    Transform proximal = Ui.Node(side + finger + "Proximal", hand).transform;
                    animator.SetBoneTransform(Bone(side + finger + "Proximal"), proximal);
                    animator.SetBoneTransform(Bone(side + finger + "Intermediate"), Ui.Node(side + finger + "Intermediate", proximal).transform);
                }
            }
            HandText text = Ui.Add<Text>("Hand View", raycaster.transform).gameObject.AddComponent<HandText>();
            text.follower = follower;
            text.animator = animator;
            return follower;
        }

        /// <summary>
        /// The camera the canvases are seen through.
        /// </summary>
        public static Camera CanvasCamera(MiniGameScene scene)
        {
            return scene.Game.GetComponentsInChildren<CameraHolder>().First(x => x.type == CameraType.Canvas).camera;
        }

        static HumanBodyBones Bone(string name) => (HumanBodyBones)System.Enum.Parse(typeof(HumanBodyBones), name);

        /// <summary>
        /// For each hand on its holder: where it stands on the screen, and closed when its index finger is
        /// bent.
        /// </summary>
        sealed class HandText : MonoBehaviour
        {
            public FollowKinectHand follower;
            public Animator animator;

            void LateUpdate()
            {
                var shown = new System.Collections.Generic.List<string>();
                foreach (string side in new[] { "Right", "Left" })
                {
                    Transform hand = animator.GetBoneTransform(Bone(side + "Hand"));
                    if (hand.parent != (side == "Right" ? follower.holderRightHand : follower.holderLeftHand)) continue;
                    Vector3 point = follower.handsCamera.WorldToScreenPoint(hand.position);
                    bool closed = animator.GetBoneTransform(Bone(side + "IndexProximal")).localRotation != Quaternion.identity;
                    shown.Add(string.Format(CultureInfo.InvariantCulture, "{0} hand at {1:0} {2:0}, {3}", side.ToLower(), point.x, point.y, closed ? "closed" : "open"));
                }
                GetComponent<Text>().text = string.Join("; ", shown);
            }
        }
    }
}
