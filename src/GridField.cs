/*
 * One board tile holding links to its four neighbours, precomputed attack and climb target lists,
 * a movement cost and the GridObject standing on it. It picks its material from its own state and
 * the battle field's turn state. Unity mouse callbacks go first to the battle field and then to
 * the occupant, and are dropped while the game is paused or battle input is blocked.
 */
using System.Collections.Generic;
using UnityEngine;


public class GridField : MonoBehaviour
{
    public BattleField battleField;

    [HideInInspector] public GridField FieldUp;
    [HideInInspector] public GridField FieldRight;
    [HideInInspector] public GridField FieldDown;
    [HideInInspector] public GridField FieldLeft;

    public List<GridField> SwordRange = new List<GridField>();
    public List<GridField> LanceRange = new List<GridField>();
    public List<GridField> BowRange = new List<GridField>();

    public List<GridField> ClimbingTarget = new List<GridField>();

    public float traversingCost = 1f;
    public bool grass = false;

    /// <summary>
    /// The occupant, or null; GridObject.Initialising, BattleCharacter.SetField, Cage and
    /// MoveableRock keep it in sync.
    /// </summary>
    [HideInInspector] public GridObject gridObject;

    [HideInInspector] public Node node;

    [HideInInspector] public BattleField.GridState fieldState = BattleField.GridState.None;

    [HideInInspector] public bool hovered = false;

    public void OnMouseEnter()
    {
        if (!PauseMenu.GameIsPaused && !battleField.inputBlocked)
        {
            battleField.GridMouseEnter(this);

            if (gridObject != null)
            {
                gridObject.GridMouseEnter(this);
            }
        }
    }

    public void OnMouseExit()
    {
        if (!PauseMenu.GameIsPaused && !battleField.inputBlocked)
        {
            battleField.GridMouseExit(this);

            if (gridObject != null)
            {
                gridObject.GridMouseExit(this);
            }
        }
    }


    public void OnMouseOver()
    {
        RaycastHit hit;

        if (!PauseMenu.GameIsPaused && !battleField.inputBlocked)
        {
            // A click counts only when the first collider hit by a ray from the main camera is
            // this tile, so a click landing on another object's collider is ignored here.
            if (Input.GetMouseButtonDown(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.transform.gameObject == this.gameObject)
                {
                    battleField.GridLMB(this);

                    if (gridObject != null)
                    {
                        gridObject.GridLMB(this);
                    }
                }
            }
        }
    }

    public void SetState(BattleField.GridState newState)
    {
        // Changing the state always refreshes the material.
        fieldState = newState;
        UpdateMaterial();
    }

    public BattleCharacter.Direction CheckNeighbourDirection(GridField neighbour)
    {
        // FieldRight maps to Left, and any tile that is not FieldUp, FieldRight or FieldDown maps
        // to Right.
        if (FieldUp == neighbour) return BattleCharacter.Direction.Front;
        else if (FieldRight == neighbour) return BattleCharacter.Direction.Left;
        else if (FieldDown == neighbour) return BattleCharacter.Direction.Back;
        else return BattleCharacter.Direction.Right;

    }

    ///
    /// All Material Functions
    /// 

    public void SetMaterial(Material material)
    {
        gameObject.GetComponent<MeshRenderer>().material = material;
    }
    public void SetHover(bool hovered)
    {
        this.hovered = hovered;
        UpdateMaterial();
    }
    public void UpdateMaterial()
    {
        // Moveable tiles show the info colour in the Info state, else the hover or plain colour;
        // Targetable tiles show attack colours only while Targeting and the info colour otherwise;
        // every other state gets the standard material.
        switch (fieldState)
        {
            case BattleField.GridState.Moveable:
                if (battleField.currentState == BattleField.TurnState.Info)
                {
                    SetMaterial(battleField.MoveableInfoMaterial);
                }
                else if (hovered)
                {
                    SetMaterial(battleField.MoveableHoverMaterial);
                }
                else
                {
                    SetMaterial(battleField.MoveableMaterial);
                }
                break;
            case BattleField.GridState.Targetable:
                if (battleField.currentState == BattleField.TurnState.Targeting)
                {
                    if (hovered)
                    {
                        SetMaterial(battleField.AttackHoverMaterial);
                    }
                    else
                    {
                        SetMaterial(battleField.AttackMaterial);
                    }
                }
                else
                {
                    SetMaterial(battleField.AttackInfoMaterial);
                }
                break;
            default:
                SetMaterial(battleField.StandardMaterial);
                break;
        }

        // Runs after the switch so it wins: the active unit's tile is highlighted unless the unit
        // is moving.
        if (gridObject != null && gridObject == battleField.activeUnit && battleField.currentState != BattleField.TurnState.Moving)
        {
            SetMaterial(battleField.MoveableHoverMaterial);
        }
    }

    public List<GridField> GetAttackRange(BattleCharacter.Weapon weaponType)
    {
        // Axe, Sword and Claw share the melee list. The tile's own list is returned, not a copy,
        // so a caller's changes alter the tile's data.
        switch (weaponType)
        {
            case BattleCharacter.Weapon.Axe:
            case BattleCharacter.Weapon.Sword:
            case BattleCharacter.Weapon.Claw:
                return SwordRange;
            case BattleCharacter.Weapon.Lance:
                return LanceRange;
            case BattleCharacter.Weapon.Bow:
                return BowRange;
            default:
                return new List<GridField>();

        }
    }
}
