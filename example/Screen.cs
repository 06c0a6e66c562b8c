/*
 * Prints a text snapshot of the loaded scene by looking up its live objects each time it is
 * called. Look writes a header with the scene time and the active unit's turn, then Board draws
 * the tiles as a grid keyed by rounded world x,z, Bars lists units' and destructibles' HP bars and
 * the rocks, and Interface lists turn order, menu, highlighters, objective, dialogue, camera and
 * music. Small helpers format coordinates, numbers and text so every item fits on one line. The
 * only state kept is the material letter table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Prints what the screen shows, as text: the board (each tile's material, height and occupant)
/// and the visible UI (turn, menu, texts, dialogue, HP bars, turn order, camera, music).
/// </summary>
public static class Screen
{
    /// <summary>
    /// Material names that are not in this table print as '?'.
    /// </summary>
    static readonly Dictionary<string, char> materialLetters = new Dictionary<string, char>
    {
        { "Standard", 's' }, { "Moveable", 'm' }, { "MoveableHover", 'h' }, { "MoveableInfo", 'i' },
        { "Attack", 'a' }, { "AttackHover", 'x' }, { "AttackInfo", 't' }, { "InteractionInfo", 'n' }
    };

    /// <summary>Writes the screen.</summary>
    public static void Look(TextWriter output)
    {
        output.WriteLine("=== " + Engine.SceneName + " at " + Fixed(Time.time) + " s ===");
        // Only the first BattleField found is used; the Turn line is skipped when there is none or
        // no unit is active.
        BattleField battleField = UnityEngine.Object.FindObjectsOfType<BattleField>().FirstOrDefault();
        if (battleField != null && battleField.activeUnit != null)
        {
            output.WriteLine("Turn: " + battleField.activeUnit.name + " (" + battleField.currentState + ")" + (battleField.gameOver ? "  GAME OVER" : ""));
        }
        Board(output);
        Bars(output);
        Interface(output, battleField);
    }

    static void Board(TextWriter output)
    {
        GridField[] fields = UnityEngine.Object.FindObjectsOfType<GridField>();
        if (fields.Length == 0)
        {
            return;
        }
        // Tiles are keyed by rounded world x,z, so two tiles rounding to the same spot would make
        // ToDictionary throw.
        Dictionary<(int, int), GridField> tiles = fields.ToDictionary(f => (Round(f.transform.position.x), Round(f.transform.position.z)));
        int maxX = tiles.Keys.Max(k => k.Item1);
        int maxZ = tiles.Keys.Max(k => k.Item2);
        output.WriteLine("Board: material (s standard, m moveable, h hover/path, i info, a attack, x attack hover, t attack info), height (^ slope), occupant");
        // Rows run from maxZ down to 0 so north is on top; tiles with a negative x or z are not
        // printed.
        for (int z = maxZ; z >= 0; z--)
        {
            string row = "z" + z + " ";
            for (int x = 0; x <= maxX; x++)
            {
                // A spot with no tile prints four spaces, the same width as a cell.
                row += " " + (tiles.TryGetValue((x, z), out GridField field) ? Cell(field) : "    ");
            }
            output.WriteLine(row);
        }
        string footer = "   ";
        for (int x = 0; x <= maxX; x++)
        {
            // "x" plus the number padded to three makes four characters after the space, lining up
            // with each four-character cell for x below 1000.
            footer += " x" + x.ToString().PadRight(3);
        }
        output.WriteLine(footer);
    }

    static string Cell(GridField field)
    {
        Material material = field.GetComponent<MeshRenderer>().material;
        char letter = material != null && materialLetters.TryGetValue(material.name, out char l) ? l : '?';
        // Any x or z rotation marks a slope '^'; otherwise the rounded height becomes a digit, so
        // y 2.0 prints '2'.
        char height = field.transform.rotation.x != 0 || field.transform.rotation.z != 0 ? '^' : (char)('0' + Round(field.transform.position.y));
        // The occupant is the first two letters of its name, padded with dots, so "Lionel" gives
        // "Li" and "A" gives "A."; an empty grass tile shows two quotes.
        string occupant = field.gridObject != null ? (field.gridObject.name + "..").Substring(0, 2) : (field.grass ? "\"\"" : "..");
        return "" + letter + height + occupant;
    }

    static void Bars(TextWriter output)
    {
        foreach (UICharacter ui in UnityEngine.Object.FindObjectsOfType<UICharacter>())
        {
            if (ui.enabled && ui.character != null)
            {
                BattleCharacter unit = ui.character;
                // An enabled Image on the bar's object is printed as the unit seeing the hovered
                // tile.
                bool seen = ui.GetComponent<Image>().enabled;
                output.WriteLine("  " + unit.name + " at " + Where(unit.position) + ": " + unit.faction + " " + unit.weaponType
                    + ", HP bar " + Fixed(ui.currentHp.value) + "/" + unit.maxHp + " (predicted " + Fixed(ui.predictedHp.value) + ")"
                    + ", moves " + Fixed(unit.movesLeft) + ", facing " + unit.facingDirection + (seen ? ", SEES THE TILE" : ""));
            }
        }
        foreach (UIDestructable ui in UnityEngine.Object.FindObjectsOfType<UIDestructable>())
        {
            if (ui.enabled && ui.destructableObject != null)
            {
                DestructableObject thing = ui.destructableObject;
                // GetType().Name shows the concrete class, such as Cage, rather than a stored
                // label.
                output.WriteLine("  " + thing.name + " at " + Where(thing.position) + ": " + thing.GetType().Name + " " + thing.getFaction()
                    + ", HP bar " + Fixed(ui.currentHp.value) + "/" + thing.destructableMaxHP + " (predicted " + Fixed(ui.predictedHp.value) + ")");
            }
        }
        foreach (MoveableRock rock in UnityEngine.Object.FindObjectsOfType<MoveableRock>())
        {
            output.WriteLine("  " + rock.name + " at " + Where(rock.position));
        }
    }

    static void Interface(TextWriter output, BattleField battleField)
    {
        TurnOrderUI turnOrder = UnityEngine.Object.FindObjectsOfType<TurnOrderUI>().FirstOrDefault();
        if (turnOrder != null)
        {
            List<string> row = new List<string>();
            for (int i = 0; i < turnOrder.transform.childCount; i++)
            {
                // Removing the " Portrait(Clone)" suffix leaves just the unit's name for each
                // portrait copy.
                row.Add(turnOrder.transform.GetChild(i).name.Replace(" Portrait(Clone)", ""));
            }
            output.WriteLine("Turn order: " + string.Join(", ", row));
        }
        // The menu is listed only while the battle UI is active, and only its active child
        // buttons, so "AttackButton" prints as "[Attack]".
        if (battleField != null && battleField.ui.gameObject.activeInHierarchy)
        {
            string menu = "Menu:";
            for (int i = 0; i < battleField.ui.transform.childCount; i++)
            {
                Button button = battleField.ui.transform.GetChild(i).GetComponent<Button>();
                if (button != null && button.gameObject.activeInHierarchy)
                {
                    menu += " [" + button.name.Replace("Button", "") + (button.interactable ? "" : " (disabled)") + "]";
                }
            }
            output.WriteLine(menu);
        }
        foreach (GameObject marker in Engine.SceneObjects())
        {
            // Highlighters are found by name prefix and reported only while active.
            if (marker.name.StartsWith("Highlighter") && marker.activeInHierarchy)
            {
                output.WriteLine(marker.name + " marks (" + Round(marker.transform.position.x) + "," + Round(marker.transform.position.z) + ")");
            }
        }
        LevelScript level = UnityEngine.Object.FindObjectsOfType<LevelScript>().FirstOrDefault();
        // The objective is skipped when its object is inactive or its text is empty.
        if (level != null && level.currentObjective != null && level.currentObjective.gameObject.activeInHierarchy && level.currentObjective.text != "")
        {
            output.WriteLine("Objective: " + Flat(level.currentObjective.text));
        }
        foreach (DialogueManager dialogue in UnityEngine.Object.FindObjectsOfType<DialogueManager>())
        {
            // A dialogue line shows only while its canvas is visible (alpha above 0) and the name
            // box is on.
            if (dialogue.canvasGroup.alpha > 0 && dialogue.nameBox.enabled)
            {
                output.WriteLine("Dialogue: " + dialogue.nameBox.text + " (" + dialogue.nameBox.alignment + "): " + Flat(dialogue.dialogueBox.text));
            }
            foreach (GameObject portrait in dialogue.characterPortraits)
            {
                Image image = portrait.GetComponent<Image>();
                if (image.enabled)
                {
                    // The side follows the sign of the portrait's local x: negative is left.
                    output.WriteLine("Portrait: " + image.sprite.name + " on the " + (portrait.transform.localPosition.x < 0 ? "left" : "right"));
                }
            }
            if (dialogue.hintBox.activeInHierarchy)
            {
                output.WriteLine("Hint box: " + Flat(dialogue.hintText.text));
            }
            for (int i = 0; i < dialogue.transform.childCount; i++)
            {
                ChoiceButton choice = dialogue.transform.GetChild(i).GetComponent<ChoiceButton>();
                if (choice != null)
                {
                    output.WriteLine("Choice: [" + choice.GetComponentInChildren<Text>().text + "] -> " + choice.option);
                }
            }
        }
        if (Camera.main != null)
        {
            output.WriteLine("Camera at " + Camera.main.transform.position + ", zoom " + Fixed(Camera.main.orthographicSize));
        }
        foreach (AudioController audio in UnityEngine.Object.FindObjectsOfType<AudioController>())
        {
            // The name of the last one-shot sound is appended only when one has been played.
            string last = audio.audioSource.oneShots.Count > 0 ? ", last sound " + audio.audioSource.oneShots.Last().name : "";
            output.WriteLine("Music volume " + Fixed(audio.audioSource.volume) + last);
        }
    }

    static string Where(GridField field)
    {
        // A null field, for a thing not standing on the board, prints as "-".
        return field == null ? "-" : "(" + Round(field.transform.position.x) + "," + Round(field.transform.position.z) + ")";
    }

    static int Round(float value)
    {
        return (int)Math.Round(value);
    }

    static string Fixed(float value)
    {
        // Up to two decimals in the invariant culture: 3 prints "3", 12.5 prints "12.5", 0.456
        // prints "0.46".
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    static string Flat(string text)
    {
        // Trims the text and joins its lines with " / " so it stays on one output line.
        return text.Trim().Replace("\n", " / ");
    }
}
