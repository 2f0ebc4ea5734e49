/*
 * Tutorial step that unpauses time, marks one div holder dirty, and finishes after three seconds,
 * pausing time again. The holder index is 8 on the tablet version and 6 otherwise.
 */
using System.Collections;
using UnityEngine;

public class G6TratBioE1ShowFocoPoluicaoController : GuideEventController
{
    private G6TratamentoBiologicoController manager;
    Coroutine _coroutine;
    int IndexDiv { get { return GameController.VersaoTablet ? 8 : 6; } }

    public override void StartEvent()
    {
        base.StartEvent();
        manager = (G6TratamentoBiologicoController)MiniGameManager;
        TimeManager.SetPause(false, true);
        NewDirty();
        _coroutine = StartCoroutine(DelayCall(3));
    }

    private IEnumerator DelayCall(float time)
    {
        yield return new WaitForSeconds(time);
        EventFinished();
    }

    private void NewDirty()
    {
        manager._divHolders[IndexDiv].SetDirtyTutorial(1);
    }

    public override void OnSkip()
    {
        if (_coroutine != null)
            StopCoroutine(_coroutine);

        // The manager is fetched again because a skip can arrive before StartEvent has cached it.
        manager = (G6TratamentoBiologicoController)MiniGameManager;
        manager._divHolders[IndexDiv].RemoveDirtyTutorial();
        EventFinished();
    }

    public override void EventFinished()
    {
        // Pausing here covers both the timed finish and a skip.
        TimeManager.SetPause(true, true);
        base.EventFinished();
    }
}
