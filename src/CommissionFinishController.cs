/*
 * Collects rewards for finished commissions one team at a time. A GetWarZoneTaskRewardInfo event
 * requests the reward for the first team in CommissionCompleteTeamList, but only while a camp or
 * commission screen is showing and the static IsShowUI guard is clear. The success reply resets
 * the task slot, removes the team and frees its ships. It then runs a chain: finish banner, a
 * 3-second wait, the reward dialog, an optional re-dispatch prompt, and finally
 * WaitGetWarZoneTaskReward. That last step clears the guard and raises the event again while teams
 * remain. When the list is empty, it clears CommissionController's first-time flags.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Manager;
using Game;
using Game.UI;
using Game.Event;
using Game.Config;
using NetProto;

public class CommissionFinishController : Controller
{
    CampMediator mediator;
    /// <summary>
    /// Set while a reward request or its display chain is running, so repeated events do not
    /// request a second team at the same time.
    /// </summary>
    public static bool IsShowUI;

    public CommissionFinishController()
        : base()
    {

    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        mediator = m as CampMediator;

        // Cleared on both Enter and Exit, so a chain left unfinished cannot keep blocking rewards.
        IsShowUI = false;

        UIBase<CommissionFinishUI>.Instance.SetController(this);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.GetWarZoneTaskRewardInfo, GetWarZoneTaskRewardInfo);
    }

    public override void Exit()
    {
        base.Exit();

        IsShowUI = false;
        // Leaving this controller ends the first-time state tracked in CommissionController.
        CommissionController.IsFirstCanDo = false;
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.GetWarZoneTaskRewardInfo, GetWarZoneTaskRewardInfo);
    }

    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.accept_expedition_reward_success_ack, ReceiveGetWarZoneTaskRewardSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.accept_expedition_reward_failed_ack, ReceiveGetWarZoneTaskRewardFailure);
    }

    #region 获取军团战任务完成奖励
    /// <summary>
    /// Requests only when rewards are pending, a camp or commission screen is visible, no request
    /// is in progress, the activity frame is hidden and DormitoryController.DormInter is 0.
    /// </summary>
    private void GetWarZoneTaskRewardInfo(GameEvent gameEvent)
    {
        if (Singleton<UserManager>.Instance.CommissionCompleteTeamList.Count > 0)
        {
            // 战报时不触发
            if (UIBase<CampUI>.Instance.IsVisible || UIBase<QuickEnterUI>.Instance.IsVisible || UIBase<CommissionUI>.Instance.IsVisible || UIBase<CommissionTeamUI>.Instance.IsVisible)
            {
                if (IsShowUI==false && !UIBase<ActivityFramUI>.Instance.IsVisible && DormitoryController.DormInter == 0)
                {
                    // Always takes the head of the list. The success handler removes that team, so
                    // the next event moves on to the next one.
                    byte tid = Singleton<UserManager>.Instance.CommissionCompleteTeamList[0];
                    SendGetWarZoneTaskReward(tid);
                }
            }
        }
    }

    /// <summary>
    /// Performs the same scan as CommissionController.CheckCommissionFinish, adding each expedition
    /// team without a task record to the completed list once.
    /// </summary>
    void CheckCommissionFinish()
    {
        List<WarZoneTaskDate> allWarZoneTaskDatas = Singleton<UserManager>.Instance.GetAllWarZoneTaskDatas();
        List<FormationProfile> formationProfileList = Singleton<UserManager>.Instance.GetFormationList();
        for (int i = 0; i < formationProfileList.Count; i++)
        {
            if (formationProfileList[i].Expedition)
            {
                //军团还在远征
                WarZoneTaskDate warZoneTaskData = null;
                for (int j = 0; j < allWarZoneTaskDatas.Count; j++)
                {
                    if (allWarZoneTaskDatas[j].TeamId == formationProfileList[i].FormationId)
                    {
                        warZoneTaskData = allWarZoneTaskDatas[j];
                        break;
                    }
                }
                if (warZoneTaskData != null)
                {
                    continue;
                }
                else
                {
                    if (!Singleton<UserManager>.Instance.CommissionCompleteTeamList.Contains(formationProfileList[i].FormationId))
                    {
                        Singleton<UserManager>.Instance.CommissionCompleteTeamList.Add(formationProfileList[i].FormationId);
                    }
                }
            }
            else
            {
                continue;
            }
        }
    }

    IEnumerator WaitShowWarZoneTaskReward(NetProto.Proto.expedition_reward completeRewardInfo)
    {
        // The finish banner stays up for 3 seconds before the reward dialog replaces it.
        yield return StaticCoroutine.WaitForSecond(3f);
        UIBase<CommissionFinishUI>.Instance.SetVisible(false);
        List<PropData> propList = PropIconHandle.Instance.GetItemDataList(completeRewardInfo.item);
        List<int> newList = PropIconHandle.Instance.NewItemList;
        UIBase<ShowRewardDialogUI>.Instance.ShowUI(propList, newList, delegate ()
        {
            // For a special task a two-button box appears when the dialog closes. The first
            // callback only continues the chain. The second one re-dispatches the same team to the
            // same zone and slot, then continues.
            if (IsSpecialWarZoneTask((int)completeRewardInfo.warzone_id, completeRewardInfo.pos, completeRewardInfo.teamId))
            {
                string msgStr = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(67995).text;
                string confirmStr = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50042).text;
                string cancelStr = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50041).text;
                UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn,
                    msgStr, string.Empty, confirmStr, cancelStr, delegate ()
                    {
                        Singleton<CoroutineManager>.Instance.StartCoroutine(WaitGetWarZoneTaskReward());

                    }, delegate()
                    {
                        SendExecuteWarZone((int)completeRewardInfo.warzone_id, completeRewardInfo.pos, completeRewardInfo.teamId);
                        Singleton<CoroutineManager>.Instance.StartCoroutine(WaitGetWarZoneTaskReward());

                    });
                
            }
            else
            {
                Singleton<CoroutineManager>.Instance.StartCoroutine(WaitGetWarZoneTaskReward());
            }
        }, EnumShowRewardTitle.GXHD);
    }

    IEnumerator WaitGetWarZoneTaskReward()
    {
        // Yields once, so the next request is not started from inside the dialog callback.
        yield return 1;

        IsShowUI = false;

        if (Singleton<UserManager>.Instance.CommissionCompleteTeamList.Count > 0)
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GetWarZoneTaskRewardInfo);
        }
        else
        {
            // The campaign state is reset only while the first-time flag is still set, and both
            // flags are cleared afterwards.
            if (CommissionController.IsFirstCanDo)
            {
                CampMediator.CampaignState = EnumCampaignState.Default;
            }
            CommissionController.IsFirstCanDo = false;
            CommissionController.IsFirstDoing = false;
        }
    }

    public void SendGetWarZoneTaskReward(byte tid)
    {
        // The guard is set before sending, so events arriving before the reply do not request
        // another reward.
        IsShowUI = true;
        NetProto.Proto.teamId teamIdPacket = new NetProto.Proto.teamId();
        teamIdPacket.Id = tid;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.accept_expedition_reward_req, teamIdPacket);
    }

    public object ReceiveGetWarZoneTaskRewardSuccess(byte[] data)
    {
        IsShowUI = true;
        NetProto.Proto.ByteArray packet = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.expedition_reward msgData = NetProto.Proto.expedition_reward.UnPack(packet);
        int warZoneId = (int)msgData.warzone_id;
        // Rebuilds the slot with the server's new task, time 0 and team 0, which leaves the slot
        // free.
        NetProto.Proto.warzone_task warzone_task = new NetProto.Proto.warzone_task();
        warzone_task.pos = msgData.pos;
        warzone_task.time = 0;
        warzone_task.team = 0;
        warzone_task.task = msgData.newTask;
        Singleton<UserManager>.Instance.SetWarZoneTaskData(warZoneId, warzone_task);
        Singleton<UserManager>.Instance.ChangeItemInfo(msgData.item);
        
        //获取完毕后移除
        Singleton<UserManager>.Instance.RemoveCommissionCompleteTeam(msgData.teamId);
        // The team id is converted to a Chinese numeral for the banner, along with the special
        // flag.
        string strTeamId = NumberArabicToChinese.Translate(msgData.teamId);
        UIBase<CommissionFinishUI>.Instance.Show(strTeamId, msgData.special);
        

        Singleton<CoroutineManager>.Instance.StartCoroutine(WaitShowWarZoneTaskReward(msgData));

        if (UIBase<CommissionUI>.Instance.IsVisible)
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.RefeshWarZoneTaskInfo);
        }
        FormationProfile formationProfile = Singleton<UserManager>.Instance.GetFormationProfile(msgData.teamId);
        formationProfile.Expedition = false;
        for (int i = 0; i < formationProfile.WarshipGroup.Count; i++)
        {
            formationProfile.WarshipGroup[i].CurrentSelfState = EnumOwnedShipState.None;
        }
        return null;
    }

    /// <summary>
    /// Clearing the guard lets the next event try again; the team stays in the completed list.
    /// </summary>
    private object ReceiveGetWarZoneTaskRewardFailure(byte[] data)
    {
        IsShowUI = false;
        NetProto.Proto.ByteArray packet = new NetProto.Proto.ByteArray(data);

        if (UIBase<CommissionUI>.Instance.IsVisible)
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.RefeshWarZoneTaskInfo);
        }

        return null;
    }


    #endregion

    #region 再次派遣
    /// <summary>
    /// The Current* selection is stored before sending. The position and team are narrowed to byte.
    /// </summary>
    public void SendExecuteWarZone(int warZoneId, int warZoneTaskPos, int teamId)
    {
        Singleton<UserManager>.Instance.CurrentWarZoneId = warZoneId;
        Singleton<UserManager>.Instance.CurrentWarZoneTaskPos = warZoneTaskPos;
        Singleton<UserManager>.Instance.CurrentCommissionTeamId = teamId;
        NetProto.Proto.execute_warzone_task execute_warzone_task = new NetProto.Proto.execute_warzone_task();
        execute_warzone_task.warzone_id = (uint)warZoneId;
        execute_warzone_task.pos = (byte)warZoneTaskPos;
        execute_warzone_task.team = (byte)teamId;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.expedition_execute_warzone_task_req, execute_warzone_task);
    }

    /// <summary>
    /// A task counts as special only when its zone config exists, the position is inside TaskList,
    /// and that entry is non-null with exactly one element. For example, position 3 with a TaskList
    /// of 3 entries returns false.
    /// </summary>
    public bool IsSpecialWarZoneTask(int warZoneId, int warZoneTaskPos, int teamId)
    {
        CommissionConfig commissionConfig = Singleton<DataCenter>.Instance.GetConfigData<CommissionConfig>(warZoneId);
        if (commissionConfig == null)
        {
            return false;
        }

        if (warZoneTaskPos > commissionConfig.TaskList.Count - 1)
            return false;

        List<int> ship_level = commissionConfig.TaskList[warZoneTaskPos];

        if (ship_level == null)
            return false;

        if (ship_level.Count != 1)
            return false;

        return true;
    }
    #endregion
}
