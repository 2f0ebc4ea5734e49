// Stand-in for Unity's UnityEngine.Animator and companions (outside engine code): parameters and state kept as set, bones given by the host; no animation.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly Dictionary<HumanBodyBones, Transform> _bones = new Dictionary<HumanBodyBones, Transform>();
        private AnimatorStateInfo _state;

        public float speed = 1F;
        public AnimatorCullingMode cullingMode;
        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && v is bool b && b;

        public void SetInteger(string name, int value) { _parameters[name] = value; }
        public int GetInteger(string name) => _parameters.TryGetValue(name, out var v) && v is int i ? i : 0;

        // A trigger stays set (GetBool reads true): no state machine runs here to consume it.
        public void SetTrigger(string name) { _parameters[name] = true; }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _state = new AnimatorStateInfo(stateNameHash);
        }

        /// <summary>The state last given to Play (hash 0 before any).</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => _state;

        public Transform GetBoneTransform(HumanBodyBones humanBoneId) => _bones.TryGetValue(humanBoneId, out var t) ? t : null;

        /// <summary>Host-facing: the transform GetBoneTransform returns for the bone (what the avatar's rig maps it to).</summary>
        public void SetBoneTransform(HumanBodyBones humanBoneId, Transform bone) { _bones[humanBoneId] = bone; }
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }

    public struct AnimatorStateInfo
    {
        private readonly int _hash;

        internal AnimatorStateInfo(int hash) { _hash = hash; }

        public int fullPathHash => _hash;
    }

    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController() { }
        public RuntimeAnimatorController(string name) { this.name = name; }
    }

    public abstract class StateMachineBehaviour : Object   // a ScriptableObject in Unity; nothing here needs that
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public enum HumanBodyBones
    {
        Hips, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Neck, Head,
        LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
        LeftThumbProximal, LeftThumbIntermediate, LeftIndexProximal, LeftIndexIntermediate,
        LeftMiddleProximal, LeftMiddleIntermediate, LeftRingProximal, LeftRingIntermediate,
        LeftLittleProximal, LeftLittleIntermediate,
        RightThumbProximal, RightThumbIntermediate, RightIndexProximal, RightIndexIntermediate,
        RightMiddleProximal, RightMiddleIntermediate, RightRingProximal, RightRingIntermediate,
        RightLittleProximal, RightLittleIntermediate
    }
}
