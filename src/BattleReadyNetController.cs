/*
 * Drives the sortie sequence from the camp screens to a battle scene. ReadyToBattle checks limits
 * and an idle formation before sending prepare_attack_req, and a positive reply runs
 * ReadyToResultAction so the UI can configure a fleet and call SendDeployReq or
 * SendActivityDeployReq. A deploy success applies item changes and immediately requests ammunition
 * supply for the stored teamID, and either supply reply runs DeploySuccessAction. The final attack
 * request, normal or activity, records the selection in UserManager, and its success reply closes
 * the dormitory and loads the PVE or activity scene. Several replies also send GuideMoveNext.
 */
using System;
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;

public class BattleReadyNetController : Controller
{
    private CampMediator mediator;

    //出击请求后同配置舰队
    public Action ReadyToResultAction;

    // 发送补给完成，恢复出击页面
    public Action DeploySuccessAction;

    /// <summary>
    /// Carries the team from SendDeployReq or SendActivityDeployReq to the deploy-success reply,
    /// whose payload has no team; it holds only the most recently sent team.
    /// </summary>
    private byte teamID;

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        // One instance is set on all four UIs, so they share its teamID and action fields.
        UIBase<BattleFormationUI>.Instance.SetController(this);
        UIBase<ChapterLevelInfoUI>.Instance.SetController(this);
        UIBase<ActivityChapterUI>.Instance.SetController(this);
        UIBase<CampaignPointUI>.Instance.SetController(this);
        // Paired with the UnRegisterListener call in Exit.
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ResumeCampaign, ResumeCampaignFunction);
     
    }

    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.prepare_attack_resp, ReadyToResult);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.battle_group_succeed_ack, ReciveDeploySucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.battle_group_fail_ack, ReciveDeployFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.activity_battle_group_Success_ack, ReciveActivityDeploySucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.war_start_supply_team_bullet_success_ack, ReciveBulletSucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.war_start_supply_team_bullet_failed_ack, ReciveBulletFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.battle_attack_succeed_ack, ReciveBattleAttackSucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.battle_attack_faild_ack, ReciveBattleAttackFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.Start_Fighting_War_Success_ack, ReciveActivityBattleAttackSucceed);

        base.OnRegisterNetHandler();
    }

    public override void Exit()
    {
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.ResumeCampaign, ResumeCampaignFunction);
        base.Exit();
    }

    public void ResumeCampaignFunction(GameEvent mEvent)
    {
        // Only the Campaign chapter set resumes here: the camp UI is hidden and the attack is
        // resent with the team and fight point saved in BreakData.
        if(Singleton<UserManager>.Instance.CurrentSelectChapterSetType == EnumChapterSetType.Campaign)
        {
            BreakLineData breakData = Singleton<UserManager>.Instance.BreakData;
            UIBase<CampUI>.Instance.SetVisible(false);
            SendBattleAttackReq(breakData.TeamId, breakData.FightPoint);
        }   
    }

    //请求出击关卡
    public void ReadyToBattle(EnumBattleType type)
    {
        // A true result aborts before anything is recorded or sent; BattleType is set only once
        // this check passes.
        if (CampaignFunction.IsWeaponOrShipOverLimit(true))
        {
            return;
        }
        Debug.Log("请求出击关卡ID:" + Singleton<UserManager>.Instance.CurrentSelectLevelId);
        Debug.Log("关卡类型:" + type.ToString());
        Singleton<UserManager>.Instance.BattleType = type;

        // Without an idle formation no request goes out and a translated tip is shown instead.
        if (CampaignFunction.HaveIdleFormation())
        {
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.prepare_attack_req);
        }
        else
        {
            TranslationConfig textContent = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(70215);
            UIBase<ShowTipsUI>.Instance.ShowTips(textContent.text, 1);
        }
    }

    //请求出击回复
    private object ReadyToResult(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);

        response msg = response.UnPack(byteArray);

        UDebug.Log("请求出击结果::" + msg.result);

        // On refusal the limit check is run again with false and its result ignored; GuideMoveNext
        // below is sent whichever way the result goes.
        if (msg.result)
        {
            if (ReadyToResultAction != null)
            {
                ReadyToResultAction();
            }
        }
        else
        {
            CampaignFunction.IsWeaponOrShipOverLimit(false);
        }

        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);
        return null;
    }

    //发送出击配置已完成的请求回复
    public void SendDeployReq(byte teamId, bool autoSupply, int pointId)
    {
        battle_group info = new battle_group();
        info.teamId = teamId;
        info.autoSupply = autoSupply;
        info.pointId = Convert.ToUInt32(pointId);
        teamID = teamId;
        // Identical to SendActivityDeployReq except for the message id; both success replies
        // continue with SendBulletReq.
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.battle_group_req, info);
    }

    private object ReciveDeploySucceed(byte[] data)
    {
        //返回出击配置成功消息 itemchangeinfo
        ByteArray byteArray = new ByteArray(data);

        item_change_info commissionchange = item_change_info.UnPack(byteArray);

        // Item changes are applied first, then the flow chains straight into the ammunition supply
        // request for the team saved by the deploy request.
        Singleton<UserManager>.Instance.ChangeItemInfo(commissionchange);

        //发送补给舰队弹药请求
        SendBulletReq(teamID);
        return null;
    }

    private object ReciveDeployFailed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        null_struct msg = null_struct.UnPack(byteArray);

        // Only a fixed configured tip is shown; DeploySuccessAction is not run, so the sequence
        // stops at this step.
        TextConfig textConfigData = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1844);
        string content = textConfigData.text;
        UIBase<ShowTipsUI>.Instance.ShowTips(content, 1);

        return null;
    }

    //发送出击配置已完成的请求活动
    public void SendActivityDeployReq(byte teamId, bool autoSupply, int pointId)
    {
        battle_group info = new battle_group();
        info.teamId = teamId;
        info.autoSupply = autoSupply;
        info.pointId = Convert.ToUInt32(pointId);
        teamID = teamId;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.activity_battle_group_req, info);
    }

    private object ReciveActivityDeploySucceed(byte[] data)
    {
        //返回出击配置成功消息 itemchangeinfo
        ByteArray byteArray = new ByteArray(data);

        item_change_info commissionchange = item_change_info.UnPack(byteArray);

        Singleton<UserManager>.Instance.ChangeItemInfo(commissionchange);

        //发送补给舰队弹药请求
        SendBulletReq(teamID);
        return null;
    }

    //发送补给舰队弹药请求
    public void SendBulletReq(byte team)
    {
        byte_id info = new byte_id();
        info.id = team;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.war_start_supply_team_bullet_req, info);
    }

    //补给舰队弹药的回复
    private object ReciveBulletSucceed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);

        war_start_team_air supplyMsg = war_start_team_air.UnPack(byteArray);

        //向常驻舰船中加入本舰队中的舰船
        if (supplyMsg.ships != null)
        {
            // A null ships array skips the loop, but item changes and DeploySuccessAction still
            // run.
            for (int i = 0; i < supplyMsg.ships.Length; i++)
            {
                Singleton<UserManager>.Instance.AddWarShip(supplyMsg.ships[i], true);
            }
        }
       

        //更新物品信息
        Singleton<UserManager>.Instance.ChangeItemInfo(supplyMsg.itemchange);

        if (DeploySuccessAction != null)
        {
            DeploySuccessAction();
        }
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);

        return null;
    }

    //补给舰队弹药的回复
    private object ReciveBulletFailed(byte[] data)
    {
        // The failure path runs the same action and guide event as success, so whatever
        // DeploySuccessAction does still happens when supply fails; ship and item state is left
        // unchanged.
        if (DeploySuccessAction != null)
        {
            DeploySuccessAction();
        }
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);
        return null;
    }

    //发送战役信息
    public void SendBattleAttackReq(byte teamId,  int pointID)
    {
        // The point and formation are saved in UserManager before sending, so they are already
        // stored when the success reply loads the battle scene.
        Singleton<UserManager>.Instance.CurrentSelectPointId = pointID;
        Singleton<UserManager>.Instance.BattleFormationID = teamId;

        UDebug.Log("发送战役请求");

        battle_attack_info info = new battle_attack_info();
        info.teamNo = teamId;
        // Convert.ToUInt32 throws OverflowException on a negative pointID, in which case the
        // selection above is already stored but nothing is sent.
        info.missionId = Convert.ToUInt32(pointID);

        // The level type comes from CurrentSelectLevelId, not from pointID: an EX level goes
        // through enter_cycle_mission_req, any other type through battle_attack_req.
        LevelConfig levelData = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(Singleton<UserManager>.Instance.CurrentSelectLevelId);
        if(levelData.LevelType == EnumBattleLevelType.EX)
        {
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.enter_cycle_mission_req, info);
        }
        else
        {
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.battle_attack_req, info);
        }
    }

    //接受战役请求数据
    public object ReciveBattleAttackSucceed(byte[] data)
    {
        UDebug.Log("进入战役成功!!!");
        ByteArray byteArray = new ByteArray(data);

        item_change_info info= item_change_info.UnPack(byteArray);
        //更新物品信息
        Singleton<UserManager>.Instance.ChangeItemInfo(info);
        // Item changes are applied before the dormitory is closed and the PVE scene load begins.
        mediator.CloseDormitory();
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.PVEScene, false, null, "LoadingScene");
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);
        return null;
    }

    //拒绝出击回复
    public object ReciveBattleAttackFailed(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_info errorinfo = error_info.UnPack(byteArray);

        UDebug.Log("errorinfo.code: "+errorinfo.code+ "errorinfo.msg"+errorinfo.msg);
        // The server's error code is used directly as the TranslationConfig id for the tip text.
        TranslationConfig textConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(errorinfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(textConfig.text, 1);

        return null;
    }

    //发送活动章节战役信息
    public void SendActivityBattleAttackReq(int chapterID, int levelID, byte teamID)
    {
        LevelConfig data = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(levelID);

        Singleton<UserManager>.Instance.CurrentSelectChapterId = chapterID;
        Singleton<UserManager>.Instance.CurrentSelectLevelId = levelID;

        // If MakeTeamNum is larger than ChildrenList.Count, or is 0, no child node matches, so
        // the error is logged and no request is sent.
        if (data.ChildrenList.Count < Singleton<UserManager>.Instance.MakeTeamNum || Singleton<UserManager>.Instance.MakeTeamNum <= 0)
        {
            UnityEngine.Debug.LogError("没有组队人数为" + (Singleton<UserManager>.Instance.MakeTeamNum - 1) + "的节点关卡");
            return;
        }

        // Team size picks the child node: with ChildrenList [a, b, c] and MakeTeamNum 2, the point
        // becomes b (index 1).
        Singleton<UserManager>.Instance.CurrentSelectPointId = data.ChildrenList[Singleton<UserManager>.Instance.MakeTeamNum - 1];
        Singleton<UserManager>.Instance.BattleFormationID = teamID;

        UDebug.Log("发送活动战役请求");
        team_war_start_info info = new team_war_start_info();
        // The request carries chapterID as warzoneid and levelID as nodeid; the child point chosen
        // above is only stored locally.
        info.warzoneid = chapterID;
        info.nodeid = levelID;
        info.teamid = teamID;

        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.Start_Fighting_War_req, info);
    }

    //接受活动章节战役请求数据
    public object ReciveActivityBattleAttackSucceed(byte[] data)
    {
        UDebug.Log("进入战役成功!!!");
        // The reply payload is not unpacked; success only closes the dormitory and loads the
        // activity scene.
        mediator.CloseDormitory();
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.ActivityScene, false, null, "LoadingScene");
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);
        return null;
    }
}
