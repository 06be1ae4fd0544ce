using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A* path finder over a grid of nodes laid from this object's position on the track
/// </summary>
public class Pathfinder : MonoBehaviour
{
    public int columns = 20;
    public int rows = 20;
    public float cellSize = 2f;
    public float rayHeight = 50f;

    Node[] nodes;
    SortOnFvalue sorter = new SortOnFvalue();

    void Awake()
    {
        BuildGrid();
    }

    /// <summary>
    /// A cell is walkable when a ray from above hits the track there
    /// </summary>
    public void BuildGrid()
    {
        nodes = new Node[columns * rows];
        for (int y = 0; y < rows; y++)
        {
            for (int x = 0; x < columns; x++)
            {
                Vector3 p = transform.position + new Vector3(x * cellSize, 0, y * cellSize);
                RaycastHit hit;
                bool walkable = Physics.Raycast(p + Vector3.up * rayHeight, Vector3.down, out hit, rayHeight * 2f) && hit.collider.CompareTag("Track");
                nodes[y * columns + x] = new Node(x, y, walkable ? hit.point.y : p.y, y * columns + x, p.x, p.z, walkable);
            }
        }
    }

    public Node GetNode(int x, int y)
    {
        return x < 0 || y < 0 || x >= columns || y >= rows ? null : nodes[y * columns + x];
    }

    public Node NodeAt(Vector3 position)
    {
        Vector3 local = (position - transform.position) / cellSize;
        return GetNode(Mathf.RoundToInt(local.x), Mathf.RoundToInt(local.z));
    }

    /// <summary>
    /// Points from start to end over walkable cells (8 neighbours), or null when there is no way
    /// </summary>
    public List<Vector3> FindPath(Vector3 start, Vector3 end)
    {
        Node from = NodeAt(start);
        Node goal = NodeAt(end);
        if (from == null || goal == null || !from.walkable || !goal.walkable)
        {
            return null;
        }

        foreach (Node n in nodes)
        {
            n.check = false;
            n.sortedIndex = -1;
            n.parent = null;
        }

        List<NodeSearch> open = new List<NodeSearch>();
        from.G = 0;
        Open(from, goal, open);

        while (open.Count > 0)
        {
            Node current = nodes[open[0].ID];
            open.RemoveAt(0);
            if (current == goal)
            {
                List<Vector3> path = new List<Vector3>();
                for (Node n = goal; n != null; n = n.parent)
                {
                    path.Insert(0, new Vector3(n.xCoord, n.yCoord, n.zCoord));
                }
                return path;
            }
            current.check = true;

            for (int dy = -1; dy <= 1; dy++)
            {
                for (int dx = -1; dx <= 1; dx++)
                {
                    Node n = GetNode(current.x + dx, current.y + dy);
                    if (n == null || !n.walkable || n.check)
                    {
                        continue;
                    }
                    int g = current.G + (dx != 0 && dy != 0 ? 14 : 10);
                    if (n.sortedIndex >= 0)
                    {
                        if (g >= n.G)
                        {
                            continue;
                        }
                        open.RemoveAll(s => s.ID == n.ID);
                    }
                    n.parent = current;
                    n.G = g;
                    Open(n, goal, open);
                }
            }
        }
        return null;
    }

    void Open(Node n, Node goal, List<NodeSearch> open)
    {
        int dx = Mathf.Abs(n.x - goal.x);
        int dy = Mathf.Abs(n.y - goal.y);
        n.H = 10 * Mathf.Max(dx, dy) + 4 * Mathf.Min(dx, dy);
        n.F = n.G + n.H;

        NodeSearch search = new NodeSearch(n.ID, n.F);
        int index = open.BinarySearch(search, sorter);
        n.sortedIndex = index < 0 ? ~index : index;
        open.Insert(n.sortedIndex, search);
    }
}
