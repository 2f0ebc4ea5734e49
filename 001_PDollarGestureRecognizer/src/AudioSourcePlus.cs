using System.Collections;
using UnityEngine;

/// <summary>
/// Audio Source Plus
/// Holds a dynamic audio source to play individual and multiple audio clips
/// The clips can have a variable volume, pitch and delay
/// Version 0.51
/// </summary>

[System.Serializable]
[RequireComponent(typeof(AudioSource)), AddComponentMenu("Audio/Audio Source Plus", 100)]
public class AudioSourcePlus : MonoBehaviour
{
    /// <summary>
    /// Must hold at least one clip; singleClip always plays clips[0].
    /// </summary>
    public AudioClip[] clips;                                       //Audio Clips
    public AudioSourceType sourceType;

    public bool useRandomVolume;                                     //Allow to play clips with random volume                             
    [Range(0f, 1f)]
    public float minVol;                                            //Minimum amount of volume
    [Range(0f, 1f)]
    public float maxVol = 1;                                        //Maximum amount of volume

    public bool useRandomPitch;                                      //Allow to play clips with random pitch  

    /// <summary>
    /// A negative pitch plays the clip backwards.
    /// </summary>
    [Range(-3f, 3f)]
    public float minPitch = -3;                                     //Minimum amount of pitch
    [Range(-3f, 3f)]
    public float maxPitch = 3;                                      //Maximum amount of pitch

    public bool useRandomDelay;                                      //Allow to play clips with a delay  

    /// <summary>
    /// Passed to AudioSource.Play(ulong), which counts the delay in samples at 44.1 kHz; 1000 is
    /// about 23 ms.
    /// </summary>
    [Range(0, 1000)]
    public int minDelay = 0;                                        //Minimum amount of delay
    [Range(0, 1000)]
    public int maxDelay = 1000;                                     //Maximum amount of delay

    private float defaultVolume;                                    //Saves the current default volume of the audio source
    private float defaultPitch;                                     //Saves the current default pitch of the audio source

    private AudioSource _audioSource;                               //Current source to play audios

    /// <summary>
    /// Returns the audio source component
    /// </summary>
    public AudioSource audio
    {
        get
        {
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
            return _audioSource;
        }
    }

    /// <summary>
    /// Check if the audio is playing
    /// </summary>
    public bool isPlaying
    {
        get { return audio.isPlaying; }
    }

    /// <summary>
    /// Play the audio with the desired clips or in a random order
    /// </summary>
    public void Play()
    {
        UpdateSettings();

        switch (sourceType)
        {
            case AudioSourceType.singleClip:
                audio.clip = clips[0];
                break;
            case AudioSourceType.multiplesClips:
                // The int overload of Random.Range excludes the upper bound, so every index from 0
                // to Length-1 can be picked.
                audio.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
                break;
        }


        // The upper bound is excluded here too; equal min and max give exactly minDelay.
        audio.Play((ulong)(useRandomDelay ? UnityEngine.Random.Range(minDelay, maxDelay) : 0));
    }


    /// <summary>
    /// Stop playing the audio
    /// </summary>
    public void Stop()
    {
        audio.Stop();
    }
    /// <summary>
    /// Play an audio clip based on the desired audio clips or a random order of clips one time only
    /// </summary>
    public void PlayOneShot()
    {
        UpdateSettings();

        switch (sourceType)
        {
            case AudioSourceType.singleClip:
                audio.PlayOneShot(clips[0]);
                break;
            case AudioSourceType.multiplesClips:
                audio.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)]);
                break;
        }


    }

    private void UpdateSettings()
    {
        // Defaults are read from the source's current values, so they include any random value
        // left by an earlier call.
        defaultVolume = audio.volume;
        defaultPitch = audio.pitch;

        // The float overload of Random.Range includes both bounds.
        audio.volume = useRandomVolume ? UnityEngine.Random.Range(minVol, maxVol) : defaultVolume;
        audio.pitch = useRandomPitch ? UnityEngine.Random.Range(minPitch, maxPitch) : defaultPitch;
    }

    /// <summary>
    /// Play the audio with the desired clips or in a random order and a increasing volume
    /// </summary>
    /// <param name="duration">Time um seconds to increase the audio volume</param>
    public void PlayFadeIn(float duration)
    {
        UpdateSettings();

        switch (sourceType)
        {
            case AudioSourceType.singleClip:
                audio.clip = clips[0];
                break;
            case AudioSourceType.multiplesClips:
                audio.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
                break;
        }

        // The coroutine's first step runs before Play, so the clip starts near silence. The fade
        // ends at defaultVolume, not at the random volume just picked.
        StartCoroutine(FadeInVolume(duration));

        audio.Play((ulong)(useRandomDelay ? UnityEngine.Random.Range(minDelay, maxDelay) : 0));
    }

    /// <summary>
    /// Stop playing the audio with a decreasing volume
    /// </summary>
    /// <param name="duration">Time um seconds to decrease the audio volume</param>
    public void StopFadeOut(float duration)
    {
        StartCoroutine(FadeOutVolume(duration));
    }

    /// <summary>
    /// Fade In an audio sourece
    /// </summary>
    private IEnumerator FadeInVolume(float duration)
    {
        float timer = 0f;

        // A duration of zero or less skips the loop and sets the end volume at once.
        while (timer < duration)
        {
            timer += Time.deltaTime;

            // With duration 2 and timer 0.5 the volume is 25% of defaultVolume; Lerp clamps t, so
            // the last frame cannot overshoot.
            audio.volume = Mathf.Lerp(0, defaultVolume, timer / duration);

            yield return null;
        }

        audio.volume = defaultVolume;
    }

    /// <summary>
    /// Fade Out an audio sourece
    /// </summary>
    private IEnumerator FadeOutVolume(float duration)
    {
        float timer = 0f;

        // Starts from the current volume, so fading out during a fade-in continues from where that
        // fade had reached.
        float currentVol = audio.volume;

        while (timer < duration)
        {
            timer += Time.deltaTime;

            audio.volume = Mathf.Lerp(currentVol, 0, timer / duration);

            yield return null;
        }

        // Volume is restored after stopping so the next Play is not silent.
        audio.Stop();
        audio.volume = defaultVolume;
    }
}
