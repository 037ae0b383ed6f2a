// Stand-in for the game's server: the console program that runs it (GAME_SERVER_PORT, GAME_SERVER_DATA).
using System;
using System.Globalization;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public const string PortVariable = "GAME_SERVER_PORT";
        public const string DataVariable = "GAME_SERVER_DATA";
        public const int DefaultPort = 8765;
        public const string DefaultDataPath = "server-data.json";

        public static int Main(string[] args)
        {
            int port = DefaultPort;
            string portText = Environment.GetEnvironmentVariable(PortVariable);
            if (!string.IsNullOrEmpty(portText) && !int.TryParse(portText, NumberStyles.None, CultureInfo.InvariantCulture, out port))
            {
                Console.Error.WriteLine(PortVariable + " is not a port number: " + portText);
                return 2;
            }
            string dataPath = Environment.GetEnvironmentVariable(DataVariable);
            if (string.IsNullOrEmpty(dataPath))
            {
                dataPath = DefaultDataPath;
            }

            var server = new Server(dataPath);
            server.Start(port);
            Console.Error.WriteLine("[GameServer] listening on 127.0.0.1:" + server.Port + ", data in " + server.Api.Store.FilePath);

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.Wait();
            server.Stop();
            return 0;
        }
    }
}
