using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// With --kinect, the avatar's rig (G3, G5): each character's humanoid bones and its hands' finger bones,
    /// given to its animator, and the closed eyelids; the avatar's own transform is KinectCharacter's root,
    /// turned by FACING so that the avatar faces the camera, as a reflection of the player.
    /// </summary>
    internal static class KinectAvatar
    {
        static readonly (string finger, float z)[] Fingers = { ("Thumb", 0.04f), ("Index", 0.03f), ("Middle", 0.01f), ("Ring", -0.01f), ("Little", -0.03f) };

        public static void Build(KinectCharacter character, Quaternion facing)
        {
            character.gameObject.AddComponent<AvatarText>().text = character.gameObject.AddComponent<Text>();
            character.root = character.transform;
            character.root.localRotation = facing;
            character.CheckEyes = character.CheckHands = true;
            Rig(character.maleChar);
            Rig(character.femaleChar);
        }

        /// <summary>
        /// Bones in the avatar's space (y up, facing +z, its right +x), standing with the arms down: hips at the
        /// origin, about 1.9 units tall.
        /// </summary>
        static void Rig(PlayerCharHolder holder)
        {
            Animator animator = holder.animator;
            Transform hips = Bone(animator, "Hips", holder.transform, Vector3.zero);
            Transform spine = Bone(animator, "Spine", hips, new Vector3(0, 0.25f, 0));
            Transform head = Bone(animator, "Head", Bone(animator, "Neck", spine, new Vector3(0, 0.4f, 0)), new Vector3(0, 0.15f, 0));
            holder.goLeftEye = Eye("Left Eye Closed", head, -0.04f);
            holder.goRightEye = Eye("Right Eye Closed", head, 0.04f);
            foreach (string side in new[] { "Left", "Right" })
            {
                float x = side == "Right" ? 1 : -1;
                Transform arm = Bone(animator, side + "UpperArm", spine, new Vector3(0.3f * x, 0.35f, 0));
                Transform hand = Bone(animator, side + "Hand", Bone(animator, side + "LowerArm", arm, new Vector3(0, -0.3f, 0)), new Vector3(0, -0.3f, 0));
                foreach (var (finger, z) in Fingers)
                    Bone(animator, side + finger + "Intermediate", Bone(animator, side + finger + "Proximal", hand, new Vector3(0, -0.06f, z)), new Vector3(0, -0.04f, 0));
                Transform leg = Bone(animator, side + "UpperLeg", hips, new Vector3(0.15f * x, -0.05f, 0));
                Bone(animator, side + "Foot", Bone(animator, side + "LowerLeg", leg, new Vector3(0, -0.45f, 0)), new Vector3(0, -0.45f, 0));
            }
        }

        static Transform Bone(Animator animator, string bone, Transform parent, Vector3 localPosition)
        {
            var node = new GameObject(bone).transform;
            node.SetParent(parent, false);
            node.localPosition = localPosition;
            animator.SetBoneTransform((HumanBodyBones)Enum.Parse(typeof(HumanBodyBones), bone), node);
            return node;
        }

        static GameObject Eye(string name, Transform head, float x)
        {
            var eye = new GameObject(name);
            eye.transform.SetParent(head, false);
            eye.transform.localPosition = new Vector3(x, 0.05f, 0.1f);
            eye.SetActive(false);
            return eye;
        }

        /// <summary>
        /// For show: the avatar's place and its hands' (x and z on the board: both games look down at it), and
        /// whether its eyes are closed. The player's right hand moves the avatar's left hand, and the reverse.
        /// </summary>
        sealed class AvatarText : MonoBehaviour
        {
            public Text text;

            void LateUpdate()
            {
                PlayerCharHolder avatar = GetComponent<KinectCharacter>().CurrentChar;
                Vector3 p = transform.position, right = avatar.animator.GetBoneTransform(HumanBodyBones.LeftHand).position,
                    left = avatar.animator.GetBoneTransform(HumanBodyBones.RightHand).position;
                text.text = string.Format(CultureInfo.InvariantCulture, "avatar at x {0:0.0} z {1:0.0}, right hand at x {2:0.0} z {3:0.0}, left hand at x {4:0.0} z {5:0.0}{6}",
                    p.x, p.z, right.x, right.z, left.x, left.z, avatar.goLeftEye.activeSelf ? ", eyes closed" : "");
            }
        }
    }
}
