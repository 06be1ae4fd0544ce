/*
 * Pairs a node ID with a score so that search entries can be sorted. The default ordering and
 * SortOnFvalue both compare only the integer F.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NodeSearch : IComparable<NodeSearch> {
    private int id;
    public int F;
    public float Fv;

    public NodeSearch(int i, int f)
    {
        id = i;
        F = f;
    }

    /// <summary>
    /// This constructor sets only Fv and leaves F at 0, so entries built with it all compare as
    /// equal.
    /// </summary>
    public NodeSearch(int i, float f)
    {
        id = i;
        Fv = f;
    }

    public int ID
    {
        get { return id; }
        private set { id = value; }
    }

    public int CompareTo(NodeSearch b)
    {
        return F.CompareTo(b.F);
    }
}

public class SortOnFvalue : IComparer<NodeSearch>
{
    public int Compare(NodeSearch a, NodeSearch b)
    {
        if (a.F > b.F)
        {
            return 1;
        }
        else if (a.F < b.F)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
}
