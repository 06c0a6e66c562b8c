using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;


/// <summary>
/// DialogueParser handles reading the given lines in a script and parsing it so the DialogueManager works as intended
/// </summary>
public class DialogueParser : MonoBehaviour
{
    private List<DialogueLine> lines;

    void Start()
    {
        // The path keeps only the digits of the scene name, so a scene "Level03" gives
        // "Assets/Data/Dialogue03.txt".
        string path = "Assets/Data/Dialogue";
        string sceneName = SceneManager.GetActiveScene().name;
        sceneName = Regex.Replace(sceneName, "[^0-9]", ""); // This code removes all non-numeric characters from a string
        path += sceneName + ".txt";
        // Without a script file for the scene, every getter falls through to its empty default.
        lines = new List<DialogueLine>();
        if (System.IO.File.Exists(path))
        {
            lines = ParseStrings(new List<string>(System.IO.File.ReadAllLines(path)));
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Gets the position of the given character
    /// </summary>
    /// <param name="lineNumber">the index of the line currently being parsed</param>
    /// <returns>Returns the position of the character</returns>
    public string GetPosition(int lineNumber)
    {
        // Only the upper bound is checked, so lineNumber must not be negative. Past the end, the
        // getters return "", 0 or an empty array.
        if (lineNumber < lines.Count)
            return lines[lineNumber].position;
        else
            return "";
    }

    /// <summary>
    /// Gets the name of the given character
    /// </summary>
    /// <param name="lineNumber">the index of the line currently being parsed</param>
    /// <returns>Returns the name of the given character</returns>
    public string GetName(int lineNumber)
    {
        if (lineNumber < lines.Count)
            return lines[lineNumber].name;
        else
            return "";
    }

    /// <summary>
    /// Gets the spoken line of the given character
    /// </summary>
    /// <param name="lineNumber">the index of the line currently being parsed</param>
    /// <returns>Returns the spoken line of the given character</returns>
    public string GetContent(int lineNumber)
    {
        if (lineNumber < lines.Count)
            return lines[lineNumber].content;
        else
            return "";
    }

    /// <summary>
    /// Gets the pose of the given character
    /// </summary>
    /// <param name="lineNumber">the index of the line currently being parsed</param>
    /// <returns>The pose to be used for the given character</returns>
    public int GetPose(int lineNumber)
    {
        if (lineNumber < lines.Count)
            return lines[lineNumber].pose;
        else
            return 0;
    }

    /// <summary>
    /// Gets the options for a player's single answer line in a dialogue scene
    /// </summary>
    /// <param name="lineNumber">the index of the line currently being parsed</param>
    /// <returns>The options the player can choose from</returns>
    public string[] GetOptions(int lineNumber)
    {
        if (lineNumber < lines.Count)
            return lines[lineNumber].options;
        else
            return new string[0];
    }

    /// <summary>
    /// This function handles a given string in a dialogue script and isolates the data based on a pattern.
    /// </summary>
    /// <param name="dialogue">an unparsed string</param>
    /// <returns>a list of stored dialogue lines</returns>
    public List<DialogueLine> ParseStrings(List<string> dialogue)
    {
        List<DialogueLine> parsedDialogue = new List<DialogueLine>();
        foreach (string line in dialogue)
        {
            // Null entries are skipped, so the result can be shorter than the input.
            if (line != null)
            {
                // Fields are separated by ';', so dialogue text cannot contain ';'. Lines other
                // than "Player" need "name;content;pose;position". Fewer fields throw
                // IndexOutOfRangeException, and a non-integer pose throws FormatException.
                string[] data = line.Split(';');
                if (data[0] == "Player")
                {
                    DialogueLine dialogueLine = new DialogueLine(data[0], "", 0, "");
                    // Every field after "Player" becomes one option. "Player" alone gives no
                    // options and so no buttons.
                    dialogueLine.options = new string[data.Length - 1];
                    for (int i = 1; i < data.Length; i++)
                    {
                        dialogueLine.options[i - 1] = data[i];
                    }
                    parsedDialogue.Add(dialogueLine);
                }
                else
                {
                    DialogueLine dialogueLine = new DialogueLine(data[0], data[1], int.Parse(data[2]), data[3]);
                    parsedDialogue.Add(dialogueLine);
                }
            }
        }
        return parsedDialogue;
    }

    /// <summary>
    /// The DialogueLine struct containing all the needed data and default constructors for a dialogue line
    /// </summary>
    public struct DialogueLine
    {
        public string name;
        public string content;
        public int pose;
        public string position;
        public string[] options;

        /// <summary>
        /// Creates a dialogue line from the given parameters
        /// </summary>
        /// <param name="Name">The name of the character tied to the dialogue</param>
        /// <param name="Content">The spoken lines of dialogue</param>
        /// <param name="Pose">The pose used by the displayed character</param>
        /// <param name="Position">The position used by the displayed character</param>
        public DialogueLine(string Name, string Content, int Pose, string Position)
        {
            name = Name;
            content = Content;
            pose = Pose;
            position = Position;
            // Options start as an empty array rather than null, so CreateButtons can loop without
            // a check.
            options = new string[0];
        }
    }

}
