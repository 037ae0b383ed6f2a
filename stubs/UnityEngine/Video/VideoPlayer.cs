// Stand-in for UnityEngine.Video.VideoPlayer: nothing is decoded; playback time runs on the frame clock and raises prepareCompleted and loopPointReached.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private static readonly List<VideoPlayer> s_Playing = new List<VideoPlayer>();

        private string m_Url;
        [SerializeField] private VideoClip m_Clip;
        private bool m_Preparing;
        private bool m_PlayWhenPrepared;

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event EventHandler started;
        public event ErrorEventHandler errorReceived;

        public VideoSource source { get; set; }

        public string url
        {
            get { return m_Url; }
            set
            {
                if (m_Url == value)
                    return;
                Stop();
                m_Url = value;
                source = VideoSource.Url;
            }
        }

        /// <summary>
        /// This value is only stored and nothing is ever drawn into it in this stub, whereas Unity
        /// renders the decoded frames into this texture.
        /// </summary>
        public RenderTexture targetTexture { get; set; }

        public bool isLooping { get; set; }

        public bool isPrepared { get; private set; }

        public bool isPlaying { get; private set; }

        // Seconds of the loaded video: the clip's length, or for a URL a clip's default length; 0 until prepared.
        public double length
        {
            get
            {
                if (!isPrepared)
                    return 0.0;
                if (source == VideoSource.VideoClip)
                    return m_Clip != null ? m_Clip.length : 0.0;
                // In this stub every URL source reports this fixed five-second length, whereas
                // Unity gives the length of the media it loaded.
                return VideoClip.DefaultLength;
            }
        }

        public double time { get; set; }

        // Starts preparing; it completes on a later frame (raising prepareCompleted), or fails with errorReceived if there is nothing to play.
        public void Prepare()
        {
            if (isPrepared || m_Preparing)
                return;
            m_Preparing = true;
            Track();
        }

        public void Play()
        {
            if (isPlaying)
                return;
            if (!isPrepared)
            {
                m_PlayWhenPrepared = true;
                Prepare();
                return;
            }
            StartPlaying();
        }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
            m_Preparing = false;
            m_PlayWhenPrepared = false;
            time = 0.0;
            s_Playing.Remove(this);
        }

        private void StartPlaying()
        {
            isPlaying = true;
            Track();
            if (started != null)
                started(this);
        }

        private void Track()
        {
            if (!s_Playing.Contains(this))
                s_Playing.Add(this);
            // Re-subscribing keeps exactly one subscription, also after Engine.Reset.
            Engine.TweenUpdate -= Tick;
            Engine.TweenUpdate += Tick;
        }

        private static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (VideoPlayer player in s_Playing.ToArray())
            {
                if (player == null)
                {
                    s_Playing.Remove(player);
                    continue;
                }
                if (!player.isActiveAndEnabled)
                    continue;
                try
                {
                    player.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    Lifecycle.Report(e);
                }
            }
        }

        private void Advance(float deltaTime)
        {
            // Preparation here finishes on the first tick after Prepare, with nothing decoded,
            // whereas Unity prepares asynchronously for as long as loading takes.
            if (m_Preparing)
            {
                m_Preparing = false;
                string problem = SourceProblem();
                if (problem != null)
                {
                    m_PlayWhenPrepared = false;
                    s_Playing.Remove(this);
                    if (errorReceived != null)
                        errorReceived(this, problem);
                    else
                        Debug.LogError(problem);
                    return;
                }
                isPrepared = true;
                if (prepareCompleted != null)
                    prepareCompleted(this);
                if (m_PlayWhenPrepared && isPrepared)
                {
                    m_PlayWhenPrepared = false;
                    StartPlaying();
                }
                return;
            }
            if (!isPlaying)
                return;
            time += deltaTime;
            double end = length;
            if (time < end)
                return;
            if (isLooping)
            {
                time = end > 0.0 ? time % end : 0.0;
            }
            else
            {
                time = 0.0;
                isPlaying = false;
                s_Playing.Remove(this);
            }
            if (loopPointReached != null)
                loopPointReached(this);
        }

        // Why the source cannot be played, or null: a clip is needed, or a URL that, when it names a local file, exists.
        private string SourceProblem()
        {
            if (source == VideoSource.VideoClip)
                return m_Clip != null ? null : "VideoPlayer cannot play: no VideoClip set";
            if (string.IsNullOrEmpty(m_Url))
                return "VideoPlayer cannot play url: empty url";
            string path = m_Url;
            // A URL with any scheme other than file is treated as playable without being fetched,
            // whereas Unity loads it and raises errorReceived if that fails.
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                path = new Uri(path).LocalPath;
            else if (path.Contains("://"))
                return null;
            return File.Exists(path) ? null : "VideoPlayer cannot play url: " + m_Url + " (no such file)";
        }
    }
}
