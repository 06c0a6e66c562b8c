using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The forest level's scene builder.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The ForestLevel scene: a 9 x 9 board. The bandits' camp lies in the north (z 6-8), Claudin
    /// held at its west edge (1,6), a Brigand (Axe) at (4,7), a Bandit (Lance) at (7,7) and the caged
    /// Demon at (6,8). A cliff two high (x 3-8, z 4-5) shuts the camp off from the south; its Guard
    /// (Lance, short sight) stands at (6,5) above the middle climbing spot (5,3), and a climber can go
    /// on down into the camp at (5,6). Undergrowth in the west gully (x 0-2) hides a careful party
    /// from the camp and the cliff. Lionel and Yvain start at (2,0) and (3,0); the three escape spots
    /// are the south-west corner (0,0), (1,0) and (0,1).
    /// </summary>
    public static void ForestLevel()
    {
        Kit kit = new Kit();
        kit.Board(
            "000000000",
            "000000000",
            "g0g000000",
            "ggg222222",
            "ggg222222",
            "gg0000000",
            "g00000000",
            "000000000",
            "000000000");
        kit.ClimbPair(5, 3, 5, 4);
        kit.ClimbPair(5, 5, 5, 6);
        BattleCharacter lionel = kit.Unit("Lionel", 2, 0, BattleCharacter.Weapon.Sword, GridObject.Faction.Player, 20, 7, 2, 7, 4);
        BattleCharacter yvain = kit.Unit("Yvain", 3, 0, BattleCharacter.Weapon.Bow, GridObject.Faction.Player, 15, 5, 1, 6, 4, climber: true);
        kit.Unit("Brigand", 4, 7, BattleCharacter.Weapon.Axe, GridObject.Faction.Enemy, 12, 6, 1, 5, 3);
        BattleCharacter guard = kit.Unit("Guard", 6, 5, BattleCharacter.Weapon.Lance, GridObject.Faction.Enemy, 12, 6, 2, 4, 3);
        guard.GetComponent<IndividualAI>().visualRange = 3;
        kit.Unit("Bandit", 7, 7, BattleCharacter.Weapon.Lance, GridObject.Faction.Enemy, 12, 6, 2, 3, 3);
        Prisoner claudin = kit.Prisoner("Claudin", 1, 6, BattleCharacter.Weapon.Lance, 16, 6, 3, 3, 4);
        Cage demon = kit.Cage("Demon", 6, 8, 10, BattleCharacter.Weapon.Claw, 20, 8, 2, 8, 3);
        kit.Interface();

        ForestLevelScript level = new GameObject("LevelScript").AddComponent<ForestLevelScript>();
        level.dialogueManager = kit.dialogue;
        level.lancer = claudin;
        level.mainCharacter = lionel;
        level.archer = yvain;
        level.cliffGuard = guard;
        level.climbSpotMiddle = kit[5, 3];
        level.demon = demon;
        level.EscapeSpots = new List<GridField> { kit[0, 0], kit[1, 0], kit[0, 1] };
        level.highlighter = new List<GameObject> { kit.Highlighter("Highlighter 1"), kit.Highlighter("Highlighter 2"), kit.Highlighter("Highlighter 3") };
        kit.BattleField(level);
    }
}
