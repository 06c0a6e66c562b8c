/*
 * Runs a turn-based grid battle. It collects the scene's fields and characters, orders the units
 * by speed, and cycles turns through a TurnState machine that it shares with the level script, the
 * AI and the movement system. Each turn starts in the Scripted state. InitialiseTurn then either
 * hands the unit to its AI or highlights the fields a player unit can reach, found by a Dijkstra
 * search over every field. Each move is pushed onto three parallel undo lists so a short
 * right-click can roll it back. Many actions hand control back to the level script through
 * ScriptCheck.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleField : MonoBehaviour
{
    public Material StandardMaterial;
    public Material MoveableMaterial;
    public Material MoveableHoverMaterial;
    public Material MoveableInfoMaterial;
    public Material AttackMaterial;
    public Material AttackHoverMaterial;
    public Material AttackInfoMaterial;
    public Material InteractionInfoMaterial;

    public CameraMovement cameraMovement;

    [HideInInspector] public bool endTurnAfterTime = false;
    /// <summary>
    /// Seconds left before an automatic EndTurn once endTurnAfterTime is set; put back to 3 each
    /// time it fires.
    /// </summary>
    private float endTurnTimer = 3f;

    [HideInInspector] public bool inputBlocked = false;
    [HideInInspector] public bool attackForbidden = false;


    public float movementAcceleration = 1f;
    public readonly float movementAccelerationMax = 2f;

    public VisibilitySystem visibilitySystem;
    public LevelScript levelScript;
    public Moving movingSystem;
    [HideInInspector] public bool activeDialogue = false;

    public AudioController audioController;
    public TurnOrderUI turnOrderUI;
    public CanvasGroup ui;

    [HideInInspector] public List<GridField> grids;
    [HideInInspector] public List<BattleCharacter> characters;
    [HideInInspector] public BattleCharacter activeUnit;
    /// <summary>
    /// Undo stack of positions, newest at index 0. MoveTo pushes onto it, oldDirections and
    /// previousMovesLeft together, and CancelMovement pops all three, so index 0 of each list
    /// describes the same move.
    /// </summary>
    [HideInInspector] public List<GridField> oldPositions;
    [HideInInspector] public List<BattleCharacter.Direction> oldDirections;
    /// <summary>
    /// Weapon type recorded by PlayerDeath before the level script's condition check; Claw until a
    /// death is recorded.
    /// </summary>
    [HideInInspector] public BattleCharacter.Weapon playerDeath = BattleCharacter.Weapon.Claw;
    [HideInInspector] public List<Node> allNodes;
    [HideInInspector] public List<Node> accessibleNodes;
    [HideInInspector] public List<GridField> targetableFields;
    /// <summary>
    /// Time.time of the latest right-button press. Update treats a release within 0.2 s as a click
    /// and resets this to 0 on every release.
    /// </summary>
    double mouseDownTime = 0;
    [HideInInspector] public TurnState currentState;
    /// <summary>
    /// State restored by ResetTurn after an info view, a climb start or an interaction start.
    /// </summary>
    TurnState oldState;
    /// <summary>
    /// Moves left before each move, newest first, restored by CancelMovement.
    /// </summary>
    [HideInInspector] public List<float> previousMovesLeft;

    private Button moveButton;
    private Button attackButton;
    private GameObject objectiveCanvas;

    [HideInInspector] public bool gameOver = false;
    [HideInInspector] public bool lancerFreed = false;
    [HideInInspector] public enum TurnState
    {
        Initial,
        Moving,
        Climbing,
        StartClimbing,
        StartRescue,
        StartInteraction,
        Rescue,
        Interacting,
        Process,
        Targeting,
        Attacking,
        Info,
        Scripted,
        AI,
        Idle
    }

    [HideInInspector] public enum GridState
    {
        Standard,
        Moveable,
        Targetable,
        None
    }

    [HideInInspector] public List<UIClimbArrow> climbArrows;

    void Start()
    {
        moveButton = GameObject.Find("MoveButton").GetComponent<Button>();
        attackButton = GameObject.Find("AttackButton").GetComponent<Button>();
        objectiveCanvas = GameObject.Find("ObjectivePanel");

        HideUI();
        GridField[] gridFields = FindObjectsOfType<GridField>();
        grids = new List<GridField>();
        foreach (GridField field in gridFields)
        {
            grids.Add(field);
            field.battleField = this;
        }
        foreach (UIClimbArrow arrow in FindObjectsOfType<UIClimbArrow>()) {
            climbArrows.Add(arrow);
        }
        BattleCharacter[] battleCharacters = FindObjectsOfType<BattleCharacter>();
        characters = new List<BattleCharacter>();
        foreach (BattleCharacter character in battleCharacters)
        {
            characters.Add(character);
        }
        // Highest spd first, because FindObjectsOfType gives no fixed order; e.g. spd 7, 3, 5
        // sorts to 7, 5, 3. List.Sort is not stable, so units with equal spd can come out in
        // either order.
        characters.Sort(delegate (BattleCharacter x, BattleCharacter y)
        {
            return y.spd.CompareTo(x.spd);
        });
        foreach (GridObject gridObject in FindObjectsOfType<GridObject>())
        {
            gridObject.Initialising();
        }
        StartTurn();
    }
    void Update()
    {
        // The timer keeps running during a dialogue but fires only once no dialogue is active.
        if (endTurnAfterTime)
        {
            endTurnTimer -= Time.deltaTime;
            if (endTurnTimer < 0 && !activeDialogue)
            {
                EndTurnAfterTime();
            }
        }
        if (!PauseMenu.GameIsPaused && !inputBlocked)
        {
            // The press time is recorded so that a quick release can be told apart from a held
            // button, which CameraMovement uses for drag panning.
            if (Input.GetMouseButtonDown(1))
            {
                mouseDownTime = Time.time;
            }
            if (Input.GetKeyDown("space"))
            {
                moveCameraToUnit(activeUnit);
            }
            // Each case acts only on a right-click released within 0.2 s of the press; longer
            // holds are left to camera dragging.
            switch (currentState)
            {
                case TurnState.Initial:
                    if (Input.GetMouseButtonUp(1) && (Time.time - mouseDownTime) < 0.2)
                    {
                        ScriptCheck();
                    }
                    break;
                case TurnState.Process:
                    // Undo needs at least one recorded move; BlockCancelMovement empties
                    // oldPositions to switch this off.
                    if (Input.GetMouseButtonUp(1) && (Time.time - mouseDownTime) < 0.2 && (oldPositions.Count > 0))
                    {
                        CancelMovement();
                    }
                    break;
                case TurnState.Targeting:
                    if (Input.GetMouseButtonUp(1) && (Time.time - mouseDownTime) < 0.2)
                    {
                        // Leaves targeting: clears the highlighted weapon range and hands control
                        // back to the level script.
                        ResetFieldState(targetableFields);
                        ScriptCheck();
                    }
                    break;
                // Info, StartClimbing and StartInteraction all return to oldState through
                // ResetTurn.
                case TurnState.Info:
                    if (Input.GetMouseButtonUp(1) && (Time.time - mouseDownTime) < 0.2)
                    {
                        ResetTurn();
                    }
                    break;
                case TurnState.StartClimbing:
                    if (Input.GetMouseButtonUp(1) && (Time.time - mouseDownTime) < 0.2)
                    {
                        ResetTurn();
                    }
                    break;
                case TurnState.StartInteraction:
                    if (Input.GetMouseButtonUp(1) && (Time.time - mouseDownTime) < 0.2)
                    {
                        ResetTurn();
                    }
                    break;
                default:
                    break;
            }
            // Reset after the switch so that a release is only matched against the press that
            // started it.
            if (Input.GetMouseButtonUp(1))
            {
                mouseDownTime = 0;
            }
        }
    }
    /// <summary>
    /// Clears the flag and puts the timer back to 3 seconds before ending the turn, so the next
    /// countdown starts fresh.
    /// </summary>
    void EndTurnAfterTime()
    {
        endTurnAfterTime = false;
        endTurnTimer = 3;
        EndTurn();
    }
    /// <summary>
    /// Hover highlighting is suppressed in the Info, Process, Scripted and AI states. On a Moveable
    /// field the visibility check runs in any state, but the path preview runs only in Initial.
    /// Other fields just refresh their material.
    /// </summary>
    public void GridMouseEnter(GridField field)
    {
        if (currentState != TurnState.Info && currentState != TurnState.Process && currentState != TurnState.Scripted && currentState != TurnState.AI)
        {
            field.SetHover(true);
        }
        GridState state = field.fieldState;
        switch (state)
        {
            case GridState.Moveable:
                visibilitySystem.CheckVisibility(field);
                if (currentState == TurnState.Initial)
                {
                    ShowPath(field);
                }
                break;
            default:
                field.UpdateMaterial();
                break;
        }
    }
    /// <summary>
    /// Only Moveable fields react: in Initial the click moves the unit there, and in StartClimbing
    /// it climbs there. Any other click only clears visibility.
    /// </summary>
    public void GridLMB(GridField field)
    {
        visibilitySystem.ResetVisibility();
        if (field.fieldState == GridState.Moveable)
        {
            if (currentState == TurnState.Initial)
            {
                MoveTo(field);
            }
            else if (currentState == TurnState.StartClimbing)
            {
                ClimbTo(field);
            }
        }
    }
    public void GridMouseExit(GridField field)
    {
        visibilitySystem.ResetVisibility();
        field.SetHover(false);
    }
    /// <summary>
    /// Always takes characters[0] as the active unit. It resets the undo lists, with oldDirections
    /// starting from the current facing, and refills movesLeft. It then leaves the state as
    /// Scripted and runs the level script; InitialiseTurn is what switches to Initial.
    /// </summary>
    void StartTurn()
    {
        print("StartTurn()");
        activeUnit = characters[0];
        turnOrderUI.UpdateTurnOrder(characters);
        oldPositions = new List<GridField>();
        oldDirections = new List<BattleCharacter.Direction>() { activeUnit.facingDirection };
        previousMovesLeft = new List<float>();
        activeUnit.movesLeft = activeUnit.mov;
        currentState = TurnState.Scripted;
        levelScript.DoScriptedStuff();
    }
    /// <summary>
    /// A unit with an IndividualAI component starts its AI turn. Any other unit gets its reachable
    /// fields computed and the camera moved to it.
    /// </summary>
    public void InitialiseTurn()
    {
        print("InitialiseTurn()");
        currentState = TurnState.Initial;
        IndividualAI AI = activeUnit.GetComponent<IndividualAI>();
        ToggleClimbArrows(activeUnit);
        if (AI != null)
        {
            AI.AIStartTurn(this);
        }
        else
        {
            HideUI();
            CalculatePaths(activeUnit);
            moveCameraToUnit(activeUnit);
        }
    }
    /// <summary>
    /// While the state is Scripted, GridMouseEnter shows no hover and Update's switch has no case
    /// for it.
    /// </summary>
    void ScriptCheck()
    {
        print("ScriptCheck");
        currentState = TurnState.Scripted;
        levelScript.CheckConditions();
    }
    /// <summary>
    /// After the arrows are toggled, non-player units return before the state changes. Player units
    /// get their paths recomputed from the moves they have left, and the action menu is shown at
    /// the unit.
    /// </summary>
    public void ProcessTurn()
    {
        ToggleClimbArrows(activeUnit);
        if (activeUnit.getFaction() != GridObject.Faction.Player) return;
        currentState = TurnState.Process;
        ui.transform.position = activeUnit.transform.position;
        CalculatePaths(activeUnit);
        ShowUI();
    }
    /// <summary>
    /// Clears every field first so only the weapon range from the unit's current field stays
    /// marked.
    /// </summary>
    public void TargetTurn()
    {
        currentState = TurnState.Targeting;
        HideUI();
        ResetFieldState(grids);
        ShowAttackRange(activeUnit.position, activeUnit.weaponType);
    }
    /// <summary>
    /// Rotates the queue: the active unit at index 0 is appended and the first entry removed, e.g.
    /// [A, B, C] becomes [B, C, A]. Its moves are refilled and all field states cleared before the
    /// next StartTurn.
    /// </summary>
    public void EndTurn()
    {
        print("EndTurn()");
        inputBlocked = false;
        HideUI();
        activeUnit.movesLeft = activeUnit.mov;
        characters.Add(activeUnit);
        characters.RemoveAt(0);
        ResetFieldState(grids);
        StartTurn();
    }
    /// <summary>
    /// oldState is saved only when the view is not already Info, so looking at several units in a
    /// row still returns to the pre-info state. Choosing the active unit itself goes straight to
    /// ResetTurn, which restores oldState.
    /// </summary>
    public void InfoTurn(BattleCharacter viewingUnit)
    {
        HideUI();
        ToggleClimbArrows(viewingUnit);
        if (currentState != TurnState.Info) { oldState = currentState; }
        if (viewingUnit != activeUnit)
        {
            currentState = TurnState.Info;
            CalculatePaths(viewingUnit);
        }
        else
        {
            currentState = TurnState.Initial;
            ResetTurn();
        }

    }
    /// <summary>
    /// A restored Initial state gets its reachable fields redrawn, and Process goes back through
    /// ScriptCheck. Any other restored state only gets the state value back.
    /// </summary>
    public void ResetTurn()
    {
        currentState = oldState;
        switch (currentState)
        {
            case TurnState.Initial:
                moveCameraToUnit(activeUnit);
                CalculatePaths(activeUnit);
                break;
            case TurnState.Process:
                moveCameraToUnit(activeUnit);
                ScriptCheck();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Marks the empty climbing targets of the unit's field as Moveable, so clicking one reaches
    /// ClimbTo through GridLMB; occupied targets stay Standard.
    /// </summary>
    public void StartClimbing()
    {
        HideUI();
        oldState = currentState;
        currentState = TurnState.StartClimbing;
        ResetFieldState(grids);
        foreach (GridField field in activeUnit.position.ClimbingTarget)
        {
            if (field.gridObject == null)
            {
                field.SetState(GridState.Moveable);
            }
        }
        moveCameraToUnit(activeUnit);
    }
    /// <summary>
    /// Fields in the Sword range of the unit's field that hold a Prisoner become Moveable.
    /// </summary>
    public void StartRescue()
    {
        HideUI();
        currentState = TurnState.StartRescue;
        ResetFieldState(grids);
        foreach (GridField field in activeUnit.position.GetAttackRange(BattleCharacter.Weapon.Sword))
        {
            if (field.gridObject != null)
            {
                if (field.gridObject is Prisoner)
                {
                    field.SetState(GridState.Moveable);
                }
            }
        }
        moveCameraToUnit(activeUnit);
    }
    /// <summary>
    /// Same pattern for InteractionObject occupants. oldState is saved first so that Update's
    /// right-click handler can return through ResetTurn.
    /// </summary>
    public void StartInteraction()
    {
        HideUI();
        oldState = currentState;
        currentState = TurnState.StartInteraction;
        ResetFieldState(grids);
        foreach (GridField field in activeUnit.position.GetAttackRange(BattleCharacter.Weapon.Sword))
        {
            if (field.gridObject != null)
            {
                if (field.gridObject is InteractionObject)
                {
                    field.SetState(GridState.Moveable);
                }
            }
        }
        moveCameraToUnit(activeUnit);
    }
    /// <summary>
    /// Pushes the pre-move position, facing and moves left onto the undo lists before moving.
    /// target.node is the Node stored by CalculatePaths. When that node's field is the unit's own
    /// field, no animation runs and ScriptCheck is called at once; otherwise ScriptCheck runs as
    /// the movement's finish callback.
    /// </summary>
    public void MoveTo(GridField target)
    {
        currentState = TurnState.Moving;
        oldPositions.Insert(0, activeUnit.position);
        oldDirections.Insert(0, activeUnit.facingDirection);
        previousMovesLeft.Insert(0, activeUnit.movesLeft);
        if (target.node.GetField() != activeUnit.position)
        {
            movingSystem.Move(activeUnit, target.node, new Moving.OnAnimationFinished(ScriptCheck));
        }
        else
        {
            ScriptCheck();
        }
        ResetFieldState(grids);
    }
    public void ClimbTo(GridField target)
    {
        currentState = TurnState.Climbing;
        activeUnit.Climb(target);
        ResetFieldState(grids);
    }
    /// <summary>
    /// Only the weapon-range highlight is cleared, using the list that ShowAttackRange stored.
    /// </summary>
    public void Attack(GridObject target)
    {
        currentState = TurnState.Attacking;
        ResetFieldState(targetableFields);
        activeUnit.Attack(target);
    }
    /// <summary>
    /// Ignored while an attack is under way and for non-player units. Pops the newest entry of each
    /// undo list, so calling it with empty lists throws; Update checks oldPositions first.
    /// </summary>
    public void CancelMovement()
    {
        if (currentState == TurnState.Attacking) return;
        if (activeUnit.getFaction() != GridObject.Faction.Player) return;
        HideUI();
        activeUnit.SetField(oldPositions[0]);
        oldPositions.RemoveAt(0);
        activeUnit.FaceDirection(oldDirections[0]);
        oldDirections.RemoveAt(0);
        activeUnit.movesLeft = previousMovesLeft[0];
        previousMovesLeft.RemoveAt(0);
        ScriptCheck();
    }
    /// <summary>
    /// Clearing only the position stack is enough to stop Update's cancel check.
    /// </summary>
    public void BlockCancelMovement()
    {
        oldPositions.Clear();
    }
    public void GameOver()
    {
        print("this.gameOver = true;");
        this.gameOver = true;
    }
    public void LancerFreed(BattleCharacter newLancer)
    {
        this.lancerFreed = true;
        levelScript.lancerFreed = newLancer;
    }
    /// <summary>
    /// Paints all accessible fields Moveable with no hover, then hovers the shortest path to the
    /// target; an unreachable target leaves nothing hovered.
    /// </summary>
    public void ShowPath(GridField target)
    {
        foreach (Node node in accessibleNodes)
        {
            node.GetField().SetState(GridState.Moveable);
            node.GetField().SetHover(false);
        }
        foreach (Node node in GetShortestPath(accessibleNodes, target))
        {
            node.GetField().SetHover(true);
        }
    }
    public void ShowMoveable(List<Node> moveableNodes)
    {
        foreach (Node node in moveableNodes)
        {
            node.GetField().SetState(GridState.Moveable);
        }
    }
    /// <summary>
    /// Null entries are skipped.
    /// </summary>
    public void ResetFieldState(List<GridField> fields)
    {
        foreach (GridField field in fields)
        {
            if (field != null)
            {
                field.SetState(GridState.Standard);
                field.SetHover(false);
            }
        }
    }
    /// <summary>
    /// Stores the range in targetableFields; fields already Moveable keep that state.
    /// </summary>
    public void ShowAttackRange(GridField position, BattleCharacter.Weapon weaponType)
    {
        targetableFields = position.GetAttackRange(weaponType);
        foreach (GridField field in targetableFields)
        {
            if (field.fieldState != BattleField.GridState.Moveable)
            {
                field.SetState(GridState.Targetable);
            }
        }
    }
    public void PlayerDeath(BattleCharacter.Weapon weaponType)
    {
        print("PlayerDeath");
        playerDeath = weaponType;
        ScriptCheck();
    }
    public void HideUI()
    {
        ui.gameObject.SetActive(false);
    }
    public void ShowUI()
    {
        ui.gameObject.SetActive(true);
        ui.transform.position = activeUnit.transform.position;
        // Move is disabled once movesLeft reaches 0 or below.
        if (activeUnit.movesLeft <= 0)
        {
            moveButton.interactable = false;
        }
        else
        {
            moveButton.interactable = true;
        }
        if (attackForbidden)
        {
            attackButton.interactable = false;
        }
        else
        {
            attackButton.interactable = true;
        }
        // Climb is shown only for climbers. It is enabled when the field has a climbing target and
        // moves remain.
        if (activeUnit.climbAbility)
        {
            ui.gameObject.GetComponent<ContextMenu>().Climb.gameObject.SetActive(true);
            if (activeUnit.climbAbility && activeUnit.position.ClimbingTarget.Count != 0 && activeUnit.movesLeft > 0)
            {
                ui.gameObject.GetComponent<ContextMenu>().Climb.interactable = true;
            }
            else
            {
                ui.gameObject.GetComponent<ContextMenu>().Climb.interactable = false;
            }
        }
        else
        {
            ui.gameObject.GetComponent<ContextMenu>().Climb.gameObject.SetActive(false);
        }
        // Rescue and Interact start hidden. Each is shown when a Prisoner or an InteractionObject,
        // respectively, stands in the Sword range of the unit's field.
        ui.gameObject.GetComponent<ContextMenu>().Rescue.gameObject.SetActive(false);
        foreach (GridField field in activeUnit.position.GetAttackRange(BattleCharacter.Weapon.Sword))
        {
            if (field.gridObject is Prisoner)
            {
                ui.gameObject.GetComponent<ContextMenu>().Rescue.gameObject.SetActive(true);
            }
        }
        ui.gameObject.GetComponent<ContextMenu>().Interact.gameObject.SetActive(false);
        foreach (GridField field in activeUnit.position.GetAttackRange(BattleCharacter.Weapon.Sword))
        {
            if (field.gridObject is InteractionObject)
            {
                ui.gameObject.GetComponent<ContextMenu>().Interact.gameObject.SetActive(true);
            }
        }
    }
    public void ToggleObjective(bool active)
    {
        objectiveCanvas.SetActive(active);
    }
    /// <summary>
    /// Every arrow follows the given unit's climbAbility.
    /// </summary>
    public void ToggleClimbArrows(BattleCharacter unit) {
        foreach (UIClimbArrow arrow in climbArrows) {
			arrow.SetClimbingActive(unit.climbAbility);
		}
    }
    public void moveCameraToPosition(GridField position)
    {
        cameraMovement.translateCameraTo(position.transform.position);
    }
    public void moveCameraToUnit(BattleCharacter unit)
    {
        cameraMovement.translateCameraTo(unit.transform.position);
    }
    /// <summary>
    /// movesLeft is truncated to an int, so 3.7 moves reach only fields at distance 3 or less. Each
    /// accessible field becomes Moveable and gets its Node, which MoveTo reads. The attack range
    /// from all those fields is marked last.
    /// </summary>
    public void CalculatePaths(BattleCharacter unit)
    {

        GridField startField = unit.position;

        int mov = (int)unit.movesLeft;
        allNodes = Dijkstra(startField);
        ResetFieldState(grids);

        accessibleNodes = GetAccessibleNodes(allNodes, mov);
        foreach (Node node in accessibleNodes)
        {
            GridField field = node.GetField();
            field.SetState(GridState.Moveable);
            field.node = node;
        }
        TotalAttackRange(GetGridFields(accessibleNodes), unit);

    }
    /// <summary>
    /// For every reachable field, fields in weapon range that are not Moveable become Targetable.
    /// The exception is a field holding a unit of the same faction: it is never targeted and gets
    /// the info material only if it is in the reachable list.
    /// </summary>
    void TotalAttackRange(List<GridField> reachableFields, BattleCharacter unit)
    {
        foreach (GridField field in reachableFields)
        {
            foreach (GridField n in field.GetAttackRange(unit.weaponType))
            {
                if (n.fieldState != BattleField.GridState.Moveable)
                {
                    if ((n.gridObject != null) && (n.gridObject.getFaction() == unit.faction))
                    {
                        if (reachableFields.Contains(n))
                        {
                            n.SetMaterial(MoveableInfoMaterial);
                        }
                    }
                    else
                    {
                        n.SetState(GridState.Targetable);
                    }
                }
            }

        }
    }
    /// <summary>
    /// The start node gets distance 0 and index 0, and every other field gets Infinity. Each pass
    /// removes the head of the queue, passes the rest of the queue to VisitAllNeighbours and
    /// re-sorts by distance, so the closest remaining node is taken next. The method also
    /// overwrites the allNodes field.
    /// </summary>
    List<Node> Dijkstra(GridField start)
    {
        List<Node> queue = new List<Node>();
        allNodes = new List<Node>();
        Node startNode = new Node(start, 0);
        for (int i = 0; i < grids.Count; i++)
        {
            if (grids[i] != start)
            {
                Node newNode = new Node(grids[i], Mathf.Infinity);
                allNodes.Add(newNode);
                queue.Add(newNode);
            }
        }
        allNodes.Insert(0, startNode);
        queue.Insert(0, startNode);

        while (queue.Count > 0)
        {
            Node node = queue[0];
            queue.Remove(node);
            node.VisitAllNeighbours(queue);
            queue.Sort(delegate (Node x, Node y)
            {
                return x.GetDistance().CompareTo(y.GetDistance());
            });
        }
        return allNodes;
    }
    /// <summary>
    /// Follows GetPrevious links back from the target's node, inserting at the front, so the path
    /// runs from the start node to the target. A target not in the list gives an empty path.
    /// </summary>
    List<Node> GetShortestPath(List<Node> accessible_nodes, GridField target)
    {
        List<Node> path = new List<Node>();
        Node current = accessible_nodes.Find(delegate (Node node)
        {
            return (node.GetField() == target);
        }
        );
        if (current != null)
        {
            while (current != null)
            {
                path.Insert(0, current);
                current = current.GetPrevious();
            }
        }


        return path;
    }
    /// <summary>
    /// The bound is inclusive: a distance equal to max_distance counts, and Infinity never does.
    /// </summary>
    List<Node> GetAccessibleNodes(List<Node> all_nodes, float max_distance)
    {
        List<Node> nodes = new List<Node>();
        foreach (Node node in all_nodes)
        {
            if (node.GetDistance() <= max_distance)
            {
                nodes.Add(node);
            }
        }

        return nodes;
    }
    List<GridField> GetGridFields(List<Node> nodes)
    {
        List<GridField> gridFields = new List<GridField>();
        foreach (Node node in nodes)
        {
            gridFields.Add(node.GetField());
        }
        return gridFields;
    }
    /// <summary>
    /// Like CalculatePaths but over every field and with no highlighting. It leaves allNodes and
    /// each field's node set from the character's position, and AIGetNearestReachableNode reads
    /// those.
    /// </summary>
    public void ScanBattlefield(BattleCharacter character)
    {
        GridField startField = character.position;

        allNodes = Dijkstra(startField);
        foreach (Node node in allNodes)
        {
            node.GetField().node = node;
        }
    }

    /// <summary>
    /// Needs allNodes from ScanBattlefield. It walks the path from its start and keeps the last
    /// node within activeUnit.movesLeft: with distances 0, 1, 2, 3 and 2.5 moves left it returns
    /// the node at 2. It returns at the first node out of range, so accessibleNodes is updated only
    /// when the whole path is in range. An unknown target gives null.
    /// </summary>
    public Node AIGetNearestReachableNode(GridField DestinationField)
    {
        List<Node> path = GetShortestPath(allNodes, DestinationField);
        Node nextMove = null;

        foreach (Node node in path)
        {
            if (node.GetDistance() <= activeUnit.movesLeft)
            {
                nextMove = node;
            }
            else
            {
                return nextMove;
            }

        }
        accessibleNodes = GetAccessibleNodes(allNodes, activeUnit.movesLeft);

        return nextMove;
    }
    public void PlaySound(int index)
    {
        audioController.PlaySound(index);
    }
}
