/*
 * In Awake, registers itself as AudioEffectsManager and creates the interface sound holder from a
 * Resources prefab, placed at the local origin under its own transform, so callers such as
 * ButtonsAudioEffects can reach the sources in asHolder.
 */
using UnityEngine;
using System.Collections;

public class AudioEffectsController : LocalMonoBehaviour
{
	[HideInInspector]
	public AudioSourcesHolder asHolder;

	#region Methods

	void Awake ()
	{
		AudioEffectsManager = this;

		AudioSourcesHolder prefab = Resources.Load ("ArtsContents/Audio/PRF_AudioSourceHolder", typeof(AudioSourcesHolder)) as AudioSourcesHolder;

		asHolder = Instantiate (prefab);
		asHolder.transform.SetParent (transform);
		asHolder.transform.localPosition = Vector3.zero;
	}

	public void PlayOneShot (AudioSource source)
	{
		source.PlayOneShot (source.clip);
	}

	public void StartFade (float from, float to)
	{
		StartCoroutine (Fade (from, to));
	}

	IEnumerator Fade (float from, float to)
	{
		float t = 0.0f;

		AudioListener.volume = from;

		// t grows by frame time, so the fade lasts about one second whatever the endpoints; going
		// from 1 to 0, half a second in gives 0.5.
		while (t < 1.0f) {
			t += Time.deltaTime;
			AudioListener.volume = Mathf.Lerp (from, to, t);
			yield return null;
		}
		AudioListener.volume = to;
	}

	#endregion
}
