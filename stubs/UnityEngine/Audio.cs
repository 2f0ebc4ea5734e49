// Stand-in for Unity's UnityEngine.AudioSource, AudioClip and AudioListener (outside engine code): no sound; a clip "plays" for its length in unscaled time.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A silent clip of lengthSamples samples at frequency Hz (the host makes its placeholder clips so).</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0F };
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1F;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1F;
        public float pitch = 1F;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        // Playing: the unscaled time at which the clip's position was 0. Paused: the position held.
        [NonSerialized] private bool _playing, _paused;
        [NonSerialized] private float _start, _heldPosition;
        // One-shots overlap the main clip and end on their own; Pause holds what is left of them.
        [NonSerialized] private float _oneShotEnd = float.NegativeInfinity, _oneShotLeft;
        [NonSerialized] private AudioClip _oneShotClip;

        private static float Now => Time.unscaledTime;
        private float Length => clip != null ? clip.length : 0F;

        private float RawPosition => _paused ? _heldPosition : Now - _start;

        private bool MainPlaying => _playing && clip != null && (loop || RawPosition < Length);

        /// <summary>True while the clip (or a one-shot) has not reached its end, and not paused.</summary>
        public bool isPlaying => !_paused && (MainPlaying || Now < _oneShotEnd);

        /// <summary>Stand-in only, for the host: the clip heard now (the latest one-shot while it lasts), or null.</summary>
        public AudioClip audibleClip => !isPlaying ? null : Now < _oneShotEnd ? _oneShotClip : clip;

        /// <summary>Playback position in seconds in the current clip.</summary>
        public float time
        {
            get
            {
                if (!_playing || clip == null) return 0F;
                float p = Math.Max(0F, RawPosition);
                if (loop && Length > 0F) return p % Length;
                return p < Length ? p : 0F;   // back to 0 once the clip has ended
            }
            set
            {
                if (_paused) _heldPosition = value;
                else if (_playing) _start = Now - value;
            }
        }

        // As in Unity, a playOnAwake source starts its clip each time it is enabled, and stops when disabled.
        private void OnEnable() { if (playOnAwake && clip != null) Play(); }
        private void OnDisable() { Stop(); }

        public void Play() => Play(0UL);

        /// <summary>Plays after a delay counted in samples at 44.1 kHz.</summary>
        public void Play(ulong delay)
        {
            if (clip == null) return;
            _playing = true;
            _paused = false;
            _start = Now + delay / 44100F;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1F);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            _oneShotEnd = Math.Max(_oneShotEnd, Now + clip.length);
            _oneShotClip = clip;
        }

        public void Stop()
        {
            _playing = false;
            _paused = false;
            _oneShotEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (_paused) return;
            _heldPosition = Now - _start;
            _oneShotLeft = Math.Max(0F, _oneShotEnd - Now);
            _paused = true;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _start = Now - _heldPosition;
            _oneShotEnd = _oneShotLeft > 0F ? Now + _oneShotLeft : float.NegativeInfinity;
            _paused = false;
        }
    }
}
