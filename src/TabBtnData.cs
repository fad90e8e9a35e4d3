/*
 * Wraps one tab button. It caches the button's GameObject and Animation, adds an AnimationCallUI
 * when the button has none so completion callbacks can be assigned, and sets the given click
 * handler.
 */
using UnityEngine;
using Game.UI;
using UnityEngine.Events;
using UnityEngine.UI;

public class TabBtnData
{
    public GameObject btnObj;
    public Animation anim;
    public AnimationCallUI animCallUI;

    public TabBtnData(Transform item, EventTriggerListener.VoidDelegate clickFunc)
    {
        btnObj = item.gameObject;
        animCallUI = item.GetComponent<AnimationCallUI>();
        if (animCallUI == null)
        {
            animCallUI = item.gameObject.AddComponent<AnimationCallUI>();
        }
        anim = item.GetComponent<Animation>();
        EventTriggerListener.Get(btnObj).onClick = clickFunc;
    }
}
