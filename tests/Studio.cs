using System;
using UnityEngine;

/// <summary>Small look-ups and arrange helpers shared by the Photostudio tests.</summary>
public static class Studio
{
    /// <summary>The unit of that name.</summary>
    public static BattleCharacter Unit(string name)
    {
        return Play.Get<BattleCharacter>(name);
    }

    /// <summary>The name of the material the tile at x, z shows.</summary>
    public static string Material(int x, int z)
    {
        return Play.Tile(x, z).GetComponent<MeshRenderer>().material.name;
    }

    /// <summary>True when the tile at x, z is marked as reachable (Moveable).</summary>
    public static bool Reach(int x, int z)
    {
        return Play.Tile(x, z).fieldState == BattleField.GridState.Moveable;
    }

    /// <summary>The name of the unit whose turn it is.</summary>
    public static string Active()
    {
        return Play.Field.activeUnit.name;
    }

    /// <summary>
    /// The turn order row, left to right: a copied portrait "X Portrait(Clone)" reads as X, any
    /// other child by its full name.
    /// </summary>
    public static string[] Row()
    {
        Transform row = Play.Field.turnOrderUI.transform;
        string[] names = new string[row.childCount];
        for (int i = 0; i < names.Length; i++)
        {
            string name = row.GetChild(i).name;
            names[i] = name.EndsWith(" Portrait(Clone)") ? name.Substring(0, name.Length - 16) : name;
        }
        return names;
    }

    /// <summary>
    /// Loads the Photostudio scene as the example builds it, with changes made after the build
    /// and before Awake and Start; the pointer starts off the board.
    /// </summary>
    public static Play Arranged(Action arrange)
    {
        Engine.SetPointer(-10, -10);
        Engine.RegisterScene("Photostudio arranged", delegate
        {
            Scenes.Photostudio();
            arrange();
        });
        return new Play("Photostudio arranged");
    }
}
