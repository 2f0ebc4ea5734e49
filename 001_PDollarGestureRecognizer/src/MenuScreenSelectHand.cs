/*
 * Lets the player pick a hand with a Kinect. Raising a wrist more than 2 units above the head and
 * holding it for FillDelay seconds fills that hand's bar and opens user selection. Outside the
 * tablet version, Open blocks the Kinect controller, and Close saves the chosen hand and unblocks
 * it if a hand was picked.
 */
using UnityEngine;
using UnityEngine.UI;
using Windows.Kinect;

public class MenuScreenSelectHand : MenuScreenBase
{
    KinectController _kinectController;

    public MenuSelectHandHolder rightHandSelection;
    public MenuSelectHandHolder leftHandSelection;
    public Color colorSelected;

    private bool? _useRightHand;

    private float _fillingTimer;

    [Range(0.5f, 2)]
    public float FillDelay = 1f;

    public override void Open()
    {
        base.Open();

		if (!GameController.VersaoTablet)
		{
			_kinectController = KinectManager;
			_kinectController.BlockKinect(true);
		}
	}

    public override void Close()
    {
        if (!GameController.VersaoTablet && _useRightHand.HasValue)
        {
			UserManager.SetHand(_useRightHand.Value);

			_kinectController.BlockKinect(false);

        }

        base.Close();
	}


	private void FixedUpdate()
    {
        if (_kinectController.MainBody == null)
            return;

		bool? lastOption = _useRightHand;

		// Cleared every tick so a lowered hand ends the selection; the right wrist is tested
		// first, so raising both picks the right hand.
		_useRightHand = null;

		if (TestHandsPosition(Windows.Kinect.JointType.WristRight))
		{
			_useRightHand = true;

		}
		else if (TestHandsPosition(Windows.Kinect.JointType.WristLeft))
		{
			_useRightHand = false;

		}

		// Filling goes on while the same hand stays raised. Switching hands falls to the reset
		// branch for one tick, and the next tick starts the new hand from zero.
		if (_useRightHand.HasValue && (lastOption == _useRightHand || !lastOption.HasValue))
		{
			_fillingTimer += Time.deltaTime;

			if (_useRightHand.Value)
			{
				rightHandSelection.imgSelection.color = colorSelected;
				// Lerp clamps to 0..1, so with FillDelay 1 the bar is half full after 0.5 s and
				// full from 1 s on.
				rightHandSelection.imgBarToFill.fillAmount = Mathf.Lerp(0, 1, _fillingTimer / FillDelay);
			}
			else
			{
				leftHandSelection.imgSelection.color = colorSelected;
				leftHandSelection.imgBarToFill.fillAmount = Mathf.Lerp(0, 1, _fillingTimer / FillDelay);
			}

			if (_fillingTimer > FillDelay)
				MenuManager.OpenMenu(MenuController.Menus.userSelection);
		}
		else if (lastOption.HasValue)
		{
			// Reached when the hand is lowered or switched; both holders go back to white and
			// empty.
			_fillingTimer = 0;

			rightHandSelection.imgSelection.color = Color.white;
			rightHandSelection.imgBarToFill.fillAmount = 0;

			leftHandSelection.imgSelection.color = Color.white;
			leftHandSelection.imgBarToFill.fillAmount = 0;
		}
    }

	private bool TestHandsPosition(JointType jointToTest)
	{
		Vector3 headPos 	= _kinectController.GetJointPosition(JointType.Head);
		Vector3 wristPos	= _kinectController.GetJointPosition(jointToTest);

		// Compares heights only, in the controller's joint space; x and z are ignored.
		if (wristPos.y > headPos.y && wristPos.y - headPos.y > 2)
			return true;

		return false;
	}

}
