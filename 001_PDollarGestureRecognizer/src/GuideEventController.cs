/*
 * Base for a one-shot guide step. StartEvent sets IsWaiting, and EventFinished calls OnFinished if
 * one is assigned and then destroys the step's GameObject. LoadEvent and OnSkip are empty hooks.
 */
using UnityEngine;

public class GuideEventController : LocalMonoBehaviour
{

    //Delegates
    public delegate void OnEventFinished();
    public OnEventFinished OnFinished;

    internal bool IsWaiting;

    public virtual void LoadEvent()
	{

	}

    public virtual void StartEvent()
    {
        IsWaiting = true;
    }

    public virtual void EventFinished()
    {
        if (OnFinished != null)
        {
            OnFinished();
        }
        Object.Destroy(gameObject);
    }

	public virtual void OnSkip()
	{
		
	}
}
