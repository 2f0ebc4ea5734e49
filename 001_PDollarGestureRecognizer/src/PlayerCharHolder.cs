/*
 * Drives one character holder. Start keeps it active only when its maleChar flag matches the
 * current user's choice, or when it is male and there is no user. While canMove is set, Update
 * sets the Left and Right animator bools from the horizontal axis or from device tilt beyond
 * ±0.05. Each punch adds to an integer parameter, and FinishGameAnimation resets it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerCharHolder : LocalMonoBehaviour
{
    public Animator animator;
    public RuntimeAnimatorController controller;
    public GameObject goLeftEye;
    public GameObject goRightEye;
    public bool maleChar;
    public bool canMove;

    private void Awake()
    {
		if (GameController.VersaoTablet)
		{
			// The tablet build swaps in the controller assigned in the inspector.
			animator.runtimeAnimatorController = controller;
		}
    }

    public void Start()
    {
        if (UserController.Current != null)
            gameObject.SetActive(UserController.Current.useMaleChar == maleChar);
        else
            gameObject.SetActive(maleChar);
    }

    void Update()
    {
        if (canMove)
        {
            if (Input.GetAxisRaw("Horizontal") != 0 || AccelerationIsNotNull())
            {
                if (Input.GetAxisRaw("Horizontal") > 0 || AccelerationIsRight())
                {
                    AnimatorBool("Right", true);
                    AnimatorBool("Left", false);
                }

                // This runs after the right check, so when axis and tilt disagree, left wins: axis
                // 1 with tilt x -0.1 ends with Left true and Right false.
                if (Input.GetAxisRaw("Horizontal") < 0 || AccelerationIsLeft())
                {
                    AnimatorBool("Left", true);
                    AnimatorBool("Right", false);
                }
            }
            else
            {
                AnimatorBool("Right", false);
                AnimatorBool("Left", false);
            }
        }
    }

    private bool AccelerationIsNotNull()
    {
		var acceleration = UnityEngine.Input.acceleration;
		double threshold = 0.05;
		double negativeThreshold = -0.05;
		
		return acceleration.x > threshold || acceleration.x < negativeThreshold;
    }

    private bool AccelerationIsRight()
    {
        var acceleration = Input.acceleration;
        double threshold = 0.05;
        
        return acceleration.x > threshold;
    }

    private bool AccelerationIsLeft()
    {
        var acceleration = Input.acceleration;
        double negativeThreshold = -0.05;
        
        return acceleration.x < negativeThreshold;
    }

    /// <summary>
    /// Writes to the animator only when the value changes.
    /// </summary>
    private void AnimatorBool(string name, bool value)
    {
        if (animator.GetBool(name) != value)
        {
            animator.SetBool(name, value);
        }
    }

    public void FinishGameAnimation()
    {
        animator.SetInteger("Punch", 0);
    }

    public void ThrowObject(bool isLeft)
    {
        if (isLeft)
        {
            animator.SetTrigger("ThrowLeft");
        }
        else
        {
            animator.SetTrigger("ThrowRight");
        }
    }

    public void PunchAnimation()
    {
        // Each call adds one to Punch; FinishGameAnimation sets it back to 0.
        animator.SetInteger("Punch", animator.GetInteger("Punch") + 1);
    }
}
