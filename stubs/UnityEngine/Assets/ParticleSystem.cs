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

            public MinMaxCurve startLifetime
            {
                get => m_System.m_StartLifetime;
                set => m_System.m_StartLifetime = value;
            }
        }

        public struct MinMaxCurve
        {
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_ConstantMax = constant;
            }

            /// <summary>
            /// The min argument is ignored in this stub and only constantMax is kept, whereas
            /// Unity's two-constant curve stores min as constantMin and max as constantMax.
            /// </summary>
            public MinMaxCurve(float min, float max)
            {
                m_ConstantMax = max;
            }

            public float constantMax
            {
                get => m_ConstantMax;
                set => m_ConstantMax = value;
            }
        }
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmitting = 1
    }
}
