using System.Linq;
using UnityEngine;
using Xunit;
using static Studio;

/// <summary>The rules the game rests on: paths, damage, the boulder's roll and the enemies' sight and choice.</summary>
public class RuleTests
{
    /// <summary>Dijkstra goes around occupied and costly tiles; reach counts only whole moves.</summary>
    [Fact]
    public void PathsGoAroundOccupiedTilesWithinWholeMoves()
    {
        new Play("Photostudio");
        BattleCharacter lionel = Unit("Lionel");
        // Boxed in by the Brigand (5,3) and the Prisoner (4,2); (6,3) costs 4.5 to enter.
        lionel.SetField(Play.Tile(5, 2));
        Play.Tile(6, 3).traversingCost = 4.5f;
        lionel.movesLeft = 6.9f;
        Play.Field.CalculatePaths(lionel);
        Node target = Play.Tile(5, 4).node;
        Assert.Equal(6f, target.GetDistance());
        Assert.Equal(new[] { "6,2", "7,2", "7,3", "7,4", "6,4", "5,4" },
            target.GetPath().Select(f => f.transform.position.x + "," + f.transform.position.z));
        Assert.True(Reach(5, 4));
        Assert.True(Reach(6, 3));
        Assert.False(Reach(5, 3));
        Assert.False(Reach(4, 2));
        Assert.True(float.IsPositiveInfinity(Play.Field.allNodes.Find(n => n.GetField() == Play.Tile(5, 3)).GetDistance()));

        // 5.9 moves reach distance 5 only: (6,3) at 5.5 drops out.
        lionel.movesLeft = 5.9f;
        Play.Field.CalculatePaths(lionel);
        Assert.True(Reach(6, 4));
        Assert.False(Reach(6, 3));
        Assert.False(Reach(5, 4));
    }

    /// <summary>Damage: defence leaves at least 1, the weapon triangle scales it, objects take raw atk.</summary>
    [Fact]
    public void DamageUsesDefenceFloorTriangleAndRawAtkOnObjects()
    {
        new Play("Photostudio");
        BattleCharacter sword = Unit("Lionel"), bow = Unit("Yvain"), axe = Unit("Brigand"), lance = Unit("Guard");
        DestructableObject crate = Play.Get<DestructableObject>("Crate");
        // atk: Sword 7, Bow 5, Axe 6, Lance 6; def: Sword 2, Bow 1, Axe 1, Lance 2.
        Assert.Equal(7.5f, sword.CalculateDamage(axe));
        Assert.Equal(3.75f, sword.CalculateDamage(lance));
        Assert.Equal(5f, axe.CalculateDamage(lance));
        Assert.Equal(3f, axe.CalculateDamage(sword));
        Assert.Equal(5f, lance.CalculateDamage(sword));
        Assert.Equal(3.75f, lance.CalculateDamage(axe));
        Assert.Equal(6f, sword.CalculateDamage(bow));
        Assert.Equal(4f, bow.CalculateDamage(axe));
        bow.weaponType = BattleCharacter.Weapon.Claw;
        Assert.Equal(3f, bow.CalculateDamage(lance));
        Assert.Equal(5f, lance.CalculateDamage(bow));
        Assert.Equal(5f, bow.CalculateDamage(crate));
        sword.atk = 1;
        Assert.Equal(1f, sword.CalculateDamage(bow));
        Assert.Equal(0.75f, sword.CalculateDamage(lance));
        Assert.Equal(1f, sword.CalculateDamage(crate));
        // The hit itself drops the fraction.
        axe.OnHit(7.5f, null);
        Assert.Equal(5, axe.currentHp);
        crate.OnHit(7.9f, null);
        Assert.Equal(3, crate.destructableCurrentHP);
    }

    /// <summary>
    /// The boulder rolls two tiles on flat ground, stops before an occupant, falls off a drop and
    /// turns down a slope; on landing it hits units by atk - def and objects by atk + 4 x range.
    /// </summary>
    [Fact]
    public void BoulderRollsByGroundAndHitsByKind()
    {
        MoveableRock flat = null, drop = null, turn = null;
        BattleCharacter pusher = null, enemy = null;
        DestructableObject near = null, far = null;
        Engine.RegisterScene("Rocks", delegate
        {
            Kit kit = new Kit();
            kit.Board(
                "0000000",
                "0000000",
                "02^0020",
                "0000000");
            pusher = kit.Unit("Pusher", 0, 3, BattleCharacter.Weapon.Sword, GridObject.Faction.Player, 10, 1, 1, 9, 4);
            enemy = kit.Unit("Enemy", 4, 0, BattleCharacter.Weapon.Axe, GridObject.Faction.Enemy, 10, 1, 1, 1, 4);
            near = kit.Crate("Near", 6, 0, 20);
            far = kit.Crate("Far", 1, 0, 20);
            flat = kit.Rock(1, 3, 5);
            drop = kit.Rock(5, 1, 5);
            turn = kit.Rock(1, 1, 5);
            kit.Interface();
            kit.BattleField(new GameObject("LevelScript").AddComponent<PhotostudioLevelScript>());
        });
        new Play("Rocks");

        Assert.Equal("2,3 3,3", Rolls(flat, pusher, 0, 3));
        enemy.SetField(Play.Tile(3, 3));
        Assert.Equal("2,3", Rolls(flat, pusher, 0, 3));
        Assert.Equal(10f, enemy.characterUI.predictedHp.value);
        enemy.SetField(Play.Tile(4, 0));

        // Off the ledge onto (5,0) with range 1: the enemy takes 5 - 1, the crate 5 + 4 x 1.
        Assert.Equal("5,0", Rolls(drop, pusher, 5, 2));
        Assert.Equal("AttackInfo", Material(6, 1));
        Assert.Equal(6f, enemy.characterUI.predictedHp.value);
        Assert.Equal(11f, near.objectUI.predictedHp.value);

        // Down the slope's low edge instead of on to (3,1); the drops raise the range to 2.5.
        Assert.Equal("2,0 2,1", Rolls(turn, pusher, 0, 1));
        Assert.Equal(5f, far.objectUI.predictedHp.value);
    }

    /// <summary>A push toward a unit right in front, at the rock's height, is not taken: nothing rolls, the turn stays; a quick right-click goes back to the menu.</summary>
    [Fact]
    public void BlockedPushLeavesRockAndTurn()
    {
        Play play = new Play("Photostudio");
        Unit("Yvain").SetField(Play.Tile(1, 5));
        play.Do("click 3 5\nwait 1\nbutton InteractButton\nhover 2 5\nclick 2 5\nwait 2");
        Assert.Same(Play.Tile(2, 5), Play.Get<MoveableRock>("Rock").position);
        Assert.Equal(new[] { 20, 15, 12, 12 }, Play.Field.characters.Select(c => c.currentHp));
        Assert.Equal(BattleField.TurnState.StartInteraction, Play.Field.currentState);
        Assert.Equal("Lionel", Active());
        play.Do("rclick");
        Assert.Equal(BattleField.TurnState.Process, Play.Field.currentState);
        Assert.True(Play.Field.ui.gameObject.activeInHierarchy);
    }

    /// <summary>Pushes the rock from x, z and lists the tiles its predicted path marks, in board order.</summary>
    static string Rolls(MoveableRock rock, BattleCharacter pusher, int x, int z)
    {
        pusher.SetField(Play.Tile(x, z));
        Play.Field.ResetFieldState(Play.Field.grids);
        rock.PredictRolling(rock.position);
        return string.Join(" ", Play.Field.grids.Where(f => f.GetComponent<MeshRenderer>().material.name == "Attack")
            .Select(f => f.transform.position.x + "," + f.transform.position.z));
    }

    /// <summary>Sight grows with height, grass hides beyond tarnedSight, allies in hearing range share.</summary>
    [Fact]
    public void EnemiesSeeByHeightAndGrassAndHearAllies()
    {
        Play play = new Play("Photostudio");
        IndividualAI guard = Unit("Guard").GetComponent<IndividualAI>();
        IndividualAI brigand = Unit("Brigand").GetComponent<IndividualAI>();
        // The Guard stands 2 high with visualRange 2.
        Assert.True(guard.CanSee(Play.Tile(1, 7)));
        Assert.False(guard.CanSee(Play.Tile(2, 7)));
        Assert.True(guard.CanSee(Play.Tile(0, 4)));
        Assert.False(guard.CanSee(Play.Tile(0, 2)));
        Unit("Brigand").SetField(Play.Tile(4, 1));
        Assert.True(brigand.CanSee(Play.Tile(3, 1)));
        Assert.False(brigand.CanSee(Play.Tile(2, 1)));
        Assert.True(brigand.CanSee(Play.Tile(1, 1)));

        // Half-blind next to the Guard, the Brigand learns of Yvain from it on its turn.
        Unit("Brigand").SetField(Play.Tile(1, 7));
        brigand.visualRange = 1;
        Assert.False(brigand.CanSee(Play.Tile(0, 4)));
        play.Do("rclick\nbutton EndButton\nrclick\nbutton EndButton");
        Assert.Equal(new[] { "Yvain" }, brigand.spottedEnemies.Select(e => e.name));
    }

    /// <summary>An enemy with several spotted targets in reach attacks the one with the least HP.</summary>
    [Fact]
    public void EnemyHitsWeakestTargetInReach()
    {
        Play play = new Play("Photostudio");
        BattleCharacter lionel = Unit("Lionel"), yvain = Unit("Yvain");
        lionel.SetField(Play.Tile(4, 3));
        yvain.SetField(Play.Tile(6, 3));
        play.Do("rclick\nbutton EndButton\nrclick\nbutton EndButton\nwait 1.5");
        Assert.Same(Play.Tile(5, 3), Unit("Brigand").position);
        Assert.Equal(20, lionel.currentHp);
        Assert.Equal(10, yvain.currentHp);
    }
}
