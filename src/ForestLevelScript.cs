/*
 * Scripts the forest mission as a state machine driven by the battle loop: DoScriptedStuff runs
 * before a turn and CheckConditions after an action. Each scouting scene advances currentState
 * before showing its dialogue, with DoScriptedStuff as the callback, so closing one dialogue runs
 * the next camera shot and scene. After the last scene the level switches to Standard play. Once
 * battleField reports the lancer freed, it moves to Escaping and shows exit markers.
 * CheckConditions declares victory when the three allies stand on escape spots, or shows a death
 * line and ends the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ForestLevelScript : LevelScript
{
    public DialogueManager dialogueManager;
    
    public GridObject lancer;
    public BattleCharacter mainCharacter, archer, cliffGuard;
    public GridField climbSpotMiddle;
    public GridObject demon;
    public List<GridField> EscapeSpots;
    public List<GameObject> highlighter;


    private enum DemonState { Captured, Freed, Dead }
    /// <summary>
    /// ScoutingScene1 is the first member, so a new instance starts in it by default and the first
    /// DoScriptedStuff call opens the intro.
    /// </summary>
    private enum LevelState { ScoutingScene1, ScoutingScene2, ScoutingScene3, ScoutingScene4, ScoutingScene5, ScoutingScene6, ScoutingScene7, Standard, Escaping, Victory }
    private DemonState demonState;
    private LevelState currentState;
    /// <summary>
    /// Makes sure the freed-lancer dialogue is shown at most once.
    /// </summary>
    bool escapeMessageTriggered;

    public override void DoScriptedStuff()
    {
        // Each case either plays a cutscene step, whose dialogue callback calls this method again,
        // or ends by calling InitialiseTurn to hand control back to the battle.
        switch (currentState)
        {         
            case LevelState.ScoutingScene1:
                // Hides the objective panel for the whole intro; the ScoutingScene7 case shows it
                // again.
                battleField.ToggleObjective(false);
                battleField.moveCameraToPosition(demon.position);
                ScoutingScene1();
                break;
            case LevelState.ScoutingScene2:                
                battleField.moveCameraToPosition(lancer.position);
                ScoutingScene2();
                break;
            case LevelState.ScoutingScene3:
                battleField.moveCameraToPosition(climbSpotMiddle);
                ScoutingScene3();
                break;
            case LevelState.ScoutingScene4:
                battleField.moveCameraToUnit(cliffGuard);
                ScoutingScene4();
                break;
            case LevelState.ScoutingScene5:
                battleField.moveCameraToPosition(demon.position);
                ScoutingScene5();
                break;
            case LevelState.ScoutingScene6:
                battleField.moveCameraToUnit(mainCharacter);
                ScoutingScene6();
                break;
            // This state has no dialogue of its own: it is reached from the callback of scene six,
            // and it turns the intro into normal play by setting the objective and starting the
            // first turn.
            case LevelState.ScoutingScene7:                
                currentState = LevelState.Standard;
                currentObjective.text = "Rescue Claudin and escape with all allied units!";
                battleField.ToggleObjective(true);
                battleField.InitialiseTurn();
                break;
            // The markers are re-placed and re-activated at the start of every turn while
            // escaping. This needs at least three highlighters and three escape spots, or the
            // indexer throws.
            case LevelState.Escaping:
                highlighter[0].transform.position = EscapeSpots[0].transform.position;
                highlighter[1].transform.position = EscapeSpots[1].transform.position;
                highlighter[2].transform.position = EscapeSpots[2].transform.position;
                highlighter[0].SetActive(true);
                highlighter[1].SetActive(true);
                highlighter[2].SetActive(true);
                battleField.InitialiseTurn();
                break;
            case LevelState.Standard:                
                // The freed flag is read from battleField. On the first turn it is set, the state
                // moves to Escaping so later turns show the markers, and the turn starts right
                // after the dialogue is triggered; the dialogue's callback only changes the
                // objective text.
                if (battleField.lancerFreed && !escapeMessageTriggered)
                {
                    escapeMessageTriggered = true;
                    currentState = LevelState.Escaping;
                    List<string> messages = new List<string> {
                        "Claudin; There you are.;0;R",
                        "Claudin; About time you showed up. Let's get out of here.;0;R",
                        "Objective; Escape with all allies!;0;L"
                    };
                    dialogueManager.TriggerDialogue(messages, EscapeObjectiveActivate);
                    battleField.InitialiseTurn();
                }
                else
                {
                    battleField.InitialiseTurn();
                }                
                break;
            default:                
                battleField.InitialiseTurn();
                break;
        }
    }

    public override void CheckConditions()
    {
        print("CheckForestLevelConditions");
        // Claw is used here as the value meaning no player unit has died; any other value is
        // treated as a death, keyed by the fallen ally's weapon.
        if (battleField.playerDeath != BattleCharacter.Weapon.Claw)
        {
            // Sword, Bow and Lance map to the three allies, and any other weapon value shows no
            // line. In every death case the method returns without processing the turn.
            switch (battleField.playerDeath)
            {
                case BattleCharacter.Weapon.Sword:
                    print("Lionel Dead");
                    List<string> messages1 = new List<string> {
                        "Lionel; I guess I messed up, huh...;0;L"
                    };                                      
                    dialogueManager.TriggerDialogue(messages1, battleField.GameOver);
                    break;
                case BattleCharacter.Weapon.Bow:
                    print("Yvain Dead");                    
                    List<string> messages2 = new List<string> {
                        "Yvain; Damn it! This can't be happening!;0;R"
                    };
                    dialogueManager.TriggerDialogue(messages2, battleField.GameOver);
                    break;
                case BattleCharacter.Weapon.Lance:
                    print("Claudin Dead");                    
                    List<string> messages3 = new List<string> {
                        "Claudin; Is this how I'll meet my end...?;0;R"
                    };
                    dialogueManager.TriggerDialogue(messages3, battleField.GameOver);
                    break;
            }                  
            return;
        }
        // Only the Escaping state checks the win condition; all other states just carry on with
        // the turn.
        switch (currentState)
        {
            case LevelState.Standard:
                
                battleField.ProcessTurn();
                break;
            case LevelState.Escaping:                
                if (CheckWinCondition())
                {
                    // Set before Victory so that a later call no longer takes the Escaping branch.
                    currentState = LevelState.Victory;
                    Victory();
                }
                else
                {
                    battleField.ProcessTurn();
                }                
                break;
            default:
                
                battleField.ProcessTurn();
                break;
        }
    }

    void ScoutingScene1()
    {        
        List<string> messages = new List<string> {            
            "Yvain; This must be their camp.;0;R",
            "Lionel; Say, Yvain... \nAre my eyes playing tricks on me or do they have a Demon caged up there?;0;L",
            "Yvain; What the- They're crazy!;0;R",
            "Lionel; Yeah, seems mighty sketchy to me. \nBut that's not what we're here for right now.;0;L"
        };
        // The state is advanced before the dialogue starts, so the DoScriptedStuff callback runs
        // the following scene rather than repeating this one.
        currentState = LevelState.ScoutingScene2;
        dialogueManager.TriggerDialogue(messages, DoScriptedStuff);           
    }

    void ScoutingScene2()
    {        
        List<string> messages = new List<string> {            
            "Lionel; Looks like they've captured Claudin. And he's decently guarded, too.;0;L",
            "Lionel; They've found one hell of a spot for their camp. \nDoesn't look like we'll be able to easily sneak through to him.;0;L",
            "Lionel; Yvain, you're pretty agile, right? Think you can climb up those cliffs?;0;L"
        };        
        currentState = LevelState.ScoutingScene3;
        dialogueManager.TriggerDialogue(messages, DoScriptedStuff);
    }

    void ScoutingScene3()
    {        
        List<string> messages = new List<string> {            
            "Yvain; Sure, I can climb those cliffs easily.;0;R",
            "Hint; Yvain is able to climb cliffs. \nIn order to climb, position Yvain next to the cliff. \nAfter clicking the 'Climb' button, select the field you want Yvain to climb to.;0;L",
            "Yvain; They have a guard up there, though.;0;R"
        };
        currentState = LevelState.ScoutingScene4;
        dialogueManager.TriggerDialogue(messages, DoScriptedStuff);
    }

    void ScoutingScene4()
    {        
        List<string> messages = new List<string> {            
            "Lionel; Huh. So I guess that path's no good either?;0;L",
            "Yvain; I've got a better idea.;0;R"
        };
        currentState = LevelState.ScoutingScene5;
        dialogueManager.TriggerDialogue(messages, DoScriptedStuff);
    }

    void ScoutingScene5()
    {        
        List<string> messages = new List<string> {            
            "Yvain; Why don't we just destroy the cage? \nIf we set the Demon free, it's sure to wreak havoc in their camp. It's the perfect distraction.;0;R",
            "Lionel; You seriously suggesting freeing that monster?!;0;L",
            "Lionel;Yeah, it might wreak the enemy camp, but it's also gonna make mincemeat out of our Claudin.;0;L",
            "Lionel; Hell, it's gonna make mincemeat out of all of us! \nBelieve me, Yvain, you don't want to fight a Demon if you can help it.;0;L"
        };
        currentState = LevelState.ScoutingScene6;
        dialogueManager.TriggerDialogue(messages, DoScriptedStuff);
    }

    void ScoutingScene6()
    {        
        List<string> messages = new List<string> {            
            "Yvain; What, so you have any better ideas?;0;R",
            "Lionel; Charging at them from either direction will be tricky.\nWe'll have to make clever use of the terrain.;0;L",
            "Yvain; Easier said than done. What do you mean exactly by 'clever use'?;0;R",
            "Lionel; I dunno. Try something and hope for the best?;0;L",
            "Yvain; Yeah, no.;0;R",
            "Objective; Rescue Claudin and escape with all allied units!;0;L"
        };        
        // This leads to the ScoutingScene7 case, which starts the first playable turn.
        currentState = LevelState.ScoutingScene7;
        dialogueManager.TriggerDialogue(messages, DoScriptedStuff);        
    }

    /// <summary>
    /// Runs as the dialogue callback once the escape lines have closed.
    /// </summary>
    void EscapeObjectiveActivate()
    {
        currentObjective.text = "Escape with all allies!";
    }

    void Victory()
    {        
        List<string> messages = new List<string> {            
            "Lionel; Good job everyone! We did it!;0;L",            
            "Objective; \nObjective Accomplished! \nMission Complete!;0;L",
            "Yvain; Claudin, don't you have something to say to us?;0;L",
            "Claudin; ...I owe you two for this.;0;R"
        };                
        // The main menu scene is loaded only after the closing dialogue has finished.
        dialogueManager.TriggerDialogue(messages, ReturnToTitleScreen);
    }

    void ReturnToTitleScreen()
    {
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Returns true only when the main character, the archer and the freed lancer each stand on a
    /// field listed in EscapeSpots. The lancer is read from the base class field lancerFreed, not
    /// from battleField.
    /// </summary>
    bool CheckWinCondition()
    {
        return EscapeSpots.Contains(mainCharacter.position) && EscapeSpots.Contains(archer.position) && EscapeSpots.Contains(lancerFreed.position);
    }
}
