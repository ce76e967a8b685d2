/*
 * A grid cell for A* path search holding walkability, world position, grid indices, path costs and
 * the parent link used to trace the path back.
 */
using UnityEngine;

public class Node
{
    public bool _canWakl;
    public Vector3 _worldPos;
    public int _gridX;
    public int _gridY;

    public int gCost;//起点到指定网格的移动消耗
    public int hCont;//指定网格到目的点的移动消耗
    public int fCont//代价总和
    {
        get
        {
            return gCost + hCont;
        }
    }
    public Node parent;

    public void SetNode(bool canWalk, Vector3 pos, int x, int y)
    {
        this._canWakl = canWalk;
        this._worldPos = pos;
        this._gridX = x;
        this._gridY = y;
    }
}
