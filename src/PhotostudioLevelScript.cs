/*
 * A level script with no story: it starts and processes turns with no extra checks.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotostudioLevelScript : LevelScript {   

    public override void DoScriptedStuff()
    {
        battleField.InitialiseTurn();
    }

    public override void CheckConditions()
    {
        battleField.ProcessTurn();        
    }
}
