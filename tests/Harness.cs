// The tests' harness: the start run as a user runs it, in its own process with a fresh data folder
// (the game keeps static state, so each run needs its own process), or the scene built in this
// process for the rules that need a closer look than `show` gives.
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public sealed class Player
{
    // Saved values live here, kept from one run to the next of this player.
    public readonly string dataPath = Directory.CreateTempSubdirectory("heart-test-").FullName;
    public int seed = 1;

    /// <summary>
    /// Starts the game, types the commands and returns all it printed. Scripts must not throw.
    /// </summary>
    public string Run(params string[] commands)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Start.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.Environment["PERSISTENT_DATA_PATH"] = dataPath;
        info.Environment["RANDOM_SEED"] = seed.ToString();
        using (Process process = Process.Start(info))
        {
            var error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.Equal("", error.Result);
            return output;
        }
    }
}

[CollectionDefinition("scene in process", DisableParallelization = true)]
public class InProcessCollection
{
}

public static class InProcess
{
    /// <summary>
    /// Builds the start's scene in this process with a fresh data folder, runs its first frame,
    /// then the body, and shuts the engine down.
    /// </summary>
    public static void Scene(Action body)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("heart-test-").FullName);
        Engine.Errors.Clear();
        try
        {
            global::Scene.Build();
            Frames(1f / 60);
            body();
            Assert.Empty(Engine.Errors);
        }
        finally
        {
            Engine.Shutdown();
        }
    }

    public static void Frames(float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
        {
            Engine.RunFrame(1f / 60);
        }
    }

    public static GameObject Find(string name)
    {
        foreach (GameObject go in Engine.SceneObjects)
        {
            if (go.name == name)
            {
                return go;
            }
        }
        throw new ArgumentException("No object named " + name);
    }
}
