/*
 * Defines the serialized entries AudioController works with. AudioSourceReference wraps a pooled
 * AudioSourcePlus with the paused and busy flags the pool checks. AudioReference ties an
 * AudioEvent to per-platform clip lists and to the random volume and pitch ranges.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class AudioSourceReference
{
	public AudioSourcePlus Source;

	internal bool IsPaused;
	internal bool IsBusy;

	public bool IsPlaying {
		get {
			return Source.isPlaying;
		}
	}
}

[Serializable]
public class AudioReference
{
	public string Name;
	public AudioEvent Code;
	public List<AudioClip> ClipsMobile;
	public List<AudioClip> ClipsPC;

	[Header ("Volume Config")]
	[Range (0, 1)]
	public float MinVol;

	[Range (0, 1)]
	public float MaxVol;

	[Header ("Pitch Config")]
	[Range (-3, 3)]
	public float MinPitch;

	[Range (-3, 3)]
	public float MaxPitch;

	public List<AudioClip> Clips {
		get {
			return GameController.VersaoTablet ? ClipsMobile : ClipsPC;
		}
	}
}
