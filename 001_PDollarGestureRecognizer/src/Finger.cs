/*
 * Stores, for one finger, two bone transforms, each with an open rotation and a close rotation
 * that Hands switches between.
 */
using UnityEngine;

public class Finger
{
    public Joint proximal;
    public Joint intermediate;

    public Finger(Transform proximal, Quaternion proximalClose,
        Transform intermediate, Quaternion intermediateClose)
    {
        this.proximal = new Joint(proximal, proximalClose);
        this.intermediate = new Joint(intermediate, intermediateClose);
    }

public class Joint
{
    public Transform joint;
    public Quaternion openRotation;
    public Quaternion closeRotation;

    public Joint(Transform transform, Quaternion close)
    {
        this.joint = transform;

        // The open rotation is the bone's local rotation at construction time; a null transform
        // leaves it at the default quaternion.
        if (joint)
            openRotation = joint.localRotation;
        closeRotation = close;
    }
}
}
