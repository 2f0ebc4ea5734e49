/*
 * Holds one entry of the table that maps a Kinect joint to an avatar bone: the joints it links to,
 * its rest pose, and a per-axis sign for the tracked direction. The character script fills
 * trnBone, baseRotation and boneDirection later.
 */
using UnityEngine;
using Windows.Kinect;

[System.Serializable]
public class BoneJoint
{
    /// <summary>
    /// Only the five-argument constructor sets this; SetBones fetches a bone transform only for
    /// entries where it is true.
    /// </summary>
    public bool boneDefinned { get; private set; }

    public HumanBodyBones bone;
    public JointType joint;
    public JointType connectionJoint;
    public JointType alternateConnectionJoint;
    public bool blocked;
    public Transform trnBone;
    public Quaternion baseRotation;
    public Vector3 boneDirection;
    public Vector3 directionComp;
    
    public BoneJoint(JointType connectionJoint, JointType alternateConnectionJoint, HumanBodyBones boneDefault, Vector3 directionComp, bool blocked = false)
    {
        this.boneDefinned = true;
        this.Constructor(connectionJoint, alternateConnectionJoint, boneDefault, directionComp, blocked);
    }

    /// <summary>
    /// Builds a blocked entry with no bone, so trnBone stays null and SetBoneRotation skips it; the
    /// Hips and SpineBase values are never read.
    /// </summary>
    public BoneJoint(JointType connectionJoint)
    {
        Constructor(connectionJoint, JointType.SpineBase, HumanBodyBones.Hips, Vector3.one, true);
    }

    private void Constructor(JointType connectionJoint, JointType alternateConnectionJoint, HumanBodyBones boneDefault, Vector3 directionComp, bool blocked = false)
    {
        this.bone = boneDefault;
        this.connectionJoint = connectionJoint;
        this.alternateConnectionJoint = alternateConnectionJoint;
        this.blocked = blocked;
        this.directionComp = directionComp;
    }
}
