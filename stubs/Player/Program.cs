// The start: a console program that does the engine host's part for the game. It sets the data paths,
// loads the Setup scene, runs frames until the menu is up and prints what the game logged.
//   dotnet run --project stubs/Player [persistent-data-folder]
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string persistent = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "rhythm-game-player");
        Launcher.Launch(persistent);
        bool reached = Launcher.RunToMenu();
        foreach (EngineHost.LogEntry e in EngineHost.Log)
            Console.WriteLine(e.type == LogType.Log ? e.message : e.type + ": " + e.message);
        Console.WriteLine();
        if (!reached)
        {
            Console.WriteLine("The game did not reach the menu (active scene: '" + SceneManager.GetActiveScene().name + "').");
            return 1;
        }
        PlayerData data = Facade.Instance.playerData;
        Console.WriteLine("== Menu is up ==");
        Console.WriteLine("active scene:  " + SceneManager.GetActiveScene().name);
        Console.WriteLine("stages loaded: " + Facade.Instance.stageConfig.stagedic.Count + " (" +
            string.Join(", ", Facade.Instance.stageConfig.stagedic.Values.Select(s => s.id + " " + s.stageName)) + ")");
        Console.WriteLine("guide:         " + (GameObject.Find("pfb_GuidePanel(Clone)") != null ? "shown, its Close button leaves the stage list" : "none"));
        Console.WriteLine("player:        " + data.PlayerName + ", launch " + data.OpenGameCount);
        Console.WriteLine("diamonds:      " + data.Diamond);
        Console.WriteLine("energy:        " + data.Energy);
        return 0;
    }
}
