/*
 * A grid unit with combat stats that turns, climbs, attacks, takes damage and dies, and turns
 * mouse input on its tile into battle-field actions. An attack spans several frames. Attack stores
 * the damage on the target and starts the attack timer, and Update counts timers down through
 * DoAnimation. When the attack timer expires it calls the target's OnHit, and when the target's
 * hit timer expires it calls TakeDamage, which may call Death.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleCharacter : GridObject
{
    public int maxHp = 10;
    public int currentHp = 10;

    public int atk;
    public int def;
    public int spd;
    public int acc;
    public int mov;

    public float movesLeft;
    public Animator animator;
    public GameObject portraitPrefab;

    public float offsetX;
    public float offsetZ;
    public float offsetY;

    [HideInInspector]
    public enum Direction
    {
        Front,
        Left,
        Back,
        Right
    }

    [HideInInspector]
    public enum Weapon
    {
        Sword,
        Axe,
        Lance,
        Bow,
        Claw
    }

    public Direction facingDirection;

    public Faction faction = Faction.Player;
    public Weapon weaponType;
    public bool climbAbility = false;

    public UICharacter characterUI;

    //Attack variables
    GridObject enemyAttacked;

    //Advantage Disadvantage
    float weaponAdvantage = 1.25f;
    float weaponDisadvantage = 0.75f;

    /// 
    /// Startup
    /// 
    private void Awake()
    {
        // animationState gets one timer per Animation entry, all idle at 0; the offsets set here
        // replace inspector values, and values copied in after AddComponent, as Cage.FreeCharacter
        // does, replace these in turn.
        movesLeft = mov;
        //Animation Time
        animationState = new float[animationDuration.Length];
        offsetX = -.1f;
        offsetZ = .1f;
    }

    public override void Initialising()
    {
        base.Initialising();
        FaceDirection(facingDirection);

        // An IndividualAI on the same object takes the starting tile as its home field.
        IndividualAI ai = gameObject.GetComponent<IndividualAI>();
        if (ai != null)
        {
            ai.homeField = position;
        }
    }

    private void Update()
    {
        for (int i = 0; i < animationState.Length; i++)
        {
            // Moving's timer is never counted down here.
            if (animationState[i] > 0 && i != (int)Animation.Moving)
            {
                DoAnimation(i);
            }
        }
    }

    /// 
    /// Movement
    /// 
    public void Climb(GridField targetField)
    {
        // Climbing to another tile turns toward it, moves there and spends all remaining moves;
        // choosing its own tile only hands control back.
        if (targetField != position)
        {
            facingDirection = position.CheckNeighbourDirection(targetField);
            animator.SetInteger("facingDirection", (int)facingDirection);

            SetField(targetField);
            gameObject.transform.position = targetField.transform.position + new Vector3(offsetX, offsetY, offsetZ);

            movesLeft = 0f;
            battleField.ProcessTurn();
        }
        else
        {
            battleField.ProcessTurn();
        }
    }


    /// 
    /// Function for attacking an enemy unit
    /// -> face towards the enemy
    /// -> setting damageBeingTaken variable
    /// -> set attack trigger
    /// -> set attacking animation state
    /// 
    public void Attack(GridObject enemy)
    {
        FaceDirection(CheckDirection(enemy.transform.position));
        animator.SetTrigger("isAttacking");
        animationState[(int)Animation.Attacking] = animationDuration[(int)Animation.Attacking];

        // Damage is stored on the target now but applied only when the attack timer expires in
        // DoAnimation, so the hit lands at the end of the swing.
        enemyAttacked = enemy;
        enemy.damageBeingTaken = CalculateDamage(enemy);
    }

    /// 
    /// Damage Calculation when attacking another character
    /// 
    public float CalculateDamage(GridObject enemy)
    {
        //Check if enemy is battle unit or destructable
        if (enemy is BattleCharacter)
        {
            // Against a character the result is atk minus the defender's def, never below 1,
            // scaled by the weapon triangle. Example: atk 7 against def 4 with Sword against Axe
            // gives 3 × 1.25 = 3.75, which OnHit truncates to 3; atk 3 against def 5 with Sword
            // against Lance gives 1 × 0.75 = 0.75, truncated to 0.
            float result = Mathf.Max(atk - ((BattleCharacter)enemy).def, 1);
            float advantage = CheckWeaponAdvantage(this, (BattleCharacter)enemy);

            return result * advantage;
        }

        // Other targets take raw atk, with no defence or weapon factor.
        return atk;
    }

    public override void OnHit(float damage, GridObject attacker)
    {
        // Only an attacker that is a BattleCharacter enters this unit's AI spotted list; a null
        // attacker is skipped.
        if (attacker != null)
        {
            IndividualAI ai = GetComponent<IndividualAI>();

            if(ai != null)
            {
                if(attacker is BattleCharacter)
                {
                    ai.AddSpotted((BattleCharacter)attacker);
                }
            }
        }

        enemyAttacker = attacker;
        animator.SetTrigger("isHit");
        animationState[(int)Animation.OnHit] = animationDuration[(int)Animation.OnHit];

        // Damage is truncated to int and HP clamped at 0; death waits for TakeDamage when the hit
        // timer expires.
        currentHp = Mathf.Max(currentHp - (int)damage, 0);
        print("Taking damage! " + currentHp + "HP left!");

        characterUI.UpdateHealthLerp();
    }

    public void TakeDamage()
    {
        print("DamageTaken");
        characterUI.PredictFinish();

        if(currentHp <= 0)
        {
            Death();
        }
    }

    public void Death()
    {
        print("Death");

        // A player unit is only reported with its weapon type and stays in place; any other
        // faction empties its tile, leaves the characters list and is destroyed immediately.
        if (faction == Faction.Player)
        {
            battleField.PlayerDeath(weaponType);
        }
        else
        {
            position.gridObject = null;
            if (battleField.characters.Contains(this))
            {
                battleField.characters.Remove(this);
            }

            DestroyImmediate(gameObject);
            print("Rip character!");
        }
    }

    /// <summary>
    /// Weapon triangle: Sword beats Axe, Axe beats Lance and Lance beats Sword, with the winner
    /// scaled by 1.25 and the loser by 0.75. Bow, Claw and same-weapon pairs fall through to 1.
    /// </summary>
    private float CheckWeaponAdvantage(BattleCharacter attacker, BattleCharacter defender)
    {
        if (attacker.weaponType == Weapon.Sword)
        {
            if (defender.weaponType == Weapon.Axe)
            {
                return weaponAdvantage;
            }
            else if (defender.weaponType == Weapon.Lance)
            {
                return weaponDisadvantage;
            }
        }
        else if (attacker.weaponType == Weapon.Axe)
        {
            if (defender.weaponType == Weapon.Lance)
            {
                return weaponAdvantage;
            }
            else if (defender.weaponType == Weapon.Sword)
            {
                return weaponDisadvantage;
            }
        }
        else if (attacker.weaponType == Weapon.Lance)
        {
            if (defender.weaponType == Weapon.Sword)
            {
                return weaponAdvantage;
            }
            else if (defender.weaponType == Weapon.Axe)
            {
                return weaponDisadvantage;
            }
        }

        return 1f;
    }

    public void SetField(GridField newPosition)
    {
        // Needs a current tile; the old tile is emptied before the new one is claimed, so only one
        // tile points at this unit.
        position.gridObject = null;
        position = newPosition;
        newPosition.gridObject = this;
        transform.position = new Vector3(position.transform.position.x + offsetX, position.transform.position.y + offsetY, position.transform.position.z + offsetZ);
    }


    private void DoAnimation(int animationIndex)
    {
        // On reaching zero the timer is clamped to 0 so Update stops ticking it, and the end
        // action for that animation runs once.
        animationState[animationIndex] -= Time.deltaTime;

        if (animationState[animationIndex] <= 0)
        {
            animationState[animationIndex] = 0f;

            //If attack animation end, attack gridObject
            if (animationIndex == (int)Animation.Attacking)
            {
                enemyAttacked.OnHit(enemyAttacked.damageBeingTaken, this);

                movesLeft = 0;
                battleField.endTurnAfterTime = true;
            }
            else if (animationIndex == (int)Animation.OnHit)
            {
                TakeDamage();
            }
        }
    }

    /// DirectionCheck using transforms

    public Direction CheckDirection(Vector3 target)
    {
        // Picks the world axis whose dot product with the direction to the target is largest; ties
        // resolve in the order Front, Back, Right, Left, so a target diagonally at +x,+z gives
        // Front (both dots about 0.707).
        Vector3 directionToTarget = Vector3.Normalize(target - position.transform.position);

        float useFront = Vector3.Dot(Vector3.forward, directionToTarget);
        float useBack = Vector3.Dot(Vector3.back, directionToTarget);
        float useRight = Vector3.Dot(Vector3.right, directionToTarget);
        float useLeft = Vector3.Dot(Vector3.left, directionToTarget);

        float max = Mathf.Max(useFront, useBack, useRight, useLeft);

        if (max == useFront)
        {
            return Direction.Front;
        }
        else if (max == useBack)
        {
            return Direction.Back;
        }
        else if (max == useRight)
        {
            // The +x axis maps to Direction.Left and -x to Right, the same mapping
            // CheckNeighbourDirection uses for FieldRight.
            return Direction.Left;
        }
        else
        {
            return Direction.Right;
        }
    }

    public void FaceDirection(Direction newDirection)
    {
        facingDirection = newDirection;

        if (animator.GetInteger("facingDirection") != (int)newDirection)
        {
            animator.SetInteger("facingDirection", (int)newDirection);
        }

    }


    /// 
    /// Code for mouse over object
    /// 
    public override void GridMouseExit(GridField field)
    {
        // The HP preview stays up while an attack plays out.
        if(battleField.currentState != BattleField.TurnState.Attacking)
        {
            characterUI.PredictFinish();
        }
    }

    public override void GridMouseEnter(GridField field)
    {
        if (battleField.currentState == BattleField.TurnState.Targeting)
        {
            if (faction != battleField.activeUnit.faction)
            {
                characterUI.PredictHp((int)battleField.activeUnit.CalculateDamage(this));
            }
        }
    }

    public override void GridLMB(GridField field)
    {
        if (field.fieldState == BattleField.GridState.Targetable)
        {
            GridLMBTargetable();
        }
        else
        {
            GridLMBDefault();
        }
    }

    public void GridLMBTargetable()
    {
        // Outside Targeting a targetable tile opens the info view; a same-faction click while
        // targeting does nothing.
        if (battleField.currentState == BattleField.TurnState.Targeting)
        {
            if (faction != battleField.activeUnit.faction)
            {
                battleField.Attack(this);
            }
        }
        else
        {
            battleField.InfoTurn(this);
        }
    }

    public void GridLMBDefault()
    {
        // Info opens only in the Idle, Process or Info states.
        if (battleField.currentState == BattleField.TurnState.Idle || battleField.currentState == BattleField.TurnState.Process || battleField.currentState == BattleField.TurnState.Info)
        {
            battleField.InfoTurn(this);
        }
    }

    public override Faction getFaction()
    {
        return this.faction;
    }

    ///
    /// PlaySound when triggering event
    /// 

    public void PlaySound(int index)
    {
        battleField.PlaySound(index);
    }
}
