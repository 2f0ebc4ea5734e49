/*
 * Plays sound events through a fixed pool of AudioSourcePlus sources. Each play call looks up the
 * AudioReference for the event and takes the first source that is not busy, playing or paused. It
 * copies the reference's pitch and volume ranges and its platform clips onto that source, then
 * starts it. PlayLoop returns the source's index in sources, and Stop, StopDelayed and LeftTime
 * take that index as their ID. Start enables playback and hooks the time-scale event, so sounds
 * requested before Start are set up but stay silent; a time scale of 0 pauses every playing source
 * and 1 resumes them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;



public class AudioController : LocalMonoBehaviour
{
	#region Public Fields

	[Header ("Audios References")]
	public List<AudioReference> audios;

	/// <summary>
	/// The pool is searched in list order, and an entry's index is its ID for Stop, StopDelayed and
	/// LeftTime.
	/// </summary>
	[Header ("Audios Source References")]
	public List<AudioSourceReference> sources;

	#endregion Public Fields

	#region Non Public Fields
	/// <summary>
	/// False until Start runs. While it is false, Play leaves sources silent, so they stay free for
	/// the next request.
	/// </summary>
	private bool isAuthorized;
	#endregion Non Public Fields

	#region Private Methods

	public void Start ()
	{
		isAuthorized = true;
		TimeManager.OnTimeScaleChanged += delegate {
			// Only exactly 0 and exactly 1 act; any other scale, such as 0.5, leaves sources as
			// they are.
			if (TimeController.timeScale == 0f) {
				PauseLoopAudios ();
			} else if (TimeController.timeScale == 1f) {
				UnPauseLoopAudios ();
			}
		};
	}

	public void PlayOneShot (AudioEvent audioEvent)
	{
		AudioReference reference = GetAudioReference (audioEvent);
		// When every source is in use, the sound is dropped without any report to the caller. A
		// paused loop is not playing either, so it is skipped as PlayLoop does.
		AudioSourceReference source = sources.FirstOrDefault (x => !x.IsBusy && !x.IsPlaying && !x.IsPaused);

		if (source == null) {
			return;
		}

		// IsBusy is raised only for the span of this call and cleared once Play returns.
		source.IsBusy = true;
		source.Source.audio.loop = false;
		source.Source.useRandomPitch = true;
		source.Source.minPitch = reference.MinPitch;
		source.Source.maxPitch = reference.MaxPitch;
		source.Source.useRandomVolume = true;
		source.Source.minVol = reference.MinVol;
		source.Source.maxVol = reference.MaxVol;

		// The array is rebuilt from the reference's clips for the current platform, so clips from
		// an earlier event on this source do not linger.
		source.Source.clips = new AudioClip[reference.Clips.Count];

		for (int i = 0; i < reference.Clips.Count; i++) {
			source.Source.clips [i] = reference.Clips [i];
		}

		Play (source.Source);
		source.IsBusy = false;
	}

	public void PlayOneShot (AudioEvent audioEvent, Action onFinished)
	{
		AudioReference reference = GetAudioReference (audioEvent);
		AudioSourceReference source = sources.FirstOrDefault (x => !x.IsBusy && !x.IsPlaying && !x.IsPaused);

		if (source == null) {
			return;
		}

		source.IsBusy = true;
		source.Source.audio.loop = false;
		source.Source.useRandomPitch = true;
		source.Source.minPitch = reference.MinPitch;
		source.Source.maxPitch = reference.MaxPitch;
		source.Source.useRandomVolume = true;
		source.Source.minVol = reference.MinVol;
		source.Source.maxVol = reference.MaxVol;

		source.Source.clips = new AudioClip[reference.Clips.Count];

		for (int i = 0; i < reference.Clips.Count; i++) {
			source.Source.clips [i] = reference.Clips [i];
		}

		Play (source.Source);
		source.IsBusy = false;

		// onFinished fires after the length of the clip the source holds once Play has run. When
		// no source was free, the method returned above and onFinished is never called.
		LeanTween.delayedCall (source.Source.audio.clip.length, onFinished);
	}

	public int PlayLoop (AudioEvent audioEvent)
	{
		AudioReference reference = GetAudioReference (audioEvent);
		AudioSourceReference source = sources.FirstOrDefault (x => !x.IsBusy && !x.IsPlaying && !x.IsPaused);

		if (source == null) {
			// -1 means no free source. LeftTime treats it as nothing playing, while Stop and
			// StopDelayed index the list directly and need a valid index.
			return -1;
		}

		source.IsBusy = true;
		source.Source.audio.loop = true;
		source.Source.useRandomPitch = true;
		source.Source.minPitch = reference.MinPitch;
		source.Source.maxPitch = reference.MaxPitch;
		source.Source.useRandomVolume = true;
		source.Source.minVol = reference.MinVol;
		source.Source.maxVol = reference.MaxVol;

		source.Source.clips = new AudioClip[reference.Clips.Count];

		for (int i = 0; i < reference.Clips.Count; i++) {
			source.Source.clips [i] = reference.Clips [i];
		}

		Play (source.Source);
		source.IsBusy = false;
		return sources.IndexOf (source);
	}

	private AudioReference GetAudioReference (AudioEvent code)
	{
		// Gives the first entry whose Code matches, or null when the event has no entry.
		return audios.FirstOrDefault (x => x.Code == code);
	}

	private void Play (AudioSourcePlus source)
	{
		if (!isAuthorized) {
			return;
		}

		source.Play ();
	}

	public void Stop (int audioSourceID)
	{
		AudioSourceReference source = sources [audioSourceID];

		if (source == null) {
			return;
		}
		source.Source.audio.loop = false;
		source.Source.Stop ();
	}

	public void StopDelayed (int audioSourceID, float time)
	{
		AudioSourceReference source = sources [audioSourceID];

		if (source == null) {
			return;
		}

		// The volume before the fade is kept and restored after stopping, so a reused source is
		// not left at 0. For example, at 0.8 with time 2, the volume falls to 0 over 2 seconds,
		// the source stops, and its volume returns to 0.8.
		float defaultVolume = source.Source.audio.volume;
		LeanTween.value (source.Source.gameObject, (value) => {
			source.Source.audio.volume = value;
		}, source.Source.audio.volume, 0, time)
			.setOnComplete (() => {
				source.Source.audio.loop = false;
				source.Source.Stop ();
				source.Source.audio.volume = defaultVolume;
			});
	}

	public void StopAllSounds ()
	{
		// Loop and IsPaused are left as they are, so a source stopped while paused stays out of
		// the pool until UnPauseLoopAudios clears its flag.
		foreach (AudioSourceReference item in sources) {
			item.Source.Stop ();
		}
	}

	public float LeftTime (int audioSourceID)
	{
		AudioSourceReference source = null;

		if (audioSourceID >= 0) {
			source = sources [audioSourceID];
		}

		if (source == null) {
			return 0.0f;
		}

		// The result is measured against the clip that is playing. For example, a 4 s clip at time
		// 1.5 gives 2.5.
		return source.Source.audio.clip.length - source.Source.audio.time;
	}

	/// <summary>
	/// Pauses every source that is playing, one-shots as well as loops, and flags each one so
	/// UnPauseLoopAudios resumes only these.
	/// </summary>
	private void PauseLoopAudios ()
	{
		foreach (AudioSourceReference item in sources) {
			if (item.IsPlaying) {
				item.IsPaused = true;
				item.Source.audio.Pause ();
			}
		}
	}

	private void UnPauseLoopAudios ()
	{
		foreach (AudioSourceReference item in sources) {
			if (item.IsPaused) {
				item.Source.audio.UnPause ();
				item.IsPaused = false;
			}
		}
	}

	#endregion Private Methods
}
