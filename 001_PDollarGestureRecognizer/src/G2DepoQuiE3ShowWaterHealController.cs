/*
 * Tutorial step that plays a heal particle effect and finishes by itself after timeShowParticle
 * seconds. A skip cancels the pending delay and stops the particles before finishing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class G2DepoQuiE3ShowWaterHealController : GuideEventController
{
    #region Local
    [Header("Local Refences")]
    public ParticleSystem healParticle;

    [Range(0, 15)]
    public float timeShowParticle;

    private Coroutine _coroutine;
    #endregion

    #region Delegate && Events
    public override void StartEvent()
    {
        base.StartEvent();

        healParticle.Play();
        _coroutine = StartCoroutine(DelayCall(timeShowParticle));
    }
    #endregion

    #region Methods
    IEnumerator DelayCall(float time)
    {
        yield return new WaitForSeconds(time);

        EventFinished();
    }

    public override void OnSkip()
    {
        // Stopping the coroutine keeps the delayed EventFinished from running again after the
        // skip.
        StopCoroutine(_coroutine);
        healParticle.Stop();

        EventFinished();
    }
    #endregion
}
