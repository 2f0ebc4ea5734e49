/*
 * Moves trnPlayer's local position inside a rectangle taken from trnClampArea. The tablet build
 * steers from the accelerometer; otherwise Kinect joints steer it, by torso lean or hip position
 * horizontally and by knee depth vertically. FixedUpdate adds idleSpeed on every physics step.
 * Every path except hip-follow goes through Move, which clamps x and y to the rectangle.
 */
using UnityEngine;
using Joint = Windows.Kinect.JointType;

public class PlayerMoviment : LocalMonoBehaviour
{
    public Transform trnPlayer, trnClampArea;
    public Vector3 idleSpeed, playerSpeed;
    public Vector3 deathZoneNegative, deathZonePositive;
    public Vector3 limitNegative, limitPositive;
    Vector3 _clampPos, _clampNeg;
    public bool moveHorizontal, moveVertical, moveHorizontalSteady;
	internal bool stopMoviment;

    KinectController _kinectController;
    float _movingForceRight;

    public void Start()
    {
		if (!GameController.VersaoTablet)
		{
			_kinectController = KinectManager;
		}
        
        // The rectangle is half the area's scale around its local position: scale (4, 2) at (1, 0)
        // gives x in [-1, 3] and y in [-1, 1]. Without trnClampArea both bounds stay zero, so Move
        // clamps x and y to 0.
        if (trnClampArea)
        {
            _clampPos = trnClampArea.localScale * 0.5f;
            _clampNeg = -_clampPos;

            _clampPos += trnClampArea.localPosition;
            _clampNeg += trnClampArea.localPosition;
        }
    }

    void Update()
    {
		if (GameController.VersaoTablet)
		{
			var acceleration = Input.acceleration;
			if (moveHorizontal)
			{
				bool move = MobileMoveTest(Vector3.right, acceleration.x, deathZonePositive.x, deathZoneNegative.x, limitPositive.x, limitNegative.x, playerSpeed.x);
				if (move)
				{
					// Remembers the tilt direction. Inside the dead zone the player keeps drifting
					// that way at half a unit per second, and does not drift before the first
					// tilt.
					_movingForceRight = acceleration.x > deathZonePositive.x ? 1 : -1;
				}
				else
				{
					Move(Vector3.right * _movingForceRight * TimeController.deltaTime * .5f);
				}
			}
			if (moveVertical)
			{
				var addedY = 0.16667f;
				
				// The constant is added to the vertical reading before the dead-zone test, and
				// that test is skipped in the editor.
				float accelerationY = acceleration.y + addedY;
                if (!UnityEngine.Application.isEditor)
                {
                    MobileMoveTestY(Vector3.up, accelerationY, deathZonePositive.y, deathZoneNegative.y, limitPositive.y, limitNegative.y, playerSpeed.y);
                }
            }
		}
		else
		{
			if (_kinectController.MainBody == null) return;

			float hipsDistance = Vector3.Distance(
				_kinectController.GetJointPosition(Joint.HipLeft),
				_kinectController.GetJointPosition(Joint.HipRight)
			);

			var hips = _kinectController.GetJointPosition(Joint.SpineBase);
			if (moveHorizontal)
			{
				if (moveHorizontalSteady)
				{
					var shoulder = _kinectController.GetJointPosition(Joint.SpineShoulder);

					// Lean is the shoulder's sideways offset from the spine base, measured in hip
					// widths. Below 0.15 nothing moves; above it, the lean is capped at 0.75 and
					// mapped to 0..1, so 0.45 gives half of full speed.
					float steadyTest = Mathf.Abs((shoulder.x - hips.x) / hipsDistance);
					if (steadyTest > .15f)
					{
						steadyTest = Mathf.Min(steadyTest, (.9f - .15f));
						steadyTest -= .15f;
						steadyTest /= .6f;

						if (shoulder.x > hips.x)
							Move(Vector3.right * TimeController.deltaTime * playerSpeed.x * steadyTest);
						else
							Move(Vector3.left * TimeController.deltaTime * playerSpeed.x * steadyTest);
					}
				}
				else
				{
					float maxDist = 1.5f * hipsDistance;
					float minDist = -maxDist;

					// Maps hips.x from ±1.5 hip widths onto the clamp range, and Mathf.Lerp clamps
					// the factor. Example: a hip width of 0.3 with hips.x 0.15 gives 0.6/0.9 ≈
					// 0.67. Zeroed joints give NaN and end the frame, which skips vertical
					// movement too.
					float dirPlayer = (hips.x - minDist) / (maxDist - minDist);
					if (float.IsNaN(dirPlayer))
						return;

					var playerPos = trnPlayer.localPosition;
					playerPos.x = Mathf.Lerp(_clampNeg.x, _clampPos.x, dirPlayer);

					// stopMoviment slows the easing from 2 to 0.5 times deltaTime per frame.
					float lerpAmount = stopMoviment ? (TimeController.deltaTime * .5f) : (TimeController.deltaTime * 2f);
					trnPlayer.localPosition = Vector3.Lerp(trnPlayer.localPosition, playerPos, lerpAmount);
				}
			}

			if (moveVertical)
			{
				var shoulder = _kinectController.GetJointPosition(Joint.SpineShoulder);
				var chest = _kinectController.GetJointPosition(Joint.SpineMid);
				var spinedis = Vector3.Distance(hips, chest) + Vector3.Distance(chest, shoulder);

				// Knee depth relative to the shoulder, in spine lengths (base to mid to shoulder);
				// the knee with the larger magnitude is used.
				float kneeRight = (shoulder.z - _kinectController.GetJointPosition(Joint.KneeRight).z) / spinedis;
				float kneeLeft = (shoulder.z - _kinectController.GetJointPosition(Joint.KneeLeft).z) / spinedis;

				if (float.IsNaN(kneeRight) || float.IsNaN(kneeLeft))
					return;

				float kneePosition = Mathf.Abs(kneeRight) > Mathf.Abs(kneeLeft) ? kneeRight : kneeLeft;

				// Deathzone
				if (kneePosition < 0 || kneePosition > .25f)
				{
					// Values from 0 to 0.25 do nothing. Above that range, the value is capped at
					// 0.4 and mapped to 0..1 for downward speed, so 0.325 gives 0.5. Below zero,
					// it is capped at -0.25 and scaled to 0..1 for upward speed, so -0.1 gives
					// 0.4.
					if (kneePosition > 0)
					{
						kneePosition = Mathf.Min(kneePosition, .4f);
						kneePosition -= .25f;
						kneePosition /= (.4f - .25f);

						Move(Vector3.down * TimeController.deltaTime * playerSpeed.y * kneePosition);
					}
					else
					{
						kneePosition = Mathf.Max(kneePosition, -.25f);
						kneePosition /= -(.25f - .00f);

						Move(Vector3.up * TimeController.deltaTime * playerSpeed.y * kneePosition);
					}
				}
			}
		}
    }

    void FixedUpdate()
    {
        Move(idleSpeed * TimeController.fixedDeltaTime);
    }

    public void Move(Vector3 direction)
    {
        if (direction.y > .9f)
        {
            Debug.Break();
        }

        Vector3 movingTo = trnPlayer.localPosition + direction;

        movingTo.x = Mathf.Clamp(movingTo.x, _clampNeg.x, _clampPos.x);
        movingTo.y = Mathf.Clamp(movingTo.y, _clampNeg.y, _clampPos.y);

        trnPlayer.localPosition = movingTo;
    }
	
	float NormalizeAcceleration(float acceleration, float deathZone, float limit)
	{
		return Mathf.Abs((acceleration - deathZone) / (limit - deathZone));
	}

    /// <summary>
    /// Returns true when the reading is outside the dead zone. Between the dead zone and the limit,
    /// speed is scaled by NormalizeAcceleration; beyond the limit it is full. Example: dead zone
    /// 0.1, limit 0.3 and a reading of 0.2 give half speed.
    /// </summary>
    internal bool MobileMoveTest(Vector3 direction, float acceleration, float dzP, float dzN, float limitP, float limitN, float speed)
    {
        if (acceleration > Mathf.Abs(dzP))
        {
            if (acceleration < limitP)
            {
                Move(direction * NormalizeAcceleration(acceleration, dzP, limitP) * TimeController.deltaTime * speed);
            }
            else // Extra Speed
            {
                Move(direction * TimeController.deltaTime * speed);
            }

            return true;
        }

        if (acceleration < dzN)
        {
            if (acceleration > limitN)
            {
                Move(-direction * NormalizeAcceleration(acceleration, dzN, limitN) * TimeController.deltaTime * speed);
            }
            else // Extra Speed
            {
                Move(-direction * TimeController.deltaTime * speed);
            }

            return true;
        }

        return false;
    }

	internal bool MobileMoveTestY(Vector3 direction, float acceleration, float dzP, float dzN, float limitP, float limitN, float speed)
	{
		if (acceleration > dzP)
		{
			if (acceleration < limitP)
			{
				Move(direction * NormalizeAcceleration(acceleration, dzP, limitP) * TimeController.deltaTime * speed);
			}
			else // Extra Speed
			{
				Move(direction * TimeController.deltaTime * speed);
			}

			return true;
		}

		if (acceleration < dzN)
		{
			if (acceleration > limitN)
			{
				Move(-direction * NormalizeAcceleration(acceleration, dzN, limitN) * TimeController.deltaTime * speed);
			}
			else // Extra Speed
			{
				Move(-direction * TimeController.deltaTime * speed);
			}

			return true;
		}

		return false;
	}
}
