using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks a unit along its path one field at a time, with the camera following it; holding the
/// right mouse button speeds the walk up.
/// </summary>
public class Moving : MonoBehaviour
{
    /// <summary>
    /// Called once the unit stands on its target field.
    /// </summary>
    public delegate void OnAnimationFinished();

    private BattleCharacter unit;
    private List<GridField> path = new List<GridField>();
    private OnAnimationFinished callback;

    /// <summary>
    /// Walks the unit to the target node along the path of the last Dijkstra and uses up the
    /// path's cost from its moves; an empty path calls back at once.
    /// </summary>
    public void Move(BattleCharacter unit, Node target, OnAnimationFinished callback)
    {
        path = target.GetPath();
        if (path.Count == 0)
        {
            callback();
            return;
        }
        this.unit = unit;
        this.callback = callback;
        unit.movesLeft -= target.GetDistance();
        unit.battleField.cameraMovement.followObject(unit);
        unit.FaceDirection(unit.position.CheckNeighbourDirection(path[0]));
    }

    void Update()
    {
        if (path.Count == 0)
        {
            return;
        }
        BattleField battleField = unit.battleField;
        battleField.movementAcceleration = Input.GetMouseButton(1) ? battleField.movementAccelerationMax : 1f;

        // One field per Moving animation duration, sped up by the acceleration.
        GridField next = path[0];
        Vector3 destination = new Vector3(next.transform.position.x + unit.offsetX, next.transform.position.y + unit.offsetY, next.transform.position.z + unit.offsetZ);
        float step = Time.deltaTime * battleField.movementAcceleration / unit.animationDuration[(int)GridObject.Animation.Moving];
        unit.transform.position = Vector3.MoveTowards(unit.transform.position, destination, step);
        if (unit.transform.position == destination)
        {
            unit.SetField(next);
            path.RemoveAt(0);
            if (path.Count > 0)
            {
                unit.FaceDirection(unit.position.CheckNeighbourDirection(path[0]));
            }
            else
            {
                battleField.cameraMovement.stopFollowObject();
                battleField.movementAcceleration = 1f;
                callback();
            }
        }
    }
}
