// Stand-in for UnityEngine.Application: the app as an Android build, its data folder and its links.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // The folder that Application.persistentDataPath names: this variable, else ./PlayerData.
        public const string DataDirVariable = "GAME_DATA_DIR";

        private static readonly List<string> s_OpenedUrls = new List<string>();
        private static string s_CreatedDir;

        public static event Action<string, string, LogType> logMessageReceived;
        public static event Action quitting;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable(DataDirVariable);
                if (string.IsNullOrEmpty(dir))
                    dir = "PlayerData";
                dir = Path.GetFullPath(dir);
                if (dir != s_CreatedDir || !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                    s_CreatedDir = dir;
                }
                return dir;
            }
        }

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static bool isPlaying => true;
        public static string version => "1.0.0";
        public static string identifier => "com.word.game.fun.puzzle.prison.escape.captain";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        // Stand-in only: every URL that OpenURL was given, in order.
        public static IReadOnlyList<string> OpenedUrls => s_OpenedUrls;

        // Stand-in only: set once Quit was called.
        public static bool QuitRequested { get; private set; }

        public static void OpenURL(string url)
        {
            s_OpenedUrls.Add(url);
            Console.Error.WriteLine("[Application.OpenURL] " + url);
        }

        // Records the request and raises Application.quitting; the player program ends the run.
        public static void Quit()
        {
            if (QuitRequested)
                return;
            QuitRequested = true;
            Console.Error.WriteLine("[Application.Quit]");
            quitting?.Invoke();
        }

        public static void Quit(int exitCode) => Quit();

        // Stand-in only: back to a fresh start (Engine.Reset).
        public static void Reset()
        {
            s_OpenedUrls.Clear();
            QuitRequested = false;
            targetFrameRate = -1;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }
}
