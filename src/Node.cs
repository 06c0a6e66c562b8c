/*
 * Holds one grid field's entry in a shortest-path search: a running distance and the node it was
 * reached from. VisitAllNeighbours relaxes the four neighbours still in the unvisited list, and
 * GetPath follows the previous links back to build the route.
 */
using System.Collections.Generic;

public class Node
{
    private GridField field;
    private float distance;
    private Node previous;
    
    public void VisitAllNeighbours(List<Node> unvisited)
    {
		// A neighbour is considered only if the field link exists and its node is still in
		// unvisited; each lookup is a linear search of that list.
		if(field.FieldUp)
		{
            Node up = unvisited.Find(node => node.GetField() == field.FieldUp);
            if (up != null) up.VisitNeighbour(this, unvisited);
		}
        if(field.FieldDown)
        {
            Node down = unvisited.Find(node => node.GetField() == field.FieldDown);
            if (down != null) down.VisitNeighbour(this, unvisited);
        }
        if(field.FieldRight)
        {
            Node right = unvisited.Find(node => node.GetField() == field.FieldRight);
            if (right != null) right.VisitNeighbour(this, unvisited);
        }
        if(field.FieldLeft)
        {
            Node left = unvisited.Find(node => node.GetField() == field.FieldLeft);
            if (left != null) left.VisitNeighbour(this, unvisited);
        }
    }

    public void VisitNeighbour(Node previous, List<Node> unvisited)
    {
        float distance = previous.GetDistance() + field.traversingCost;

        // An occupied field gets infinite distance, so the comparison below fails and its distance
        // and previous are left unchanged; paths never pass through it.
        if(field.gridObject != null)
        {
            distance = float.PositiveInfinity;
        }

        if (distance < GetDistance())
        {
            SetDistance(distance);
            SetPrevious(previous);
        }
    }
    

    public Node(GridField field, float distance)
    {
        this.field = field;
        this.distance = distance;
        this.previous = null;
    }

    public GridField GetField()
    {
        return field;
    }

    public float GetDistance()
    {
        return distance;
    }

    public Node GetPrevious()
    {
        return previous;
    }

    public void SetField(GridField field)
    {
        this.field = field;
    }

    public void SetDistance(float distance)
    {
        this.distance = distance;
    }

    public void SetPrevious(Node previous)
    {
        this.previous = previous;
    }

    public List<GridField> GetPath()
    {
        List<GridField> path = new List<GridField>();
        Node node = this;

        // The start node has no previous, so it is left out: with A as the start, B reached from A
        // and C reached from B, C.GetPath returns B then C.
        while (node.previous != null)
        {
            path.Insert(0, node.field);
            node = node.previous;
        }

        return path;
    }
}
