/*
 * Holds one grid cell for pathfinding: grid indices, a world position, a walkable flag, a parent
 * link and integer scores that start at zero.
 */
using UnityEngine;

public class Node
{
    public int x;
    public int y;
    public float yCoord;
    public float xCoord;
    public float zCoord;
    public int ID;
    public Node parent;
    public int F;
    public int H; 
    public int G;
    public bool check;
    public bool walkable = true;
    public int sortedIndex = -1;

    public Node(int indexX, int indexY, float height, int idValue, float xcoord, float zcoord, bool w, Node p = null)
    {
        x = indexX;
        y = indexY;
        // The stored height is raised 1.0 above the height passed in.
        yCoord = height + 1.0f;
        ID = idValue;
        xCoord = xcoord;
        zCoord = zcoord;
        walkable = w;
        parent = p;
        F = 0;
        G = 0;
        H = 0;
    }
}
