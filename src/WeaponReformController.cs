/*
 * Backs the weapon reform screen. It refreshes item states when WeaponReformFlush is raised
 * between Enter and Exit, and it raises WeaponReformDetail to open a weapon's detail dialog. It
 * also lists the unlocked weapons of a config id. ReformDetailInfo carries the weapon id, instance
 * id, callback and instance id list through these events.
 */
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponReformController : Controller
{
    public CampMediator camp;

    public WeaponReformController() { }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        camp = m as CampMediator;
        WeaponReformUI.Instance.SetController(this);
        EventCenter.Instance.RegisterListener(EnumEventType.WeaponReformFlush, FlushCardState);
    }

    public override void Exit()
    {
        base.Exit();
        EventCenter.Instance.UnRegisterListener(EnumEventType.WeaponReformFlush, FlushCardState);
    }

    /// <summary>
    /// 打开详情界面
    /// </summary>
    public void OpenDialogue(int num)
    {
        // num becomes weaponID, and the other fields keep their defaults of 0 and null.
        ReformDetailInfo param = new ReformDetailInfo(num);
        EventCenter.Instance.SendEvent(EnumEventType.WeaponReformDetail, new GameEvent(param));
    }

    public List<WeaponProfile> GetWeaponListByID(int configID)
    {
        // Works on a copy so UserManager's list is left unchanged. It walks backwards so that
        // removals do not shift entries not yet checked.
        List<WeaponProfile> list = new List<WeaponProfile>(UserManager.Instance.GetWeaponProfileListByID(configID));
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (list[i].IsLock) list.Remove(list[i]);
        }
        return list;
    }

    public void FlushCardState(GameEvent e)
    {
        WeaponReformUI.Instance.FlushItemState();
    }

    public int GetResouceAmount(uint id)
    {
        return UserManager.Instance.GetResouceAmount(id);
    }

}

/// <summary>
/// data struct for this UI
/// </summary>
public struct ReformDetailInfo
{
    public int weaponID;
    public ulong instanceID;
    public System.Action callBack;
    public List<ulong> haveInsID;
    public ReformDetailInfo(int weaponID, ulong instanceID = 0, Action callBack = null, List<ulong> haveIns = null)
    {
        this.weaponID = weaponID;
        this.instanceID = instanceID;
        this.callBack = callBack;
        this.haveInsID = haveIns;
    }
}
