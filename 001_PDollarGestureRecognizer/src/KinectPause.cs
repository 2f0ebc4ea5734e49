/*
 * Pauses the game by pose. On each physics step while the game is not paused and a main body
 * exists, TestPause compares both wrists with the head and calls SetPause(true, true) when each is
 * more than 2 units above it. Nothing here unpauses.
 */
using UnityEngine;
using Joint = Windows.Kinect.JointType;

public class KinectPause : LocalMonoBehaviour
{
    private KinectController _kinectController;
    private TimeController _timeController;

    public void Init()
    {
        _kinectController = KinectManager;
        _timeController = TimeManager;
    }

    void FixedUpdate()
    {
        if (!TimeController.GamePaused)
        {
            if (_kinectController.MainBody == null) return;

            TestPause(_kinectController.MainBody);
        }
    }

    void TestPause(Windows.Kinect.Body body)
    {
        var head = _kinectController.GetJointPosition(Joint.Head);
        var wristRight = _kinectController.GetJointPosition(Joint.WristRight);
        var wristLeft = _kinectController.GetJointPosition(Joint.WristLeft);

        // Both wrists must pass the threshold; raising one wrist does nothing.
        if (wristRight.y > head.y)
        {
            float difRight = wristRight.y - head.y;

            if (difRight > 2)
            {
                if (wristLeft.y > head.y)
                {
                    float difLeft = wristLeft.y - head.y;

                    if (difLeft > 2)
                    {
                        _timeController.SetPause(true, true);
                    }
                }
            }
        }
    }
}
