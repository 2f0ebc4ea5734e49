/*
 * Drives an avatar from Kinect body tracking on every physics step. Init builds a table from
 * Kinect joints to avatar bones, mirrored so Kinect left joints drive the avatar's right side. It
 * records each bone's rest rotation and rest direction, links each JointsData entry to its
 * neighbours, and sets up the finger poser and an optional face reader. FixedUpdate moves the root
 * from the SpineBase position, turns each bone so its rest direction follows the tracked
 * direction, switches finger poses when a hand state changes, and uses face results for eye
 * objects and neck turn. With no body tracked, bones go back to their rest rotations. Init must
 * run before FixedUpdate, since it sets the controller and tables used there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Microsoft.Kinect.Face;
using Windows.Kinect;
using Vector4 = UnityEngine.Vector4;

public class KinectCharacter : LocalMonoBehaviour {
    public PlayerCharHolder maleChar;
    public PlayerCharHolder femaleChar;
    private PlayerCharHolder _currentChar;
    /// <summary>
    /// Chosen once, on first read: the male character when there is no current user or that user
    /// has useMaleChar set, otherwise the female one. Both are deactivated and only the chosen one
    /// activated. Later changes to useMaleChar have no effect.
    /// </summary>
    public PlayerCharHolder CurrentChar
    {
        get
        {
            if (_currentChar == null)
            {
                if (UserController.Current == null) _currentChar = maleChar;
                else _currentChar = UserController.Current.useMaleChar ? maleChar : femaleChar;
                femaleChar.gameObject.SetActive(false);
                maleChar.gameObject.SetActive(false);
                _currentChar.gameObject.SetActive(true);
            }
            return _currentChar;
        }
    }
    /// <summary>
    /// Moved by RefreshBodyObject; its rotation also converts Kinect directions into world space in
    /// SetBoneRotation.
    /// </summary>
    public Transform root;
    /// <summary>
    /// minRef and maxRef clamp the root's x and y, and give the y range GetY maps into; z is not
    /// clamped.
    /// </summary>
    public Vector3 minRef;
    public Vector3 maxRef;
    /// <summary>
    /// Scales only the axes that are not frozen, after the target position is built.
    /// </summary>
    public Vector3 AxisMultiplier = Vector3.one;
    public bool FreezeX = true;
    public bool FreezeY = true;
    public bool FreezeZ = true;
    public bool RotateWrist = false;
    public bool RotateAnkles = false;
    public bool RotateNeck = false;
    public bool CheckEyes = false;
    public bool CheckHands = false;
    public bool FreezeAll_Z;
    /// <summary>
    /// Both start as Open, so an Open reading first seen for a hand triggers no pose change.
    /// </summary>
    private HandState prevHandStateLeft = HandState.Open;
    private HandState prevHandStateRight = HandState.Open;
    /// <summary>
    /// World rotations of the two ankle bones at rest, captured in SetBones; ankle rotation
    /// restarts from these each step.
    /// </summary>
    private Quaternion _footLeftIR, _footRightIR;
    private Hands _hands;
    private Dictionary<JointType, BoneJoint> _BonesFromJoint;
    private KinectController _kinectController;
    private FaceFrameSource _faceFrameSource;
    private FaceFrameReader _faceFrameReader;
    private bool _movingFreely;
    /// <summary>
    /// Copies of FreezeX/Y/Z saved by FreezeAll(true) and written back by FreezeAll(false).
    /// </summary>
    private bool _freezeX;
    private bool _freezeY;
    private bool _freezeZ;
    public float speedX;

    public void Init()
    {
        // On this build the component disables itself before any table is built.
        if (GameController.VersaoTablet)
        {
            this.enabled = false; return;
        }

        _movingFreely = true;
        _kinectController = this.KinectManager;
        // Each Kinect joint's bone is on the opposite side of the avatar. connectionJoint becomes
        // JointsData prev and alternateConnectionJoint becomes connection (see SetJointData); the
        // latter also gives the rest direction in SetBones. Entries built with one argument (feet,
        // thumbs) have no bone and serve only as neighbours. The hand, hand-tip and neck entries
        // are blocked, so the body loop never rotates them.
        _BonesFromJoint = new Dictionary<JointType, BoneJoint>
        {
            { JointType.FootLeft, new BoneJoint(JointType.AnkleLeft) },
            { JointType.AnkleLeft, new BoneJoint(JointType.KneeLeft, JointType.FootLeft, HumanBodyBones.RightFoot, new Vector3(1, 1, 1)) },
            { JointType.KneeLeft, new BoneJoint(JointType.HipLeft, JointType.AnkleLeft, HumanBodyBones.RightLowerLeg, new Vector3(1, -1, 1)) },
            { JointType.HipLeft, new BoneJoint(JointType.SpineBase, JointType.KneeLeft, HumanBodyBones.RightUpperLeg, new Vector3(1, -1, 1)) },

            { JointType.FootRight, new BoneJoint(JointType.AnkleRight) },
            { JointType.AnkleRight, new BoneJoint(JointType.KneeRight, JointType.FootRight, HumanBodyBones.LeftFoot, new Vector3(1, 1, 1)) },
            { JointType.KneeRight, new BoneJoint(JointType.HipRight, JointType.AnkleRight, HumanBodyBones.LeftLowerLeg, new Vector3(1, -1, 1)) },
            { JointType.HipRight, new BoneJoint(JointType.SpineBase, JointType.KneeRight, HumanBodyBones.LeftUpperLeg, new Vector3(1, -1, 1)) },

            { JointType.HandTipLeft, new BoneJoint(JointType.HandLeft, JointType.HandLeft, HumanBodyBones.RightMiddleIntermediate, Vector3.zero, true) },
            { JointType.ThumbLeft, new BoneJoint(JointType.HandLeft) },
            { JointType.HandLeft, new BoneJoint(JointType.WristLeft, JointType.HandTipLeft, HumanBodyBones.RightMiddleProximal, new Vector3(1,-1,1), true) },
            { JointType.WristLeft, new BoneJoint(JointType.ElbowLeft, JointType.HandLeft, HumanBodyBones.RightHand, new Vector3(1,-1,1)) },
            { JointType.ElbowLeft, new BoneJoint(JointType.ShoulderLeft, JointType.WristLeft, HumanBodyBones.RightLowerArm, new Vector3(1,-1,1)) },
            { JointType.ShoulderLeft, new BoneJoint(JointType.SpineShoulder, JointType.ElbowLeft, HumanBodyBones.RightUpperArm, new Vector3(1,-1,1)) },

            { JointType.HandTipRight, new BoneJoint(JointType.HandRight, JointType.HandRight, HumanBodyBones.LeftMiddleIntermediate, Vector3.zero, true) },
            { JointType.ThumbRight, new BoneJoint(JointType.HandRight) },
            { JointType.HandRight, new BoneJoint(JointType.WristRight, JointType.HandTipRight, HumanBodyBones.LeftMiddleProximal, new Vector3(1,-1,1), true) },
            { JointType.WristRight, new BoneJoint(JointType.ElbowRight, JointType.HandRight, HumanBodyBones.LeftHand, new Vector3(1,-1,1)) },
            { JointType.ElbowRight, new BoneJoint(JointType.ShoulderRight, JointType.WristRight, HumanBodyBones.LeftLowerArm, new Vector3(1,-1,1)) },
            { JointType.ShoulderRight, new BoneJoint(JointType.SpineShoulder, JointType.ElbowRight, HumanBodyBones.LeftUpperArm, new Vector3(1,-1,1)) },

            { JointType.SpineBase, new BoneJoint(JointType.SpineMid, JointType.SpineShoulder, HumanBodyBones.Hips, new Vector3(1,-1,1)) },
            { JointType.SpineMid, new BoneJoint(JointType.SpineShoulder, JointType.SpineBase, HumanBodyBones.Spine, new Vector3(1,-1,1)) },
            { JointType.SpineShoulder, new BoneJoint(JointType.Neck, JointType.Neck, HumanBodyBones.Neck, new Vector3(1,-1,1)) },
            { JointType.Neck, new BoneJoint(JointType.Head, JointType.Head, HumanBodyBones.Head, new Vector3(1,-1,1), true) },
        };

        // Order matters: SetBones needs the table and the animator, and SetJointData needs
        // _kinectController set above.
        this.SetBones(this.CurrentChar.animator);
        this.SetJointData();

        _hands = new Hands();
        // Hands reads the finger bones' current rotations as their open pose, so this must run
        // while the avatar is still at rest.
        _hands.Init(this.CurrentChar.animator);

        this.SetFace();
    }

    /// <summary>
    /// Freezing stops root movement (RefreshBodyObject skips the position block) and stashes then
    /// clears the three flags. Unfreezing restores the stashed flags, which replaces any value set
    /// on them while frozen.
    /// </summary>
    public void FreezeAll(bool freeze)
    {
        _movingFreely = !freeze;
        if (freeze)
        {
            _freezeX = FreezeX;
            _freezeY = FreezeY;
            _freezeZ = FreezeZ;
            FreezeX = FreezeY = FreezeZ = false;
        }
        else
        {
            FreezeX = _freezeX;
            FreezeY = _freezeY;
            FreezeZ = _freezeZ;
        }
    }

    private void SetFace()
    {
        // RefreshNeckUp uses the source and reader whenever either flag is on, so they exist only
        // if one of these flags was on when Init ran.
        if (this.CheckEyes || this.RotateNeck)
        {
            var sensor = KinectSensor.GetDefault();
            FaceFrameFeatures faceFrameFeatures = FaceFrameFeatures.RotationOrientation |
                            FaceFrameFeatures.RightEyeClosed |
                            FaceFrameFeatures.LeftEyeClosed |
                            Microsoft.Kinect.Face.FaceFrameFeatures.LookingAway;
            // Created with tracking id 0; RefreshNeckUp assigns the body's real id each step.
            _faceFrameSource = FaceFrameSource.Create(sensor, 0, faceFrameFeatures);
            _faceFrameReader = _faceFrameSource.OpenReader();
        }
        else
        {
            // Without face tracking the eye objects are hidden for good.
            CurrentChar.goLeftEye.SetActive(false);
            CurrentChar.goRightEye.SetActive(false);
        }
    }

    private void SetBones(Animator animator)
    {
        // Walks every joint from SpineBase to ThumbRight and skips joints that are not in the
        // table.
        for (JointType jt = JointType.SpineBase; jt <= JointType.ThumbRight; jt++)
        {
            if (!_BonesFromJoint.ContainsKey(jt)) continue;
            BoneJoint bj = _BonesFromJoint[jt];
            bj.joint = jt;
            if (bj.boneDefinned)
            {
                // Rest local rotation is read from the current pose, so it is whatever the
                // animator shows at Init.
                bj.trnBone = animator.GetBoneTransform(bj.bone);
                bj.baseRotation = bj.trnBone.localRotation;
            }
            _BonesFromJoint[jt] = bj;
        }

        // Second pass: needs every trnBone from the first pass, because each entry reads its
        // neighbour's transform.
        for (JointType jt = JointType.SpineBase; jt <= JointType.ThumbRight; jt++)
        {
            if (!_BonesFromJoint.ContainsKey(jt)) continue;
            var bone = _BonesFromJoint[jt];
            if (!_BonesFromJoint.ContainsKey(bone.alternateConnectionJoint)) continue;
            var altBone = _BonesFromJoint[bone.alternateConnectionJoint];
            if (bone.trnBone == null || altBone.trnBone == null) continue;

            // Rest direction from this bone to the bone of its alternate joint, in this bone's
            // local space. For example, ElbowLeft points from the avatar's right lower arm to its
            // right hand. It is skipped when either bone is missing, such as when the neighbour is
            // a foot or thumb entry.
            bone.boneDirection = (altBone.trnBone.position - bone.trnBone.position);
            bone.boneDirection = bone.trnBone.InverseTransformDirection(bone.boneDirection);
            _BonesFromJoint[jt] = bone;
        }

        // Taken after the passes so they reflect the rest pose; these entries always have a bone.
        _footLeftIR = _BonesFromJoint[JointType.AnkleLeft].trnBone.rotation;
        _footRightIR = _BonesFromJoint[JointType.AnkleRight].trnBone.rotation;
    }

    /// <summary>
    /// Links the tracking data: each joint's prev is set to its connectionJoint's entry and its
    /// connection to its alternateConnectionJoint's entry. SetBoneRotation reads connection for
    /// direction, and the ankle code reads prev for the knee.
    /// </summary>
    private void SetJointData()
    {
        var data = _kinectController.JointsData;
        for (JointType jt = JointType.SpineBase; jt <= JointType.ThumbRight; jt++)
        {
            if (_BonesFromJoint.ContainsKey(jt))
            {
                if (data.ContainsKey(_BonesFromJoint[jt].connectionJoint))
                    data[jt].prev = data[_BonesFromJoint[jt].connectionJoint];

                if (data.ContainsKey(_BonesFromJoint[jt].alternateConnectionJoint))
                    data[jt].connection = data[_BonesFromJoint[jt].alternateConnectionJoint];
            }
        }
    }

    /// <summary>
    /// Root position comes first, then hands, then face, each step; a missing body resets bones but
    /// not the root or fingers.
    /// </summary>
    private void FixedUpdate()
    {
        if (GameController.VersaoTablet) return;

        if (TimeController.GamePaused || !_kinectController.KinectConnected) return;
        var body = _kinectController.MainBody;
        if (body == null)
        {
            SetToDefault();
            return;
        }

        RefreshBodyObject(body);
        RefreshHands(body);
        RefreshNeckUp(body);
    }

    private void RefreshBodyObject(Body body)
    {
        if (_movingFreely)
        {
            // Axes that are frozen keep the root's current local value.
            var targetPosition = _kinectController.GetJointPosition(JointType.SpineBase);
            if (FreezeZ)
                targetPosition.z = root.localPosition.z;
            if (FreezeX)
                targetPosition.x = root.localPosition.x;
            // Y comes from leg straightness (GetY), not from the tracked SpineBase height.
            targetPosition.y = FreezeY ? root.localPosition.y : GetY();

            // A frozen axis keeps the root's position as it is, unscaled.
            if (!FreezeX)
                targetPosition.x *= AxisMultiplier.x;
            if (!FreezeY)
                targetPosition.y *= AxisMultiplier.y;
            if (!FreezeZ)
                targetPosition.z *= AxisMultiplier.z;

            // Because y is scaled after GetY maps it into the minRef.y to maxRef.y range, this
            // clamp pulls it back into that range; z stays unclamped.
            targetPosition.x = Mathf.Clamp(targetPosition.x, minRef.x, maxRef.x);
            targetPosition.y = Mathf.Clamp(targetPosition.y, minRef.y, maxRef.y);

            // NaN from GetY would corrupt root; the frame keeps its old position and skips bone
            // rotation too.
            if (float.IsNaN(targetPosition.y))
                return;

            // Eases toward the target rather than jumping: at a 0.02 s step, t = 0.08, which
            // closes 8% of the remaining gap each call.
            root.localPosition = Vector3.Lerp(root.localPosition, targetPosition, Time.deltaTime * 4);
        }

        // Bones are posed even while frozen, since this loop sits outside the movement block.
        for (JointType j = JointType.SpineBase; j <= JointType.ThumbRight; j++)
            SetBoneRotation(j);
    }

    /// <summary>
    /// Estimates crouch height from the leg whose foot is lower. The vertical hip-over-foot
    /// distance is divided by the summed foot–ankle–knee–hip segment lengths, giving 1 for a
    /// straight vertical leg and less when bent. That ratio is clamped to 0.6 to 0.95, remapped to
    /// 0 to 1, and used to interpolate between minRef.y and maxRef.y.
    /// </summary>
    private float GetY()
    {
        Vector3 f1 = _kinectController.GetJointPosition(JointType.FootRight);
        Vector3 f2 = _kinectController.GetJointPosition(JointType.FootLeft);
        Vector3 f = Vector3.zero;

        Vector3 a = Vector3.zero;
        Vector3 k = Vector3.zero;
        Vector3 h = Vector3.zero;

        // Strictly lower right foot picks the right leg; equal heights use the left leg.
        if (f1.y < f2.y)
        {
            f = f1;
            a = _kinectController.GetJointPosition(JointType.AnkleRight);
            k = _kinectController.GetJointPosition(JointType.KneeRight);
            h = _kinectController.GetJointPosition(JointType.HipRight);
        }
        else
        {
            f = f2;
            a = _kinectController.GetJointPosition(JointType.AnkleLeft);
            k = _kinectController.GetJointPosition(JointType.KneeLeft);
            h = _kinectController.GetJointPosition(JointType.HipLeft);
        }

        // When the segment lengths sum to zero and the heights match, the result is 0/0 = NaN,
        // which passes through the clamps; RefreshBodyObject then drops the frame.
        float total = Vector3.Distance(f, a) + Vector3.Distance(a, k) + Vector3.Distance(k, h);

        // Example: hip 0.8 above the foot with a 1.0 total leg length gives 0.8, then (0.8 - 0.6)
        // / 0.35 ≈ 0.57 of the way from minRef.y to maxRef.y. Ratios of 0.95 or more give
        // maxRef.y, and 0.6 or less give minRef.y.
        float y = (h.y - f.y) / total;
        y = Mathf.Clamp(y, 0.6f, 0.95f);
        y -= 0.6f;
        y /= 0.35f;

        return Mathf.Lerp(minRef.y, maxRef.y, y);
    }

    private void RefreshHands(Body body)
    {
        if (this.CheckHands)
        {
            // Acts only on a high-confidence change to a tracked state (Open, Closed or Lasso).
            // Open opens the fingers; Closed and Lasso both close them. The Kinect left hand
            // drives fingersLeft, which holds the avatar's right-hand bones.
            if (body.HandLeftState > HandState.NotTracked &&
                body.HandLeftState != prevHandStateLeft &&
                body.HandLeftConfidence == TrackingConfidence.High)
            {
                prevHandStateLeft = body.HandLeftState;
                _hands.SetState(false, body.HandLeftState == HandState.Open);
            }

            if (body.HandRightState > HandState.NotTracked &&
                body.HandRightState != prevHandStateRight &&
                body.HandRightConfidence == TrackingConfidence.High)
            {
                prevHandStateRight = body.HandRightState;
                _hands.SetState(true, body.HandRightState == HandState.Open);
            }
        }
    }

    private void RefreshNeckUp(Body body)
    {

        if (!this.CheckEyes && !this.RotateNeck)
            return;

        // Rebinds the face source to the current body every step, so it follows whichever body
        // MainBody returns.
        _faceFrameSource.TrackingId = body.TrackingId;
        if (_faceFrameSource.IsTrackingIdValid)
        {
            // The frame is disposed at the end of the block; a null frame, meaning no new face
            // frame, just skips this step.
            using (var frame = _faceFrameReader.AcquireLatestFrame())
            {
                if (frame != null)
                {
                    var result = frame.FaceFrameResult;
                    if (result != null)
                    {
                        if (CheckEyes)
                        {
                            // Eye objects are crossed, so the left-eye object follows
                            // RightEyeClosed, in line with the mirrored body mapping.
                            if (CurrentChar.goLeftEye)
                                CurrentChar.goLeftEye.SetActive(result.FaceProperties[FaceProperty.RightEyeClosed] == DetectionResult.Yes);
                            if (CurrentChar.goRightEye)
                                CurrentChar.goRightEye.SetActive(result.FaceProperties[FaceProperty.LeftEyeClosed] == DetectionResult.Yes);
                        }

                        if (RotateNeck && _BonesFromJoint.ContainsKey(JointType.Neck))
                        {
                            Vector4 q = ToVector4(result.FaceRotationQuaternion);
                            var neckBone = _BonesFromJoint[JointType.Neck];
                            // Resets to rest first so the turn does not build up across steps,
                            // then rotates about the neck's local X by 360 minus the face's yaw.
                            // Only this code turns the neck, since its table entry is blocked.
                            neckBone.trnBone.localRotation = neckBone.baseRotation;
                            neckBone.trnBone.Rotate(Vector3.right * (360 - new Quaternion(q.x, q.y, q.z, q.w).eulerAngles.y), Space.Self);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rotates one bone so its rest direction lines up with the tracked direction. Skips joints
    /// that are blocked, have no bone, or are not fully Tracked, which leaves those bones as they
    /// were last set.
    /// </summary>
    private void SetBoneRotation(JointType jt)
    {
        try
        {
            if (_BonesFromJoint.ContainsKey(jt) && _kinectController.JointsData.ContainsKey(jt))
            {
                var bone = _BonesFromJoint[jt];
                if (bone.blocked || bone.trnBone == null) return;
                var jv = _kinectController.JointsData[jt];
                if (jv.currentState < TrackingState.Tracked) return;
                Vector3 vpos = jv.position;
                Vector3 vPosConJ = jv.connection.position;

                // Resetting to rest before measuring keeps rotations from piling up frame to
                // frame, and makes the local-space conversion below use the rest orientation that
                // boneDirection was measured in.
                bone.trnBone.localRotation = bone.baseRotation;

                // Points from the connection joint to this joint; directionComp then flips axes
                // per entry, e.g. (0.1, 0.3, 0) with (1, -1, 1) becomes (0.1, -0.3, 0).
                var direction = vpos - vPosConJ;
                direction.x *= bone.directionComp.x;
                direction.y *= bone.directionComp.y;
                direction.z *= bone.directionComp.z;
                direction = root.TransformDirection(direction);
                direction = bone.trnBone.InverseTransformDirection(direction);

                // Adds the smallest rotation that takes the rest direction onto the tracked one,
                // applied on top of the rest rotation.
                bone.trnBone.localRotation = bone.trnBone.localRotation * Quaternion.FromToRotation(bone.boneDirection, direction);

                switch (jt)
                {
                    case JointType.WristLeft:
                        // Adds twist about the wrist's local X: a look rotation toward the thumb
                        // from the hand position, with up along hand-to-wrist, taken relative to
                        // the bone's current rotation. Only its X angle is used, and the right
                        // wrist uses the opposite sign.
                        if (RotateWrist && _kinectController.JointsData.ContainsKey(JointType.ThumbLeft))
                        {
                            var vThumb = _kinectController.JointsData[JointType.ThumbLeft];
                            bone.trnBone.Rotate(Vector3.right *
                                (Quaternion.Inverse(bone.trnBone.rotation) *
                                Quaternion.LookRotation(vThumb.position - vPosConJ,
                                vpos - vPosConJ)).eulerAngles.x, Space.Self);
                        }
                        break;
                    case JointType.WristRight:
                        if (RotateWrist && _kinectController.JointsData.ContainsKey(JointType.ThumbRight))
                        {
                            var vThumb = _kinectController.JointsData[JointType.ThumbRight];
                            bone.trnBone.Rotate(-Vector3.right *
                                (Quaternion.Inverse(bone.trnBone.rotation) *
                                Quaternion.LookRotation(vThumb.position - vPosConJ,
                                vpos - vPosConJ)).eulerAngles.x, Space.Self);
                        }
                        break;
                    case JointType.AnkleLeft:
                        if (RotateAnkles)
                        {
                            // Replaces the direction result with the stored rest world rotation,
                            // then turns about local X. The angle is the Y angle plus 90 of a look
                            // rotation from ankle to foot (connection), with up toward the knee
                            // (prev).
                            bone.trnBone.rotation = _footLeftIR;
                            bone.trnBone.Rotate(Vector3.right *
                                ((Quaternion.Inverse(bone.trnBone.rotation) *
                                Quaternion.LookRotation(vPosConJ - vpos,
                                jv.prev.position - vpos)).eulerAngles.y + 90), Space.Self);
                        }
                        break;
                    case JointType.AnkleRight:
                        if (RotateAnkles)
                        {
                            bone.trnBone.rotation = _footRightIR;
                            bone.trnBone.Rotate(Vector3.right *
                                ((Quaternion.Inverse(bone.trnBone.rotation) *
                                Quaternion.LookRotation(vPosConJ - vpos,
                                jv.prev.position - vpos)).eulerAngles.y + 90), Space.Self);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        catch (System.Exception e)
        {
            // A failure on one joint is logged with the joint name, and the caller's loop goes on
            // to the next joint.
            Debug.Log($"{jt} - {e.Message}");
        }
    }

    /// <summary>
    /// Puts every bone back to its rest local rotation, each in its own try so one failure does not
    /// stop the rest; it does nothing before Init has built the table.
    /// </summary>
    private void SetToDefault()
    {
        if (_BonesFromJoint != null)
        {
            for (JointType jt = JointType.SpineBase; jt <= JointType.ThumbRight; jt++)
            {
                try
                {
                    if (_BonesFromJoint.ContainsKey(jt))
                    {
                        if (_BonesFromJoint[jt].trnBone == null) continue;
                        _BonesFromJoint[jt].trnBone.localRotation = _BonesFromJoint[jt].baseRotation;
                    }
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }
        }
    }

    /// <summary>
    /// Copies the four components one by one, turning a Kinect quaternion into the Unity Vector4
    /// that the neck code rebuilds into a Quaternion.
    /// </summary>
    private Vector4 ToVector4(Windows.Kinect.Vector4 v4)
    {
        return new Vector4(v4.X, v4.Y, v4.Z, v4.W);
    }
}
