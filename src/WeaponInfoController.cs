/*
 * Handles removing a weapon from a ship through the weapon info dialog. Enter registers OpenInfo
 * for WeaponReformUnload, and Exit removes it. SendServerMsg sends remove_shipweapon_req with the
 * owning ship and slot index. On success the handlers apply item changes; on failure they show the
 * error text and hide the dialog.
 */
using Game.Event;
using Game.Config;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using System;
using UnityEngine;

public class WeaponInfoController : Controller
{
    public CampMediator camp;

    public WeaponInfoUI UI = WeaponInfoUI.Instance;

    public WeaponInfoController()
    {

    }

    public override void Enter(global::IMediator m)
    {
        base.Enter(m);
        camp = m as CampMediator;

        WeaponInfoUI.Instance.SetController(this);
        EventCenter.Instance.RegisterListener(EnumEventType.WeaponReformUnload, OpenInfo);
    }

    public override void Exit()
    {
        base.Exit();
        EventCenter.Instance.UnRegisterListener(EnumEventType.WeaponReformUnload, OpenInfo);
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetCore.Instance.RegisterHandler(ENetMsgId.remove_shipweapon_success_ack, UnloadSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.remove_shipweapon_failed_ack, UnloadFailed);
    }

    /// <summary>
    /// 打开详情界面
    /// </summary>
    public void OpenInfo(GameEvent e)
    {
        // Param must be a boxed ReformDetailInfo, because any other value throws when it is
        // unboxed.
        ReformDetailInfo param = (ReformDetailInfo)e.Param;
        WeaponInfoUI.Instance.SetDialogueInfo(param.instanceID, param.callBack);
    }

    private object UnloadSuccess(byte[] data)
    {
        ByteArray buffer = new ByteArray(data);
        item_change_info proto = item_change_info.UnPack(buffer);
        UserManager.Instance.ChangeItemInfo(proto);
        WeaponInfoUI.Instance.UnloadSuccess();
        return null;
    }

    private object UnloadFailed(byte[] data)
    {
        ByteArray buffer = new ByteArray(data);
        error_index proto = error_index.UnPack(buffer);
        TranslationConfig text = DataCenter.Instance.GetConfigData<TranslationConfig>(proto.code);
        // The tip is skipped when the code has no translation, but the dialog is hidden either
        // way.
        if (text != null)
        {
            ShowTipsUI.Instance.ShowTips(text.text);
        }
        WeaponInfoUI.Instance.SetVisible(false);
        return null;
    }

    public void SendServerMsg(ulong instanceID)
    {
        WeaponProfile weapon = UserManager.Instance.GetWeaponProfileByID(instanceID);
        weaponship proto = new weaponship();
        // The weapon must be fitted, since its slot's owner supplies the ship id.
        proto.shipid = weapon.Slot.Owner.InstanceId;
        proto.index = weapon.Slot.Index;
        NetCore.Instance.Send(ENetMsgId.remove_shipweapon_req, proto);
    }

    public void SetInfo(ulong instanceID)
    {
        ReformDetailInfo info = new ReformDetailInfo();
        info.instanceID = instanceID;
        // Only instanceID is set, so weaponID stays 0 and callBack stays null.
        EventCenter.Instance.SendEvent(EnumEventType.WeaponReformSet, new GameEvent(info));
    }
}
