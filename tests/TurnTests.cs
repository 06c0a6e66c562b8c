using System.Linq;
using UnityEngine.UI;
using Xunit;
using static Studio;

/// <summary>The turn loop, moving, undo, info views and unscripted turns, played on the Photostudio scene.</summary>
public class TurnTests
{
    /// <summary>The turn order by descending spd, in the list and the row; the first unit's reach.</summary>
    [Fact]
    public void StartOrdersTurnsBySpeedAndShowsFirstReach()
    {
        // Built as Lionel 7, Yvain 6, Brigand 5, Guard 4; re-rated so the order must be sorted.
        Arranged(delegate
        {
            Unit("Yvain").spd = 9;
            Unit("Guard").spd = 6;
        });
        string[] order = { "Yvain", "Lionel", "Guard", "Brigand" };
        Assert.Equal(order, Play.Field.characters.Select(c => c.name));
        Assert.Equal(order, Row());
        Assert.Equal(BattleField.TurnState.Initial, Play.Field.currentState);
        Assert.True(Reach(0, 0));
        Assert.Equal("Moveable", Material(0, 0));
        Assert.False(Reach(1, 0));
        Assert.False(Reach(0, 5));
        Assert.False(Reach(1, 3));
    }

    /// <summary>Hover shows the path and the watching enemies; a click walks there over frames.</summary>
    [Fact]
    public void MoveShowsPathAndWatchersThenWalks()
    {
        Play play = new Play("Photostudio");
        BattleCharacter lionel = Unit("Lionel");
        Image eye = Unit("Brigand").characterUI.GetComponent<Image>();
        // (3,2) is grass 2.2 from the Brigand, beyond its tarnedSight; (3,3) is open ground.
        play.Do("hover 3 2");
        Assert.False(eye.enabled);
        play.Do("hover 3 3");
        Assert.True(eye.enabled);
        Assert.Equal(new[] { "MoveableHover", "MoveableHover", "MoveableHover", "Moveable", "Moveable" },
            new[] { Material(3, 5), Material(3, 4), Material(3, 3), Material(3, 2), Material(2, 6) });
        play.Do("hover 7 0");
        Assert.False(eye.enabled);

        play.Do("click 3 3\nwait 0.6");
        Assert.NotSame(Play.Tile(3, 3), lionel.position);
        Assert.Equal(BattleField.TurnState.Moving, Play.Field.currentState);
        Assert.InRange(lionel.transform.position.z, 3.2f, 5.9f);
        play.Do("wait 1.4");
        Assert.Same(Play.Tile(3, 3), lionel.position);
        Assert.Same(lionel, Play.Tile(3, 3).gridObject);
        Assert.Null(Play.Tile(3, 6).gridObject);
        Assert.Equal(BattleCharacter.Direction.Back, lionel.facingDirection);
        Assert.Equal(1f, lionel.movesLeft);
        Assert.True(Play.Field.ui.gameObject.activeInHierarchy);

        new Play("Photostudio").Do("click 3 3\nrhold 0.6");
        Assert.Same(Play.Tile(3, 3), Unit("Lionel").position);
    }

    /// <summary>A quick right-click after a move undoes it; a slow one does not.</summary>
    [Fact]
    public void QuickRightClickUndoesMove()
    {
        Play play = new Play("Photostudio").Do("click 3 3\nwait 2\nrhold 0.5");
        BattleCharacter lionel = Unit("Lionel");
        Assert.Same(Play.Tile(3, 3), lionel.position);
        play.Do("rclick");
        Assert.Same(Play.Tile(3, 6), lionel.position);
        Assert.Same(lionel, Play.Tile(3, 6).gridObject);
        Assert.Null(Play.Tile(3, 3).gridObject);
        Assert.Equal(BattleCharacter.Direction.Front, lionel.facingDirection);
        Assert.Equal(4f, lionel.movesLeft);
    }

    /// <summary>End hands the turn to the next unit and shows its reach.</summary>
    [Fact]
    public void EndButtonHandsTurnOn()
    {
        new Play("Photostudio").Do("rclick\nbutton EndButton");
        Assert.Equal("Yvain", Active());
        Assert.Equal(BattleField.TurnState.Initial, Play.Field.currentState);
        Assert.Equal(new[] { "Yvain", "Brigand", "Guard", "Lionel" }, Row());
        Assert.True(Reach(0, 0));
        Assert.False(Reach(3, 7));
        Assert.False(Play.Field.ui.gameObject.activeInHierarchy);
    }

    /// <summary>Clicking another unit shows its reach; a quick right-click returns.</summary>
    [Fact]
    public void ClickOnOtherUnitShowsItsReach()
    {
        Play play = new Play("Photostudio").Do("click 5 3");
        Assert.Equal(BattleField.TurnState.Info, Play.Field.currentState);
        Assert.Equal("MoveableInfo", Material(7, 3));
        Assert.False(Reach(3, 7));
        play.Do("rclick");
        Assert.Equal(BattleField.TurnState.Initial, Play.Field.currentState);
        Assert.Equal("Moveable", Material(3, 7));
        Assert.False(Reach(7, 3));
        Assert.Equal("Lionel", Active());
    }

    /// <summary>With no script, End turns cycle through the units and back.</summary>
    [Fact]
    public void TurnsCycleWithoutScript()
    {
        Play play = new Play("Photostudio");
        string turns = Active();
        for (int i = 0; i < 4; i++)
        {
            play.Do("rclick\nbutton EndButton");
            turns += " " + Active();
        }
        Assert.Equal("Lionel Yvain Lionel Yvain Lionel", turns);
        Assert.Equal(new[] { "Lionel", "Yvain", "Brigand", "Guard" }, Row());
        Assert.Equal(BattleField.TurnState.Initial, Play.Field.currentState);
    }
}
