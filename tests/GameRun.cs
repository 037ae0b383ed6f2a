using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does, in a data folder of its own, and drives it with the player's
// commands. Game state is static, so tests run one at a time.
public sealed class GameRun : IDisposable
{
    public readonly string DataDir;

    // UserStrategy counts a launch once per process, in its static constructor: run it here on a data
    // folder of its own, so that each run counts its own launch below.
    static GameRun()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game-").FullName);
        PlayerPrefs.Reload();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(UserStrategy).TypeHandle);
    }

    public GameRun(string dataDir = null)
    {
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("game-").FullName;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Engine.Reset();
        DG.Tweening.DOTween.KillAll();
        // A new process starts with no listeners: those of an earlier run's objects go.
        Reg.EventDispatcher.RemoveAllEventListeners();
        Core.CrossReg.EventDispatcher.RemoveAllEventListeners();
        Application.Reset();
        PlayerPrefs.Reload();
        UserStrategy.Launch();
        Player.Boot();
    }

    // Carries out the commands and returns what they printed.
    public string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands)
            Player.Execute(command, output);
        return output.ToString();
    }

    public string Screen() => Player.Screen();

    public void Dispose()
    {
        Player.Execute("quit", TextWriter.Null);
        Engine.Reset();
        DG.Tweening.DOTween.KillAll();
    }
}

// Runs the player program itself, as a user starts it, with the commands on its standard input.
public static class PlayerProcess
{
    public static string Run(string dataDir, params string[] commands)
    {
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "UnityPlayer.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["GAME_DATA_DIR"] = dataDir;
        using (var process = System.Diagnostics.Process.Start(start))
        {
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            foreach (string command in commands)
                process.StandardInput.WriteLine(command);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }
}
