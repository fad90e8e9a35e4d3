/*
 * Serves the main arena screen. On a season-time reset notice it asks the server for basic arena
 * info again. It also offers config lookups for arena settings, activity or season bonus ships and
 * scores, and rank checks. The three rank checks share one pattern: find the ArenaRankConfig row
 * for the difficulty type and tier, scale its interval by the player count, round up, and compare
 * the player's rank with that cutoff. Enter binds PvpUI to this controller and keeps the
 * CampMediator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;
using Game.UI;
using Game.Config;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine.Events;

public class PvpController:Controller
{
    private CampMediator mediator;

    public CampMediator Mediator
    {
        get { return mediator; }
    }
    public PvpController()
    { 

    }
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        UIBase<PvpUI>.Instance.SetController(this);
        mediator = m as CampMediator;
    }
    public override void Exit()
    {
        base.Exit();
    }
    protected override void OnRegisterNetHandler()
    {
        // Only the season reset notice is registered here.
        NetCore.Instance.RegisterHandler(ENetMsgId.seasontimereset_notify, RestSeaonTime);
    }
    public object RestSeaonTime(byte[] data)
    {
        // The request carries no body; the reset notice's own payload is ignored.
        NetCore.Instance.Send(ENetMsgId.arena_basicinfo_req, null);
        return null;
    }
    /// <summary>
    /// Unpacks arena_basic_info, hands it to PvpUI, frees the buffer, then stores it in
    /// UserManager.
    /// </summary>
    private object GetArenaInfoSucced(byte[] data)
    {
        ByteArray bt = new ByteArray(data);
        arena_basic_info arena_Info = arena_basic_info.UnPack(bt);
        UIBase<PvpUI>.Instance.GetAeranInfoData(arena_Info);
        bt.Dispose();
        UserManager.Instance.AddArenaInfo(arena_Info);
        return null;
    }
    private object GetArenaInfoFailed(byte[] data)
    {
        ByteArray bt = new ByteArray(data);
        error_info error = error_info.UnPack(bt);
        bt.Dispose();
        UDebug.LogWarning(error.msg);

        return null;
    }
    #region 活动
    /// <summary>
    /// 活动检查添加自己需要的活动现象船
    /// </summary>
    /// <param name="Season"></param>
    /// <returns></returns>
    public List<int> GetAddRoleShipId(int Season)
    {
        List<int> warShipIdList = new List<int>();
        if (CheckActivityIsStart(8))
        {
            warShipIdList = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(8).WarshipId;
            return warShipIdList;
        }

        List<IConfig> seasonlist = DataCenter.Instance.GetConfigList<BounsShipConfig>();
        for (int i = 0; i < seasonlist.Count; i++)
        {
            BounsShipConfig config = (seasonlist[i] as BounsShipConfig);
            if (config.planId == Season)
            {
                warShipIdList.Add(config.shipId);
            }
        }

        return warShipIdList;
    }
    /// <summary>
    /// 获取活动添加值
    /// </summary>
    /// <param name="Season"></param>
    /// <returns></returns>
    public List<float> GetAddRoleValueId(int Season)
    {
        List<float> warShipIdList = new List<float>();
        if (CheckActivityIsStart(8))
        {
            warShipIdList = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(8).WarshipScore;
            return warShipIdList;
        }

        List<IConfig> seasonlist = DataCenter.Instance.GetConfigList<BounsShipConfig>();
        for (int i = 0; i < seasonlist.Count; i++)
        {
            BounsShipConfig config = (seasonlist[i] as BounsShipConfig);
            if (config.planId == Season)
            {
                warShipIdList.Add(config.bounsValue);
            }
        }

        return warShipIdList;
    }
    #endregion
    #region 竞技场设置
    //战局时限
    public float GetPvpBattleLimitTime()
    {
        // Each of these getters returns one ConstConfig entry, chosen by fixed id, as a float with
        // no conversion.
        return DataCenter.Instance.GetConfigData<ConstConfig>(513).value;
    }

    //对战人数：
    public float GetJionNum()
    {
        return DataCenter.Instance.GetConfigData<ConstConfig>(514).value;
    }

    //限制1
    public float JionLimit1()
    {
        return DataCenter.Instance.GetConfigData<ConstConfig>(515).value;
    }
    //限制2
    public float JionLimit2()
    {
        return DataCenter.Instance.GetConfigData<ConstConfig>(516).value;
    }
    //限制3
    public float JionLimit3()
    {
        return DataCenter.Instance.GetConfigData<ConstConfig>(517).value;
    }
    //胜负判定限制：
    public float WinLimit()
    {
        return DataCenter.Instance.GetConfigData<ConstConfig>(518).value;
    }
    //地图大小：
    public List<int> GetMapSize()
    {
        // These three return the Condition2List of a fixed MiscellaneousConfig entry, the config's
        // own list rather than a copy.
        return DataCenter.Instance.GetConfigData<MiscellaneousConfig>(50).Condition2List;
    }
    //player1 召唤点
    public List<int> GetPlayer1BronPos()
    {
        return DataCenter.Instance.GetConfigData<MiscellaneousConfig>(51).Condition2List;
    }
    //player2 召唤点
    public List<int> GetPlayer2BronPos()
    {
        return DataCenter.Instance.GetConfigData<MiscellaneousConfig>(52).Condition2List;
    }
    /// <summary>
    /// 升阶
    /// </summary>
    /// <param name="allnum"></param>
    /// <param name="Hardtype"></param>
    /// <param name="Duanwei"></param>
    /// <param name="rank"></param>
    /// <returns></returns>
    public bool IsUp(int allnum,int Hardtype,int Duanwei,int rank)
    {
        List<IConfig> seasonlist = DataCenter.Instance.GetConfigList<ArenaRankConfig>();
        for (int i = 0; i < seasonlist.Count; i++)
        {
            ArenaRankConfig _config = (seasonlist[i] as ArenaRankConfig);
            if (_config.type == Hardtype && _config.lev == Duanwei)
            {
                var cutoff=Mathf.CeilToInt(allnum * _config.upInterval);
                if (rank<=cutoff)
                {
                    return true;
                }
                return false;

            }
        }
        return false;
    }
    /// <summary>
    /// 降段
    /// </summary>
    /// <param name="allnum"></param>
    /// <param name="Hardtype"></param>
    /// <param name="Duanwei"></param>
    /// <param name="rank"></param>
    /// <returns></returns>
    public bool IsDown(int allnum, int Hardtype, int Duanwei, int rank)
    {
        List<IConfig> seasonlist = DataCenter.Instance.GetConfigList<ArenaRankConfig>();
        for (int i = 0; i < seasonlist.Count; i++)
        {
            ArenaRankConfig _config = (seasonlist[i] as ArenaRankConfig);
            if (_config.type == Hardtype && _config.lev == Duanwei)
            {
                if (_config.downInterval==0)
                {
                    return false;
                }
               var cutoff= Math.Ceiling(allnum * _config.downInterval);
                if (rank > cutoff)
                {
                    return true;
                }
                return false;

            }
        }
        return false;
    }
    /// <summary>
    /// True for ranks between the promotion and demotion cutoffs. A downInterval of 0 counts as 1,
    /// so the band reaches the last rank. Example: allnum 50, upInterval 0.1 and downInterval 0.8
    /// give ranks 6 to 40.
    /// </summary>
    public bool isNotChange(int allnum,int Hardtype,int Duanwei,int rank)
    {
        List<IConfig> seasonlist = DataCenter.Instance.GetConfigList<ArenaRankConfig>();
        for (int i = 0; i < seasonlist.Count; i++)
        {
            ArenaRankConfig _config = (seasonlist[i] as ArenaRankConfig);
            if (_config.type == Hardtype && _config.lev == Duanwei)
            {
                float jj=0;
                if (_config.downInterval==0)
                {
                    jj = 1;
                }
                else
                {
                    jj = _config.downInterval;
                }
                var upCutoff = Math.Ceiling(allnum * _config.upInterval);
                var downCutoff = Math.Ceiling(allnum * jj);
                if (rank>upCutoff&&rank<=downCutoff)
                {
                    return true;
                }
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// 计算加速度
    /// </summary>
    /// <param name="allpeople"></param>
    /// <param name="rank"></param>
    /// <returns></returns>
    public double ChangeStep(double allpeople,int rank)
    {
        if (allpeople==1)
        {
            return 0.01f;
        }
        var step = Mathf.Abs((float)(1-((allpeople- rank) /(allpeople-1))-0.01));
        return step;
    }
    #endregion
    //根据星级设置船背景图
    public void GetShipBGSpriteNameByStarts(UnityEngine.UI.Image image, int starNum)
    {
        mediator.GetShipBGSpriteNameByStarts(image, starNum);
    }
    /// <summary>
    /// 活动检查 船加分是否在活动期间
    /// </summary>
    /// <param name="activityId"></param>
    /// <returns></returns>
    public bool CheckActivityIsStart(int activityId)
    {
        ActivityTypeConfig player8 = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityId);
        if (player8 != null && player8.ActiveDataItemList.Count > 0)
        {
            long starttime = (TimeManager.Instance.GetTimeStamp(player8.ActiveDataItemList[0].startTime));
            long endtime = (TimeManager.Instance.GetTimeStamp(player8.ActiveDataItemList[0].endTime));
            long amison = (TimeManager.Instance.GetCurServerTimeStamp());
            if (amison >= starttime && amison < endtime)
            {
                return true;
            }
            return false;
        }
        return false;
    }
}
