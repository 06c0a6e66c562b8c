using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes as a player does: loads a level, then runs the example's commands.
/// </summary>
public class Play
{
    /// <summary>What the commands and look printed.</summary>
    public readonly StringWriter Output = new StringWriter();
    readonly Commands commands;

    /// <summary>Loads the level and runs its first frame.</summary>
    public Play(string level)
    {
        Scenes.Register();
        PauseMenu.GameIsPaused = false;
        Engine.LoadScene(level);
        commands = new Commands(Output);
        commands.Frame();
    }

    /// <summary>True once the example ended on a scene with no builder.</summary>
    public bool Ended
    {
        get { return commands.Ended; }
    }

    /// <summary>Runs commands, one a line.</summary>
    public Play Do(string lines)
    {
        commands.Run(new StringReader(lines));
        return this;
    }

    /// <summary>The component of type T on the live object of that name.</summary>
    public static T Get<T>(string name) where T : class
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>The battlefield.</summary>
    public static BattleField Field
    {
        get { return Object.FindObjectsOfType<BattleField>()[0]; }
    }

    /// <summary>The tile at x, z.</summary>
    public static GridField Tile(int x, int z)
    {
        foreach (GridField field in Object.FindObjectsOfType<GridField>())
        {
            if (Mathf.Round(field.transform.position.x) == x && Mathf.Round(field.transform.position.z) == z)
            {
                return field;
            }
        }
        return null;
    }
}
