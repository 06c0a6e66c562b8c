using UnityEngine;

/// <summary>
/// The host's scene builders, one per level name.
/// </summary>
public static partial class Scenes
{
    /// <summary>Registers every level's builder with the engine.</summary>
    public static void Register()
    {
        Engine.RegisterScene("Photostudio", Photostudio);
        Engine.RegisterScene("TutorialLevel", TutorialLevel);
        Engine.RegisterScene("ForestLevel", ForestLevel);
    }

    /// <summary>
    /// The Photostudio scene: an 8 x 8 board with a cliff two high (its top at x 0-3, z 5-7), one
    /// slope up to it at (3,4), grass at x 2-3, z 1-2; plain turns with no script.
    /// </summary>
    public static void Photostudio()
    {
        Kit kit = new Kit();
        kit.Board(
            "22220000",
            "22220000",
            "22220000",
            "000^0000",
            "00000000",
            "00gg0000",
            "00gg0000",
            "00000000");
        kit.ClimbPair(0, 4, 0, 5);
        kit.ClimbPair(1, 4, 1, 5);
        kit.Unit("Lionel", 3, 6, BattleCharacter.Weapon.Sword, GridObject.Faction.Player, 20, 7, 2, 7, 4);
        kit.Unit("Yvain", 0, 4, BattleCharacter.Weapon.Bow, GridObject.Faction.Player, 15, 5, 1, 6, 4, climber: true);
        kit.Unit("Brigand", 5, 3, BattleCharacter.Weapon.Axe, GridObject.Faction.Enemy, 12, 6, 1, 5, 3);
        BattleCharacter guard = kit.Unit("Guard", 0, 7, BattleCharacter.Weapon.Lance, GridObject.Faction.Enemy, 12, 6, 2, 4, 3);
        guard.GetComponent<IndividualAI>().visualRange = 2;
        kit.Prisoner("Claudin", 4, 2, BattleCharacter.Weapon.Lance, 16, 6, 3, 3, 4);
        kit.Rock(2, 5, 5);
        kit.Crate("Crate", 1, 3, 10);
        kit.Cage("Demon", 6, 6, 5, BattleCharacter.Weapon.Claw, 20, 8, 2, 8, 3);
        kit.Interface();
        kit.BattleField(new GameObject("LevelScript").AddComponent<PhotostudioLevelScript>());
    }
}
