/*
 * Caches a spine entry's root and its highlight, locked, in-use and portrait children, all found
 * by fixed child names under parent. The click handler goes on the raycast child rather than on
 * the entry root.
 */
using UnityEngine;
using UnityEngine.UI;
using NetProto;
using Summoner;

/// <summary>
/// spine组件
/// </summary>
public class SpineItemData
{
    public GameObject itemObj;
    public GameObject unGet;
    public GameObject usingObj;
    public GameObject hlObj;
    public RawImage icon;
    public AnimationCallUI animCallUI;
    public Animation anim;
    public CanvasGroup canvas;


    public SpineItemData(Transform parent, EventTriggerListener.VoidDelegate clickEvent)
    {
        itemObj = parent.gameObject;
        hlObj = parent.Find("choose").gameObject;
        unGet = parent.Find("unget").gameObject;
        usingObj = parent.Find("shiyong").gameObject;
        icon = parent.Find("role").GetComponent<RawImage>();

        EventTriggerListener.Get(parent.Find("raycast").gameObject).onClick = clickEvent;
    }
}
