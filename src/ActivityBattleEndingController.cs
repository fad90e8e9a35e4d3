/*
 * Ends an activity battle and reports it to the server. SetBattleResult sets the camp state from
 * the win flag. SendBattleReport sends a team war report with each ship's durability and, for
 * ships of two classes, the plane count in each weapon slot. The server's success ack goes to
 * ActivityBattleSucceed. That handler starts a coroutine which waits a configured delay, then
 * unpacks the report, applies item changes, node data and, on a win, mission and level progress.
 * It then raises the activity event and shows the ending UI.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//活动结束控制器
public class ActivityBattleEndingController : BattleEndingController
{
    public override void SetBattleResult()
    {
        // The battle group HP recharge runs before the battle-type check, so it still happens when
        // the type is wrong and the method returns early.
        Singleton<UserManager>.Instance.RechargeBattleGroupHp();
        if (Singleton<UserManager>.Instance.BattleType != global::EnumBattleType.ACTIVITYBATTLE)
        {
            Debug.Log("战斗类型不为活动战却走活动战结束控制器,请检查战斗类型赋值!");
            return;
        }
        // A win leaves the camp in the ActivityBattleExit state; a loss resets it to None.
        if (IsWin)
        {
            CampMediator.CampaignState = EnumCampaignState.ActivityBattleExit;
        }
        else
        {
            CampMediator.CampaignState = EnumCampaignState.None;
        }
    }

    protected override void OnRegisterNetHandler()
    {
        // ActivityBattleSucceed handles the server's acknowledgement of the report that
        // SendBattleReport sends.
        NetCore.Instance.RegisterHandler(ENetMsgId.Team_Fighting_Report_War_Success_ack, ActivityBattleSucceed);
        base.OnRegisterNetHandler();

    }
    public override void SendBattleReport()
    {
        team_war_end_info twei = new team_war_end_info();
        twei.warzoneid = UserManager.Instance.CurrentSelectChapterId;
        twei.nodeid = UserManager.Instance.CurrentSelectLevelId;
        twei.teamid = UserManager.Instance.BattleFormationID;
        twei.result = isWin;
        twei.mvp = MvpID;
        twei.debug = isWinDebug;

        List<WarShipProfile> myList = GetWarShipBattleList();
        List<shipweaponair> weaponPlaneList = new List<shipweaponair>();
        // One durability entry per ship, in the same order as the battle list; the list must not
        // be null here.
        durabilityArray = new warship_durability_info[myList.Count];
        for (int i = 0; i < myList.Count; i++)
        {
            WarShipProfile info = myList[i];
            durabilityArray[i] = new warship_durability_info();
            durabilityArray[i].warshipId = info.InstanceId;
            durabilityArray[i].durability = info.CurrentHp;

            // Only Qinghang and Zhanghang ships get a weapon entry, holding one plane count per
            // weapon slot; a ship with 3 slots yields an int[3].
            if (info.Class == ShipType.Qinghang || info.Class == ShipType.Zhanghang)
            {
                shipweaponair saw = new shipweaponair();
                saw.ship = info.InstanceId;
                saw.weaponair = new int[info.WeaponSlots.Count];
                for (int j = 0; j < info.WeaponSlots.Count; j++)
                {
                    saw.weaponair[j] = info.WeaponSlots[j].CurrentPlaneNum;
                }
                weaponPlaneList.Add(saw);
            }
        }
        twei.durability = durabilityArray;
        twei.shipsWeapon = weaponPlaneList.ToArray();
        NetCore.Instance.Send(ENetMsgId.Team_Fighting_Report_War_req, twei);
       
    }

    protected object ActivityBattleSucceed(byte[] data)
    {
        Debug.Log("活动战斗结算成功");
        // The rest of the work runs later on the CoroutineManager singleton, so this handler
        // returns null at once.
        Singleton<CoroutineManager>.Instance.StartCoroutine(DelayEndForCamera3(data));
        return null;
    }

    protected IEnumerator DelayEndForCamera3(byte[] data)
    {
        // The wait length comes from the ConstFinishTime constant, and the report is unpacked only
        // after the wait.
        float fDelayTime = DataCenter.Instance.GetConfigData<ConstConfig>("ConstFinishTime").value;
        yield return StaticCoroutine.WaitForSecond(fDelayTime);
        ByteArray ba = new ByteArray(data);
        team_war_report_info twri = team_war_report_info.UnPack(ba);
        // The report's item changes are stored on the controller before Analyse runs.
        item_change_info = twri.itemChange;
        Analyse();
        // Mission and level progress change only on a win, while item changes below are applied
        // either way.
        if (isWin)
        {
            Singleton<UserManager>.Instance.UpdateMissionInfo(Singleton<UserManager>.Instance.CurrentSelectPointId);
            Singleton<UserManager>.Instance.UpdateLevelProgress();
        }
        Singleton<UserManager>.Instance.ChangeItemInfo(ItemChangeInfo);
        //节点解析
        Singleton<UserManager>.Instance.AnalysisNode(ref twri);
        //派发活动更新事件
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ActivityExpedition);
        // If BattleEndingUI is already on the UI stack, the manager goes back to it; otherwise it
        // is opened forward.
        if (UIManager.Instance.HasUI(UIBase<BattleEndingUI>.Instance))
        {
            UIManager.Instance.Backward(true, UIBase<BattleEndingUI>.Instance);
        }
        else
        {
            UIManager.Instance.Forward(UIBase<BattleEndingUI>.Instance);
        }
    }

    protected override void SendBattleTaskInfo()
    {
        base.SendBattleTaskInfo();
    }

}
