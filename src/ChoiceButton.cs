/*
 * Handles a dialogue choice whose option text is "type,destination". A "line" option jumps the
 * DialogueManager to that line number, and a "scene" option loads that scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChoiceButton : MonoBehaviour
{
    public string option;
    public DialogueManager box;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetText(string newText)
    {
        GetComponentInChildren<Text>().text = newText;
    }

    public void SetOption(string newOption)
    {
        option = newOption;
    }

    public void ParseOption()
    {
        string type = option.Split(',')[0];
        string destination = option.Split(',')[1];

        box.playerTalking = false;

        if(type == "line")
        {
            box.lineNum = int.Parse(destination);
            box.ShowDialogue();
        }
        else if(type == "scene")
        {
            SceneManager.LoadScene("Scene" + destination);
        }
        box.lineNum++;
    }
}
