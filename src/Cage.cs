/*
 * A destructable cage that holds a character's stats and turns into that character once its HP
 * runs out. While intact it acts as a DestructableObject with its animator flagged as captured.
 * Destroyed calls FreeCharacter, which adds a BattleCharacter to the same object and copies the
 * stats and links over. It then swaps the object UI for the character UI and registers the unit
 * with the battle field.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cage : DestructableObject
{
    public GameObject characterPrefab;
    public GameObject portraitPrefab;

    public int maxHp = 10;
    public int currentHp = 10;

    public int atk;
    public int def;
    public int spd;
    public int acc;
    public int mov;
    public float movesLeft;
    public float visualRange;

    public Animator animator;

    public float offsetX;
    public float offsetZ;
    public float offsetY;

    public BattleCharacter.Weapon weaponType;

    public bool climbAbility = false;
    public UICharacter characterUI;

    List<GridField> fieldsInRange;
    private void Start()
    {
        gameObject.GetComponent<Animator>().SetBool("isCaptured", true);
    }

    public void FreeCharacter()
    {
        gameObject.GetComponent<Animator>().SetBool("isCaptured", false);

        // On an active object AddComponent runs the new component's Awake before returning, so the
        // copies below overwrite Awake's movesLeft and offsets.
        BattleCharacter newCharacter = gameObject.AddComponent<BattleCharacter>();
        newCharacter.position = position;
        // The tile now points at the new character instead of the cage.
        position.gridObject = newCharacter;

        newCharacter.maxHp = this.maxHp;
        newCharacter.currentHp = this.currentHp;

        newCharacter.atk = this.atk;
        newCharacter.def = this.def;
        newCharacter.spd = this.spd;
        newCharacter.acc = this.acc;
        newCharacter.mov = this.mov;
        newCharacter.movesLeft = this.movesLeft;        

        newCharacter.battleField = this.battleField;
        newCharacter.animator = this.animator;
        newCharacter.offsetX = this.offsetX;
        newCharacter.offsetZ = this.offsetZ;
        newCharacter.offsetY = this.offsetY;
        newCharacter.faction = this.faction;
        newCharacter.weaponType = this.weaponType;
        newCharacter.climbAbility = this.climbAbility;
        newCharacter.characterUI = this.characterUI;
        newCharacter.portraitPrefab = portraitPrefab;

        objectUI.enabled = false;
        characterUI.enabled = true;
        IndividualAI ai = newCharacter.GetComponent<IndividualAI>();
        if (ai != null)
        {
            ai.homeField = position;
            ai.visualRange = visualRange;
        }

        characterUI.character = newCharacter;
        characterUI.Initialize();
        battleField.characters.Add(newCharacter);

        // Removes only this Cage component; the GameObject stays on as the freed character.
        Destroy(this);
    }

    public override void Destroyed()
    {
        FreeCharacter();
    }
}
