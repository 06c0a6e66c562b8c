/*
 * Builds the tile grid of a battlefield and works out its neighbour links and weapon ranges from
 * tile geometry. Each tile keeps four edge heights. calculateSlope turns them into a tilt, a
 * centre height and a stretched scale, and AutoConnect reads that tilt and scale back into edge
 * heights before linking tiles one unit apart whose facing edges meet at the same height. The
 * Build methods add one flat tile beside the current one and link the two directly.
 * CalculateAttackRange fills each tile's sword, lance and bow lists from distance and height
 * difference alone, so it does not depend on the links.
 */
using UnityEngine;
using System;

/// <summary>
/// FieldBuilderScript is used to manually create the battlefield by using this script on every individual tile. Also used to create the adjacency layout and range calculations.
/// </summary>
public class FieldBuilderScript : MonoBehaviour
{
    /// <summary>
    /// Heights of the tile's four edges: top and down lie along Z, left and right along X. Equal
    /// values mean a flat tile.
    /// </summary>
    public float topHeight, downHeight, leftHeight, rightHeight;

    /// <summary>
    /// Calculates the maximum of two given values
    /// </summary>
    /// <param name="first">The first value to be compared</param>
    /// <param name="second">The second value to be compared</param>
    /// <returns>A float value for the coordinates</returns>
    public float max(float first, float second)
    {
        if (first > second) { return first; }
        return second;
    }

    /// <summary>
    /// Calculates the slope (or height value) of the given tile and makes it so the player follows this height to translate its position across the tiles
    /// </summary>
    public void calculateSlope()
    {
        // The centre sits at the higher of the two edge-pair averages; for top 0, down 1 and left
        // and right 0 it is max(0.5, 0) = 0.5.
        float finalHeight = max(((topHeight + downHeight) / 2), ((leftHeight + rightHeight) / 2));
        // Tilt angles are in radians, which is what Quaternion.EulerAngles takes; a rise of 1 over
        // the tile's 1-unit length gives atan(1) ≈ 0.785, i.e. 45 degrees.
        float slopeX = (float)Math.Atan(downHeight - topHeight);
        float slopeZ = (float)Math.Atan(rightHeight - leftHeight);
        // Stretches the tile so its slanted side spans the rise: with 0.1 as the flat scale, a
        // rise of 1 gives sqrt(0.01 + 0.01) ≈ 0.1414. AutoConnect inverts this formula, so the two
        // must change together.
        float scaleZ = (float)Math.Sqrt(Math.Pow(0.1, 2) + Math.Pow((downHeight - topHeight) / 10, 2));
        float scaleX = (float)Math.Sqrt(Math.Pow(0.1, 2) + Math.Pow((rightHeight - leftHeight) / 10, 2));
        gameObject.transform.rotation = Quaternion.EulerAngles(slopeX, 0, slopeZ);
        gameObject.transform.position = new Vector3(gameObject.transform.position.x, finalHeight, gameObject.transform.position.z);
        gameObject.transform.localScale = new Vector3(scaleX, gameObject.transform.localScale.y, scaleZ);
    }

    // BuildFieldUp creates a new tile in the positive Z direction of the current object that is passed a tile prefab
    public void BuildFieldUp(UnityEngine.Object prefab, float height)
    {
        // The new tile is one unit further along Z at the given absolute height, and it is named
        // after its position in the same way AutoConnect names tiles.
        Vector3 nextPos = gameObject.transform.position;
        nextPos.z += 1;
        nextPos.y = height;
        GameObject newField = (GameObject)Instantiate(prefab, nextPos, Quaternion.identity);
        newField.name = "Field" + nextPos;
        GridField newComponent = newField.GetComponent<GridField>();
        // Links both directions so each tile can step back to the other.
        gameObject.GetComponent<GridField>().FieldUp = newComponent;
        newComponent.FieldDown = gameObject.GetComponent<GridField>();
        FieldBuilderScript newFieldBuilder = newField.GetComponent<FieldBuilderScript>();
        // The new tile is flat at the given height; its transform keeps Quaternion.identity until
        // calculateSlope is called on it.
        newFieldBuilder.topHeight = newFieldBuilder.downHeight = newFieldBuilder.leftHeight = newFieldBuilder.rightHeight = height;
    }

    // BuildFieldDown creates a new tile in the negative Z direction of the current object that is passed a tile prefab
    public void BuildFieldDown(UnityEngine.Object prefab, float height)
    {
        Vector3 nextPos = gameObject.transform.position;
        // Same steps as BuildFieldUp, but one unit towards negative Z and with the two links
        // mirrored.
        nextPos.z -= 1;
        nextPos.y = height;
        GameObject newField = (GameObject)Instantiate(prefab, nextPos, Quaternion.identity);
        newField.name = "Field" + nextPos;
        GridField newComponent = newField.GetComponent<GridField>();
        gameObject.GetComponent<GridField>().FieldDown = newComponent;
        newComponent.FieldUp = gameObject.GetComponent<GridField>();
        FieldBuilderScript newFieldBuilder = newField.GetComponent<FieldBuilderScript>();
        newFieldBuilder.topHeight = newFieldBuilder.downHeight = newFieldBuilder.leftHeight = newFieldBuilder.rightHeight = height;

    }

    // BuildFieldLeft creates a new tile in the negative X direction of the current object that is passed a tile prefab
    public void BuildFieldLeft(UnityEngine.Object prefab, float height)
    {
        Vector3 nextPos = gameObject.transform.position;
        nextPos.x -= 1;
        nextPos.y = height;
        GameObject newField = (GameObject)Instantiate(prefab, nextPos, Quaternion.identity);
        newField.name = "Field" + nextPos;
        GridField newComponent = newField.GetComponent<GridField>();
        gameObject.GetComponent<GridField>().FieldLeft = newComponent;
        newComponent.FieldRight = gameObject.GetComponent<GridField>();
        FieldBuilderScript newFieldBuilder = newField.GetComponent<FieldBuilderScript>();
        newFieldBuilder.topHeight = newFieldBuilder.downHeight = newFieldBuilder.leftHeight = newFieldBuilder.rightHeight = height;
    }

    // BuildFieldRight creates a new tile in the positive X direction of the current object that is passed a tile prefab.
    public void BuildFieldRight(UnityEngine.Object prefab, float height)
    {
        Vector3 nextPos = gameObject.transform.position;
        nextPos.x += 1;
        nextPos.y = height;
        GameObject newField = (GameObject)Instantiate(prefab, nextPos, Quaternion.identity);
        newField.name = "Field" + nextPos;
        GridField newComponent = newField.GetComponent<GridField>();
        gameObject.GetComponent<GridField>().FieldRight = newComponent;
        newComponent.FieldLeft = gameObject.GetComponent<GridField>();
        FieldBuilderScript newFieldBuilder = newField.GetComponent<FieldBuilderScript>();
        newFieldBuilder.topHeight = newFieldBuilder.downHeight = newFieldBuilder.leftHeight = newFieldBuilder.rightHeight = height;
    }

    // Auto - generates the adjacency layout of a tile assuming that the field is created in symmetric order
    public void AutoConnect()
    {
        // Works on every active GridField, not only those built from this tile, and drops all
        // existing links before rebuilding them.
        GridField[] gameGrid = FindObjectsOfType<GridField>();

        // Calculate slopes;
        foreach (GridField field in gameGrid)
        {
            FieldBuilderScript fieldBuilder = field.GetComponent<FieldBuilderScript>();
            field.name = "Field" + field.transform.position;
            field.FieldUp = null;
            field.FieldDown = null;
            field.FieldLeft = null;
            field.FieldRight = null;
            // Every edge starts at the centre height; only a tilted tile gets different values
            // below.
            fieldBuilder.topHeight = field.transform.position.y;
            fieldBuilder.downHeight = field.transform.position.y;
            fieldBuilder.leftHeight = field.transform.position.y;
            fieldBuilder.rightHeight = field.transform.position.y;
            // rotation.x and rotation.z are quaternion components, so only their sign and whether
            // they are zero are used; a tile tilted on X is never also checked on Z.
            if (field.transform.rotation.x != 0)
            {
                print(field.transform.localScale.z);
                // Inverse of calculateSlope's scale: localScale.z 0.1414 gives sqrt(1.414² − 1) ≈
                // 0.9997, which rounds to 1.0 at three decimals, so the rise matches whole-number
                // heights exactly.
                float slope = (Mathf.Round(((float)Math.Sqrt(Math.Pow(field.transform.localScale.z * 10, 2) - Math.Pow(1, 2))) * 1000) / 1000);
                if (field.transform.rotation.x > 0)
                {
                    // A positive X rotation puts the down edge higher, splitting the rise evenly
                    // around the centre: centre 0.5 with rise 1 gives top 0 and down 1.
                    fieldBuilder.topHeight = field.transform.position.y - slope / 2;
                    fieldBuilder.downHeight = field.transform.position.y + slope / 2;
                }
                else if (field.transform.rotation.x < 0)
                {
                    fieldBuilder.topHeight = field.transform.position.y + slope / 2;
                    fieldBuilder.downHeight = field.transform.position.y - slope / 2;
                }
            }
            else if (field.transform.rotation.z != 0)
            {
                print(field.transform.localScale.x);
                float slope = (Mathf.Round(((float)Math.Sqrt(Math.Pow(field.transform.localScale.x * 10, 2) - Math.Pow(1, 2))) * 1000) / 1000);
                if (field.transform.rotation.z > 0)
                {
                    fieldBuilder.leftHeight = field.transform.position.y - slope / 2;
                    fieldBuilder.rightHeight = field.transform.position.y + slope / 2;
                }
                else if (field.transform.rotation.z < 0)
                {
                    fieldBuilder.leftHeight = field.transform.position.y + slope / 2;
                    fieldBuilder.rightHeight = field.transform.position.y - slope / 2;
                }
            }
        }

        // Compares every ordered pair, so each neighbour pair is examined twice and the work grows
        // with the square of the tile count.
        foreach (GridField field in gameGrid)
        {
            FieldBuilderScript fieldBuilder = field.GetComponent<FieldBuilderScript>();
            foreach (GridField field2 in gameGrid)
            {
                if (field != field2)
                {
                    // Positions and heights are compared with exact float equality, so tiles must
                    // sit on whole-unit X/Z coordinates and shared edges must match exactly; two
                    // flat tiles of different heights stay unlinked.
                    if (field.gameObject.transform.position.z + 1 == field2.gameObject.transform.position.z &&
                        field.gameObject.transform.position.x == field2.gameObject.transform.position.x)
                    {
                        FieldBuilderScript fieldBuilder2 = field2.GetComponent<FieldBuilderScript>();
                        // The link is set on both tiles at once, so a neighbour found from either
                        // side ends up linked both ways.
                        if (fieldBuilder.topHeight == fieldBuilder2.downHeight)
                        {
                            field.FieldUp = field2; field2.FieldDown = field;
                        }
                    }
                    if (field.gameObject.transform.position.x - 1 == field2.gameObject.transform.position.x &&
                        field.gameObject.transform.position.z == field2.gameObject.transform.position.z)
                    {
                        FieldBuilderScript fieldBuilder2 = field2.GetComponent<FieldBuilderScript>();
                        if (fieldBuilder.leftHeight == fieldBuilder2.rightHeight)
                        {
                            field.FieldLeft = field2; field2.FieldRight = field;
                        }
                    }
                    if (field.gameObject.transform.position.z - 1 == field2.gameObject.transform.position.z &&
                        field.gameObject.transform.position.x == field2.gameObject.transform.position.x)
                    {
                        FieldBuilderScript fieldBuilder2 = field2.GetComponent<FieldBuilderScript>();
                        if (fieldBuilder.downHeight == fieldBuilder2.topHeight)
                        {
                            field.FieldDown = field2; field2.FieldUp = field;
                        }
                    }
                    if (field.gameObject.transform.position.x + 1 == field2.gameObject.transform.position.x &&
                        field.gameObject.transform.position.z == field2.gameObject.transform.position.z)
                    {
                        FieldBuilderScript fieldBuilder2 = field2.GetComponent<FieldBuilderScript>();
                        if (fieldBuilder.rightHeight == fieldBuilder2.leftHeight)
                        {
                            field.FieldRight = field2; field2.FieldLeft = field;
                        }
                    }
                }
            }
        }
    }

    // Calculates the range for every field
    public void CalculateAttackRange()
    {
        // Clears and refills the three range lists of every active tile, using positions only.
        GridField[] gameGrid = FindObjectsOfType<GridField>();

        foreach (GridField field in gameGrid)
        {
            field.SwordRange.Clear();
            field.LanceRange.Clear();
            field.BowRange.Clear();
            foreach (GridField field2 in gameGrid)
            {
                if (field2 != field)
                {
                    // Distance is measured in 3D, so a height difference also makes it longer.
                    float dist = Vector3.Distance(field.transform.position, field2.transform.position);
                    // The bands are checked in order and each tile lands in the first one it fits:
                    // a flat neighbour at distance 1 is sword only, a flat diagonal at about 1.414
                    // misses the 1.41 bound and counts for sword and lance, and a flat tile two
                    // away at distance 2 counts for lance and bow.
                    if (dist < 1.41f && Math.Abs(field2.transform.position.y - field.transform.position.y) <= 1)
                    {
                        field.SwordRange.Add(field2);
                    }
                    else if (dist < 2 && Math.Abs(field2.transform.position.y - field.transform.position.y) <= 1)
                    {
                        field.SwordRange.Add(field2);
                        field.LanceRange.Add(field2);
                    }
                    else if (dist < 2.2f && Math.Abs(field2.transform.position.y - field.transform.position.y) <= 1.75f)
                    {
                        // A neighbour more than 1 but at most 1.75 higher or lower fails the first
                        // two height tests and falls through to here; an adjacent tile 1.2 higher,
                        // at distance 1.56, counts for lance and bow but not sword.
                        field.LanceRange.Add(field2);
                        field.BowRange.Add(field2);
                    }
                    else if (dist <= (4 + field.transform.position.y - field2.transform.position.y))
                    {
                        // Bow reach grows with the attacker's height advantage and has no height
                        // limit. A flat tile 4 away (distance 4) qualifies, and a tile 4 away and
                        // 1 lower (distance 4.12) qualifies against a bound of 5. A tile 3 away
                        // and 1 higher (distance 3.16) fails against a bound of 3.
                        field.BowRange.Add(field2);
                    }

                }
            }
        }
    }
}
