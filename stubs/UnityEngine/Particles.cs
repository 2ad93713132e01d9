// Stand-in for Unity's engine (ParticleSystem and its modules, legacy ParticleEmitter/Particle): part of the
// stand-in, not Unity's code. No particles are simulated; play state and settings are held.
using System;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        bool m_Paused;
        internal bool m_EmissionEnabled = true;
        internal MinMaxCurve m_Rate = new MinMaxCurve(10f);
        internal Burst[] m_Bursts = new Burst[0];

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused; } }
        public float time { get; set; }
        public float duration { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float startDelay { get; set; }
        public bool enableEmission { get { return m_EmissionEnabled; } set { m_EmissionEnabled = value; } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { m_Playing = true; m_Paused = false; ForChildren(withChildren, p => p.Play(false)); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { m_Playing = false; m_Paused = false; time = 0f; ForChildren(withChildren, p => p.Stop(false)); }
        /// <summary>
        /// Does nothing here, while Unity's Emit spawns count particles at once; this stub holds no
        /// particles, so nothing appears.
        /// </summary>
        public void Emit(int count) { }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }

        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            // Only time and the paused state change; Unity's Simulate also advances the particles
            // themselves, which this stub does not hold.
            time = restart ? t : time + t;
            m_Paused = true;
            ForChildren(withChildren, p => p.Simulate(t, false, restart, fixedTimeStep));
        }

        void ForChildren(bool withChildren, Action<ParticleSystem> action)
        {
            if (!withChildren || transform == null) return;
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(p, this)) action(p);
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }

            public MinMaxCurve rate
            {
                get { return m_System.m_Rate; }
                set { m_System.m_Rate = value; }
            }

            public void SetBursts(Burst[] bursts) { m_System.m_Bursts = bursts == null ? new Burst[0] : (Burst[])bursts.Clone(); }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMin = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }

            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
        }

        public struct Burst
        {
            public Burst(float time, short count) : this(time, count, count) { }

            public Burst(float time, short minCount, short maxCount) : this()
            {
                this.time = time;
                this.minCount = minCount;
                this.maxCount = maxCount;
            }

            public float time { get; set; }
            public short minCount { get; set; }
            public short maxCount { get; set; }
        }
    }

    public struct Particle
    {
        public Vector3 position { get; set; }
        public float energy { get; set; }
        public float startEnergy { get; set; }
        public float size { get; set; }
    }

    /// <summary>Legacy particle emitter: emits nothing, holds its settings and the particles set on it.</summary>
    public class ParticleEmitter : Component
    {
        Particle[] m_Particles = new Particle[0];

        public bool emit { get; set; } = true;
        public float minEmission { get; set; } = 10f;
        public float maxEmission { get; set; } = 10f;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;

        public Particle[] particles
        {
            get { return (Particle[])m_Particles.Clone(); }
            set { m_Particles = value == null ? new Particle[0] : (Particle[])value.Clone(); }
        }

        /// <summary>
        /// Empty here; Unity's legacy emitter advances its particles by deltaTime, so particles
        /// keeps whatever was last set.
        /// </summary>
        public void Simulate(float deltaTime) { }
    }
}
