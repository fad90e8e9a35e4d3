/*
 * Drives the weapon refit detail screen. It binds WeaponReformDetailUI to itself, owns a weapon
 * select and a weapon info sub-controller, and routes events and server replies to the UI. Enter
 * registers listeners for the detail and set events and enters both children, and Exit undoes the
 * same steps. ReformConfirm sends the refit request. The success reply updates the player's items
 * and weapons, shows the new weapon as a reward and raises WeaponReformFlush; the failure reply
 * shows the server's error text.
 */
using System.Collections.Generic;
using NetProto;
using NetProto.Proto;
using Game.Event;
using Game.UI;
using Game.Config;
using UnityEngine.UI;
using NetProto.Api;


public class WeaponReformDetailController : Controller
{
	/// <summary>
	/// Set in Enter from the mediator, and null if the mediator is not a CampMediator.
	/// WeaponNotEnough reads it.
	/// </summary>
	public CampMediator camp;
    public WeaponSelectController weaponSelectController = new WeaponSelectController();
    public WeaponInfoController weaponInfoController = new WeaponInfoController();
    public override void Enter(IMediator m)
    {
		base.Enter (m);
		camp = m as CampMediator;
        UIBase<WeaponReformDetailUI>.Instance.SetController(this);
        weaponSelectController.Enter(m);
        weaponInfoController.Enter(m);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.WeaponReformDetail, OpenDetail);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.WeaponReformSet, SetInfo);
    }
    public override void Exit()
    {
        base.Exit();
        weaponSelectController.Exit();
        weaponInfoController.Exit();
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.WeaponReformDetail, OpenDetail);
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.WeaponReformSet, SetInfo);
    }

    public void SetInfo(GameEvent e)
    {
        ReformDetailInfo info = (ReformDetailInfo)e.Param;
        UIBase<WeaponReformDetailUI>.Instance.SetInfo(info.instanceID);
    }
    public void OpenDetail(GameEvent e)
    {
        ReformDetailInfo info = (ReformDetailInfo)e.Param;
        // An instanceID of 0 means no owned weapon is chosen, so the screen opens by config id.
        // Any other value opens the dialogue for that owned weapon.
        if (info.instanceID == 0)
        {
            UIBase<WeaponReformDetailUI>.Instance.OpenDetail(info.weaponID, info.callBack);
        }
        else
        {
            UIBase<WeaponReformDetailUI>.Instance.OpenDialogue(info.weaponID, info.instanceID, info.callBack);
        }
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetCore.Instance.RegisterHandler(ENetMsgId.weapon_refit_success_ack, ReformSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.weapon_refit_failed_ack, ReformFailed);
    }

    object ReformSuccess(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        weaponModify info = weaponModify.UnPack(ba);
        // Item changes are applied before itemchange is overwritten below, so UserManager receives
        // the server's real deltas.
        Singleton<UserManager>.Instance.ChangeItemInfo(info.itemchange);
        WeaponProfile wp = new WeaponProfile(info.weapon);
        Singleton<UserManager>.Instance.AddWeapon(wp);
        UIBase<WeaponReformDetailUI>.Instance.ReformSuccess();
        // The reward dialog reuses itemchange, but it now lists only one copy of the new weapon's
        // config id and no resources.
        info.itemchange.item = new item_info[] { new item_info() { tid = (uint)wp.ConfigId, quanity = 1 } };
        info.itemchange.res = new res_change[0];
        List<PropData> itemdatalist = PropIconHandle.Instance.GetItemDataList(info.itemchange);
        List<int> list = PropIconHandle.Instance.NewItemList;
        UIBase<ShowRewardDialogUI>.Instance.ShowUI(itemdatalist, list, null, EnumShowRewardTitle.GXHD);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.WeaponReformFlush);
        return null;
    }
    object ReformFailed(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        error_index ei = error_index.UnPack(ba);
        // The server's error code is used as a TranslationConfig id. If no such row exists,
        // nothing is shown.
        TranslationConfig tip = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(ei.code);
        if (tip != null)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(tip.text,1);
        }
        return null;
    }





    #region 逻辑
    /// <summary>
    /// 改造武装
    /// </summary>
    /// <param name="wr"></param>
    public void ReformConfirm(weapon_refit wr)
    {
        NetCore.Instance.Send(ENetMsgId.weapon_refit_req, wr);
    }
    /// <summary>
    /// 卸装其他舰船身上的装备
    /// </summary>
    /// <param name="instanceID"></param>
    public void SendShipReform(ulong[] instanceID)
    {
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ShipFlushSlots, instanceID);
    }

    public void OpenInfo(ulong instanceID)
    {
        ReformDetailInfo fChoose = new ReformDetailInfo();
        fChoose.instanceID = instanceID;
        ReformDetailInfo fSet = new ReformDetailInfo();
        fSet.instanceID = instanceID;
        // The callback first raises UnFitWeapon with the weapon's profile, then refreshes this
        // screen for the same instance.
        fSet.callBack = () =>
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.UnFitWeapon, Singleton<UserManager>.Instance.GetWeaponProfileByID(instanceID));
            SetInfo(new GameEvent(fChoose));
        };
        weaponInfoController.OpenInfo(new GameEvent(fSet));

    }

    public void WeaponNotEnough(int weaponID, int weaponNum)
    {
        WeaponConfig wc = Singleton<DataCenter>.Instance.GetConfigData<WeaponConfig>(weaponID);
        // The quality entry's text is a format string with {0}, used to format both the count and
        // the weapon name. The two results then fill {0} and {1} of row 50710's text.
        TranslationConfig qualityText = camp.GetQualityColor(wc.quality);
        string numberColor = string.Format(qualityText.text, weaponNum);
        string textNameColor = string.Format(qualityText.text, wc.Name.text);
        TranslationConfig qualitytext = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50710);
        string words = string.Format(qualitytext.text, numberColor, textNameColor);
        UIBase<ShowTipsUI>.Instance.ShowTips(words,1);
    }

    public void WeaponPress(int config1ID, List<ulong> haveInsID)
    {
        ReformDetailInfo info = new ReformDetailInfo();
        info.weaponID = config1ID;
        info.haveInsID = haveInsID;
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.WeaponReformSelect, new GameEvent(info));
    }

    #endregion
    #region 数据
    /// <summary>
    /// 通过星级设置舰船背景图
    /// </summary>
    /// <param name="image"></param>
    /// <param name="starNum"></param>
    public void GetShipBGSpriteNameByStarts(Image image,int starNum)
    {
        // The sprite name is the prefix followed by the star number; for example, 5 gives
        // "com_6sebg05".
        image.sprite = Summoner.AssetManager.LoadSpriteSync("com_6sebg0" + starNum);
    }

    List<WeaponProfile> GetWeaponList()
    {
       List<WeaponProfile> list =  new List<WeaponProfile>(Singleton<UserManager>.Instance.GetWeaponProfileList());
       return list;
    }

    public List<WeaponProfile> GetWeaponProfileListByID(int configID,bool hideShip = false)
    {
        // Works on a copy so removals leave UserManager's list untouched. Walking backward keeps
        // the indexes of unvisited items valid.
        List<WeaponProfile> list = new List<WeaponProfile>(Singleton<UserManager>.Instance.GetWeaponProfileListByID(configID));
        for (int i = list.Count - 1; i >= 0; i--)
        {
            //移除已锁定的武装
            if (list[i].IsLock)
            {
                list.Remove(list[i]);
            }
            //隐藏已经在舰船上的武装
            else if (hideShip && list[i].Slot != null)
            {
                list.Remove(list[i]);
            }
        }
        return list;
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // Each child is disposed after the base, and only if it is present.
        if (weaponSelectController != null)
        {
            weaponSelectController.Dispose();
        }
        if (weaponInfoController != null)
        {
            weaponInfoController.Dispose();
        }
    }
}
