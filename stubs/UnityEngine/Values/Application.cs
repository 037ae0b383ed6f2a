// Stand-in for UnityEngine.Application: the app as an Android build, its data folder and its links.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // The folder that Application.persistentDataPath names: this variable, else ./PlayerData.
        public const string DataDirVariable = "GAME_DATA_DIR";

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
        public static string version => "1.0.0";
        public static string identifier => "com.word.game.fun.puzzle.prison.escape.captain";
        public static int targetFrameRate { get; set; } = -1;

        // Stand-in only: set once Quit was called.
        public static bool QuitRequested { get; private set; }

        public static void OpenURL(string url)
        {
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

        // Stand-in only: back to a fresh start (Engine.Reset).
        public static void Reset()
        {
            QuitRequested = false;
            targetFrameRate = -1;
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public enum RuntimePlatform
    {
        Android = 11,
    }
}
