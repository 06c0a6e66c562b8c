using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's command loop: each typed command moves the pointer, presses buttons or keys and runs
/// frames of the engine; "look" prints the screen as text.
/// </summary>
public class Commands
{
    readonly TextWriter output;

    /// <summary>True once a script loaded a scene that has no builder.</summary>
    public bool Ended { get; private set; }

    /// <summary>Writes to the given output.</summary>
    public Commands(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>Runs commands, one a line, until the input ends or the example does.</summary>
    public void Run(TextReader input)
    {
        string line;
        while (!Ended && (line = input.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    /// <summary>Runs one command; '#' starts a comment.</summary>
    public void Execute(string line)
    {
        int hash = line.IndexOf('#');
        string[] words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        output.WriteLine("> " + string.Join(" ", words));
        switch (words[0])
        {
            case "click":
                if (words.Length == 3)
                {
                    Engine.SetPointer(Number(words[1]), Number(words[2]));
                    Frame();
                }
                Press(0, 1);
                break;
            case "hover":
                Engine.SetPointer(Number(words[1]), Number(words[2]));
                Frame();
                break;
            case "rclick":
                Press(1, 1);
                break;
            case "rhold":
                Press(1, (int)Math.Round(Number(words[1]) / Engine.FrameTime));
                break;
            case "drag":
                Drag(Number(words[1]), Number(words[2]));
                break;
            case "scroll":
                Engine.Scroll(Number(words[1]));
                Frame();
                break;
            case "key":
                Engine.PressKey(words[1]);
                Frame();
                break;
            case "button":
                ClickButton(words[1]);
                break;
            case "wait":
                Frames((int)Math.Round(Number(words[1]) / Engine.FrameTime));
                break;
            case "look":
                Screen.Look(output);
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>Runs one frame; a scene with no builder ends the example.</summary>
    public void Frame()
    {
        if (Ended)
        {
            return;
        }
        Engine.Step();
        if (!Engine.HasScene(Engine.SceneName))
        {
            output.WriteLine("Scene " + Engine.SceneName + " was loaded; it has no builder here, so the example ends.");
            Ended = true;
        }
    }

    void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Frame();
        }
    }

    /// <summary>Presses a mouse button for one frame, holds it for the given frames, then releases it.</summary>
    void Press(int button, int held)
    {
        Engine.PressButton(button);
        Frames(held);
        Engine.ReleaseButton(button);
        Frame();
    }

    /// <summary>
    /// Presses the right button where the pointer is, moves the pointer to x,z and holds the button
    /// past 0.2 s, so the release is not a quick right-click, then releases it.
    /// </summary>
    void Drag(float x, float z)
    {
        Engine.PressButton(1);
        Frame();
        Engine.SetPointer(x, z);
        Frames((int)Math.Round(0.3f / Engine.FrameTime));
        Engine.ReleaseButton(1);
        Frame();
    }

    /// <summary>
    /// Clicks an active, interactable button by its object's name, as a player would: the pointer
    /// first leaves the board for the button, one frame before the click.
    /// </summary>
    void ClickButton(string name)
    {
        Engine.SetPointer(-100, -100);
        Frame();
        foreach (Button button in UnityEngine.Object.FindObjectsOfType<Button>())
        {
            if (button.name == name)
            {
                if (!button.interactable)
                {
                    output.WriteLine("button " + name + " is disabled: not clicked");
                    return;
                }
                button.onClick.Invoke();
                Frame();
                return;
            }
        }
        output.WriteLine("button " + name + " is not on screen: not clicked");
    }
}
