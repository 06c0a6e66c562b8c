using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// DialogueManager is used for triggering the dialogue system. It called the DialogueParser and passes a parsed dialogue based on the passed raw lines.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    // An instance of the BattleField
    public BattleField battleField;

    // A parser used for passing the small scripting language that is used for storing dialogues
    public DialogueParser parser;

    // A List of all the different character portraits
    public List<GameObject> characterPortraits;

    // The dialogue text being displayed for the current character
    public string dialogue;

    // The name of the current character
    public string characterName;

    // A list storing all the lines for a dialogue
    private List<DialogueParser.DialogueLine> parsedDialogue;

    // The index used for keeping track of the position in the dialogue
    public int lineNum;

    // The amount of lines in the currently displayed dialogue
    private int lineCount;

    // The pose for the current character
    private int pose;

    // The position of the current character
    private string position;

    /// <summary>
    /// The dialogue options the player can choose from
    /// </summary>
    private string[] options;

    /// <summary>
    /// Returns whether the dialogue is currently saying what the player says
    /// </summary>
    public bool playerTalking;

    /// <summary>
    /// Returns whether the dialogue is currently active
    /// </summary>
    public bool dialogeActive;

    // Canvas text for the main dialogue
    public Text dialogueBox;

    // Canvas text for displaying the name of the character
    public Text nameBox;

    // The text group of the main dialogue
    public CanvasGroup canvasGroup;

    // The GameObject containing all the data of a choice box
    public GameObject choiceBox;

    // A list of the Player's options to respond in a dialogue
    List<Button> buttons = new List<Button>();

    // The GameObject containing the data of a hint
    public GameObject hintBox;

    // The Text for the hintBox GameObject containing the current hint
    public Text hintText;

    // A string containing the hint start sequence
    string hintPrefix = "\nHINT:\n\n";

    // A string containing the objective start sequence
    string objectivePrefix = "\nOBJECTIVE:\n\n";

    // A default opacity value for the dialogue GameObject
    float defaultAlpha = 1;

    // The method being triggered after finishing a dialogue
    private OnDialogueFinished CallBackFunction;

    // This function is called when the script instance is being loaded.
    void Awake()
    {
        // Both the dialogue and the hint box start hidden, so nothing shows until TriggerDialogue
        // runs.
        dialogeActive = false;
        DisableDialogue();
        hintBox.SetActive(false);
        // The default position "L" makes UpdateUI left-align the name until the first line sets a
        // side.
        ResetDialogue();
    }

    // A function resettings the dialogue
    void ResetDialogue()
    {
        dialogue = "";
        characterName = "";
        pose = 0;
        position = "L";
        playerTalking = false;
        lineNum = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (dialogeActive)
        {
            // Clicks are ignored while the player is choosing a reply, so a reply line only moves
            // on through its choice buttons.
            if (Input.GetMouseButtonDown(0) && !playerTalking)
            {
                // If the dialogue reached its end, reset everything and reset control to the player
                if (lineNum >= lineCount)
                {
                    print("DialogueManager lineNum >= lineCount");
                    dialogeActive = false;
                    DisableDialogue();
                    ResetPortraits();
                    hintBox.SetActive(false);
                    battleField.inputBlocked = false;
                    battleField.activeDialogue = false;
                    // The callback is called without a null check, so TriggerDialogue must be
                    // given one.
                    CallBackFunction();

                }
                else
                {
                    PlayDialogue(parsedDialogue, lineNum);
                    lineNum++;
                }
            }
            // This runs every frame while active, so buttons are cleared as soon as the current
            // line is not a player reply.
            UpdateUI();
        }
    }

    /// <summary>
    /// parses the given lines and for items for the DialogueManager
    /// </summary>
    public void ShowDialogue()
    {
        ParseLine();
    }

    // The GameObject of the currently displayed character on the left
    private GameObject leftPortrait;
    // The GameObject of the currently displayed character on the right
    private GameObject rightPortrait;
    /// <summary>
    /// Hides every portrait and forgets both side slots, so the next dialogue starts with an empty
    /// stage.
    /// </summary>
    void ResetPortraits()
    {
        leftPortrait = null;
        rightPortrait = null;
        foreach (GameObject charPortrait in characterPortraits)
        {
            charPortrait.GetComponent<Image>().enabled = false;
        }
    }
    void ResetPortrait(GameObject portrait)
    {
        portrait.GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// Reads the current line from the parser and either shows a character line or creates the player's response options.
    /// </summary>
    void ParseLine()
    {
        // This reads the parser's own stored lines, not parsedDialogue.
        if (parser.GetName(lineNum) != "Player")
        {
            playerTalking = false;
            characterName = parser.GetName(lineNum);
            dialogue = parser.GetContent(lineNum);
            pose = parser.GetPose(lineNum);
            position = parser.GetPosition(lineNum);
            DisplayPortrait();
            // Calls the necessary functions for when the dialogue is a normal dialogue sequence.
        }
        else
        {
            // Player reply lines have no speaker, text or pose, so these are cleared before the
            // buttons are built.
            playerTalking = true;
            characterName = "";
            dialogue = "";
            pose = 0;
            position = "";

            options = parser.GetOptions(lineNum);
            CreateButtons();
        }
    }

    /// <summary>
    /// A function for showing the portrait of the current character
    /// </summary>
    void DisplayPortrait()
    {
        // An empty name shows no portrait.
        if (characterName != "")
        {
            // A portrait is matched by its GameObject name. Each speaking name needs exactly one
            // portrait: two with the same name make SingleOrDefault throw, and none gives null.
            GameObject foundObject = characterPortraits.Where(x => x.name == characterName).SingleOrDefault();
            SetSpritePositions(foundObject);
            Image spriteRendererObject = foundObject.GetComponent<Image>();
            spriteRendererObject.enabled = true;
            // The pose indexes characterPoses, so it must be within that portrait's pose count.
            spriteRendererObject.sprite = foundObject.GetComponent<CharacterPortrait>().characterPoses[pose];
        }
    }

    /// <summary>
    /// Sets the positioning of a given sprite based on whether or not another sprite is already on the left/right side
    /// </summary>
    /// <param name="spriteObject">GameObject for the current portrait</param>
    void SetSpritePositions(GameObject spriteObject)
    {
        // Each side shows one portrait. A different character on the same side hides the previous
        // one. Positions other than "L" or "R" leave the transform untouched.
        if (position == "L")
        {
            if (leftPortrait != null && leftPortrait != spriteObject)
            {
                ResetPortrait(leftPortrait);
            }
            spriteObject.transform.localPosition = new Vector3(-225, 0, 0);
            leftPortrait = spriteObject;
        }
        else if (position == "R")
        {
            if (rightPortrait != null && rightPortrait != spriteObject)
            {
                ResetPortrait(rightPortrait);
            }
            spriteObject.transform.localPosition = new Vector3(225, 0, 0);
            rightPortrait = spriteObject;
        }
    }

    /// <summary>
    /// A method for dynamically creating response options for the current dialogues.
    /// </summary>
    void CreateButtons()
    {
        for (int num = 0; num < options.Length; num++)
        {
            GameObject choice = Instantiate(choiceBox);
            Button button = choice.GetComponent<Button>();
            ChoiceButton choiceBtn = choice.GetComponent<ChoiceButton>();

            // Each option is "label:value". The text before the first colon is shown, and the text
            // after it up to any second colon is stored, so "Yes:2" shows "Yes" and stores "2". An
            // option without a colon throws here.
            choiceBtn.SetText(options[num].Split(':')[0]);
            choiceBtn.option = options[num].Split(':')[1];
            choiceBtn.box = this;

            button.transform.SetParent(this.transform);
            // Buttons are stacked 50 units apart from y = -25, so three options sit at -25, 25 and
            // 75.
            button.transform.localPosition = new Vector3(0, -25 + (num * 50));
            button.transform.localScale = new Vector3(1, 1, 1);
            buttons.Add(button);
        }
    }

    /// <summary>
    /// A method for updating the UI text based on the current dialogue
    /// </summary>
    void UpdateUI()
    {
        if (!playerTalking)
        {
            ClearButtons();
        }
        // Any position other than "L", including the empty one on player lines, right-aligns the
        // name.
        if (position == "L")
        {
            nameBox.alignment = TextAnchor.UpperLeft;
        }
        else
        {
            nameBox.alignment = TextAnchor.UpperRight;
        }
        dialogueBox.alignment = TextAnchor.UpperCenter;
        dialogueBox.text = dialogue;
        nameBox.text = characterName;
    }

    /// <summary>
    /// Deletes all player responses upon skipping a dialogue sequence the player hasn't chosen yet.
    /// </summary>
    void ClearButtons()
    {
        for (int num = buttons.Count - 1; num >= 0; num--)
        {
            print("Clearing buttons");
            Button btn = buttons[num];
            buttons.Remove(btn);
            Destroy(btn.gameObject);
        }
    }

    /// <summary>
    /// Function used to read a given line using the DialogueLine class
    /// </summary>
    /// <param name="line">DialogueLine object holding relevant character information</param>
    void ReadLine(DialogueParser.DialogueLine line)
    {
        playerTalking = false;
        characterName = line.name;
        dialogue = line.content;
        pose = line.pose;
        position = line.position;

        // "Hint" and "Objective" are reserved speaker names. They appear in the hint box, with the
        // dialogue panel hidden and no portrait.
        if (characterName == "Hint" || characterName == "Objective")
        {
            DisableDialogue();
            DisplayHint();
        }
        else
        {
            // A normal line hides any hint left over from the previous line.
            hintBox.SetActive(false);
            EnableDialogue();
            DisplayPortrait();
        }
    }

    /// <summary>
    /// Function for creating a dialogue sequence, handling state lines, enabling dialogue, etc.
    /// </summary>
    /// <param name="lines">The parsed list of dialogue lines</param>
    /// <param name="lineIndex">The index used to iterate through the list of lines containing all the dialogue information</param>
    void PlayDialogue(List<DialogueParser.DialogueLine> lines, int lineIndex)
    {
        // Enabling comes before ReadLine so that ReadLine can hide the panel again for hint lines.
        EnableDialogue();
        ReadLine(lines[lineIndex]);
        UpdateUI();
    }

    /// <summary>
    /// Enables all related components for the dialogue sequence
    /// </summary>
    public void EnableDialogue()
    {
        nameBox.enabled = true;
        dialogueBox.enabled = true;
        canvasGroup.alpha = defaultAlpha;
    }

    /// <summary>
    /// Disables all related components for the dialogue sequence
    /// </summary>
    public void DisableDialogue()
    {
        nameBox.enabled = false;
        dialogueBox.enabled = false;
        canvasGroup.alpha = 0;
    }

    /// <summary>
    /// Starts a dialogue from the given raw lines, blocks battle input and stores the method to call when it finishes.
    /// </summary>
    public void TriggerDialogue(List<string> rawDialogue, OnDialogueFinished NewCallBackFunction)
    {
        battleField.activeDialogue = true;
        print("TriggerDialogue");
        battleField.inputBlocked = true;
        CallBackFunction = NewCallBackFunction;
        ResetDialogue();
        dialogeActive = true;
        parsedDialogue = parser.ParseStrings(rawDialogue);

        lineCount = parsedDialogue.Count;
        PlayDialogue(parsedDialogue, 0);

        lineNum++;
    }

    /// <summary>
    /// Handles displaying the hint or objective box with its matching sound and prefix.
    /// </summary>
    public void DisplayHint()
    {
        hintBox.SetActive(true);
        if (characterName == "Hint")
        {
            PlaySoundHint();
            hintText.text = hintPrefix + dialogue;
        }
        else
        {
            PlaySoundObjective();
            hintText.text = objectivePrefix + dialogue;
        }
    }
    /// <summary>
    /// Plays the sound for an 'objective'
    /// </summary>
    void PlaySoundObjective()
    {
        battleField.PlaySound(8);
    }

    /// <summary>
    /// Plays the sound for a 'hint'
    /// </summary>
    void PlaySoundHint()
    {
        battleField.PlaySound(7);
    }

    public delegate void OnDialogueFinished();
}
