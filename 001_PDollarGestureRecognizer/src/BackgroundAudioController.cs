/*
 * On Awake, plays the background clip for the configured scene: the first BackgroundAudio whose
 * Scene matches supplies its platform clip, which replaces slot 0 of the source's clips.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BackgroundAudioController : LocalMonoBehaviour
{
	public ScenesName scene;
	public AudioSourcePlus source;
	public List<BackgroundAudio> audios;
	
	public AudioClip Clip {
		get {
			// audios must contain an entry for scene, because FirstOrDefault gives null otherwise.
			return audios.FirstOrDefault (x => x.Scene == scene).Clip;
		}
	}

	void Awake ()
	{
		// source.clips must already hold at least one element.
		source.clips [0] = Clip;
		source.Play ();
	}
}

[System.Serializable]
public class BackgroundAudio
{
	public ScenesName Scene;
	public AudioClip ClipPC;
	public AudioClip ClipMobile;

	public AudioClip Clip {
		get{ 
			return GameController.VersaoTablet ? ClipMobile : ClipPC; 
		}
	}
}
