using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// Runs the built program as a user would, with persistentDataPath in the given folder.
/// </summary>
public static class Game
{
    public static string NewFolder() => Directory.CreateTempSubdirectory("bubble-shooter-").FullName;

    public static string Run(string dataPath, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8
        };
        start.Environment["PERSISTENT_DATA_PATH"] = dataPath;
        using Process game = Process.Start(start);
        game.StandardInput.Write(string.Join("\n", commands) + "\n");
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output;
    }

    // Each `show` starts with SaveManager, the first object kept across scenes.
    public static string[] Screens(string output) => ("\n" + output).Split("\nSaveManager (").Skip(1).ToArray();
}
