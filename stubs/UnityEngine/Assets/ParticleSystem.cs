// Stand-in for UnityEngine.ParticleSystem: no particles are drawn; it keeps its playing state and its main
// settings, and a system that does not loop stops after its duration and particle lifetime.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_Playing;
        private bool m_Paused;
        private float m_StartTime;
        private float m_PausedElapsed;

        internal float m_Duration = 5f;
        internal bool m_Loop = true;
        internal bool m_PlayOnAwake = true;
        internal MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        internal MinMaxCurve m_StartDelay = new MinMaxCurve(0f);
        internal float m_SimulationSpeed = 1f;

        public MainModule main => new MainModule(this);

        public bool isPlaying => m_Playing && !m_Paused && !Finished();
        public bool isPaused => m_Paused;
        public bool isStopped => !m_Playing || Finished();
        public bool isEmitting => isPlaying && (m_Loop || Elapsed() < m_Duration);
        public float time => m_Playing ? (m_Loop ? Elapsed() % m_Duration : System.Math.Min(Elapsed(), m_Duration)) : 0f;

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            if (m_Paused)
            {
                m_Paused = false;
                m_StartTime = Time.time - m_PausedElapsed / m_SimulationSpeed;
            }
            else if (!isPlaying)
            {
                m_Playing = true;
                m_StartTime = Time.time;
            }
            if (withChildren)
                ForChildren(p => p.Play(false));
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            m_Playing = false;
            m_Paused = false;
            if (withChildren)
                ForChildren(p => p.Stop(false, stopBehavior));
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            if (m_Playing && !m_Paused)
            {
                m_PausedElapsed = Elapsed();
                m_Paused = true;
            }
            if (withChildren)
                ForChildren(p => p.Pause(false));
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
            if (withChildren)
                ForChildren(p => p.Clear(false));
        }

        private void ForChildren(System.Action<ParticleSystem> action)
        {
            if (ReferenceEquals(gameObject, null))
                return;
            foreach (ParticleSystem p in gameObject.GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(p, this))
                    action(p);
        }

        private float Elapsed()
        {
            if (m_Paused)
                return m_PausedElapsed;
            return (Time.time - m_StartTime) * m_SimulationSpeed;
        }

        private bool Finished()
        {
            return !m_Loop && Elapsed() >= m_StartDelay.constantMax + m_Duration + m_StartLifetime.constantMax;
        }

        private void OnEnable()
        {
            if (m_PlayOnAwake)
                Play(false);
        }

        private void OnDisable()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get => m_System.m_Duration;
                set => m_System.m_Duration = value;
            }

            public bool loop
            {
                get => m_System.m_Loop;
                set => m_System.m_Loop = value;
            }

            public bool playOnAwake
            {
                get => m_System.m_PlayOnAwake;
                set => m_System.m_PlayOnAwake = value;
            }

            public MinMaxCurve startLifetime
            {
                get => m_System.m_StartLifetime;
                set => m_System.m_StartLifetime = value;
            }

            public MinMaxCurve startDelay
            {
                get => m_System.m_StartDelay;
                set => m_System.m_StartDelay = value;
            }

            public float simulationSpeed
            {
                get => m_System.m_SimulationSpeed;
                set => m_System.m_SimulationSpeed = value;
            }
        }

        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode m_Mode;
            private float m_ConstantMin;
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_ConstantMin = constant;
                m_ConstantMax = constant;
            }

            public MinMaxCurve(float min, float max)
            {
                m_Mode = ParticleSystemCurveMode.TwoConstants;
                m_ConstantMin = min;
                m_ConstantMax = max;
            }

            public ParticleSystemCurveMode mode
            {
                get => m_Mode;
                set => m_Mode = value;
            }

            public float constant
            {
                get => m_ConstantMax;
                set
                {
                    m_ConstantMin = value;
                    m_ConstantMax = value;
                }
            }

            public float constantMin
            {
                get => m_ConstantMin;
                set => m_ConstantMin = value;
            }

            public float constantMax
            {
                get => m_ConstantMax;
                set => m_ConstantMax = value;
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }
}
