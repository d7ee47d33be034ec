// Engine stand-in: UnityEngine.ParticleSystem, its play state only (no particles are simulated or drawn).
// Play emits for the main module's duration (forever when looping); after emission ends, by Stop or by
// the duration, the system keeps playing for the particles' lifetime and then stops. Time runs with the
// frames, scaled by simulationSpeed. It plays on awake, and deactivating its object stops it at once.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxGradient
        {
            [SerializeField] private Color m_Color;
            public MinMaxGradient(Color color) { m_Color = color; }
            public Color color { get { return m_Color; } set { m_Color = value; } }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        /// <summary>A view on the system's main settings: writes go through to the system, as the engine's.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem m_ParticleSystem;
            internal MainModule(ParticleSystem particleSystem) { m_ParticleSystem = particleSystem; }
            public float simulationSpeed { get { return m_ParticleSystem.m_SimulationSpeed; } set { m_ParticleSystem.m_SimulationSpeed = value; } }
            public MinMaxGradient startColor { get { return m_ParticleSystem.m_StartColor; } set { m_ParticleSystem.m_StartColor = value; } }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Looping = true;
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);

        private bool emitting;
        private float emitTime, particlesLeft;

        private ParticleSystem() { }

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return emitting || particlesLeft > 0; } }
        public bool isStopped { get { return !isPlaying; } }

        public void Play()
        {
            if (emitting) return;
            emitting = true;
            emitTime = 0;
        }

        /// <summary>Stops emitting; the particles already out live their lifetime.</summary>
        public void Stop()
        {
            if (!emitting) return;
            emitting = false;
            particlesLeft = m_StartLifetime;
        }

        private void OnEnable() { if (m_PlayOnAwake) Play(); }
        private void OnDisable() { emitting = false; particlesLeft = 0; }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime * m_SimulationSpeed;
            if (emitting)
            {
                emitTime += dt;
                if (!m_Looping && emitTime >= m_Duration) Stop();
            }
            else if (particlesLeft > 0) particlesLeft -= dt;
        }
    }
}
