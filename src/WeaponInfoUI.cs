/*
 * A confirmation dialog for taking an equipped weapon off its ship. SetDialogueInfo stores the
 * weapon id and an optional callback and shows the panel. If the weapon sits on a ship, it writes
 * that ship's name and level in its star quality colour, then draws the weapon's background, icon
 * and quality stars. Confirm sends the id through the controller; UnloadSuccess removes the weapon
 * from its slot, passes the id to the controller, runs the callback and unloads. Close and cancel
 * pass 0 instead.
 */
using Game;
using Game.Config;
using Game.UI;
using Summoner;
using Manager;

using Game.Event;
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;



public class WeaponInfoUI : UIBase<WeaponInfoUI>
{
    public override string ComponentName
    {
        get { return "WeaponInfoUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.WeaponReform; }
    }
    protected override string ComponentPath
    {
        get { return "weaponeInfo"; }
    }

    private WeaponInfoController controller;

    public override void SetController(Controller c)
    {
        controller = c as WeaponInfoController;
    }

    ulong chooseID;   // 选中的卡牌
    /// <summary>
    /// btnPos is not read anywhere in this class.
    /// </summary>
    private int btnPos;
    Action callBack;

    
    Transform _text;   // 说明文本
    Transform _confirmBtn;    // 确认
    Transform _cancelBtn;     // 取消
    Transform _closeBtn;    //关闭
    Transform _weaponItem;    // 现在装备的武器
    protected override void OnLoad()
    {
        base.OnLoad();
        _text           = GetUIObject("warn/property/txt1").transform;
        _confirmBtn     = GetUIObject("warn/useup/Button2").transform;
        _cancelBtn      = GetUIObject("warn/useup/Button1").transform;
        _closeBtn       = GetUIObject("warn/close").transform;
        _weaponItem     = GetUIObject("warn/weapon_item").transform;
        

        EventTriggerListener.Get(_closeBtn.gameObject).onClick = OnClickClose;
        EventTriggerListener.Get(_cancelBtn.gameObject).onClick = OnClickClose;
        EventTriggerListener.Get(_confirmBtn.gameObject).onClick = OnClickConfirm;
    }

    protected override void OnUnLoad()
    {
         base.OnUnLoad();
    }

    public void SetDialogueInfo(ulong instanceID,Action callBack = null)
    {
        this.chooseID = instanceID;
        this.callBack = callBack;
        WeaponProfile weapon = UserManager.Instance.GetWeaponProfileByID(instanceID);
        SetVisible(true,0);

        // The warning text is filled only when the weapon has a slot with an owner; otherwise
        // _text keeps whatever it showed before.
        if (weapon != null)
        {
            if (weapon.Slot != null)
            {
                if (weapon.Slot.Owner != null)
                {
                    WarShipProfile profile = weapon.Slot.Owner as WarShipProfile;
                    TranslationConfig color = controller.camp.GetQualityColor(profile.WarshipStar);
                    // The colour entry's text is used as a format string, so the name and the
                    // level are each wrapped in the owner's star colour.
                    string shipName = string.Format(color.text, profile.UnitName);
                    string level = string.Format(color.text, profile.Level);
                    TranslationConfig sourceDes = DataCenter.Instance.GetConfigData<TranslationConfig>(50708);
                    TranslationConfig des = DataCenter.Instance.GetConfigData<TranslationConfig>(11020046);
                    string data = string.Format(sourceDes.text, shipName, level);
                    des.SetText(_text.GetComponent<Text>(), data);
                }
            }
        }

        string path = DataCenter.Instance.GetConfigData<WeaponFigureConfig>(weapon.FigureId).icon;        
        Image bgImg = _weaponItem.transform.Find("BG").GetComponent<Image>();
        controller.camp.GetShipBGSpriteNameByStarts(bgImg, weapon.Quality);
        _weaponItem.transform.Find("icon").GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(path);
        Transform starGroup = _weaponItem.transform.Find("StarGroup");
        // Shows the first Quality stars and hides the rest: Quality 3 with five star children
        // shows three.
        for (int i = 0; i < starGroup.childCount; i++)
        {
            if (i >= weapon.Quality)
            {
                starGroup.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                starGroup.GetChild(i).gameObject.SetActive(true);
            }
        }

    }

    public void OnClickClose(PointerEventData data)
    {
        // Passes 0 rather than chooseID, which sets the controller apart from the success path.
        controller.SetInfo(0);
        UnLoad();
    }

    public void OnClickConfirm(PointerEventData data)
    {
        controller.SendServerMsg(chooseID);
    }

    public void UnloadSuccess()
    {
        // Looks the weapon up again by chooseID. The callback runs before UnLoad.
        WeaponProfile weapon = UserManager.Instance.GetWeaponProfileByID(chooseID);
        weapon.Slot.RemoveWeapon();
        controller.SetInfo(chooseID);
        if (callBack != null)
        {
            callBack();
        }
        UnLoad();
    }

}
