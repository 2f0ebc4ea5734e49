/*
 * Holds three interface AudioSources; ButtonsAudioEffects plays the hover and click ones.
 */
using UnityEngine;

public class AudioSourcesHolder : MonoBehaviour
{
	[Header ("Interface")]
	public AudioSource asMouseOver;
	public AudioSource asMouseClick;
	public AudioSource asVoltar;
}
