/*
 * One item of a UIWarpContent list. Setting Index asks the list for this item's position, renames
 * the GameObject to the index and fires the list's init callbacks with realIndex.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


[DisallowMultipleComponent]
public class UIWarpContentItem : MonoBehaviour
{
    private int index;
    private UIWarpContent warpContent;
	public int realIndex;

    private void OnDestroy()
    {
        warpContent = null;
    }

    /// <summary>
    /// Must be assigned before Index is set, because the Index setter dereferences warpContent.
    /// </summary>
    public UIWarpContent WarpContent
    {
        set { warpContent = value; }
    }
	
    public int Index
    {
        get { return index; }
        set
        {
            index = value;
            transform.localPosition = warpContent.getLocalPositionByIndex(index);
            gameObject.name = index + string.Empty;
            // A negative index still positions and renames the item but fires no callbacks.
            if (warpContent.onInitializeItem != null && index >= 0)
            {
                warpContent.onInitializeItem(gameObject, index,realIndex);
            }

            if (warpContent.onInitializeItemInfo != null && index >= 0)
            {
                warpContent.onInitializeItemInfo(gameObject, index,realIndex,false);
            }
        }
    }
}
