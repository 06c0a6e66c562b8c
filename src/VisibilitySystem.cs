using UnityEngine;

/// <summary>
/// Shows which enemies would see the active unit on a hovered field.
/// </summary>
public class VisibilitySystem : MonoBehaviour
{
    /// <summary>
    /// The battlefield whose units are checked.
    /// </summary>
    public BattleField battleField;

    /// <summary>
    /// The icon shown over an enemy that would see the field.
    /// </summary>
    public Sprite visibilityIcon;

    /// <summary>
    /// Shows the icon on every unit of another faction whose AI can see the field.
    /// </summary>
    public void CheckVisibility(GridField field)
    {
        foreach (BattleCharacter character in battleField.characters)
        {
            IndividualAI ai = character.GetComponent<IndividualAI>();
            if (character.faction != battleField.activeUnit.faction && ai != null && ai.CanSee(field))
            {
                character.characterUI.SetVisibilityIcon(visibilityIcon);
            }
        }
    }

    /// <summary>
    /// Hides every unit's icon.
    /// </summary>
    public void ResetVisibility()
    {
        foreach (BattleCharacter character in battleField.characters)
        {
            character.characterUI.DisableVisibilityIcon();
        }
    }
}
