/*
 * Serializable base for editor nodes. Each node keeps its children, a parent link and its window
 * position in SRect, a plain struct of four floats that mirrors Rect's values.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 节点基类
/// </summary>
[Serializable]
public class NodeRoot
{
    public List<NodeRoot> childNodeList = new List<NodeRoot>();
  
    public SRect windowRect = new SRect(0, 0, 100, 100);

    public NodeRoot parent;
    /// <summary>
    /// isRelease is excluded from serialization, so Release marks a node only for the current
    /// session and a deserialized node starts unreleased.
    /// </summary>
    [NonSerialized]
    public bool isRelease = false;

    public NodeRoot() { }

    public void Release() { isRelease = true; }

    public Rect WindowRect
    {
        set
        {
            windowRect.x = value.x;
            windowRect.y = value.y;
            windowRect.width = value.width;
            windowRect.height = value.height;
        }
        get
        {
            return new Rect(windowRect.x, windowRect.y, 300f, 300f);
        }
    }

    protected NodeRoot Copy()
    {
        NodeRoot node = new StoryNode();
        node.WindowRect = WindowRect;
        return node;
    }
}
[Serializable]
public struct SRect
{
    public float x;
    public float y;
    public float width;
    public float height;
    public SRect(float xx, float yy, float ww, float hh) { x = xx; y = yy; width = ww; height = hh; }
}
