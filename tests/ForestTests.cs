using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The forest level plays through to the main menu; a fallen Lionel ends the game.</summary>
public class ForestTests
{
    [Fact]
    public void SessionRescuesClaudinEscapesAndLoadsMainMenu()
    {
        DirectoryInfo top = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(top.FullName, "example")))
        {
            top = top.Parent;
        }
        Play play = new Play("ForestLevel").Do(File.ReadAllText(Path.Combine(top.FullName, "example", "forest.txt")));

        Assert.Contains("Dialogue: Lionel (UpperLeft): Good job everyone! We did it!", play.Output.ToString());
        Assert.True(play.Ended);
        Assert.Equal("MainMenu", Engine.SceneName);
    }

    [Fact]
    public void FallenLionelSpeaksHisLastWordsThenTheGameIsOver()
    {
        // The 22 lines of the six scouting dialogues, then Lionel's turn.
        Play play = new Play("ForestLevel").Do(string.Concat(Enumerable.Repeat("click\n", 22)));
        BattleCharacter lionel = Play.Get<BattleCharacter>("Lionel");
        Assert.Same(lionel, Play.Field.activeUnit);

        // A blow worth all his HP; TakeDamage ends the hit timer (1.75 s) with his death.
        lionel.OnHit(lionel.currentHp, Play.Get<BattleCharacter>("Brigand"));
        play.Do("wait 2\nlook");
        Assert.Contains("Dialogue: Lionel (UpperLeft): I guess I messed up, huh...", play.Output.ToString());
        Assert.False(Play.Field.gameOver);

        play.Do("click");
        Assert.True(Play.Field.gameOver);
    }
}
