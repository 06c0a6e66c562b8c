/*
 * A pushable rock that, during an interaction turn, predicts and then plays out a roll away from
 * the active unit. Hovering its tile runs PredictRolling, which uses RecursivePathFinding to fill
 * rollingPath, paints the path and previews damage; leaving restores the tiles. A click starts the
 * roll: RecursiveRolling damages each tile's occupant and sets the next target, and Update moves
 * the rock there and calls back on arrival. The last step applies fall damage, settles or removes
 * the rock and ends the turn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoveableRock : InteractionObject
{
    public int atk;
    /// <summary>
    /// Each entry pairs a tile on the roll with the range the rock had when entering it; that value
    /// serves as the speed for damage.
    /// </summary>
    List<Tuple<GridField, float>> rollingPath = new List<Tuple<GridField, float>>();
    /// <summary>
    /// Roll budget: reset to 1 for each prediction, reduced by 0.5 per tile and 0.25 more per
    /// occupied tile, and raised by twice each drop in height.
    /// </summary>
    float range;
    bool isRolling;
    float animationSpeed = 1f;
    GridField[] foundObjects;
    /// <summary>
    /// Set when the roll ends by dropping 0.5 or more onto a flat tile; the landing tile's
    /// surroundings then take fall damage.
    /// </summary>
    bool fallen;
    int iteration;
    Vector3 newPosition;
    OnFullAnimationFinished EndCallBackFunction;
    OnAnimationFinished CallBackFunction;

    /// <summary>
    /// OnAnimationFinished takes a callback of its own type, so RecursiveRolling can pass itself
    /// and be re-invoked one step at a time.
    /// </summary>
    public delegate void OnAnimationFinished(OnAnimationFinished callback);
    public delegate void OnFullAnimationFinished();


    // Start is called before the first frame update
    void Start()
    {
        // Every tile in the scene is cached once for the neighbour search; tiles created after
        // Start are not in the cache.
        foundObjects = FindObjectsOfType<GridField>();
        // Animator speed 0 freezes the rolling animation until Update runs it during a roll.
        GetComponent<Animator>().speed = 0f;
    }

    private void Update()
    {
        if (isRolling)
        {
            GetComponent<Animator>().speed = animationSpeed;
            Vector3 previousPosition = transform.position;

            // Moves at 2 units per second; the callback fires on the frame after arrival, when the
            // start-of-frame position already equals the target.
            transform.position = Vector3.MoveTowards(previousPosition, newPosition, Time.deltaTime * 2f);
            if (previousPosition == newPosition)
            {
                CallBackFunction?.Invoke(RecursiveRolling);
            }
        }
    }

    public override void Initialising()
    {
        base.Initialising();
    }

    public override void GridLMB(GridField field)
    {
        if (field.battleField.currentState == BattleField.TurnState.StartInteraction)
        {
            // A non-empty rollingPath here is what lets the end branch of RecursiveRolling read
            // its last entry.
            if (field.fieldState == BattleField.GridState.Moveable && rollingPath.Count > 0)
            {
                field.battleField.currentState = BattleField.TurnState.Interacting;
                field.battleField.ResetFieldState(field.battleField.grids);
                // Pushing uses up the active unit's moves.
                field.battleField.activeUnit.movesLeft = 0f;
                // Rolls along the path PredictRolling built on hover; a rock with no predicted
                // path is not pushed.
                StartRollingStone(StoneRollFinished);
            }
        }
    }

    public void StoneRollFinished()
    {
        battleField.endTurnAfterTime = true;
    }

    public override void GridMouseEnter(GridField field)
    {
        if (field.battleField.currentState == BattleField.TurnState.StartInteraction)
        {
            if (field.fieldState == BattleField.GridState.Moveable)
            {
                PredictRolling(field);
            }
        }
    }
    public override void GridMouseExit(GridField field)
    {
        if (field.battleField.currentState == BattleField.TurnState.StartInteraction)
        {
            if (field.fieldState == BattleField.GridState.Moveable)
            {

                // Every tile PredictRolling painted on the path is reset to the standard material
                // and its occupant's HP preview is cleared.
                foreach (var item in rollingPath)
                {
                    item.Item1.SetMaterial(field.battleField.StandardMaterial);
                    if (item.Item1.gridObject != null)
                    {
                        if (item.Item1.gridObject is BattleCharacter)
                        {
                            ((BattleCharacter)item.Item1.gridObject).characterUI.PredictFinish();
                        }
                        else if (item.Item1.gridObject is DestructableObject)
                        {
                            ((DestructableObject)item.Item1.gridObject).objectUI.PredictFinish();
                        }
                    }
                }
                // When fallen, the whole melee range of the last tile is reset, including higher
                // tiles that PredictRolling never painted.
                if (fallen)
                {
                    foreach (var item in rollingPath[rollingPath.Count - 1].Item1.GetAttackRange(BattleCharacter.Weapon.Sword))
                    {
                        item.SetMaterial(field.battleField.StandardMaterial);
                        if (item.gridObject != null)
                        {
                            if (item.gridObject is BattleCharacter)
                            {
                                ((BattleCharacter)item.gridObject).characterUI.PredictFinish();
                            }
                            else if (item.gridObject is DestructableObject)
                            {
                                ((DestructableObject)item.gridObject).objectUI.PredictFinish();
                            }
                        }
                    }
                }
            }
        }
    }

    public void PredictRolling(GridField field)
    {
        range = 1f;
        fallen = false;
        rollingPath.Clear();
        // The push direction runs from the active unit's tile to the rock's tile in the xz plane;
        // for an adjacent unit this is one tile step, which RecursivePathFinding adds to each
        // position.
        Vector3 Direction = position.gameObject.transform.position - field.battleField.activeUnit.position.gameObject.transform.position;
        Vector2 newDirection = new Vector2(Direction.x, Direction.z);
        RecursivePathFinding(field, newDirection);



        foreach (var item in rollingPath)
        {
            item.Item1.SetMaterial(field.battleField.AttackMaterial);
            if (item.Item1.gridObject != null)
            {
                if (item.Item1.gridObject is BattleCharacter)
                {
                    ((BattleCharacter)item.Item1.gridObject).characterUI.PredictHp(CalcCurrentDamage(item.Item2, item.Item1.gridObject));
                }
                else if (item.Item1.gridObject is DestructableObject)
                {
                    ((DestructableObject)item.Item1.gridObject).objectUI.PredictHp(CalcCurrentDamage(item.Item2, item.Item1.gridObject));
                }
            }
        }
        if (fallen)
        {
            // fallen is only set after a tile was added, so a last entry exists here.
            Tuple<GridField, float> FinalField = rollingPath[rollingPath.Count - 1];
            foreach (GridField item in FinalField.Item1.GetAttackRange(BattleCharacter.Weapon.Sword))
            {
                // Only tiles at or below the landing tile are affected by the fall, matching
                // HitGround.
                if (item.transform.position.y <= FinalField.Item1.transform.position.y)
                {
                    item.SetMaterial(field.battleField.AttackInfoMaterial);
                    if (item.gridObject != null)
                    {
                        if (item.gridObject is BattleCharacter)
                        {
                            ((BattleCharacter)item.gridObject).characterUI.PredictHp(CalcCurrentDamage(FinalField.Item2, item.gridObject));
                        }
                        else if (item.gridObject is DestructableObject)
                        {
                            ((DestructableObject)item.gridObject).objectUI.PredictHp(CalcCurrentDamage(FinalField.Item2, item.gridObject));
                        }
                    }
                }
            }
        }


    }
    public void RecursivePathFinding(GridField currentField, Vector2 currentDirection)
    {

        // The next tile is the one whose xz position equals the current one plus the direction
        // exactly, so tiles must sit on exact grid coordinates to be found.
        Vector2 current = new Vector2(currentField.gameObject.transform.position.x, currentField.gameObject.transform.position.z);
        foreach (GridField foundObj in foundObjects)
        {
            Vector2 found = new Vector2(foundObj.gameObject.transform.position.x, foundObj.gameObject.transform.position.z);

            if (current + currentDirection == found)
            {
                // height is the drop from the current tile to the next one; a higher tile is not
                // entered.
                float height = (currentField.gameObject.transform.position.y - foundObj.gameObject.transform.position.y);
                if (height >= 0)
                {


                    if (range > 0)
                    {
                        // An occupied tile at the same height as the rock's own tile blocks the
                        // roll, which stops before it; occupants on lower tiles are rolled
                        // through.
                        if (foundObj.gridObject != null && position.transform.position.y == foundObj.transform.position.y)
                        {
                            //It can stop moving here
                        }
                        else
                        {
                            rollingPath.Add(new Tuple<GridField, float>(foundObj, range));

                            // On flat empty ground the first tile is entered with range 1, leaving
                            // 0.5, and the second with 0.5, leaving 0. The next tile fails range >
                            // 0, so the rock rolls two tiles. A drop of 1 adds 2 to the range.
                            range -= 0.5f;
                            range += 2 * height;


                            if (foundObj.gridObject != null)
                            {
                                range -= 0.25f;
                            }
                            FieldBuilderScript currentFieldScript = foundObj.GetComponent<FieldBuilderScript>();
                            // A flat tile continues the roll in the same direction unless the drop
                            // into it was 0.5 or more, in which case the rock falls and stops. A
                            // sloped tile turns the roll toward its strictly lowest edge; with no
                            // strictly lowest edge the roll stops there.
                            if (currentFieldScript.topHeight == currentFieldScript.downHeight && currentFieldScript.downHeight == currentFieldScript.leftHeight && currentFieldScript.leftHeight == currentFieldScript.rightHeight)
                            {
                                if (height < 0.5)
                                {
                                    RecursivePathFinding(foundObj, currentDirection);
                                }
                                else
                                {
                                    fallen = true;
                                }

                            }
                            else
                            {
                                if (currentFieldScript.topHeight < currentFieldScript.downHeight && currentFieldScript.topHeight < currentFieldScript.leftHeight && currentFieldScript.topHeight < currentFieldScript.rightHeight)
                                {
                                    Vector2 direction = new Vector2(0, 1);
                                    RecursivePathFinding(foundObj, direction);
                                }
                                else if (currentFieldScript.downHeight < currentFieldScript.topHeight && currentFieldScript.downHeight < currentFieldScript.leftHeight && currentFieldScript.downHeight < currentFieldScript.rightHeight)
                                {
                                    Vector2 direction = new Vector2(0, -1);
                                    RecursivePathFinding(foundObj, direction);
                                }
                                else if (currentFieldScript.leftHeight < currentFieldScript.downHeight && currentFieldScript.leftHeight < currentFieldScript.topHeight && currentFieldScript.leftHeight < currentFieldScript.rightHeight)
                                {
                                    Vector2 direction = new Vector2(-1, 0);
                                    RecursivePathFinding(foundObj, direction);
                                }
                                else if (currentFieldScript.rightHeight < currentFieldScript.downHeight && currentFieldScript.rightHeight < currentFieldScript.leftHeight && currentFieldScript.rightHeight < currentFieldScript.topHeight)
                                {
                                    Vector2 direction = new Vector2(1, 0);
                                    RecursivePathFinding(foundObj, direction);
                                }
                            }
                        }
                        // The first matching tile that is not higher and is reached with range
                        // left ends the search, whether or not it was added.
                        return;
                    }
                }
            }
        }
    }

    public void StartRollingStone(OnFullAnimationFinished newEndCallBackFunction)
    {
        EndCallBackFunction = newEndCallBackFunction;
        // Starts from step 0; RecursiveRolling runs the first step at once and passes itself as
        // the arrival callback.
        isRolling = true;
        iteration = 0;
        RecursiveRolling(RecursiveRolling);
    }

    private void RollThrough(GridObject gridObject, float speed)
    {
        if (gridObject is BattleCharacter)
        {
            gridObject.OnHit(CalcCurrentDamage(speed, gridObject), null);
        }
        else if (gridObject is DestructableObject)
        {
            gridObject.OnHit(CalcCurrentDamage(speed, gridObject), null);
        }
    }

    private void HitGround(Tuple<GridField, float> FinalField)
    {
        // Fall damage reaches every occupant of the landing tile's melee range that is not higher
        // than it, using the landing tile's range value.
        foreach (GridField item in FinalField.Item1.GetAttackRange(BattleCharacter.Weapon.Sword))
        {
            if (item.transform.position.y <= FinalField.Item1.transform.position.y)
            {
                if (item.gridObject is BattleCharacter)
                {
                    item.gridObject.OnHit(CalcCurrentDamage(FinalField.Item2, item.gridObject), null);
                }
                else if (item.gridObject is DestructableObject)
                {
                    item.gridObject.OnHit(CalcCurrentDamage(FinalField.Item2, item.gridObject), null);
                }
            }
        }
    }


    public void RecursiveRolling(OnAnimationFinished NewCallBackFunction)
    {
        CallBackFunction = NewCallBackFunction;
        // Each call handles one tile: it hits the tile's occupant, advances iteration and sets
        // newPosition for Update. Once every tile is done the end branch runs.
        if (iteration < rollingPath.Count)
        {
            PlaySound();
            isRolling = true;
            Tuple<GridField, float> current = rollingPath[iteration];
            if (current.Item1.gridObject != null)
            {
                // The occupant is hit as the rock sets off toward its tile, before the rock
                // arrives.
                RollThrough(current.Item1.gridObject, current.Item2);
            }
            iteration++;
            newPosition = current.Item1.gameObject.transform.position;
        }
        else
        {
            isRolling = false;
            // The last tile of the path; rollingPath must hold at least one entry, which GridLMB
            // checks before starting.
            Tuple<GridField, float> FinalField = rollingPath[iteration - 1];
            rollingPath.Clear();
            if (fallen)
            {
                HitGround(FinalField);
            }
            // The rock takes over the last tile only if it is empty; if something still stands
            // there the rock's GameObject is destroyed.
            if (FinalField.Item1.gridObject == null)
            {
                position.gridObject = null;
                FinalField.Item1.gridObject = this;
                position = FinalField.Item1;
            }
            else
            {
                Destroy(gameObject);
            }

            // Freezes the animation again before the end callback ends the turn.
            GetComponent<Animator>().speed = 0f;
            EndCallBackFunction();
        }

    }


    int CalcCurrentDamage(float range, GridObject enemy)
    {
        // damage is atk plus 4 per unit of range, truncated, so atk 3 at range 0.5 gives 5; it is
        // returned only for targets that are not characters. A BattleCharacter takes atk minus its
        // def, at least 1, whatever the range.
        int damage = (int)(atk + 4f * range);
        if (enemy is BattleCharacter)
        {
            return Mathf.Max(atk - ((BattleCharacter)enemy).def, 1);
        }

        return damage;
    }

    public void PlaySound()
    {
        // Played once for each tile the rock sets off toward.
        position.battleField.PlaySound(9);
    }
}
