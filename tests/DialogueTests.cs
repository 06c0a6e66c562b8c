/*
 * Drives DialogueManager on the Photostudio scene and DialogueParser on its own. Lines read as
 * name;text;pose;side, and the names Hint and Objective open the hint box instead. A Player line
 * carries choices written as label:line,n or label:scene,n. Sounds are read back from the oneShots
 * list the audio stub keeps.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Dialogues, hints, objectives, choices and the dialogue script.</summary>
public class DialogueTests
{
    /// <summary>
    /// The first DialogueManager in the scene; with none, indexing the empty array throws.
    /// </summary>
    static DialogueManager Manager
    {
        get { return Object.FindObjectsOfType<DialogueManager>()[0]; }
    }

    /// <summary>
    /// Clips played through PlayOneShot, oldest first, so Last() is the latest sound.
    /// </summary>
    static List<AudioClip> Sounds
    {
        get { return Object.FindObjectsOfType<AudioController>()[0].audioSource.oneShots; }
    }

    static List<ChoiceButton> Choices()
    {
        return Object.FindObjectsOfType<ChoiceButton>().ToList();
    }

    [Fact]
    public void DialogueShowsLinesHintsAndObjectivesAndBlocksInputUntilItsEnd()
    {
        Play play = new Play("Photostudio");
        bool finished = false;
        // Pose 1 picks the sprite "Lionel 1", and side L gives left alignment with a portrait left
        // of centre. The callback records that the dialogue ended.
        Manager.TriggerDialogue(new List<string> { "Lionel;Hello;1;L", "Hint;Press on;0;R", "Objective;Win;0;L", "Yvain;Bye;2;R" }, () => finished = true);
        play.Do("wait 0.1");
        GameObject lionel = Manager.characterPortraits.Single(p => p.name == "Lionel");
        Assert.Equal("Lionel", Manager.nameBox.text);
        Assert.Equal("Hello", Manager.dialogueBox.text);
        Assert.Equal(TextAnchor.UpperLeft, Manager.nameBox.alignment);
        Assert.Equal("Lionel 1", lionel.GetComponent<Image>().sprite.name);
        Assert.True(lionel.transform.localPosition.x < 0);
        Assert.True(Play.Field.inputBlocked);

        // A Hint line shows the hint box, hides the dialogue canvas (alpha 0) and plays the clip
        // named Hint. The Objective line after it does the same with its own label and clip.
        play.Do("click");
        Assert.True(Manager.hintBox.activeInHierarchy);
        Assert.Contains("HINT", Manager.hintText.text);
        Assert.Equal(0, Manager.canvasGroup.alpha);
        Assert.Equal("Hint", Sounds.Last().name);
        play.Do("click");
        Assert.Contains("OBJECTIVE", Manager.hintText.text);
        Assert.Equal("Objective", Sounds.Last().name);
        play.Do("click");
        Assert.False(Manager.hintBox.activeInHierarchy);
        Assert.Equal(TextAnchor.UpperRight, Manager.nameBox.alignment);
        Assert.Equal("Yvain 2", Manager.characterPortraits.Single(p => p.name == "Yvain").GetComponent<Image>().sprite.name);

        // The click on a reachable tile closes the dialogue and is not taken as a move.
        BattleCharacter unit = Play.Get<BattleCharacter>("Lionel");
        play.Do("click 3 5");
        Assert.True(finished);
        Assert.False(Play.Field.inputBlocked);
        Assert.Same(Play.Tile(3, 6), unit.position);
        // Only this second click is taken as a move; the wait lets the walk finish.
        play.Do("click 3 5\nwait 1");
        Assert.Same(Play.Tile(3, 5), unit.position);
    }

    [Fact]
    public void ChoicesShowScriptLinesClearAllButtonsAndLoadScenes()
    {
        string path = Path.Combine("Assets", "Data", "Dialogue.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // The Player line sits at index 3. Yes jumps to index 2 (Claudin), No to index 0, and
        // Leave loads a scene by number.
        File.WriteAllLines(path, new[] { "Lionel;Zero;0;L", "Yvain;One;0;R", "Claudin;Two;1;R", "Player;Yes:line,2;No:line,0;Leave:scene,3" });
        try
        {
            Play play = new Play("Photostudio");
            Manager.TriggerDialogue(new List<string> { "Lionel;Start;0;L" }, () => { });
            // Jumping straight to index 3 shows the Player line, so its three choice buttons
            // appear.
            Manager.lineNum = 3;
            Manager.ShowDialogue();
            play.Do("wait 0.1");
            Assert.Equal(new[] { "Yes", "No", "Leave" }, Choices().Select(c => c.GetComponentInChildren<Text>().text));

            // Clicks the first Choice(Clone), Yes: every button goes, index 2 shows, and lineNum
            // ends one past the shown line.
            play.Do("button Choice(Clone)");
            Assert.Empty(Choices());
            Assert.Equal("Claudin", Manager.nameBox.text);
            Assert.Equal("Two", Manager.dialogueBox.text);
            Assert.Equal(3, Manager.lineNum);

            Manager.lineNum = 3;
            Manager.ShowDialogue();
            play.Do("wait 0.1");
            // Invokes Leave directly; Scene3 loads and, with no builder there, the play ends.
            Choices().Last().GetComponent<Button>().onClick.Invoke();
            play.Do("wait 0.1");
            Assert.Equal("Scene3", SceneManagerName());
            Assert.True(play.Ended);
        }
        finally
        {
            // Deleted in finally, so a failed assert still removes the file.
            File.Delete(path);
        }
    }

    static string SceneManagerName()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void ParseStringsReadsPlayerOptionsAndCharacterFields()
    {
        DialogueParser parser = new GameObject("Parser").AddComponent<DialogueParser>();
        // The null entry is skipped, giving two lines. Player options keep their raw label:kind,n
        // text, and other lines get an empty options list.
        List<DialogueParser.DialogueLine> lines = parser.ParseStrings(new List<string> { "Player;Yes:line,2;No:scene,3", null, "Yvain;Hi there;2;R" });
        Assert.Equal(2, lines.Count);
        Assert.Equal(new[] { "Yes:line,2", "No:scene,3" }, lines[0].options);
        Assert.Equal(("Yvain", "Hi there", 2, "R"), (lines[1].name, lines[1].content, lines[1].pose, lines[1].position));
        Assert.Empty(lines[1].options);
    }
}
