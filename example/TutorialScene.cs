using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The TutorialLevel scene: a 12 x 8 board. Low ground (height 0) runs along the south and the
    /// east; a plateau two high (x 0-7, z 5-7, and (6,4), (7,4)) is reached by two slopes, (5,4)
    /// and (0,4). The opening and the first fight are in the east; the heroes flee up the slope at
    /// (5,4), the rock pushed from (7,4) rolls down it and blocks its foot, the pursuers go round
    /// by the slope at (0,4), past the tall grass on the plateau (x 4-5, z 6-7), and leave at its
    /// north-east corner; the exit is the plateau's north-west corner.
    /// </summary>
    public static void TutorialLevel()
    {
        Kit kit = new Kit();
        kit.Board(
            "222222220000",
            "222222220000",
            "222222220000",
            "^0000^220000",
            "000000000000",
            "000000000000",
            "000000000000",
            "000000000000");
        // The map letters make grass on low ground only; this grass is on the plateau.
        foreach (GridField field in new[] { kit[4, 6], kit[5, 6], kit[4, 7], kit[5, 7] })
        {
            field.grass = true;
        }
        // Lionel is the fastest, so the scripted opening runs on his turn.
        TutorialLevelScript level = new GameObject("LevelScript").AddComponent<TutorialLevelScript>();
        level.mainCharacter = kit.Unit("Lionel", 11, 0, BattleCharacter.Weapon.Sword, GridObject.Faction.Player, 20, 7, 2, 7, 4);
        level.archer = kit.Unit("Yvain", 9, 7, BattleCharacter.Weapon.Bow, GridObject.Faction.Player, 15, 5, 1, 6, 4, climber: true);
        level.firstEnemy = kit.Unit("Soldier", 11, 7, BattleCharacter.Weapon.Axe, GridObject.Faction.Enemy, 8, 6, 0, 5, 4);
        level.enemyPrefab = kit.Unit("Lancer", 0, 0, BattleCharacter.Weapon.Lance, GridObject.Faction.Enemy, 12, 6, 1, 5, 4, prefab: true).gameObject;
        level.rock = kit.Rock(6, 4, 5);
        level.blocker = new GameObject("Wall").AddComponent<GridObject>();

        // The opening and the first fight, east of the plateau.
        level.mcCheckpoint0_0 = kit[11, 2];
        level.mcCheckpoint0_1 = kit[10, 3];
        level.mcCheckpoint0_2 = kit[10, 4];
        level.enemyCheckpoint0 = kit[10, 7];
        level.archerCheckpoint1 = kit[8, 3];
        level.mcCheckpoint1 = kit[9, 4];
        level.enemyCheckpoint1 = kit[11, 5];
        level.enemySpawn1 = kit[11, 5];
        // The reinforcements: one walks in, two more appear beside it.
        level.reinforcement1Checkpoint0 = kit[10, 5];
        level.enemySpawn2 = kit[11, 6];
        level.enemySpawn3 = kit[11, 4];
        // The flight: walls leave Lionel one way, four tiles to the slope's foot.
        level.blockedGridsForPlayer1 = new List<GridField> { kit[8, 5], kit[9, 4], kit[9, 3], kit[8, 2], kit[7, 2] };
        level.archerCheckpoint2 = kit[4, 5];
        level.mcCheckpoint2 = kit[5, 3];
        // The boulder: walls keep Lionel off the low ground; from (7,4) the rock rolls onto the
        // slope, turns down it and lands on its foot (5,3), hitting the lancer at (6,2).
        level.blockedGridsForPlayer2 = new List<GridField> { kit[4, 3], kit[6, 3], kit[5, 2] };
        level.archerCheckpoint3 = kit[2, 6];
        level.reinforcement1Checkpoint1 = kit[6, 2];
        level.reinforcement2Checkpoint1 = kit[7, 3];
        level.reinforcement3Checkpoint1 = kit[7, 2];
        level.mcCheckpoint3 = kit[7, 4];
        level.blockedGridsForPlayer3 = new List<GridField> { kit[7, 5] };
        // The grass, the lancers' way round past it (two tiles off the hiding places) and out.
        level.grassCenterPoint = kit[4, 6];
        level.mcCheckpoint4 = kit[5, 7];
        level.archerCheckpoint4 = kit[4, 7];
        level.reinforcement1Checkpoint2 = kit[5, 5];
        level.reinforcement2Checkpoint2 = kit[4, 5];
        level.reinforcement3Checkpoint2 = kit[3, 5];
        level.reinforcement1Checkpoint3 = kit[7, 7];
        level.reinforcement2Checkpoint3 = kit[7, 6];
        level.reinforcement3Checkpoint3 = kit[6, 7];
        level.EscapePoints = new List<GridField> { kit[0, 7], kit[1, 7], kit[2, 7] };
        level.highlighter = new List<GameObject> { kit.Highlighter("Highlighter 1"), kit.Highlighter("Highlighter 2"), kit.Highlighter("Highlighter 3") };

        kit.Interface();
        level.contextMenu = kit.menu;
        level.dialogManager = kit.dialogue;
        kit.BattleField(level);
    }
}
