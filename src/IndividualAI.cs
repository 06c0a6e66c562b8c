/*
 * Drives one computer-controlled unit through its turn: AIStartTurn blocks input, scans the board,
 * refreshes what the unit knows about enemies and calls MakeDecision. The unit moves once, either
 * home when no enemy is known or to the highest-scoring field from DetermineDestination. Every
 * move path sets movesLeft to zero and calls MakeDecision again, which then attacks or ends the
 * turn. Units share knowledge: sightings reported through AddSpotted are copied to allies within
 * hearingRange, and LookAround also counts enemies that nearby allied AIs can see. All distances
 * are world-space.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class IndividualAI : MonoBehaviour
{   
    /// <summary>
    /// Enemies this unit knows about for the current turn; LookAround rebuilds this list, and
    /// targeting and scoring read it.
    /// </summary>
    [HideInInspector]public List<GridObject> spottedEnemies = new List<GridObject>();
    /// <summary>
    /// Remembered sightings, each an enemy paired with the field it stood on when reported;
    /// LookAround prunes this list.
    /// </summary>
    [HideInInspector]public List<System.Tuple<BattleCharacter, GridField>> newSpottedEnemies = new List<System.Tuple<BattleCharacter, GridField>>();
    BattleField battlefield;
    public GridField homeField;
    UICharacter ui;
    /// <summary>
    /// CanSee adjusts visualRange by height. hearingRange is the world distance within which
    /// same-faction AIs share sightings, and tarnedSight is the distance beyond which a target on
    /// grass is hidden.
    /// </summary>
    public float visualRange = 5;
    public float hearingRange = 4;
    public float tarnedSight = 1.5f;
    BattleCharacter unit;


    public void AIStartTurn(BattleField bf)
    {      
        // The battlefield reference is first set here, so AddSpotted only shares sightings after
        // this unit's first turn has started.
        unit = gameObject.GetComponent<BattleCharacter>();
        ui = gameObject.GetComponent<UICharacter>();
        battlefield = bf;
        battlefield.inputBlocked = true;
        battlefield.currentState = BattleField.TurnState.Scripted;
        battlefield.HideUI();
        battlefield.moveCameraToUnit(unit);
        battlefield.ScanBattlefield(unit);
        
        LookAround();
        MakeDecision();
    }

    public void MakeDecision()
    {
        // A move is made only while movesLeft is positive. Every move path sets it to zero, so the
        // next call falls through to AIAttack, giving one move and then one attack per turn.
        if (spottedEnemies.Count == 0 && unit.movesLeft > 0)
        {
            MoveTowards(homeField);
        }
        else if(unit.movesLeft > 0)
        {
            GridField destination = DetermineDestination();
            MoveTowards(destination);
        }
        else
        {
            AIAttack();
        }
    }

    void LookAround()
    {
        // spottedEnemies is rebuilt every turn: first from remembered sightings, then from this
        // unit's own sight and from allies within hearing range.
        spottedEnemies.Clear();
        List<System.Tuple<BattleCharacter,GridField>> keptSpottedEnemies = new List<System.Tuple<BattleCharacter, GridField>>();
        foreach(System.Tuple<BattleCharacter,GridField> tuple in newSpottedEnemies)
        {
            spottedEnemies.Add(tuple.Item1);
            // A sighting is kept if the enemy still stands on the recorded field or on a field
            // within axe attack range of it. Otherwise it is dropped after this turn, though the
            // enemy is still counted now.
            if (tuple.Item1.position == tuple.Item2)
            {
                print("same position");
                keptSpottedEnemies.Add(tuple);
            }
            else
            {
                foreach (GridField f in tuple.Item2.GetAttackRange(BattleCharacter.Weapon.Axe))
                {
                    print("near position");
                    if (f.gridObject == tuple.Item1)
                    {                      
                        keptSpottedEnemies.Add(tuple);
                    }
                }
            }
        }        
        
        // The list is rebuilt without duplicates; System.Tuple compares by its items, so repeated
        // reports of the same enemy on the same field collapse into one.
        newSpottedEnemies.Clear();
        foreach(System.Tuple<BattleCharacter, GridField> tuple in keptSpottedEnemies)
        {
            if (!newSpottedEnemies.Contains(tuple)) newSpottedEnemies.Add(tuple);
        }
        
        foreach (BattleCharacter character in battlefield.characters)
        {
            if (character != unit && character.faction != unit.faction)
            {
                if (CanSee(character.position))
                {
                    if (!spottedEnemies.Contains(character))
                    {
                        spottedEnemies.Add(character);
                    }
                }
            }
            else if(character.faction == unit.faction)
            {              
                if(Vector3.Distance(unit.transform.position, character.transform.position) < hearingRange)
                {
                    IndividualAI ai = character.GetComponent<IndividualAI>();
                    if (ai != null)
                    {
                        foreach (BattleCharacter otherCharacter in battlefield.characters)
                        {
                            if (otherCharacter != unit && otherCharacter.faction != unit.faction)
                            {
                                if (ai.CanSee(otherCharacter.position))
                                {                                    
                                    if (!spottedEnemies.Contains(otherCharacter))
                                    {
                                        spottedEnemies.Add(otherCharacter);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }        
    }

    public bool CanSee(GridField field)
    {
        // Fetched again so CanSee also works when another unit's LookAround calls it before this
        // unit has taken a turn.
        unit = gameObject.GetComponent<BattleCharacter>();
        // Height changes the range: with visualRange 5, the unit's field at y 2 and the target's
        // at y 0, the range is 7. A higher target shortens it.
        float effectiveRange = visualRange + unit.position.transform.position.y - field.transform.position.y;
        if ( Vector3.Distance(unit.transform.position, field.transform.position) < effectiveRange)
        {
            // Grass hides a target unless it is within tarnedSight; with the default of 1.5, only
            // grass fields very close by stay visible.
            if(Vector3.Distance(unit.transform.position, field.transform.position) > tarnedSight &&  field.grass)
            {
                return false;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    void MoveTowards(GridField destinationField)
    {
        // If no reachable node exists or the wanted field is occupied, the unit gives up moving:
        // movesLeft becomes 0 and MakeDecision goes on to the attack step.
        Node destinationNode = battlefield.AIGetNearestReachableNode(destinationField);        
        if (destinationNode != null && destinationField.gridObject == null)
        {            
            if (unit.position != destinationNode.GetField())
            {
                battlefield.currentState = BattleField.TurnState.Moving;                
                // The previous position, facing and remaining moves are pushed at index 0 of the
                // battlefield lists before the move starts.
                battlefield.oldPositions.Insert(0, unit.position);
                battlefield.oldDirections.Insert(0, unit.facingDirection);
                battlefield.previousMovesLeft.Insert(0, unit.movesLeft);
                // WalkAnimationFinished is passed as the callback and resumes the decision loop
                // once the walk ends.
                battlefield.movingSystem.Move(unit, destinationNode, WalkAnimationFinished);
            }
            else
            {
                unit.movesLeft = 0;
                MakeDecision();
            }
        }
        else
        {
            unit.movesLeft = 0;            
            MakeDecision();
        }
    }

    public void WalkAnimationFinished()
    {
        unit.movesLeft = 0;
        MakeDecision();
    }

    /// <summary>
    /// Returns the known enemy closest to the field, with its world distance; with no enemy the
    /// result is null and float.MaxValue.
    /// </summary>
    System.Tuple<BattleCharacter, float> GetNearestEnemy(GridField field)
    {
        BattleCharacter nearestEnemy = null;        
        float nearestDistance = float.MaxValue;
        foreach(BattleCharacter enemy in spottedEnemies)
        {            
            if(enemy.faction != unit.faction)
            {
                if(nearestEnemy == null)
                {
                    nearestEnemy = enemy;
                    nearestDistance = Vector3.Distance(field.transform.position, enemy.position.transform.position);
                }
                else
                {                    
                    float distance = Vector3.Distance(field.transform.position, enemy.position.transform.position);
                    if (distance < nearestDistance)
                    {                        
                        nearestEnemy = enemy;
                        nearestDistance = distance;
                    }
                }                               
            }
        }              
        return new System.Tuple<BattleCharacter, float>(nearestEnemy, nearestDistance);
    }

    /// <summary>
    /// Scores every node and returns the field with the highest utility. Example for a sword unit:
    /// a path distance of 3 and a nearest enemy 8 away give -3 - 2. One spotted axe user in reach
    /// adds 25, and one missing neighbour adds 2, for a total of 22.
    /// </summary>
    GridField DetermineDestination()
    {  
        battlefield.ScanBattlefield(unit);

        Dictionary<GridField, float> utilities = new Dictionary<GridField, float>();
        foreach(Node node in battlefield.allNodes)
        {
            float utility = 0;
            GridField field = node.GetField();

            List<GridField> attackRange = field.GetAttackRange(unit.weaponType);
            System.Tuple<BattleCharacter,float> nearestEnemy = GetNearestEnemy(field);
            // Node distances come from the ScanBattlefield call above, so farther fields score
            // lower. The nearest-enemy term pulls the unit toward enemies at a quarter of that
            // weight.
            float distance = node.GetDistance();

            utility -= distance;
            utility -= nearestEnemy.Item2 /4 ;
            
            // Fields held by any other object are effectively excluded, while the unit's own field
            // stays eligible.
            if(field.gridObject != null && field != unit.position)
            {
                utility -= 1000;
            }                       

            // Demons are drawn to fields from which destructible objects can be hit, at 20 per
            // object.
            if(unit.faction == GridObject.Faction.Demon)
            {
                foreach(GridField f in attackRange)
                {
                    if(f.gridObject != null)
                    {
                        if(f.gridObject is DestructableObject)
                        {
                            utility += 20;
                        }
                    }
                }
            }

            switch(unit.weaponType)
            {
                case BattleCharacter.Weapon.Axe:
                    // Each missing neighbour adds 2, which favours fields at grid edges or next to
                    // gaps.
                    if (field.FieldDown == null) utility += 2;
                    if (field.FieldUp == null) utility += 2;
                    if (field.FieldLeft == null) utility += 2;
                    if((field.FieldRight == null)) utility += 2;
                    foreach(GridField f in attackRange)
                    {
                        if(f.gridObject != null)
                        {
                            if(f.gridObject.getFaction() != unit.faction)
                            {
                                if(spottedEnemies.Contains(f.gridObject))
                                {                                   
                                    // Each spotted enemy in reach adds 15, or 20 if it carries a
                                    // lance. The sword and lance cases follow the same pattern,
                                    // with axe and sword targets worth 25.
                                    if (((BattleCharacter)f.gridObject).weaponType == BattleCharacter.Weapon.Lance)
                                    {
                                        utility += 20;
                                    }
                                    else
                                    {
                                        utility += 15;
                                    }                                    
                                }
                            }
                        }
                    }
                    break;
                case BattleCharacter.Weapon.Sword:
                    if (field.FieldDown == null) utility += 2;
                    if (field.FieldUp == null) utility += 2;
                    if (field.FieldLeft == null) utility += 2;
                    if ((field.FieldRight == null)) utility += 2;
                    foreach (GridField f in attackRange)
                    {                        
                        if (f.gridObject != null)
                        {                            
                            if (f.gridObject.getFaction() != unit.faction)
                            {                               
                                if (spottedEnemies.Contains(f.gridObject))
                                {                                    
                                    if (((BattleCharacter)f.gridObject).weaponType == BattleCharacter.Weapon.Axe)
                                    {
                                        utility += 25;
                                    }
                                    else
                                    {
                                        utility += 15;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case BattleCharacter.Weapon.Lance:
                    foreach (GridField f in attackRange)
                    {
                        if (f.gridObject != null)
                        {
                            if (f.gridObject.getFaction() != unit.faction)
                            {
                                if (spottedEnemies.Contains(f.gridObject))
                                {
                                    if (((BattleCharacter)f.gridObject).weaponType == BattleCharacter.Weapon.Sword)
                                    {
                                        utility += 25;
                                    }
                                    else
                                    {
                                        utility += 15;
                                    }
                                }
                            }
                        }
                    }
                    break;
                case BattleCharacter.Weapon.Bow:
                    // Archers favour height, keep their distance and prefer staying put. Higher
                    // fields add their y, and a nearest enemy closer than 3 subtracts 15 minus
                    // that distance, e.g. 13 at distance 2.
                    utility += field.transform.position.y;
                    if(nearestEnemy.Item2 < 3)
                    {
                        utility -= 15 - nearestEnemy.Item2;
                    }
                    foreach (GridField f in attackRange)
                    {
                        
                        if (f.gridObject != null)
                        {                            
                            if (f.gridObject.getFaction() != unit.faction)
                            {                                
                                if (spottedEnemies.Contains(f.gridObject))
                                {
                                    utility += 20;
                                }
                            }
                        }
                    }
                    if(field == unit.position)
                    {                        
                        utility += 10;
                    }
                    break;
            }
            // Add throws if two nodes share a field, so each field must appear only once in
            // allNodes.
            utilities.Add(field, utility);
        }           
        // Picks the highest score; on a tie the later entry in the dictionary's enumeration wins,
        // and an empty node list makes Aggregate throw.
        return utilities.Aggregate((x, y) => x.Value > y.Value ? x : y).Key;
    }

    /// <summary>
    /// Attacks the best target in reach from the current field, or ends the turn when there is
    /// none.
    /// </summary>
    void AIAttack()
    {
        List<GridField> attackRange = unit.position.GetAttackRange(unit.weaponType);
        List<BattleCharacter> potentialTargets = new List<BattleCharacter>();
        List<GridObject> potentialProps = new List<GridObject>();
        foreach (GridField f in attackRange)
        {
            if(f.gridObject != null)
            {
                if (f.gridObject.getFaction() != unit.faction)
                {                    
                    if (spottedEnemies.Contains(f.gridObject))
                    {
                        potentialTargets.Add((BattleCharacter) f.gridObject);
                    }
                }
                else
                {
                    // A destructible counts as a prop only when it shares the unit's faction, and
                    // only when the unit is a demon.
                    if(f.gridObject is DestructableObject)
                    {
                        if (unit.faction == GridObject.Faction.Demon)
                        {
                            potentialProps.Add(f.gridObject);
                        }
                    }
                }
            }
        }

        GridObject target = null;
        // Characters take priority over props: the first prop is used only when no enemy is in
        // reach. Among several enemies, the one with the lowest currentHp is chosen.
        if (potentialTargets.Count == 0 && potentialProps.Count == 0)
        {
            battlefield.EndTurn();
            return;
        }
        else if (potentialTargets.Count == 0 && potentialProps.Count > 0)
        {
            target = potentialProps[0];
        }
        else if (potentialTargets.Count == 1)
        {
            target = potentialTargets[0];
        }
        else if (potentialTargets.Count > 1)
        {
            target = potentialTargets.Aggregate((x, y) => x.currentHp < y.currentHp ? x : y);
        }
        
        battlefield.Attack(target);
    }

    /// <summary>
    /// Records the sighting with the enemy's current field and copies it to every same-faction AI
    /// within hearingRange, which includes this unit when hearingRange is positive. Before this
    /// unit's first turn, battlefield is null and only the local record is made.
    /// </summary>
    public void AddSpotted(BattleCharacter spottedCharacter)
    {
        newSpottedEnemies.Add(new System.Tuple<BattleCharacter, GridField>(spottedCharacter, spottedCharacter.position));
        if (battlefield != null)
        {
            foreach (BattleCharacter character in battlefield.characters)
            {
                if (character.faction == unit.faction)
                {
                    if (Vector3.Distance(unit.transform.position, character.transform.position) < hearingRange)
                    {
                        IndividualAI ai = character.GetComponent<IndividualAI>();
                        if (ai != null)
                        {
                            ai.newSpottedEnemies.Add(new System.Tuple<BattleCharacter, GridField>(spottedCharacter, spottedCharacter.position));
                        }
                    }
                }
            }
        }
    }

    public void PlaySound(int index)
    {
        // The sound is played through the first BattleField object found in the scene.
        FindObjectsOfType<BattleField>()[0].PlaySound(index);
    }
}
