using Windows.Kinect;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BodySourceView : LocalMonoBehaviour 
{ 
    private KinectController _kinectController;

    private GameObject _mainBody;
    /// <summary>
    /// Per-joint link data: connectionJoint feeds the cube's prevCube and alternateConnectionJoint
    /// feeds its connectionCube.
    /// </summary>
    private Dictionary<JointType, BoneJoint> _BonesFromJoint;
    /// <summary>
    /// One LineRendererConnecter per joint type, shared with the BodyHolder, which builds its own
    /// dictionary over the same components.
    /// </summary>
    private Dictionary<JointType, LineRendererConnecter> _JointsCubes;

    private void Start()
    {
        Init();
    }


    public void Init()
    {
        _kinectController = KinectManager;

        // Kinect left-side joints are paired with the avatar's right-side HumanBodyBones and vice
        // versa. Head is the only joint in the SpineBase to ThumbRight range without an entry, so
        // its cube is disabled below.
        _BonesFromJoint = new Dictionary<JointType, BoneJoint>()
        {
            {JointType.FootLeft, new BoneJoint(JointType.AnkleLeft)},
            {JointType.AnkleLeft, new BoneJoint(JointType.KneeLeft, JointType.FootLeft, HumanBodyBones.RightFoot, new Vector3(1f,1f,1f), false)},
            {JointType.KneeLeft, new BoneJoint(JointType.HipLeft, JointType.AnkleLeft, HumanBodyBones.RightLowerLeg,new Vector3(1f,-1f,1f), false)},
            {JointType.HipLeft, new BoneJoint(JointType.SpineBase, JointType.KneeLeft, HumanBodyBones.RightUpperLeg, new Vector3(1f,-1f,1f), false)},

            {JointType.FootRight, new BoneJoint(JointType.AnkleRight)},
            {JointType.AnkleRight, new BoneJoint(JointType.KneeRight, JointType.FootRight, HumanBodyBones.LeftFoot, new Vector3(1f,1f,1f), false)},
            {JointType.KneeRight, new BoneJoint(JointType.HipRight, JointType.AnkleRight, HumanBodyBones.LeftLowerLeg,new Vector3(1f,-1f,1f), false)},
            {JointType.HipRight, new BoneJoint(JointType.SpineBase, JointType.KneeRight, HumanBodyBones.LeftUpperLeg, new Vector3(1f,-1f,1f), false)},

            {JointType.HandTipLeft, new BoneJoint(JointType.HandLeft, JointType.HandLeft, HumanBodyBones.RightMiddleIntermediate, Vector3.zero, true)},
            {JointType.ThumbLeft, new BoneJoint(JointType.HandLeft)},
            {JointType.HandLeft, new BoneJoint(JointType.WristLeft, JointType.HandTipLeft, HumanBodyBones.RightMiddleProximal, new Vector3(1f,-1f,1f), true)},
            {JointType.WristLeft, new BoneJoint(JointType.ElbowLeft, JointType.HandLeft, HumanBodyBones.RightHand, new Vector3(1f,-1f,1f), false)},
            {JointType.ElbowLeft, new BoneJoint(JointType.ShoulderLeft, JointType.WristLeft, HumanBodyBones.RightLowerArm, new Vector3(1f,-1f,1f), false)},
            {JointType.ShoulderLeft, new BoneJoint(JointType.SpineShoulder, JointType.ElbowLeft, HumanBodyBones.RightUpperArm, new Vector3(1f,-1f,1f), false)},

            {JointType.HandTipRight, new BoneJoint(JointType.HandRight, JointType.HandRight, HumanBodyBones.LeftMiddleIntermediate, Vector3.zero, true)},
            {JointType.ThumbRight, new BoneJoint(JointType.HandRight)},
            {JointType.HandRight, new BoneJoint(JointType.WristRight, JointType.HandTipRight, HumanBodyBones.LeftMiddleProximal, new Vector3(1f,-1f,1f), true)},
            {JointType.WristRight, new BoneJoint(JointType.ElbowRight, JointType.HandRight, HumanBodyBones.LeftHand, new Vector3(1f,-1f,1f), false)},
            {JointType.ElbowRight, new BoneJoint(JointType.ShoulderRight, JointType.WristRight, HumanBodyBones.LeftLowerArm, new Vector3(1f,-1f,1f), false)},
            {JointType.ShoulderRight, new BoneJoint(JointType.SpineShoulder, JointType.ElbowRight, HumanBodyBones.LeftUpperArm, new Vector3(1f,-1f,1f), false)},

            {JointType.SpineBase, new BoneJoint(JointType.SpineMid, JointType.SpineShoulder, HumanBodyBones.Hips, new Vector3(1f,-1f,1f), false)},
            {JointType.SpineMid, new BoneJoint(JointType.SpineShoulder, JointType.SpineBase, HumanBodyBones.Spine, new Vector3(1f,-1f,1f), false)},
            {JointType.SpineShoulder, new BoneJoint(JointType.Neck, JointType.Neck, HumanBodyBones.Neck, new Vector3(1f,-1f,1f), false)},
            {JointType.Neck, new BoneJoint(JointType.Head, JointType.Head, HumanBodyBones.Head, new Vector3(1f,-1f,1f), true)}
        };


        _mainBody = CreateBodyObject();


    }

    void Update()
    {
        if (_kinectController.MainBody == null)
            return;

        RefreshBodyObject(_kinectController.MainBody, _mainBody);
    }

    private GameObject CreateBodyObject()
    {
        GameObject body = new GameObject("#Body");

        int layerSkeleton = LayerMask.NameToLayer("Skeleton");
        _JointsCubes = new Dictionary<JointType, LineRendererConnecter>();

        // Creates 25 cubes, one per joint from SpineBase to ThumbRight, each named after its joint
        // and parented under "#Body" so their local positions are relative to it.
        for (JointType jType = JointType.SpineBase; jType <= JointType.ThumbRight; jType++)
        {
            GameObject jointObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
            jointObj.layer = layerSkeleton;
            jointObj.name = jType.ToString();

            jointObj.transform.parent = body.transform;
            jointObj.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);

            LineRendererConnecter lr = jointObj.AddComponent<LineRendererConnecter>();
            // Two line points, 0.05 wide, with no material assigned.
            lr.Set(2, 0.05f, null);

            _JointsCubes.Add(jType, lr);
        }

        // Linking is a second pass because a joint may point at a cube created later in the first
        // loop; the key checks skip targets that have no cube.
        for (JointType jType = JointType.SpineBase; jType <= JointType.ThumbRight; jType++)
        {
            if (_BonesFromJoint.ContainsKey(jType))
            {
                if (_JointsCubes.ContainsKey(_BonesFromJoint[jType].connectionJoint))
                {
                    _JointsCubes[jType].prevCube = _JointsCubes[_BonesFromJoint[jType].connectionJoint].cube;
                }

                if (_JointsCubes.ContainsKey(_BonesFromJoint[jType].alternateConnectionJoint))
                {
                    _JointsCubes[jType].connectionCube = _JointsCubes[_BonesFromJoint[jType].alternateConnectionJoint].cube;
                }
            }
            else
            {
                // Joints without a table entry keep their cube but lose their line and per-frame
                // update, e.g. Head.
                _JointsCubes[jType].Disable();
            }
        }

        body.AddComponent<BodyHolder>().Set(_JointsCubes);

        return body;
    }

    private void RefreshBodyObject(Body body, GameObject bodyObject)
    {
        

        for (JointType jType = JointType.SpineBase; jType <= JointType.ThumbRight; jType++)
        {
            if (!_JointsCubes.ContainsKey(jType))
                continue;

            // Positions come from the controller by joint type and are written as local positions
            // under "#Body".
            _JointsCubes[jType].cube.localPosition = _kinectController.GetJointPosition(jType); 
        }
    }
}
