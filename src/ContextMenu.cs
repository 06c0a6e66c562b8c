using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ContextMenu is used to control the battlefield during battle using the battle choice functions of the BattleField
/// </summary>
public class ContextMenu : MonoBehaviour {

    // Button for Move choice
    public Button Move;

    // Button for Climb choice
    public Button Climb;

    // Button for Rescue choice
    public Button Rescue;

    // Button for Interact choice
    public Button Interact;

    // Button for Attack choice
    public Button Attack;

    // Button for End choice
    public Button End;

    // An instance of the battlefield
    public BattleField battlefield;

    /// <summary>
    /// Function for using the BattleField functions to initialise the Move turn. Calls an audio feedback
    /// </summary>
    public void MoveButtonClicked()
    {
        // Plays audio feedback
        battlefield.PlaySound(clickIndex);
        // Calls the BattleField function
        battlefield.InitialiseTurn();
    }

    /// <summary>
    /// Function for using the BattleField functions to initialise the Climb turn. Calls an audio feedback
    /// </summary>
    public void ClimbButtonClicked()
    {
        // Plays audio feedback
        battlefield.PlaySound(clickIndex);
        // Calls the BattleField function
        battlefield.StartClimbing();
    }

    /// <summary>
    /// Function for using the BattleField functions to initialise the Rescue turn. Calls an audio feedback
    /// </summary>
    public void RescueButtonClicked()
    {
        // Plays audio feedback
        battlefield.PlaySound(clickIndex);
        // Calls the BattleField function
        battlefield.StartRescue();
    }

    /// <summary>
    /// Function for using the BattleField functions to initialise the Interact turn. Calls an audio feedback
    /// </summary>
    public void InteractButtonClicked()
    {
        // Plays audio feedback
        battlefield.PlaySound(clickIndex);
        // Calls the BattleField function
        battlefield.StartInteraction();
    }
    /// <summary>
    /// Function for using the BattleField functions to initialise the Attack turn. Calls an audio feedback
    /// </summary>
    public void AttackButtonClicked()
    {
        // Plays audio feedback
        battlefield.PlaySound(clickIndex);
        // Calls the BattleField function
        battlefield.TargetTurn();
    }
    /// <summary>
    /// Function for using the BattleField functions to end the remaining options. Calls an audio feedback
    /// </summary>
    public void EndButtonClicked()
    {
        // Plays audio feedback
        battlefield.PlaySound(clickIndex);
        // Calls the BattleField function
        battlefield.EndTurn();
    }

    // The int used to identify the ClickSound method output
    private int clickIndex = 6;
}
