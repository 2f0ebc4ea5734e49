/*
 * Counts leg stretches on the Kinect build from body joint data; on the tablet build the component
 * destroys itself in Start. Each physics step takes the higher ankle as the working leg and
 * measures how straight it is. Bending below percentRetracted arms a check, and straightening
 * above percentStretched then fires once. Firing plays the particle and calls OnMovimentExecuted,
 * or callBackTutorial while isTutorial is set.
 */
using UnityEngine;
using Windows.Kinect;
using V_Lib;

public class DepoQuiFootHeal : LocalMonoBehaviour
{
    public Transform rightFoot;
    public Transform leftFoot;

    /// <summary>
    /// With retracted 0.88 and stretched 0.95, the leg must bend below 0.88 before a straightening
    /// past 0.95 counts again.
    /// </summary>
    [Range(0.75f, 1f)]
    public float percentStretched;
    [Range(0.75f, 1f)]
    public float percentRetracted;

    public delegate void MovimentExecuted();
    public MovimentExecuted OnMovimentExecuted;

    public ParticleSystem particleExample;

    bool _testingFoot = false;
    KinectController _kinectController;

    ParticleSystem prtRight, prtLeft;

    internal bool isTutorial;
    public System.Action callBackTutorial;

    public void Start()
    {
        if(GameController.VersaoTablet)
        {
            Destroy(this);
            return;
        }

        OnMovimentExecuted += MovimentDone;
        _kinectController = KinectManager;
    }

    void MovimentDone()
    {
        _testingFoot = false;
    }

    void FixedUpdate()
    {
        // A paused game or no tracked body means nothing is measured this step.
        if (TimeController.GamePaused || _kinectController.MainBody == null)
            return;

        //usar perna certa
        Vector3 rightAnklePos = _kinectController.JointsData[JointType.AnkleRight].position;
        Vector3 leftAnklePos = _kinectController.JointsData[JointType.AnkleLeft].position;

        float percent = 0; 
        // The higher ankle marks the raised leg.
        if (rightAnklePos.y > leftAnklePos.y)
        {
            Vector3 kneePosition = _kinectController.JointsData[JointType.KneeRight].position;
            Vector3 hipPosition = _kinectController.JointsData[JointType.HipRight].position;

            // Straight hip-to-ankle distance over thigh plus shin length is 1 for a fully straight
            // leg and less when bent; thigh 0.4 and shin 0.4 with hip-to-ankle 0.76 gives 0.95.
            float completeDistance = Vector3.Distance(rightAnklePos, kneePosition) + Vector3.Distance(kneePosition, hipPosition);
            float thisDistance = Vector3.Distance(rightAnklePos, hipPosition);

            percent = thisDistance / completeDistance;
        }
        else
        {
            Vector3 kneePosition = _kinectController.JointsData[JointType.KneeLeft].position;
            Vector3 hipPosition = _kinectController.JointsData[JointType.HipLeft].position;

            float completeDistance = Vector3.Distance(leftAnklePos, kneePosition) + Vector3.Distance(kneePosition, hipPosition);
            float thisDistance = Vector3.Distance(leftAnklePos, hipPosition);

            percent = thisDistance / completeDistance;
        }

        // Fires at most once per bend: the flag is cleared on success, and only the retracted
        // check below sets it again.
        if(_testingFoot)
        {
            if (percent > percentStretched)
            {
                particleExample.Play();
                _testingFoot = false;

                if(!isTutorial)
                {
                    OnMovimentExecuted();
                }
                else
                {
                    callBackTutorial();
                }
            }
        }
        else
        {
            // The particle is stopped on every step while the check is not armed.
            particleExample.Stop();
        }

        if (percent < percentRetracted)
        {
            _testingFoot = true;
        }
    }
}
