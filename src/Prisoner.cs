/*
 * Represents a captured unit as a destructible grid object that becomes a playable character when
 * rescued. In the StartRescue state, a click on a Moveable field frees it, ends the active unit's
 * moves and schedules the end of the turn. FreeCharacter adds a BattleCharacter to the same object
 * and copies the stats and links into it. It then hands it the grid field and character UI,
 * registers it with the battlefield and removes this component.
 */
using System.Collections.Generic;
using UnityEngine;


public class Prisoner : DestructableObject
{
    public GameObject portraitPrefab, characterPrefab;
    /// <summary>
    /// These stats are held here while the unit is captured and copied one to one into the
    /// BattleCharacter created on release.
    /// </summary>
    public int atk, def, spd, acc, mov, maxHp = 10, currentHp = 10;
    public float movesLeft;
    public Animator animator;
    public float offsetX, offsetZ, offsetY;
    public bool climbAbility;
    public UICharacter characterUI;
    public BattleCharacter.Weapon weaponType = BattleCharacter.Weapon.Lance;
    private List<GridField> fieldsInRange;

    void Start()
    {
        animator.SetBool("isCaptured", true);
    }

    public override void Initialising()
    {
        base.Initialising();
        fieldsInRange = position.GetAttackRange(BattleCharacter.Weapon.Sword);
    }

    public override void GridLMB(GridField field)
    {
        base.GridLMB(field);
        if (battleField.currentState == BattleField.TurnState.StartRescue)
        {
            if (field.fieldState == BattleField.GridState.Moveable)
            {
                battleField.currentState = BattleField.TurnState.Rescue;
                FreeCharacter();
                battleField.ResetFieldState(battleField.grids);
                battleField.activeUnit.movesLeft = 0;
                battleField.endTurnAfterTime = true;
            }
        }
    }

    public void FreeCharacter()
    {
        animator.SetBool("isCaptured",false);
        BattleCharacter newChar = gameObject.AddComponent<BattleCharacter>();
        newChar.position = position;
        position.gridObject = newChar; 
        
        
        newChar.maxHp = maxHp;
        newChar.currentHp = currentHp;
        newChar.atk = atk;
        newChar.def = def;
        newChar.spd = spd;
        newChar.acc = acc;
        newChar.mov = mov;
        newChar.movesLeft = movesLeft;
        newChar.battleField = battleField;
        newChar.animator = animator;
        newChar.offsetX = offsetX;
        newChar.offsetZ = offsetZ;
        newChar.offsetY = offsetY;
        newChar.faction = faction;
        newChar.weaponType = weaponType;
        newChar.climbAbility = climbAbility;
        newChar.characterUI = characterUI;
        newChar.portraitPrefab = portraitPrefab;

        objectUI.enabled = false;
        characterUI.enabled = true;
        characterUI.character = newChar;
        characterUI.Initialize();
        battleField.characters.Add(newChar);       
        battleField.LancerFreed(newChar);
        // Only this component is removed; the GameObject, the animator and the new BattleCharacter
        // remain. Unity performs the removal at the end of the frame.
        Destroy(this);
    }

    /// <summary>
    /// Destroying a player-faction prisoner counts as the lancer's death and is reported with the
    /// Lance weapon value before the whole object is destroyed.
    /// </summary>
    public override void Destroyed()
    {        
        if (faction == Faction.Player)
        {
            battleField.PlayerDeath(BattleCharacter.Weapon.Lance);            
        }  
        Destroy(gameObject);
    }
}
