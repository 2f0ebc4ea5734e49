/*
 * Keeps an Animator's speed equal to the game time scale: Awake applies it once and then again on
 * every change event from the time manager, until the object is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimatorExtras : LocalMonoBehaviour
{
    public bool StartRandom;
    Animator _animator;
    TimeController _timeController;

    public void Awake()
    {
        _animator = GetComponent<Animator>();
        if(StartRandom)
		{
            // Restarts layer 0's current state at a random normalized time between 0 and 1, so
            // copies of the object don't animate in step.
            _animator.Play(_animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, Random.value);
        }
        _timeController = TimeManager;
        _timeController.OnTimeScaleChanged += SyncWithTimeScale;
        SyncWithTimeScale();
    }

    public void SyncWithTimeScale()
    {
        _animator.speed = TimeController.timeScale;
    }

    private void OnDestroy()
    {
        _timeController.OnTimeScaleChanged -= SyncWithTimeScale;
    }

    public void StopAnimation()
	{
        _animator.enabled = false;
	}

    public void PlayAnimation()
	{
        _animator.enabled = true;
	}
}
