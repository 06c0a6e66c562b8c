/*
 * Checks board building on a fresh scene. Tiles are copies of one prefab that carries GridField
 * and FieldBuilderScript. They are added beside an origin, linked by AutoConnect where their edge
 * heights meet, and then given sword, lance and bow reach by CalculateAttackRange. Every tile is
 * placed before AutoConnect and the reach pass run, so those calls see the whole board.
 */
using UnityEngine;
using Xunit;

/// <summary>FieldBuilderScript builds, shapes, connects and computes reach.</summary>
public class BoardToolsTests
{
    /// <summary>
    /// Places a copy of the prefab at x, y, z and returns the builder part of the copy.
    /// </summary>
    static FieldBuilderScript Tile(GameObject prefab, float x, float y, float z)
    {
        return Object.Instantiate(prefab, new Vector3(x, y, z), Quaternion.identity).GetComponent<FieldBuilderScript>();
    }

    [Fact]
    public void BuildsLinksShapesAndMeasuresReach()
    {
        Engine.LoadScene("BoardTools");
        GameObject prefab = Engine.MakePrefab("Field");
        prefab.AddComponent<GridField>();
        prefab.AddComponent<FieldBuilderScript>();

        FieldBuilderScript origin = Tile(prefab, 0, 0, 0);
        // Each build links the origin and the new tile both ways: the new tiles point back through
        // FieldLeft and FieldDown, and each is named after its position.
        origin.BuildFieldRight(prefab, 0);
        origin.BuildFieldUp(prefab, 0);
        GridField right = origin.GetComponent<GridField>().FieldRight;
        GridField up = origin.GetComponent<GridField>().FieldUp;
        Assert.Equal("Field(1.0, 0.0, 0.0)", right.name);
        Assert.Equal("Field(0.0, 0.0, 1.0)", up.name);
        Assert.Same(origin.GetComponent<GridField>(), right.FieldLeft);
        Assert.Same(origin.GetComponent<GridField>(), up.FieldDown);

        // A slope at (0,0,-1) rising from 0 at its down edge to 1 at its top edge meets the origin's
        // down edge (0) with its top edge (1): no link. One at (1,0,1) rising toward +z from 0
        // meets the right tile with its down edge (0): linked.
        FieldBuilderScript steep = Tile(prefab, 0, 0, -1);
        steep.topHeight = 1;
        steep.calculateSlope();
        FieldBuilderScript ramp = Tile(prefab, 1, 0, 1);
        ramp.topHeight = 1;
        ramp.calculateSlope();
        FieldBuilderScript far = Tile(prefab, 0, 0, 3);
        FieldBuilderScript two = Tile(prefab, 2, 0, 0);
        // Runs after the slopes' heights are set by calculateSlope, since the link decision
        // compares edge heights.
        origin.AutoConnect();
        Assert.Null(steep.GetComponent<GridField>().FieldUp);
        Assert.Same(ramp.GetComponent<GridField>(), right.FieldUp);
        Assert.Null(ramp.GetComponent<GridField>().FieldLeft);

        // From the origin, sword takes the adjacent right tile and the ramp. Lance skips the
        // adjacent tile but takes the ramp and the tile two away. Bow takes that tile and far,
        // three up, which lance misses.
        origin.CalculateAttackRange();
        GridField o = origin.GetComponent<GridField>();
        Assert.Contains(right, o.SwordRange);
        Assert.DoesNotContain(right, o.LanceRange);
        Assert.Contains(ramp.GetComponent<GridField>(), o.SwordRange);
        Assert.Contains(ramp.GetComponent<GridField>(), o.LanceRange);
        Assert.Contains(two.GetComponent<GridField>(), o.LanceRange);
        Assert.Contains(two.GetComponent<GridField>(), o.BowRange);
        Assert.DoesNotContain(two.GetComponent<GridField>(), o.SwordRange);
        Assert.Contains(far.GetComponent<GridField>(), o.BowRange);
        Assert.DoesNotContain(far.GetComponent<GridField>(), o.LanceRange);
    }
}
