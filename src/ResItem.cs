/*
 * Pairs an item id with its count as plain integers.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

public class ResItem
{
    public int itemid;
    public int itemcnt;
}
