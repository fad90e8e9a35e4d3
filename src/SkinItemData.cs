/*
 * Binds a skin entry's child widgets, found by fixed child names under parent, to public fields.
 * The weapon layout reads a name Text where other layouts read a second icon, and the click
 * handler is attached one level above parent.
 */
using UnityEngine;
using UnityEngine.UI;
using NetProto;
using Summoner;

/// <summary>
/// Skin组件
/// </summary>
public class SkinItemData
{
    public GameObject unGet;
    public Image iconBg;
    public Text name;
    public Image icon;
    public Image icon1;
    public AnimationCallUI animCallUI;
    public Animation anim;
    public CanvasGroup canvas;
    public GameObject okObj;

    public SkinItemData(Transform parent, EventTriggerListener.VoidDelegate clickEvent, bool isWeapon = false)
    {
        unGet = parent.Find("unget").gameObject;
        iconBg = parent.Find("bg2").GetComponent<Image>();
        // Only one of name and icon1 is assigned; the other stays null.
        if (isWeapon)
        {
            name = parent.Find("Text").GetComponent<Text>();
        }
        else
        {
            icon1 = parent.Find("icon1").GetComponent<Image>();
        }

        icon = parent.Find("icon").GetComponent<Image>();
        okObj = parent.Find("ok").gameObject;

        // The listener sits on the grandparent object, so a click anywhere on the enclosing entry
        // reaches clickEvent.
        EventTriggerListener.Get(parent.parent.gameObject).onClick = clickEvent;
    }
}
