// Stand-in for UnityEngine.AudioSource and AudioListener: silent playback that keeps its state; a clip
// stops playing once its length has passed on the frame clock (unscaled, as audio ignores timeScale).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float m_Volume = 1f;
        private bool m_Playing;
        private bool m_Paused;
        // Clip position when playback last (re)started, and the unscaled time it did.
        private float m_StartPosition;
        private float m_StartTime;
        private float m_OneShotsEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float pitch { get; set; } = 1f;

        public float volume
        {
            get => m_Volume;
            set => m_Volume = Mathf.Clamp01(value);
        }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled)
                    return false;
                if (Time.unscaledTime < m_OneShotsEnd)
                    return true;
                if (!m_Playing || m_Paused || ReferenceEquals(clip, null))
                    return false;
                // A clip counts as over within a hair of its length (frame sums round a little short).
                return loop || Position() < clip.length - 1E-04f;
            }
        }

        public void Play()
        {
            if (ReferenceEquals(clip, null))
                return;
            m_Playing = true;
            m_Paused = false;
            m_StartPosition = 0f;
            m_StartTime = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_StartPosition = 0f;
            m_OneShotsEnd = float.NegativeInfinity;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused)
                return;
            m_StartPosition = Position();
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused)
                return;
            m_Paused = false;
            m_StartTime = Time.unscaledTime;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (ReferenceEquals(clip, null))
                return;
            m_OneShotsEnd = System.Math.Max(m_OneShotsEnd, Time.unscaledTime + clip.length);
        }

        private float Position()
        {
            if (m_Paused)
                return m_StartPosition;
            return m_StartPosition + (Time.unscaledTime - m_StartTime) * System.Math.Abs(pitch);
        }

        private void OnEnable()
        {
            if (playOnAwake && !ReferenceEquals(clip, null))
                Play();
        }

        private void OnDisable()
        {
            Stop();
        }
    }

    public class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        // Master volume of all audio, 0..1.
        public static float volume
        {
            get => s_Volume;
            set => s_Volume = Mathf.Clamp01(value);
        }
    }
}
