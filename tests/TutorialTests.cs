/*
 * Plays the tutorial level from the example's session script. Session finds that script by walking
 * up from the test's base folder. The first test plays it in two parts: first it checks Lionel's
 * open menu at the grass point, then that ForestLevel loads. The second test plays it one line at
 * a time and checks that End stays disabled while the Soldier lives.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The tutorial level, played with the example's session file.</summary>
public class TutorialTests
{
    /// <summary>The lines of example/tutorial.txt, found by walking up to the folder that holds example/.</summary>
    static string[] Session()
    {
        // The search stops at the file-system root, where Parent is null, and returns the nearest
        // match.
        for (DirectoryInfo folder = new DirectoryInfo(AppContext.BaseDirectory); folder != null; folder = folder.Parent)
        {
            string path = Path.Combine(folder.FullName, "example", "tutorial.txt");
            if (File.Exists(path))
            {
                return File.ReadAllLines(path);
            }
        }
        throw new FileNotFoundException("example/tutorial.txt not found above " + AppContext.BaseDirectory);
    }

    [Fact]
    public void PlaysFromTheOpeningUntilForestLevelIsLoaded()
    {
        string[] session = Session();
        // Up to Lionel's walk into the grass, where the grass phase offers Attack again.
        int grass = Array.IndexOf(session, "# Lionel walks into the grass.") + 3;
        Play play = new Play("TutorialLevel").Do(string.Join("\n", session, 0, grass));
        Assert.Equal("Lionel", Play.Field.activeUnit.name);
        Assert.True(Play.Field.ui.gameObject.activeInHierarchy);
        Assert.True(Play.Field.ui.GetComponent<ContextMenu>().Attack.interactable);
        play.Do(string.Join("\n", session, grass, session.Length - grass));
        Assert.Equal("ForestLevel", Engine.SceneName);
    }

    [Fact]
    public void LionelsEndButtonStaysDisabledWhileTheFirstEnemyLives()
    {
        Play play = new Play("TutorialLevel");
        BattleCharacter soldier = Play.Get<BattleCharacter>("Soldier");
        BattleCharacter lionel = Play.Get<BattleCharacter>("Lionel");
        Button end = Play.Field.ui.GetComponent<ContextMenu>().End;
        int menus = 0;
        foreach (string line in Session())
        {
            play.Do(line);
            // Unity's overloaded equality makes a destroyed Soldier compare equal to null.
            if (soldier == null)
            {
                break;
            }
            if (Play.Field.activeUnit == lionel && Play.Field.ui.gameObject.activeInHierarchy)
            {
                Assert.False(end.interactable);
                // This count makes the test fail if Lionel's menu is never shown while the Soldier
                // lives.
                menus++;
            }
        }
        Assert.True(soldier == null);
        Assert.True(menus > 0);
        Assert.Contains("button EndButton is disabled: not clicked", play.Output.ToString());
    }
}
