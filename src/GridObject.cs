/*
 * Base for anything that can occupy a tile. It keeps the tile and battle field, per-animation
 * durations indexed by the Animation enum, and no-op hooks that GridField calls for mouse input
 * and that attackers call through OnHit.
 */
using UnityEngine;

public class GridObject : MonoBehaviour
{
    public GridField position;
    public BattleField battleField;

    [HideInInspector]
    public enum Animation
    {
        Moving,
        Attacking,
        OnHit
    }

    public enum Faction{
        None,
        Player,
        Enemy,
        Demon,
        Destructable
    }

    /// <summary>
    /// Seconds for Moving, Attacking and OnHit, in enum order.
    /// </summary>
    [System.NonSerialized]
    public float[] animationDuration = new float[3] { .25f, 1.25f, 1.75f };
    
    public float damageBeingTaken;
    public GridObject enemyAttacker;

    //Attack variables
    [System.NonSerialized]
    public float[] animationState;

    //Initialising Functions
    public virtual void Initialising()
    {
        // Registers on its tile only if one is set.
        if(position != null)
        {
            position.gridObject = this;
        }
    }

    //Function references from GridField
    public virtual void GridMouseEnter(GridField field)
    {

    }
    public virtual void GridMouseExit(GridField field)
    {

    }
    public virtual void GridLMB(GridField field)
    {

    }

    public virtual Faction getFaction()
    {
        return Faction.None;
    }

    public virtual void OnHit(float damage, GridObject attacker)
    {

    }
}
