/*
 * Default level hooks for the battle loop: DoScriptedStuff starts the next turn and
 * CheckConditions only processes it. Level scripts override both.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelScript : MonoBehaviour {
    public Text currentObjective;
    [HideInInspector]public BattleCharacter lancerFreed;    
    public BattleField battleField;

    public virtual void DoScriptedStuff()
    {
        battleField.InitialiseTurn();
    }

    public virtual void CheckConditions()
    {
        print("Standard LevelScript CheckConditions() <-- shouldn't happen!");
        battleField.ProcessTurn();
    }
}
