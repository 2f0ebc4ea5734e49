/*
 * Poses the avatar's fingers either open or closed, one hand at a time. Init reads the proximal
 * and intermediate bones of all five fingers per hand from the Animator, with a fixed close
 * rotation for each. Each bone's open rotation is whatever local rotation it has when Init runs,
 * so Init must be called while the hands are in their open rest pose. SetState then writes one of
 * the two stored rotations to every finger bone of the chosen hand. Init must run before SetState,
 * since the arrays are created there.
 */
using UnityEngine;

public class Hands
{
    /// <summary>
    /// Mirrored: fingersLeft holds the avatar's right-hand bones and fingersRight its left-hand
    /// bones, matching the left-to-right swap in KinectCharacter's joint table.
    /// </summary>
    Finger[] fingersLeft;
    Finger[] fingersRight;

    public Hands()
    {

    }

    /// <summary>
    /// Index 0 is the thumb and 1 to 4 run index to little; each Finger captures its bone's current
    /// local rotation as the open pose.
    /// </summary>
    public void Init(Animator body)
    {
        fingersLeft = new Finger[5];
        // The thumb's close rotation is identity, so closing sets its local rotation to identity
        // rather than leaving it where it was.
        fingersLeft[0] = new Finger(
            body.GetBoneTransform(HumanBodyBones.RightThumbProximal), Quaternion.identity,
            body.GetBoneTransform(HumanBodyBones.RightThumbIntermediate), Quaternion.identity);
        fingersLeft[1] = new Finger(
            body.GetBoneTransform(HumanBodyBones.RightIndexProximal), new Quaternion(0, 0, -0.6f, 0.8f),
            body.GetBoneTransform(HumanBodyBones.RightIndexIntermediate), new Quaternion(0, 0, -0.8f, 0.6f));
        fingersLeft[2] = new Finger(
            body.GetBoneTransform(HumanBodyBones.RightMiddleProximal), new Quaternion(0, 0, -0.6f, 0.8f),
            body.GetBoneTransform(HumanBodyBones.RightMiddleIntermediate), new Quaternion(0, 0, -0.7f, 0.7f));
        fingersLeft[3] = new Finger(
            body.GetBoneTransform(HumanBodyBones.RightRingProximal), new Quaternion(0.1f, -0.1f, -0.6f, 0.8f),
            body.GetBoneTransform(HumanBodyBones.RightRingIntermediate), new Quaternion(0, 0, -0.8f, 0.6f));
        fingersLeft[4] = new Finger(
            body.GetBoneTransform(HumanBodyBones.RightLittleProximal), new Quaternion(0.1f, -0.1f, -0.6f, 0.8f),
            body.GetBoneTransform(HumanBodyBones.RightLittleIntermediate), new Quaternion(0, 0, -0.8f, 0.6f));

        fingersRight = new Finger[5];
        fingersRight[0] = new Finger(
            body.GetBoneTransform(HumanBodyBones.LeftThumbProximal), Quaternion.identity,
            body.GetBoneTransform(HumanBodyBones.LeftThumbIntermediate), Quaternion.identity);
        fingersRight[1] = new Finger(
            body.GetBoneTransform(HumanBodyBones.LeftIndexProximal), new Quaternion(0, 0, -0.6f, 0.8f),
            body.GetBoneTransform(HumanBodyBones.LeftIndexIntermediate), new Quaternion(0, 0, -0.8f, 0.6f));
        fingersRight[2] = new Finger(
            body.GetBoneTransform(HumanBodyBones.LeftMiddleProximal), new Quaternion(0, 0, -0.6f, 0.8f),
            body.GetBoneTransform(HumanBodyBones.LeftMiddleIntermediate), new Quaternion(0, 0, -0.8f, 0.6f));
        fingersRight[3] = new Finger(
            body.GetBoneTransform(HumanBodyBones.LeftRingProximal), new Quaternion(-0.1f, 0.1f, -0.6f, 0.8f),
            body.GetBoneTransform(HumanBodyBones.LeftRingIntermediate), new Quaternion(0, 0, -0.8f, 0.6f));
        fingersRight[4] = new Finger(
            body.GetBoneTransform(HumanBodyBones.LeftLittleProximal), new Quaternion(-0.1f, 0.1f, -0.6f, 0.8f),
            body.GetBoneTransform(HumanBodyBones.LeftLittleIntermediate), new Quaternion(0, 0, -0.8f, 0.6f));
    }

    /// <summary>
    /// Selects the array by the flag, so true drives fingersRight, which holds the avatar's
    /// left-hand bones.
    /// </summary>
    public void SetState(bool isRightHand, bool isOpen)
    {
        Set(isRightHand ? fingersRight : fingersLeft, isOpen);
    }

    /// <summary>
    /// Both branches overwrite all ten bone rotations outright, so repeated calls with the same
    /// flag leave the pose unchanged.
    /// </summary>
    private void Set(Finger[] fingers, bool isOpen)
    {
        if (isOpen)
        {
            for (int j = 0; j < 5; j++)
            {
                fingers[j].intermediate.joint.localRotation = fingers[j].intermediate.openRotation;
                fingers[j].proximal.joint.localRotation = fingers[j].proximal.openRotation;
            }
        }
        else
        {
            for (int j = 0; j < 5; j++)
            {
                fingers[j].intermediate.joint.localRotation = fingers[j].intermediate.closeRotation;
                fingers[j].proximal.joint.localRotation = fingers[j].proximal.closeRotation;
            }
        }
    }
}
