/*
 * Scripts a tutorial battle as a state machine over LevelState. DoScriptedStuff runs the scripted
 * part of a turn for currentState, and CheckConditions tests the current goal and otherwise hands
 * control back with ProcessTurn. Most steps move a unit to a checkpoint field, play a dialogue on
 * arrival, and advance currentState in the dialogue callback before ending or restarting the turn,
 * so progress is chained through callbacks. Blocked field lists, context menu buttons and
 * highlighter markers steer the player, and four flags tell a state's first turn from later ones.
 * The next scene loads once both player units stand on escape fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class TutorialLevelScript : LevelScript
{
    /// <summary>
    /// Marker objects for target fields. Index 0 marks the main character's next goal, and the
    /// Escape state uses indices 0 to 2, so the list needs at least three entries.
    /// </summary>
    public List<GameObject> highlighter;

    public BattleCharacter mainCharacter;
    public BattleCharacter archer;
    /// <summary>
    /// RescueArcher4 treats the first fight as won once this reads as null. As a Unity component it
    /// also compares equal to null after its object is destroyed.
    /// </summary>
    public BattleCharacter firstEnemy;

    public MoveableRock rock;

    /// <summary>
    /// Its Move, Attack, Interact and End buttons are switched per state to limit the player's
    /// options. For example, End stays disabled in Flee until the main character reaches
    /// mcCheckpoint2.
    /// </summary>
    public ContextMenu contextMenu;
    public DialogueManager dialogManager;

    /// <summary>
    /// Camera target once the hiding dialogue ends.
    /// </summary>
    public GridField grassCenterPoint;
    /// <summary>
    /// Scripted stops for the main character. 0_0 to 0_2 are the opening walk, 1 is next to the
    /// first enemy, 2 and 3 are player goals in Flee and BlockPath, and 4 is the hiding field.
    /// </summary>
    public GridField mcCheckpoint0_0;
    public GridField mcCheckpoint0_1;
    public GridField mcCheckpoint0_2;
    public GridField mcCheckpoint1;
    public GridField mcCheckpoint2;
    public GridField mcCheckpoint3;
    public GridField mcCheckpoint4;
    /// <summary>
    /// Archer stops: 1 after being attacked, 2 during the flight, 3 near the boulder, 4 in the
    /// grass. The two grass fields are swapped when one is already taken.
    /// </summary>
    public GridField archerCheckpoint1;
    public GridField archerCheckpoint2;
    public GridField archerCheckpoint3;
    public GridField archerCheckpoint4;
    /// <summary>
    /// enemyCheckpoint0 is where the first enemy attacks the archer, and enemyCheckpoint1 is where
    /// it stands for the fight.
    /// </summary>
    public GridField enemyCheckpoint0;
    public GridField enemyCheckpoint1;
    /// <summary>
    /// Spawn fields for the three reinforcements. Only the first one walks in from its spawn.
    /// </summary>
    public GridField enemySpawn1;
    public GridField enemySpawn2;
    public GridField enemySpawn3;
    public GameObject enemyPrefab;
    public GridField reinforcement1Checkpoint0;
    /// <summary>
    /// Fields that are filled with blocker to wall off routes. List 1 is set on the first Flee turn
    /// and cleared in BlockPath. List 2 is set when mcCheckpoint2 is reached and cleared once both
    /// units hide. List 3 is set at mcCheckpoint3 and cleared when the hiding phase starts.
    /// </summary>
    public List<GridField> blockedGridsForPlayer1;
    public List<GridField> blockedGridsForPlayer2;
    public List<GridField> blockedGridsForPlayer3;
    /// <summary>
    /// One shared object assigned as gridObject to every blocked field. Unblocking assigns null to
    /// the field outright.
    /// </summary>
    public GridObject blocker;

    /// <summary>
    /// Created by SpawnCharacter and null before the IncomingReinforcement state.
    /// </summary>
    private BattleCharacter reinforcement1;
    private BattleCharacter reinforcement2;
    private BattleCharacter reinforcement3;

    /// <summary>
    /// Reached on the second BlockPath turn, after the boulder dialogue.
    /// </summary>
    public GridField reinforcement1Checkpoint1;
    public GridField reinforcement2Checkpoint1;
    public GridField reinforcement3Checkpoint1;

    /// <summary>
    /// Reached while the player units hide in the grass.
    /// </summary>
    public GridField reinforcement1Checkpoint2;
    public GridField reinforcement2Checkpoint2;
    public GridField reinforcement3Checkpoint2;

    /// <summary>
    /// Final stops, where each reinforcement is removed with Death.
    /// </summary>
    public GridField reinforcement1Checkpoint3;
    public GridField reinforcement2Checkpoint3;
    public GridField reinforcement3Checkpoint3;
    
    /// <summary>
    /// The first three entries get highlighters and index 1 is the camera target. Escape succeeds
    /// when both player units stand on any entries of this list.
    /// </summary>
    public List<GridField> EscapePoints;

    /// <summary>
    /// The state switch runs again on every turn spent in a state. These flags separate the first,
    /// scripted turn from later ones. They are set only in movement or dialogue callbacks, once the
    /// scripted part has finished.
    /// </summary>
    private bool finishedRockRound1 = false;
    private bool finishedRockRound2 = false;
    private bool finishedFleeRound1 = false;
    private bool finishedGrassRound1 = false;

    /// <summary>
    /// Play order comes from the assignments to currentState, not from declaration order. For
    /// example, RescueArcher1x follows OpeningEnemyAttack and leads into RescueArcher1.
    /// </summary>
    private enum LevelState{
        OpeningScene0,
        OpeningScene1,
        OpeningScene2,
        OpeningScene3,
        OpeningEnemyAttack,
        RescueArcher1,
        RescueArcher1x,
        RescueArcher2,
        RescueArcher3,
        RescueArcher4,
        FirstEnemyDefeated,
        IncomingReinforcement,
        Flee,
        BlockPath,
        HideInGrass,
        ListenToEnemies,
        Escape,
    }

    private LevelState currentState = LevelState.OpeningScene0;


    /// <summary>
    /// Runs the scripted part of a turn for currentState. Most cases check battleField.activeUnit
    /// and call EndTurn when another unit is active, which skips turns until the wanted unit comes
    /// up. That unit is scanned with ScanBattlefield and then sent off with movingSystem.Move,
    /// whose callback continues the chain.
    /// </summary>
    public override void DoScriptedStuff(){
        switch(currentState){
            case LevelState.OpeningScene0:
                // Interact stays off from the start until the main character stands on
                // mcCheckpoint3.
                contextMenu.Interact.interactable = false;
                battleField.ToggleObjective(false);
                // Nothing happens when another unit is active or the main character already stands
                // on the target field. The state then stays unchanged.
                if(battleField.activeUnit == mainCharacter){
                    battleField.ScanBattlefield(mainCharacter);
                    if(mcCheckpoint0_0.node.GetField() != mainCharacter.position){
                        battleField.movingSystem.Move(mainCharacter, mcCheckpoint0_0.node, PreopeningDialog);
                        break;
                    }
                }
                break;
            case LevelState.OpeningScene1:
                if(battleField.activeUnit == mainCharacter){
                    battleField.ScanBattlefield(mainCharacter);
                    if(mcCheckpoint0_1.node.GetField() != mainCharacter.position){
                        battleField.movingSystem.Move(mainCharacter, mcCheckpoint0_1.node, OpeningDialog);
                        break;
                    }
                }
                break;
            case LevelState.OpeningScene2:
                if(battleField.activeUnit == mainCharacter){
                    battleField.ScanBattlefield(mainCharacter);
                    if(mcCheckpoint0_2.node.GetField() != mainCharacter.position){
                        battleField.movingSystem.Move(mainCharacter, mcCheckpoint0_2.node, OpeningDialog2);
                        break;
                    }
                }
                break;
            case LevelState.OpeningScene3:
                // Points the camera at the first enemy before its line plays. No unit is moved
                // here.
                battleField.moveCameraToUnit(firstEnemy);
                OpeningDialog3();
                break;
            case LevelState.OpeningEnemyAttack:
                // Other units' turns end at once, so the attack waits for the first enemy's own
                // turn.
                if(battleField.activeUnit == firstEnemy){    
                    battleField.ScanBattlefield(firstEnemy);
                    if(enemyCheckpoint0.node.GetField() != firstEnemy.position){
                        battleField.ScanBattlefield(firstEnemy);
                        battleField.movingSystem.Move(firstEnemy, enemyCheckpoint0.node, OpeningEnemyAttack);
                        break;
                    }
                }else{
                    battleField.EndTurn();
                    break;
                }
                break;
            // Reached from OpeningEnemyAttack. It plays a line and then re-enters this method as
            // RescueArcher1.
            case LevelState.RescueArcher1x:
                RescueArcher1x();
                break;
            case LevelState.RescueArcher1:
                if(battleField.activeUnit == archer){
                    battleField.ScanBattlefield(archer);
                    if(archerCheckpoint1.node.GetField() != archer.position){
                        battleField.movingSystem.Move(archer, archerCheckpoint1.node, RescueArcher1);
                        break;
                    }
                }else{
                    battleField.EndTurn();
                    break;
                }
                break;
            case LevelState.RescueArcher2:
                if(battleField.activeUnit == mainCharacter){
                    battleField.ScanBattlefield(mainCharacter);
                    if(mcCheckpoint1.node.GetField() != mainCharacter.position){
                        battleField.movingSystem.Move(mainCharacter, mcCheckpoint1.node, RescueArcher2);
                        break;
                    }
                }else{
                    battleField.EndTurn();
                    break;
                }
                break;
            case LevelState.RescueArcher3:
                if(battleField.activeUnit == firstEnemy){
                    battleField.ScanBattlefield(firstEnemy);
                    // There is no position check here, so the enemy is sent to enemyCheckpoint1
                    // whenever it is active in this state.
                    battleField.movingSystem.Move(firstEnemy, enemyCheckpoint1.node, RescueArcher3);
                }else{
                    battleField.EndTurn();
                }
                break;
            case LevelState.RescueArcher4:
                // The player fights here. End is disabled, so the main character has to act, and
                // other units simply pass.
                if (firstEnemy != null) {
                    print("firstEnemy != null");
                    if(battleField.activeUnit == mainCharacter){
                        contextMenu.End.interactable = false;
                        battleField.ScanBattlefield(mainCharacter);
                        battleField.ProcessTurn();
                    }else{
                        print("not main Character");
                        battleField.EndTurn();
                    }
                }
                else {
                    // With the enemy gone, Move and End are restored and the state advances before
                    // the turn ends.
                    print("firstEnemy == null");
                    battleField.ToggleObjective(false);
                    contextMenu.Move.interactable = true;
                    contextMenu.End.interactable = true;
                    currentState = LevelState.FirstEnemyDefeated;
                    battleField.EndTurn();
                }
                break;
            case LevelState.FirstEnemyDefeated:
                // This runs for whichever unit is active. The main character walks to the field
                // left of mcCheckpoint1, or the dialogue starts at once if it is already there.
                battleField.ScanBattlefield(mainCharacter);
                if(mainCharacter.position.node != mcCheckpoint1.FieldLeft.node){
                    battleField.movingSystem.Move(mainCharacter, mcCheckpoint1.FieldLeft.node, FirstEnemyDefeated);
                }else{
                    FirstEnemyDefeated();
                }
                break;
            case LevelState.IncomingReinforcement:
                // Each call spawns a new reinforcement1. The state only changes in
                // Reinforcement1WalkedIn, once this walk-in finishes.
                reinforcement1 = SpawnCharacter(enemyPrefab, enemySpawn1);
                battleField.ScanBattlefield(reinforcement1);
                
                battleField.movingSystem.Move(reinforcement1, reinforcement1Checkpoint0.node, Reinforcement1WalkedIn);
                break;
            case LevelState.Flee:
                if(battleField.activeUnit == mainCharacter){
                    // First Flee turn: list 1 is walled off and End is locked before the dialogue,
                    // and the archer then flees. Later turns only replay the hurry-up line.
                    if(!finishedFleeRound1){
                        contextMenu.End.interactable = false;
                        foreach(GridField g in blockedGridsForPlayer1){
                            g.gridObject = blocker;
                        }
                        ThirdDialog();
                    }else{
                        HurryUpDialog();
                    }

                }else{
                    battleField.EndTurn();
                }
                break;
            case LevelState.BlockPath:
		        // Three rounds. The first plays the boulder dialogue, the second moves the
		        // reinforcements, and later ones replay the hurry-up line.
		        if(!finishedRockRound1){
		            // List 1 is cleared whichever unit is active, as long as the first boulder
		            // round has not finished.
		            foreach(GridField g in blockedGridsForPlayer1){
                        g.gridObject = null;
                    }

                    if(battleField.activeUnit == mainCharacter) {
					    FourthDialog();
			        }else{
			            battleField.EndTurn();
			        }
		        }else if(!finishedRockRound2){
		            // The reinforcements advance on the main character's turn.
		            // Reinforcement3Moved1 then restarts that turn.
		            if(battleField.activeUnit == mainCharacter){
		                battleField.ScanBattlefield(reinforcement1);
	                    battleField.movingSystem.Move(reinforcement1, reinforcement1Checkpoint1.node, Reinforcement1Moved1);
			        }else{
			            battleField.EndTurn();
			        }
		        }else{
		            if(battleField.activeUnit == mainCharacter){
					    HurryUpDialog();
			        }else{
			            battleField.EndTurn();
			        }
		        }
                break;
            case LevelState.HideInGrass:
                // Both player units count. The first such turn re-enables End and Attack, lifts
                // the attack ban and clears list 3 before the dialogue.
                if(battleField.activeUnit == mainCharacter || battleField.activeUnit == archer){
                    if(!finishedGrassRound1){
                        contextMenu.End.interactable = true;
                        contextMenu.Attack.interactable = true;
                        battleField.attackForbidden = false;
                        foreach(GridField g in blockedGridsForPlayer3){
                            g.gridObject = null;
                        }
                        HideInGrassDialog();
                    }else{
                        // After the hiding dialogue, each player-unit turn is simply started as
                        // usual.
                        battleField.InitialiseTurn();
                    }
		        }else{
		            battleField.EndTurn();
		        }
                break;
            case LevelState.ListenToEnemies:
                // The first player-unit turn in this state starts the chain in HideInGrass, which
                // ends in the Escape state.
                if(battleField.activeUnit == mainCharacter || battleField.activeUnit == archer){
                    HideInGrass();
			    }else{
			        battleField.EndTurn();
			    }
                break;
            case LevelState.Escape:
                // Marks the first three escape fields. For example, with four entries the fourth
                // is unmarked but still counts as an exit in CheckConditions.
                highlighter[0].transform.position = EscapePoints[0].transform.position;
                highlighter[1].transform.position = EscapePoints[1].transform.position;
                highlighter[2].transform.position = EscapePoints[2].transform.position;
                highlighter[0].SetActive(true);
                highlighter[1].SetActive(true);
                highlighter[2].SetActive(true);
                battleField.InitialiseTurn();
		        break;
            default:
                battleField.InitialiseTurn();
                break;
		}
    }

    /// <summary>
    /// Checks the goal of currentState. Unless the goal advances the script, control goes back
    /// through ProcessTurn. The empty cases do nothing here, so progress in those states comes only
    /// from DoScriptedStuff and its callbacks.
    /// </summary>
    public override void CheckConditions()
    {
        switch(currentState){
            case LevelState.OpeningScene0:
                break;
            case LevelState.OpeningScene1:
                break;
            case LevelState.OpeningScene2:
                battleField.ProcessTurn();
                break;
            case LevelState.OpeningScene3:
                break;
            case LevelState.OpeningEnemyAttack:
                battleField.ProcessTurn();
                break;
            case LevelState.RescueArcher1x:
                battleField.ProcessTurn();
                break;
            case LevelState.RescueArcher1:
                battleField.ProcessTurn();
                break;
            case LevelState.RescueArcher2:
                break;
            case LevelState.RescueArcher3:
                break;
            case LevelState.RescueArcher4:
                // Runs on each check during the fight and re-enters DoScriptedStuff through
                // RescueArcher4.
                RescueArcher4();
                break;
            case LevelState.FirstEnemyDefeated:

                break;
            case LevelState.IncomingReinforcement:
                battleField.ProcessTurn();
                break;
            case LevelState.Flee:
                // Positions are compared as field references. Reaching the goal walls off list 2,
                // sets movesLeft to 0, re-enables End and moves on to BlockPath.
                if(mainCharacter.position == mcCheckpoint2){
		            battleField.BlockCancelMovement();
		            foreach(GridField g in blockedGridsForPlayer2){
                        g.gridObject = blocker;
		            }
		            highlighter[0].SetActive(false);
		            contextMenu.End.interactable = true;
		            mainCharacter.movesLeft = 0;
		            currentState = LevelState.BlockPath;
		            battleField.ProcessTurn();
		        }else if(mainCharacter.movesLeft == 0 ){
		            highlighter[0].SetActive(true);
		            contextMenu.End.interactable = false;
		            print("Hinweis: Mit Rechtsklick kannst du deinen Zug rückgängig machen");
		            battleField.ProcessTurn();
		        }else{
		            highlighter[0].SetActive(true);
		            contextMenu.End.interactable = false;
		            battleField.ProcessTurn();
		        }
                break;
            case LevelState.BlockPath:
                // Attacks are forbidden on every check in this state. The ban is lifted again on
                // the first HideInGrass turn.
                battleField.attackForbidden = true;
		        // Interact is enabled only on mcCheckpoint3, so the boulder can be pushed only
		        // from that field. Elsewhere Interact is disabled again on each check.
		        if(mainCharacter.position == mcCheckpoint3){
		            contextMenu.Interact.interactable = true;
		            battleField.BlockCancelMovement();
		            foreach(GridField g in blockedGridsForPlayer3){
                        g.gridObject = blocker;
		            }
		            // Paths are recalculated after list 3 is blocked, so the main character's
		            // reachable fields include the new walls.
		            battleField.CalculatePaths(mainCharacter);
		            highlighter[0].SetActive(false);
		            contextMenu.End.interactable = false;
		            contextMenu.Attack.interactable = false;
		            RollStoneDialog();
		            // The next DoScriptedStuff call then plays the hiding dialogue on a
		            // player-unit turn.
		            currentState = LevelState.HideInGrass;
		            print("Hinweis: Wenn ein Felsen auf Gegner rollt, erleiden diese Schaden. Fällt der Felsen aus einer größeren Höhe erleiden sogar alle umstehenden Einheiten Schaden.");
		        }else{
		            highlighter[0].SetActive(true);
		            contextMenu.Interact.interactable = false;
		            battleField.ProcessTurn();
		        }
                break;
            case LevelState.HideInGrass:
                // Both units must be on grass at the same check. For example, with the main
                // character hidden and the archer still outside, only ProcessTurn runs and the
                // test repeats on the next check.
                if(mainCharacter.position.grass && archer.position.grass){
		            foreach(GridField g in blockedGridsForPlayer2){
                        g.gridObject = null;
		            }
		            mainCharacter.movesLeft = 0;
		            archer.movesLeft = 0;
		            battleField.BlockCancelMovement();
		            
		            print("Hinweis: Wenn du dich im Gras versteckst können dich die Gegner nur sehen, wenn sie direkt neben dir stehen. Bewegst du dich ins hohe Gras während die Gegner dich bereits sehen, werden sie dir aber höchst wahrscheinlich folgen.");
		            currentState = LevelState.ListenToEnemies;
		            battleField.ProcessTurn();
		        }else{
		            battleField.ProcessTurn();
		        }
                break;
            case LevelState.ListenToEnemies:
		        battleField.ProcessTurn();
                break;
            case LevelState.Escape:
		        // Contains tests membership, so any two escape fields count, but both units must
		        // be on one at the same check.
		        if((EscapePoints.Contains(mainCharacter.position) && EscapePoints.Contains(archer.position))){
		            // LoadScene by name needs a scene of that name in the build settings.
		            SceneManager.LoadScene("ForestLevel");
		        }else{
			        battleField.ProcessTurn();
		        }
                break;
            default:
                battleField.ProcessTurn();
                break;
		}
    }

    /// <summary>
    /// Every dialogue line in this class is one string of semicolon-separated parts. The speaker
    /// comes first and the text second, followed by a number and an L or R letter.
    /// </summary>
    private void PreopeningDialog(){
        List<string> dialog = new List<string>();
        dialog.Add("Lionel;Phew! Shouldn't be long now 'till I reach the headquarters.;0;L");
        dialogManager.TriggerDialogue(dialog, PreopeningDialogCallback);
    }

    /// <summary>
    /// This calls DoScriptedStuff directly instead of ending the turn, so the main character keeps
    /// walking on the same turn.
    /// </summary>
    private void PreopeningDialogCallback(){
        currentState = LevelState.OpeningScene1;
        DoScriptedStuff(); 
    }

    private void OpeningDialog(){
        List<string> dialog = new List<string>();
        dialog.Add("Lionel;Should probably change into my uniform soon, lest Arthur nags at me.;0;L");
        dialogManager.TriggerDialogue(dialog, OpeningDialogCallback);
    }

    private void OpeningDialogCallback(){
        currentState = LevelState.OpeningScene2;
        DoScriptedStuff(); 
    }

    private void OpeningDialog2(){
        List<string> dialog = new List<string>();
        dialog.Add("Lionel;Hm?;0;L");
        dialogManager.TriggerDialogue(dialog, OpeningDialog2Callback);
    }

    private void OpeningDialog2Callback(){
        currentState = LevelState.OpeningScene3;
        DoScriptedStuff(); 
    }

    private void OpeningDialog3(){
        List<string> dialog = new List<string>();
        dialog.Add("Enemy;You're not getting away!;0;R");
        dialogManager.TriggerDialogue(dialog, OpeningDialog3Callback);
    }

    /// <summary>
    /// Ending the turn lets units pass until the first enemy is active for OpeningEnemyAttack.
    /// </summary>
    private void OpeningDialog3Callback(){
        currentState = LevelState.OpeningEnemyAttack;
        battleField.EndTurn();
    }

    /// <summary>
    /// Runs when the enemy reaches enemyCheckpoint0. CheckConditions in the new state then calls
    /// ProcessTurn.
    /// </summary>
    private void OpeningEnemyAttack(){
        firstEnemy.Attack(archer);
        currentState = LevelState.RescueArcher1x;
    }


    /// <summary>
    /// currentState is set before the dialogue starts, because the dialogue callback is
    /// DoScriptedStuff itself and must land in RescueArcher1.
    /// </summary>
    private void RescueArcher1x(){
        List<string> dialog = new List<string>();
        dialog.Add("Lionel;Yvain?! Why's she being attacked?;0;L");
        currentState = LevelState.RescueArcher1;
        dialogManager.TriggerDialogue(dialog, DoScriptedStuff);
    }

    private void RescueArcher1(){
        archer.FaceDirection(BattleCharacter.Direction.Right);
        List<string> dialog = new List<string>();
        dialog.Add("Yvain;Ugh, damn it!;0;R");
        dialogManager.TriggerDialogue(dialog, RescueArcher1Callback);
    }
    
    /// <summary>
    /// Ends the archer's turn. The RescueArcher2 case then skips units until the main character is
    /// active.
    /// </summary>
    private void RescueArcher1Callback(){
        print("Hinweis: Halte die rechte Maustaste gedrückt und bewege anschließend die Maus um dich umzusehen. Mit dem Scrollrad kannst du herein und heraus zoomen.");
        currentState = LevelState.RescueArcher2;
        battleField.EndTurn(); 
    }

    /// <summary>
    /// Runs when the main character reaches mcCheckpoint1.
    /// </summary>
    private void RescueArcher2(){
        List<string> dialog = new List<string>();
        dialog.Add("Lionel;I'm not sure what's going on, but I'm siding with my fellow knight over here.;0;L");
        dialog.Add("Yvain;Vice-Captain?!;0;R");
        archer.FaceDirection(BattleCharacter.Direction.Front);
        dialogManager.TriggerDialogue(dialog, RescueArcher2Callback);
    }

    private void RescueArcher2Callback(){
        currentState = LevelState.RescueArcher3;
        battleField.EndTurn(); 
    }

    /// <summary>
    /// Runs when the first enemy reaches enemyCheckpoint1. It turns the two units to face each
    /// other before the exchange.
    /// </summary>
    private void RescueArcher3(){
        archer.FaceDirection(BattleCharacter.Direction.Right);
        firstEnemy.FaceDirection(BattleCharacter.Direction.Left);
        List<string> dialog = new List<string>();
        dialog.Add("Enemy;Argh! Another traitor?!;0;R");
        dialog.Add("Lionel;Traitor? Who, me? " + 
            "\nFirst time I'm hearing about this." +
            ";0;L");
        dialog.Add("Yvain;You didn't know? The Captain was accused of conspiring against the kingdom " +
        "\nand charged with high-treason." +
        ";0;R");
        dialog.Add("Lionel;You mean Arthur?! A traitor?\nNope, I don't believe that for a second." +
        ";0;L");
        dialog.Add("Enemy; The king himself issued an arrest warrant for that scum! " +
        "\nThat includes his treacherous accomplices that dare call themselves knights!" +
        ";0;R");
        dialog.Add("Lionel;Basically, it's a manhunt for us, huh? " +
        "\nYeah, I doubt we can resolve this peacefully." +
        ";0;L");

        // Objective and Hint entries use the same format, with the label in the speaker part.
        dialog.Add("Objective;Defeat the enemy!;0;R");
        dialog.Add("Hint;Move next to the enemy in order to attack them.\n\nAttacking a unit will automatically end your turn.;0;R");
        dialogManager.TriggerDialogue(dialog, RescueArcher3Callback);
    }

    /// <summary>
    /// currentObjective is inherited from LevelScript. The text matches the Objective line just
    /// shown.
    /// </summary>
    private void RescueArcher3Callback(){
        battleField.ToggleObjective(true);
        currentObjective.text = "Defeat the enemy!";
        currentState = LevelState.RescueArcher4;
        battleField.EndTurn(); 
    }

    /// <summary>
    /// Called on each check during the fight. If the main character has left mcCheckpoint1, the
    /// undo hint plays before DoScriptedStuff. For example, attacking straight from mcCheckpoint1
    /// skips the hint.
    /// </summary>
    private void RescueArcher4(){
        List<string> dialog = new List<string>();
        dialog.Add("Hint;If you wish to cancel your last movement, \nclick the Right Mouse Button to undo." +
        ";0;R");
        if(mainCharacter.position != mcCheckpoint1){
            dialogManager.TriggerDialogue(dialog, DoScriptedStuff);
        }else{
            DoScriptedStuff();
        }
    }

    /// <summary>
    /// Runs once the main character stands left of mcCheckpoint1, either after the walk or at once.
    /// </summary>
    private void FirstEnemyDefeated(){
        mainCharacter.FaceDirection(BattleCharacter.Direction.Back);
        List<string> dialog = new List<string>();
        dialog.Add("Lionel;That guy went down quickly! Why were you even running from him? " +
        "\nYou could've handled him easily." + 
        ";0;L");
        dialog.Add("Yvain;Well, I was running from these guys.;0;R");
        dialog.Add("Lionel;Huh?;0;L");
        dialogManager.TriggerDialogue(dialog, FirstEnemyDefeatedCallback);
    }

    private void FirstEnemyDefeatedCallback(){
        currentState = LevelState.IncomingReinforcement;
        battleField.EndTurn(); 
    }

    /// <summary>
    /// Runs when reinforcement1 reaches its first checkpoint. The other two appear directly on
    /// their spawn fields without walking.
    /// </summary>
    private void Reinforcement1WalkedIn(){
        reinforcement1.FaceDirection(BattleCharacter.Direction.Back);
        reinforcement2 = SpawnCharacter(enemyPrefab, enemySpawn2);
        reinforcement2.FaceDirection(BattleCharacter.Direction.Back);
        reinforcement3 = SpawnCharacter(enemyPrefab, enemySpawn3);
        reinforcement3.FaceDirection(BattleCharacter.Direction.Back);

        currentState = LevelState.Flee;
        battleField.EndTurn(); 
    }


    /// <summary>
    /// Played only on the main character's first Flee turn, after list 1 has been blocked.
    /// </summary>
    private void ThirdDialog(){
        archer.FaceDirection(BattleCharacter.Direction.Front);
        mainCharacter.FaceDirection(BattleCharacter.Direction.Front);
        List<string> dialog = new List<string>();
        dialog.Add("Lionel;...Oh.;0;L");
        dialog.Add("Enemy;There she is! Don't let her escape!;0;R");
        dialog.Add("Lionel; What, it's just three people? " +
        "\nWe can handle that much.;0;L");
        dialog.Add("Yvain; Are you blind?! They're all wielding lances!;0;R");
        dialog.Add("Lionel; Yeah, so?;0;L");
        dialog.Add("Yvain; Are you kidding me right now? " +
        "\nEveryone knows that swords are weak against lances!;0;R");
        dialog.Add("Hint; Some weapons deal more damage against other weapon types." +
        "\n\nLance > Sword" +
        "\nSword > Axe" +
        "\nAxe > Lance" +
        "\nBow = Sword/Axe/Lance" +
        "\n\nUse this knowledge to your advantage!;0;L");
        dialog.Add("Lionel; Fine, fine. Let's make a run for it, then!;0;L");
        dialog.Add("Objective; Escape from your pursuers!;0;R");
        dialogManager.TriggerDialogue(dialog, ThirdDialogCallback);
    }

    /// <summary>
    /// The archer flees first, during the main character's turn. The player moves only after
    /// ArcherFleeCallback.
    /// </summary>
    private void ThirdDialogCallback(){
        battleField.ToggleObjective(true);
        currentObjective.text = "Escape from your pursuers!";
        battleField.ScanBattlefield(archer);
        battleField.movingSystem.Move(archer, archerCheckpoint2.node, ArcherFleeCallback);
    }

    /// <summary>
    /// Setting the flag makes later Flee turns play only HurryUpDialog. The highlighter shows the
    /// goal field, and InitialiseTurn gives the turn to the player.
    /// </summary>
    private void ArcherFleeCallback(){
        finishedFleeRound1 = true;
        archer.FaceDirection(BattleCharacter.Direction.Front);
        highlighter[0].transform.position = mcCheckpoint2.transform.position;
        highlighter[0].SetActive(true);

        battleField.InitialiseTurn();
    }


    private void FourthDialog(){
        List<string> dialog = new List<string>();
        dialog.Add("Lionel; Hey, Yvain! You see that boulder over there?;0;L");
        dialog.Add("Yvain; What about it?;0;R");
        dialog.Add("Lionel; If we give it a little nudge, it'll roll right down the slope and block their path.;0;L");
        dialog.Add("Yvain; So you're not just brawn, after all, huh? I suppose it's a worth a try.;0;R");
        dialog.Add("Hint;You can interact with boulders to move them around the map. " +
        "\nIf you push them down a slope or a cliff, units that are close to its impact location will take damage." +
        "\n\nUse boulders to your strategic advantage, but be mindful that they can also do you harm!" +
        ";0;L");
        dialog.Add("Objective; Push down the boulder to block the enemy's path!;0;L");

        dialogManager.TriggerDialogue(dialog, FourthDialogCallback);
    }

    /// <summary>
    /// The objective panel is already visible from ThirdDialogCallback, so only its text changes.
    /// </summary>
    private void FourthDialogCallback(){
        currentObjective.text = "Push down the boulder to block the enemy's path!";
        battleField.ScanBattlefield(archer);
        battleField.movingSystem.Move(archer, archerCheckpoint3.node, ArcherRockCallback);
    }

    /// <summary>
    /// The flag makes the next main-character turn in BlockPath move the reinforcements, and the
    /// highlighter now marks mcCheckpoint3.
    /// </summary>
    private void ArcherRockCallback(){
        finishedRockRound1 = true;
        archer.FaceDirection(BattleCharacter.Direction.Front);
        highlighter[0].transform.position = mcCheckpoint3.transform.position;
        highlighter[0].SetActive(true);

        battleField.InitialiseTurn();
    }

    /// <summary>
    /// Runs when reinforcement1 arrives. It moves reinforcement2, shows a hint, moves
    /// reinforcement3 and then finishes in Reinforcement3Moved1.
    /// </summary>
    private void Reinforcement1Moved1(){
        battleField.ScanBattlefield(reinforcement2);
	    battleField.movingSystem.Move(reinforcement2, reinforcement2Checkpoint1.node, Reinforcement1Moved1Callback);	      
    }

    private void Reinforcement1Moved1Callback(){
        List<string> dialog = new List<string>();
        dialog.Add("Hint;While units are moving, you can hold the Right Mouse Button to accelerate.;0;L");
        dialogManager.TriggerDialogue(dialog, Reinforcement2Moved1);
    }

    private void Reinforcement2Moved1(){
        battleField.ScanBattlefield(reinforcement3);
	    battleField.movingSystem.Move(reinforcement3, reinforcement3Checkpoint1.node, Reinforcement3Moved1);
    }


    /// <summary>
    /// Camera.main must carry a CameraMovement component, or GetComponent returns null and the call
    /// throws.
    /// </summary>
    private void Reinforcement3Moved1(){
        finishedRockRound2 = true;
        Camera.main.GetComponent<CameraMovement>().translateCameraTo(mainCharacter.transform.position);
        battleField.InitialiseTurn();
    }

    /// <summary>
    /// Used on later turns of Flee and BlockPath. After the line, the turn starts again without
    /// other changes.
    /// </summary>
    private void HurryUpDialog(){
        List<string> dialog = new List<string>();
        dialog.Add("Yvain;Let's quickly push down this boulder before they catch up with us.;0;R");
        dialogManager.TriggerDialogue(dialog, HurryUpDialogFinished);
    }

    private void HurryUpDialogFinished(){
        battleField.InitialiseTurn();
    }
    private void RollStoneDialog(){
        List<string> dialog = new List<string>();
        dialog.Add("Lionel;All right, here I go!;0;L");
        dialogManager.TriggerDialogue(dialog, RollStoneDialogFinished);
    }

    /// <summary>
    /// Calls ProcessTurn rather than InitialiseTurn, so the main character's current turn continues
    /// at the boulder.
    /// </summary>
    private void RollStoneDialogFinished(){
        battleField.ProcessTurn();
    }

    /// <summary>
    /// Played on the first player-unit turn in HideInGrass, after list 3 has been cleared.
    /// </summary>
    private void HideInGrassDialog(){
        List<string> dialog = new List<string>();
        dialog.Add("Lionel;Nope, not letting you go through that path. " +
        "\nSorry, not sorry.;0;L");
        dialog.Add("Yvain; Still, they'll catch up with us sooner or later.;0;R");
        dialog.Add("Yvain; See that tall grass over there?;0;R");
        dialog.Add("Yvain; Let's hide in there and wait until they've passed us.;0;R");
        dialog.Add("Lionel; Good thinking, Yvain!;0;L");
        dialog.Add("Objective; Hide in tall grass and wait for the enemy to pass through!;0;L");
        dialogManager.TriggerDialogue(dialog, HideInGrassDialogFinished);
    }

    /// <summary>
    /// Ends the turn. Later player-unit turns in this state just call InitialiseTurn because the
    /// flag is set.
    /// </summary>
    private void HideInGrassDialogFinished(){
        currentObjective.text = "Hide in tall grass and wait for the enemy to pass through!";
        battleField.moveCameraToPosition(grassCenterPoint);
        finishedGrassRound1 = true;
        battleField.EndTurn();
    }

    /// <summary>
    /// Runs on the first player-unit turn in ListenToEnemies. It starts one callback chain: both
    /// units settle on hiding fields, the reinforcements walk past, talk and walk off, and the
    /// escape phase begins.
    /// </summary>
    private void HideInGrass(){
        battleField.ScanBattlefield(mainCharacter);
        // If the main character's field is taken by another, it uses the archer's field instead.
        // HideInGrass2 checks the same way for the archer, so the two never aim at the same field.
        if(mcCheckpoint4.gridObject == null || mcCheckpoint4.gridObject == mainCharacter){
            print("MC: Feld ist frei!");
            battleField.movingSystem.Move(mainCharacter, mcCheckpoint4.node, HideInGrass2);
        }else{
            print("MC: Gehe auf Archer Feld!");
            battleField.movingSystem.Move(mainCharacter, archerCheckpoint4.node, HideInGrass2);
        }
    }

    /// <summary>
    /// The archer's field is picked only after the main character has arrived.
    /// </summary>
    private void HideInGrass2(){
        mainCharacter.FaceDirection(BattleCharacter.Direction.Front);
    
        battleField.ScanBattlefield(archer);
        if(archerCheckpoint4.gridObject == null || archerCheckpoint4.gridObject == archer){
            print("Archer: Feld ist frei!");
            battleField.movingSystem.Move(archer, archerCheckpoint4.node, EnemiesStartWalk);
        }else{
            print("Archer: Gehe auf MC Feld!");
            battleField.movingSystem.Move(archer, mcCheckpoint4.node, EnemiesStartWalk);
        }
    }

    /// <summary>
    /// Each reinforcement is scanned before its move, the same as the player units.
    /// </summary>
    private void EnemiesStartWalk(){
        archer.FaceDirection(BattleCharacter.Direction.Front);

        battleField.ScanBattlefield(reinforcement1);
        battleField.movingSystem.Move(reinforcement1, reinforcement1Checkpoint2.node, EnemiesStartWalkCallback);
    }
    /// <summary>
    /// The hint plays between reinforcement1's and reinforcement2's second moves.
    /// </summary>
    private void EnemiesStartWalkCallback(){
        List<string> dialog = new List<string>();
        dialog.Add("Hint; When hiding in tall grass, enemies will only be able to spot you if they're directly next to you.\n\nHowever, attacking an enemy while hiding will reveal your position to them.;0;R");
        dialogManager.TriggerDialogue(dialog, Reinforcement1Moved2);
    }

    private void Reinforcement1Moved2(){
        reinforcement1.FaceDirection(BattleCharacter.Direction.Right);
        battleField.ScanBattlefield(reinforcement2);

        battleField.movingSystem.Move(reinforcement2, reinforcement2Checkpoint2.node, Reinforcement2Moved2);
    }

    private void Reinforcement2Moved2(){
        reinforcement2.FaceDirection(BattleCharacter.Direction.Back);
        battleField.ScanBattlefield(reinforcement3);
        battleField.movingSystem.Move(reinforcement3, reinforcement3Checkpoint2.node, Reinforcement3Moved2);
    }

    /// <summary>
    /// The camera returns to the main character for the enemies' lines. The final walk-off starts
    /// when the dialogue ends.
    /// </summary>
    private void Reinforcement3Moved2(){
        reinforcement3.FaceDirection(BattleCharacter.Direction.Left);
        battleField.moveCameraToUnit(mainCharacter);
        List<string> dialog = new List<string>();
        dialog.Add("Enemy; Damn, we've already lost sight of them! Hurry up!;0;R");
        dialog.Add("Enemy; If we hand over three of those treacherous knights in a single day, we're sure to be rewarded generously.;0;R");
        dialog.Add("Enemy; Don't let them escape!;0;R");
        dialogManager.TriggerDialogue(dialog, EnemyDialogFinished);
    }


    private void EnemyDialogFinished(){
        battleField.ScanBattlefield(reinforcement1);

        battleField.movingSystem.Move(reinforcement1, reinforcement1Checkpoint3.node, Reinforcement1Moved3);
    }

    /// <summary>
    /// Each reinforcement is removed with Death after reaching its third checkpoint, and the next
    /// one only starts after that.
    /// </summary>
    private void Reinforcement1Moved3(){
        reinforcement1.Death();
        battleField.ScanBattlefield(reinforcement2);

        battleField.movingSystem.Move(reinforcement2, reinforcement2Checkpoint3.node, Reinforcement2Moved3);
    }
    private void Reinforcement2Moved3(){
        reinforcement2.Death();
        battleField.ScanBattlefield(reinforcement3);

        battleField.movingSystem.Move(reinforcement3, reinforcement3Checkpoint3.node, Reinforcement3Moved3);
    }
    private void Reinforcement3Moved3(){
        reinforcement3.Death();
        EnemiesGone();
    }

    /// <summary>
    /// Reached after the last reinforcement is removed. The dialogue callback switches to Escape.
    /// </summary>
    private void EnemiesGone(){
        battleField.moveCameraToUnit(mainCharacter);
        List<string> dialog = new List<string>();
        dialog.Add("Yvain;...They're gone.;0;R");
        dialog.Add("Yvain;Did you hear that, Lionel? They've mentioned 'three' of us. That means there's already a knight from our order whom they've captured!;0;R");
        dialog.Add("Lionel;We're going to free him. Let's hurry to their camp while those searching for us are still distracted.;0;L");
        dialog.Add("Objective; Escape by moving all units to the exit!;0;L");
        dialog.Add("Hint; By dragging the Right Mouse Button, you can move the camera. \n\nUse the Mouse Wheel to zoom in or out.;0;L");
        dialogManager.TriggerDialogue(dialog, PlanDialogFinished);
    }

    /// <summary>
    /// The Escape case in DoScriptedStuff places the exit markers on the next turn after this
    /// EndTurn.
    /// </summary>
    private void PlanDialogFinished(){
        currentObjective.text = "Escape by moving all units to the exit!";

        battleField.moveCameraToPosition(EscapePoints[1]);
        currentState = LevelState.Escape;
        battleField.EndTurn();
    }

    /// <summary>
    /// Builds a reinforcement on the given field. The prefab must carry a BattleCharacter, or
    /// GetComponent returns null and the next line throws.
    /// </summary>
    private BattleCharacter SpawnCharacter(GameObject prefab, GridField spawnField){
        GameObject characterObject = Instantiate(prefab);
        BattleCharacter character = characterObject.GetComponent<BattleCharacter>();
        character.transform.position = spawnField.transform.position;
        character.position = spawnField;
        // Links the unit and the field both ways, so the field counts as taken, like the fields
        // that hold blocker.
        spawnField.gridObject = character;
        character.battleField = battleField;



        // Adds the unit to battleField.characters, next to the units already in the battle.
        battleField.characters.Add(character);
        return character;
    }
}
