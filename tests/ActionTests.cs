using UnityEngine;
using Xunit;
using static Studio;

/// <summary>Attacks, climbing, rescue, the boulder, breakable objects and the enemies' turns, played on the Photostudio scene.</summary>
public class ActionTests
{
    /// <summary>Predicted HP on hover, damage after the attack timer, a dead enemy leaves, the turn ends.</summary>
    [Fact]
    public void AttackKillsAfterTimerAndEndsTurn()
    {
        Play play = new Play("Photostudio");
        BattleCharacter brigand = Unit("Brigand");
        brigand.currentHp = 7;
        play.Do("click 4 3\nwait 2\nbutton AttackButton\nhover 5 3");
        Assert.Equal(0f, brigand.characterUI.predictedHp.value);
        play.Do("click\nwait 1.1");
        Assert.Equal(7, brigand.currentHp);
        play.Do("wait 0.2");
        Assert.Equal(0, brigand.currentHp);
        Assert.True(brigand != null);
        play.Do("wait 1.8");
        Assert.True(brigand == null);
        Assert.Null(Play.Tile(5, 3).gridObject);
        Assert.DoesNotContain(brigand, Play.Field.characters);
        Assert.Equal("Lionel", Active());
        play.Do("wait 1.3");
        Assert.Equal("Yvain", Active());
        Assert.Equal(new[] { "Yvain", "Guard", "Lionel" }, Row());
    }

    /// <summary>A quick right-click leaves Climb for the menu; a climber at the foot of the cliff climbs to a picked target and has no moves left.</summary>
    [Fact]
    public void ClimberClimbsToPickedTarget()
    {
        Play play = new Play("Photostudio").Do("rclick\nbutton EndButton\nrclick\nbutton ClimbButton\nrclick");
        Assert.Equal(BattleField.TurnState.Process, Play.Field.currentState);
        Assert.True(Play.Field.ui.gameObject.activeInHierarchy);
        play.Do("button ClimbButton");
        Assert.True(Reach(0, 5));
        Assert.False(Reach(1, 5));
        play.Do("click 0 5");
        BattleCharacter yvain = Unit("Yvain");
        Assert.Same(Play.Tile(0, 5), yvain.position);
        Assert.Same(yvain, Play.Tile(0, 5).gridObject);
        Assert.Equal(0f, yvain.movesLeft);
        Assert.Equal(BattleField.TurnState.Process, Play.Field.currentState);
        Assert.False(Play.Get<ContextMenu>("ContextMenu").Move.interactable);
    }

    /// <summary>The rescued prisoner becomes a unit in the turn order and the level script is told.</summary>
    [Fact]
    public void RescueFreesPrisonerIntoTurnOrder()
    {
        Play play = new Play("Photostudio").Do("click 4 3\nwait 2\nbutton RescueButton\nclick 4 2");
        BattleCharacter claudin = Play.Tile(4, 2).gridObject as BattleCharacter;
        Assert.NotNull(claudin);
        Assert.Equal("Claudin", claudin.name);
        Assert.Equal(BattleCharacter.Weapon.Lance, claudin.weaponType);
        Assert.Equal(16, claudin.currentHp);
        Assert.Same(Play.Tile(4, 2), claudin.position);
        Assert.Contains(claudin, Play.Field.characters);
        Assert.Same(claudin, Play.Field.levelScript.lancerFreed);
        Assert.Null(claudin.GetComponent<Prisoner>());
        play.Do("wait 3.2");
        Assert.Equal(new[] { "Yvain", "Brigand", "Guard", "Claudin", "Lionel" }, Row());
    }

    /// <summary>The pushed boulder's path and damage show on hover; it rolls off the cliff, hits, the turn ends.</summary>
    [Fact]
    public void PushedBoulderRollsOffCliff()
    {
        Play play = new Play("Photostudio").Do("click 2 6\nwait 1\nbutton InteractButton\nhover 2 5");
        DestructableObject crate = Play.Get<DestructableObject>("Crate");
        Assert.Equal("Attack", Material(2, 4));
        Assert.Equal("AttackInfo", Material(2, 3));
        Assert.Equal("AttackInfo", Material(1, 3));
        // Objects by the landing tile take atk 5 + 4 x the range the rock entered it with (1).
        Assert.Equal(1f, crate.objectUI.predictedHp.value);
        Assert.Equal(10, crate.destructableCurrentHP);
        play.Do("click\nwait 1.5");
        Assert.Same(Play.Tile(2, 4), Play.Get<MoveableRock>("Rock").position);
        Assert.Null(Play.Tile(2, 5).gridObject);
        Assert.Equal(1, crate.destructableCurrentHP);
        Assert.Equal("Lionel", Active());
        play.Do("wait 3");
        Assert.Equal("Yvain", Active());
    }

    /// <summary>A crate loses HP and shows it on its bar; a broken cage frees its captive with its AI.</summary>
    [Fact]
    public void CrateTakesHitsAndBrokenCageFreesDemon()
    {
        Play play = new Play("Photostudio").Do("click 2 3\nwait 2\nbutton AttackButton\nhover 1 3");
        DestructableObject crate = Play.Get<DestructableObject>("Crate");
        Assert.Equal(3f, crate.objectUI.predictedHp.value);
        play.Do("click\nwait 2.5");
        Assert.Equal(3, crate.destructableCurrentHP);
        Assert.Equal(3f, crate.objectUI.currentHp.value);

        play.Do("wait 2");
        Assert.Equal("Yvain", Active());
        Unit("Yvain").SetField(Play.Tile(6, 4));
        Play.Get<Cage>("Demon").destructableCurrentHP = 5;
        play.Do("rclick\nbutton AttackButton\nclick 6 6\nwait 1.5");
        BattleCharacter demon = Play.Tile(6, 6).gridObject as BattleCharacter;
        Assert.NotNull(demon);
        Assert.Equal(GridObject.Faction.Demon, demon.faction);
        Assert.Equal(8, demon.spd);
        Assert.Contains(demon, Play.Field.characters);
        Assert.Null(demon.GetComponent<Cage>());
        IndividualAI ai = demon.GetComponent<IndividualAI>();
        Assert.NotNull(ai);
        Assert.Same(Play.Tile(6, 6), ai.homeField);
    }

    /// <summary>An enemy that sees a unit walks to it and attacks; one that sees nobody stays and ends its turn.</summary>
    [Fact]
    public void EnemiesWalkAndAttackOrStayHome()
    {
        Play play = new Play("Photostudio");
        BattleCharacter lionel = Unit("Lionel");
        BattleCharacter brigand = Unit("Brigand");
        Unit("Yvain").SetField(Play.Tile(0, 0));
        play.Do("click 3 3\nwait 2\nbutton EndButton\nrclick\nbutton EndButton");
        Assert.Equal("Brigand", Active());
        play.Do("wait 1");
        Assert.NotSame(Play.Tile(5, 3), brigand.position);
        Assert.Contains(brigand.position, lionel.position.SwordRange);
        Assert.Equal(20, lionel.currentHp);
        play.Do("wait 1");
        Assert.Equal(17, lionel.currentHp);
        play.Do("wait 3");
        Assert.Equal("Lionel", Active());
        Assert.Same(Play.Tile(0, 7), Unit("Guard").position);
    }
}
