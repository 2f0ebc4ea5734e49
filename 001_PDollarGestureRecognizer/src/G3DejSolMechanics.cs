/*
 * Holds an animator state behaviour that flips a named bool and decrements the Punch integer on
 * every state entry. It also holds KinectThrow, which stays idle until Init fetches the Kinect
 * controller. After that, each arm's reach is measured as a fraction of its length and fed to a
 * per-arm state machine. That machine raises OnThrow with the arm when the arm goes from partly to
 * almost fully extended quickly enough.
 */
using UnityEngine;

public class DejSolState : StateMachineBehaviour
{
    public string parameterToChange;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(parameterToChange, !animator.GetBool(parameterToChange));
        animator.SetInteger("Punch", animator.GetInteger("Punch") - 1);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
    public override void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}

/// <summary>
/// Observa as juntas dos braços no Kinect e informa, em FixedUpdate,
/// os arremessos do jogador.
/// </summary>
public class KinectThrow : LocalMonoBehaviour
{
    #region Public Referencies
    public delegate void ThrowDelegate (bool throwedWithRightArm);

    public bool TestAnyDirection;
    #endregion

    #region Local Referencies
    KinectController _kinectController;
    #endregion

    #region Local Vars
    enum ThrowState{executed, starting, waiting};

    ThrowState _leftThrow;
    ThrowState _rightThrow;
    float _rightTimer;
    float _leftTimer;
    #endregion

    #region Accessors
    public ThrowDelegate OnThrow;
    #endregion

    #region Public Functions
    bool isInit;
    public void Init()
    {
        _kinectController = KinectManager;

        // Subscribing a no-op keeps OnThrow non-null, so invoking it with no other listeners does
        // not throw.
        OnThrow += Empty;

        isInit = true;
    }

    /// <summary>
    /// Seconds allowed between passing 70% and 90% reach for the motion to count as a throw.
    /// </summary>
    float _timeToExecute = 1.33F;

    #endregion
    #region Unity Methods
    void Empty(bool boolean)
    {

    }
    void FixedUpdate()
    {
        if (!isInit)
            return;

        UpdatePunch(Windows.Kinect.JointType.ShoulderRight, Windows.Kinect.JointType.ElbowRight, Windows.Kinect.JointType.WristRight, true, ref _rightTimer, ref _rightThrow);
        UpdatePunch(Windows.Kinect.JointType.ShoulderLeft,  Windows.Kinect.JointType.ElbowLeft,  Windows.Kinect.JointType.WristLeft,  false, ref _leftTimer,  ref _leftThrow);
    }

    void UpdatePunch(Windows.Kinect.JointType shoulder, Windows.Kinect.JointType elbow, Windows.Kinect.JointType wrist, bool rightArm, ref float timer, ref ThrowState state)
    {
        Vector3 joinShoulder = _kinectController.GetJointPosition(shoulder);
        Vector3 joinElbow    = _kinectController.GetJointPosition(elbow);
        Vector3 joinWrist    = _kinectController.GetJointPosition(wrist);

        float delta;

        if(TestAnyDirection)
        {
            delta = Vector3.Distance(joinWrist, joinShoulder);
        }
        else
        {
            // Forward reach is the shoulder's z minus the wrist's z. With TestAnyDirection the
            // straight wrist-to-shoulder distance is used instead.
            delta = joinShoulder.z - joinWrist.z;
        }

        // Dividing by the upper arm plus the forearm normalises the reach, so segments of 0.3 and
        // 0.25 with a reach of 0.5 give about 0.91.
        float percent = delta / (Vector3.Distance(joinShoulder, joinElbow) + Vector3.Distance(joinElbow, joinWrist));

        TestPunchState(percent, rightArm, ref timer, ref state);
    }

    void TestPunchState(float percent, bool usingRightArm, ref float timer, ref ThrowState state)
    {
        // Waiting becomes starting above 0.7 and records the time. Starting becomes executed above
        // 0.9 and fires OnThrow only within 1.33 s. Executed returns to waiting below 0.7, so the
        // arm must pull back before the next throw. Each arm begins in executed, the enum default.
        switch (state)
        {
            case ThrowState.executed:
                if (percent < 0.7F)
                {
                    state = ThrowState.waiting;

                }
                break;
            case ThrowState.starting:
                if (percent > 0.9F)
                {
                    // For example, with starting recorded at 10.0, reaching 0.9 at 11.0 fires the
                    // throw, while reaching it at 11.5 does not, though the state still becomes
                    // executed.
                    if (timer + _timeToExecute > Time.time)
                    {
                        OnThrow(usingRightArm);

                    }

                    state = ThrowState.executed;
                }
                break;
            case ThrowState.waiting:
                if (percent > 0.7F)
                {
                    timer = Time.time;
                    state = ThrowState.starting;
                }
                break;
            default:
                break;
        }
    }
    #endregion
}
