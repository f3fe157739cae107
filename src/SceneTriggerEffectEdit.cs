/*
 * Scene editor for a trigger effect area, stored in vec2s as grid column and row pairs.
 * ShowSelectedArea fills selected with the rectangle of nodes between two world points, AddNodes
 * and RemoveNodes merge those into vec2s, CleanErrorNode drops cells that are outside the grid or
 * not walkable, and OnDrawGizmos draws every stored cell plus this object's facing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 场景触发项编辑类
/// </summary>
public class SceneTriggerEffectEdit : BaseSceneEdit
{
    public SceneTriggerEffectType triggerEffectType;
    public bool isClient;

    /// <summary>
    /// 绘制节点编辑点
    /// </summary>
    /// <param name="node">节点</param>
    /// <param name="size">范围半径</param>
    /// <returns></returns>
    private bool DrawNode(XNode node, float size)
    {
        // A null node draws nothing; the result is always true.
        if (node == null) return true;
        Gizmos.DrawCube(node.position, nodeSizeV3);
        return true;
    }

    /// <summary>
    /// 绘制选择的框
    /// </summary>
    /// <param name="node"></param>
    /// <param name="size"></param>
    private void DrawSelectRect(XNode node, float size)
    {
        if (node == null) return;
        Gizmos.DrawWireCube(node.position, nodeSelectedSizeV3);
    }

    /// <summary>
    /// 在Editor模式,GL画线
    /// </summary>
    void OnDrawGizmos()
    {
        // Alpha is written into the shared color field every call, so nodeAlpha always overrides
        // the alpha set on color.
        color.a = nodeAlpha;
        Gizmos.color = color;
        XNode node;
        for (int i = 0; i < vec2s.Count; i++)
        {
            node = XPathUtil.GetNodeByIndex((int)vec2s[i].x, (int)vec2s[i].y);
            DrawNode(node, nodeSize);
        }

        // 绘制传送面向
        Gizmos.color = Color.yellow;
        Vector3 forward = transform.TransformDirection(Vector3.forward) * 1.5f;
        Gizmos.DrawRay(transform.position, forward);
    }

    private int IndexOfNode(XNode node)
    {
        for (int i = 0; i < vec2s.Count; i++)
        {
            // Matches on exact column and row and returns the first hit, or -1.
            if (vec2s[i].x == node.x && vec2s[i].y == node.y)
            {
                return i;
            }
        }
        return -1;
    }

    public void AddNodes()
    {
        for (int i = 0; i < selected.Count; i++)
        {
            // Only walkable nodes not already stored are added, so AddNodes never adds a
            // duplicate.
            if (selected[i].walkable && IndexOfNode(selected[i]) == -1)
            {
                vec2s.Add(new Vector2(selected[i].x, selected[i].y));
            }
        }
    }

    public void RemoveNodes()
    {
        for (int i = 0; i < selected.Count; i++)
        {
            // Unwalkable selected nodes are ignored here, so stored cells that became unwalkable
            // are left to CleanErrorNode.
            if (selected[i].walkable)
            {
                int index = IndexOfNode(selected[i]);
                if (index != -1)
                {
                    vec2s.RemoveAt(index);
                }
            }
        }
    }

    protected float nodeSize = 0.45f;
    protected Color color = Color.red;
    protected float nodeAlpha = 0.7f;
    public Vector3 nodeSizeV3 = new Vector3(0.3f, 0.1f, 0.3f);
    public Vector3 nodeSelectedSizeV3 = new Vector3(0.4f, 0.1f, 0.4f);
    public List<XNode> selected = new List<XNode>();
    public List<Vector2> vec2s = new List<Vector2>();
    public List<SceneTriggerEffectCondType> condIDs = new List<SceneTriggerEffectCondType>();
    public List<string> condArgs = new List<string>();

    public void ShowSelectedArea(Vector3 start, Vector3 end)
    {
        selected.Clear();
        // Any exception stops the fill and is swallowed, leaving selected with the nodes gathered
        // so far.
        try
        {
            var startNode = XPathUtil.GetNode(start);
            var endNode = XPathUtil.GetNode(end);
            // The corners can come in any order: nodes (5,2) and (3,4) give startX 3, startY 2 and
            // offsets 2 and 2, so 3 by 3 = 9 nodes are selected.
            int startX = Mathf.Min(endNode.x, startNode.x);
            int startY = Mathf.Min(endNode.y, startNode.y);
            int offX = Mathf.Abs(endNode.x - startNode.x);
            int offY = Mathf.Abs(endNode.y - startNode.y);

            for (int r = 0; r <= offY; r++)
            {
                for (int c = 0; c <= offX; c++)
                {
                    selected.Add(XPathUtil.GetNodeByIndex(startX + c, startY + r));
                }
            }
        }
        catch (Exception)
        {
        }
    }

    public void CleanErrorNode()
    {
        for (int i = 0; i < vec2s.Count; i++)
        {
            Vector2 index = vec2s[i];
            // Indices are checked against the grid size first, so GetNodeByIndex is only called
            // for cells inside the grid.
            if (index.x >= XPathfinder.Instance.numCols || index.y >= XPathfinder.Instance.numRows)
            {
                vec2s.RemoveAt(i);
                // Stepping i back after RemoveAt re-checks the element that shifted into this
                // slot.
                --i;
                continue;
            }
            else
            {
                if (!XPathUtil.GetNodeByIndex((int)vec2s[i].x, (int)vec2s[i].y).walkable)
                {
                    vec2s.RemoveAt(i);
                    --i;
                    continue;
                }
            }
        }
    }

    public void UpdateName()
    {
        // id is inherited; the object is renamed TriggerEffect_ followed by it.
        name = "TriggerEffect_" + id;
    }
}
