// Stand-in for Unity's UnityEngine.ParticleSystem and the legacy ParticleEmitter (outside engine code): play state on game time, no particles.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 5F, m_StartLifetime = 5F, m_SimulationSpeed = 1F;
        [SerializeField] private bool m_Looping = true;
        public bool playOnAwake = true;

        // Simulated seconds since Play, advanced lazily at the speed that held since the last reading.
        [NonSerialized] private bool _playing;
        [NonSerialized] private float _elapsed, _readAt;

        public MainModule main => new MainModule(this);

        /// <summary>True from Play until stopped and, when not looping, until the duration and the last particles' lifetime have passed.</summary>
        public bool isPlaying
        {
            get
            {
                Advance();
                if (_playing && !m_Looping && _elapsed >= m_Duration + m_StartLifetime) _playing = false;
                return _playing;
            }
        }

        public bool isStopped => !isPlaying;

        private void OnEnable() { if (playOnAwake) Play(); }

        public void Play()
        {
            _playing = true;
            _elapsed = 0F;
            _readAt = Time.time;
        }

        public void Stop() { _playing = false; }

        private void Advance()
        {
            _elapsed += (Time.time - _readAt) * m_SimulationSpeed;
            _readAt = Time.time;
        }

        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system) { _system = system; }

            public float duration { get => _system.m_Duration; set => _system.m_Duration = value; }
            public bool loop { get => _system.m_Looping; set => _system.m_Looping = value; }
            public MinMaxCurve startLifetime { get => new MinMaxCurve(_system.m_StartLifetime); set => _system.m_StartLifetime = value.constant; }

            public float simulationSpeed
            {
                get => _system.m_SimulationSpeed;
                set { _system.Advance(); _system.m_SimulationSpeed = value; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }
        }
    }

    /// <summary>The legacy emitter: its settings kept as set.</summary>
    public sealed class ParticleEmitter : Behaviour
    {
        public float minEmission, maxEmission;
        public bool emit = true;
    }
}
