/*
 * Base for grid objects that lose HP when hit and react at zero through the overridable Destroyed
 * hook. During Targeting, a click on a Targetable tile starts an attack unless the active unit
 * shares this object's faction. Hovering while targeting previews the damage the active unit would
 * deal.
 */
using UnityEngine;

public class DestructableObject : GridObject
{
    /// <summary>
    /// This array has the same name as GridObject's and hides it for code typed as
    /// DestructableObject or its subclasses.
    /// </summary>
    [System.NonSerialized]
    public float[] animationDuration = new float[] { .25f, 1.5f, 0 };
    public int destructableMaxHP = 20;
    public int destructableCurrentHP = 20;

    public UIDestructable objectUI;

    public Faction faction = Faction.Player;

    public override Faction getFaction()
    {
        return this.faction;
    }

    public override void GridLMB(GridField field)
    {
        if (field.fieldState == BattleField.GridState.Targetable)
        {
            GridLMBTargetable(field);
        }
    }

    public override void GridMouseExit(GridField field)
    {
        objectUI.PredictFinish();
    }

    public override void GridMouseEnter(GridField field)
    {
        if (field.battleField.currentState == BattleField.TurnState.Targeting)
        {
            objectUI.PredictHp((int)field.battleField.activeUnit.CalculateDamage(this));
        }
    }


    public void GridLMBTargetable(GridField field)
    {
        if (battleField.currentState == BattleField.TurnState.Targeting)
        {
            if (faction != battleField.activeUnit.faction)
            {
                field.battleField.Attack(this);
            }
        }
    }

    public override void OnHit(float damage, GridObject attacker)
    {
        // Damage is truncated and HP clamped at 0; Destroyed fires on every hit that leaves HP at
        // 0.
        destructableCurrentHP = Mathf.Max(destructableCurrentHP - (int)damage, 0);
        objectUI.UpdateHealthLerp();

        if (destructableCurrentHP <= 0)
        {
            Destroyed();
        }
    }

    public virtual void Destroyed()
    {

    }
}
