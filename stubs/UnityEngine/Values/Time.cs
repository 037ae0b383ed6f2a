// Stand-in for UnityEngine.Time: the frame clock, advanced by the engine's frame loop (no wall clock).
namespace UnityEngine
{
    public static class Time
    {
        private static float s_TimeScale = 1f;

        // Sums are kept in double so that long runs do not drift.
        private static double s_Time;
        private static double s_UnscaledTime;

        public static float time => (float)s_Time;
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }

        // Time since start on the frame clock (unscaled), so that runs are repeatable, plus the part of the
        // frame that has run: as wall time, it moves on between a frame's Update and its tween update.
        public static float realtimeSinceStartup => (float)(s_UnscaledTime + InFrame);

        // Stand-in only: the seconds of the current frame that have run (Engine.Step sets it; 0 at a frame's start).
        internal static double InFrame { get; set; }

        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                if (value < 0f)
                    throw new System.ArgumentException("Time.timeScale can't be negative");
                s_TimeScale = value;
            }
        }

        // Stand-in only: one frame of dt seconds (called by Engine.Step at the start of each frame).
        public static void Advance(float dt)
        {
            if (dt < 0f)
                dt = 0f;
            EngineThreadId = System.Threading.Thread.CurrentThread.ManagedThreadId;
            frameCount++;
            InFrame = 0;
            unscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            deltaTime = dt * s_TimeScale;
            s_Time += deltaTime;
            FrameStarted?.Invoke();
        }

        // Stand-in only: back to the state of a fresh start (Engine.Reset).
        public static void Reset()
        {
            s_Time = 0;
            deltaTime = 0f;
            s_UnscaledTime = 0;
            unscaledDeltaTime = 0f;
            InFrame = 0;
            frameCount = 0;
            s_TimeScale = 1f;
        }

        // Work that must run on the engine's thread at the start of a frame (messages queued from other threads).
        internal static event System.Action FrameStarted;

        // The thread that runs the frames (-1 before the first frame).
        internal static int EngineThreadId { get; private set; } = -1;
    }
}
