using System;
using UnityEngine;

/// <summary>
/// The start: loads a level's scene and plays it on commands read from standard input.
/// </summary>
public static class Program
{
    /// <summary>dotnet run --project example -- LEVEL &lt; FILE</summary>
    public static int Main(string[] args)
    {
        string level = args.Length > 0 ? args[0] : "Photostudio";
        Scenes.Register();
        if (!Engine.HasScene(level))
        {
            Console.WriteLine("No scene named " + level + "; try Photostudio, TutorialLevel or ForestLevel.");
            return 1;
        }
        Engine.LoadScene(level);
        Commands commands = new Commands(Console.Out);
        commands.Frame();
        commands.Run(Console.In);
        return 0;
    }
}
