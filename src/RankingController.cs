/*
 * Backs the ranking screen. Enter binds the controller to RankingUI and immediately requests all
 * rank data. The success ack copies four leaderboards, and the player's own entry for each, into
 * UserManager, then refreshes RankingUI if it is visible. The remaining methods are lookups keyed
 * by ERankType that return a copy of a board, the player's entry, localized names and titles from
 * TranslationConfig, and the player's place on a board. The boards are stored in UserManager, not
 * here, so they persist until the next ack overwrites them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.UI;
using Game.Config;
using Summoner;
using System;
using NetProto;

/// <summary>
/// 排行榜Controller
/// </summary>
public class RankingController : Controller
{
    private CampMediator mediator;
    #region Override 重写核心方法

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        mediator = m as CampMediator;

        (RankingUI.Instance as IUIBase).SetController(this);
        // Requests fresh data on every entry; until the ack arrives, the lookups return whatever
        // UserManager already held.
        SendRefeshRankList();
    }

    public override void Exit()
    {
        base.Exit();
    }

    #endregion

    #region 注册网络监听

    protected override void OnRegisterNetHandler()
    {
        // Registers the rank-info ack that ReceiveRefeshRankList turns into stored boards.
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.get_rank_info_success_ack, ReceiveRefeshRankList);
    }
    #endregion

    #region 自定义方法
    public void SendRefeshRankList()
    {
        // The request carries an empty struct; the single all_rank_info ack carries all four
        // boards.
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.get_rank_info_req, new NetProto.Proto.null_struct());
    }

    public object ReceiveRefeshRankList(byte[] data)
    {
        NetProto.Proto.ByteArray ba = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.all_rank_info profile = NetProto.Proto.all_rank_info.UnPack(ba);

        // Protocol names differ from UserManager's: BlowFallingRank is stored as PrangRank and
        // DrillRank as ExerciseRank, which the ERankType.Prang and Exercise lookups below read.
        Singleton<UserManager>.Instance.ArchivesRank = profile.ArchivesRank;//档案
        Singleton<UserManager>.Instance.SinkingRank = profile.SinkingRank;//塕怪
        Singleton<UserManager>.Instance.PrangRank = profile.BlowFallingRank;//波风
        Singleton<UserManager>.Instance.ExerciseRank = profile.DrillRank;//练兵

        Singleton<UserManager>.Instance.MYSelfArchivesRank = profile.MySelfArchivesRank;
        Singleton<UserManager>.Instance.MYSelfSinkingRank = profile.MySelfSinkingRank;
        Singleton<UserManager>.Instance.MYSelfPrangRank = profile.MySelfBlowFallingRank;
        Singleton<UserManager>.Instance.MYSelfExerciseRank = profile.MySelfDrillRank;

        // A screen that is not visible is left alone; the data waits in UserManager.
        if (RankingUI.Instance.IsVisible)
        {
            RankingUI.Instance.RefeshRank();
        }
        return null;
    }

    /// <summary>
    /// 根据不同类型 获取排行榜
    /// </summary>
    /// <param name="rankType"></param>
    /// <returns></returns>
    public NetProto.Proto.rank_info[] GetRankDataList(ERankType rankType)
    {
        // Clone gives a new array of the same elements, so callers can sort or reorder it without
        // changing the stored board. An unknown type yields an empty array rather than null.
        switch (rankType)
        {
            case ERankType.Archive:
                return (NetProto.Proto.rank_info[])Singleton<UserManager>.Instance.ArchivesRank.Clone();
            case ERankType.Sink:
                return (NetProto.Proto.rank_info[])Singleton<UserManager>.Instance.SinkingRank.Clone();
            case ERankType.Prang:
                return (NetProto.Proto.rank_info[])Singleton<UserManager>.Instance.PrangRank.Clone();
            case ERankType.Exercise:
                return (NetProto.Proto.rank_info[])Singleton<UserManager>.Instance.ExerciseRank.Clone();
            default:
                return new NetProto.Proto.rank_info[0];
        }
    }

    /// <summary>
    /// 根据排行榜类型，获取MY信息
    /// </summary>
    /// <param name="rankType"></param>
    /// <returns></returns>
    public NetProto.Proto.rank_info GetMYRankData(ERankType rankType)
    {
        // Returns the stored entry itself, not a copy; an unknown type gets a newly created
        // rank_info.
        switch (rankType)
        {
            case ERankType.Archive:
                return Singleton<UserManager>.Instance.MYSelfArchivesRank;
            case ERankType.Sink:
                return Singleton<UserManager>.Instance.MYSelfSinkingRank;
            case ERankType.Prang:
                return Singleton<UserManager>.Instance.MYSelfPrangRank;
            case ERankType.Exercise:
                return Singleton<UserManager>.Instance.MYSelfExerciseRank;
            default:
                return new NetProto.Proto.rank_info();
        }
    }

    /// <summary>
    /// 获取排行榜名字
    /// </summary>
    /// <param name="rankType"></param>
    /// <returns></returns>
    public string GetRankName(ERankType rankType)
    {
        // Only Sink and Prang have name text; Archive, Exercise and unknown types give an empty
        // string.
        switch (rankType)
        {
            case ERankType.Archive:
                return string.Empty;
            case ERankType.Sink:
                TranslationConfig tran109013 = DataCenter.Instance.GetConfigData<TranslationConfig>(109013);
                return tran109013.text;
            case ERankType.Prang:
                TranslationConfig tran109014 = DataCenter.Instance.GetConfigData<TranslationConfig>(109014);
                return tran109014.text;
            case ERankType.Exercise:
                return string.Empty;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    ///  获取名次
    /// </summary>
    /// <param name="order"></param>
    /// <returns></returns>
    public string GetOrderName(int order)
    {
        // The suffix depends only on the exact value: 1, 2 and 3 get st, nd and rd, and every
        // other value, including 0, gets th.
        switch (order)
        {
            case 1:
                return "st";
            case 2:
                return "nd";
            case 3:
                return "rd";
            default:
                return "th";
        }
    }

    /// <summary>
    /// 获取排行榜相应的标题
    /// </summary>
    /// <param name="rankType"></param>
    /// <returns></returns>
    public string GetRankTitle(ERankType rankType)
    {
        // Each board type reads its own TranslationConfig entry; unknown types give an empty
        // string.
        switch (rankType)
        {
            case ERankType.Archive:
                TranslationConfig tran109015 = DataCenter.Instance.GetConfigData<TranslationConfig>(109015);
                return tran109015.text;
            case ERankType.Sink:
                TranslationConfig tran109016 = DataCenter.Instance.GetConfigData<TranslationConfig>(109016);
                return tran109016.text;

            case ERankType.Prang:
                TranslationConfig tran109017 = DataCenter.Instance.GetConfigData<TranslationConfig>(109017);
                return tran109017.text;
            case ERankType.Exercise:
                TranslationConfig tran109018 = DataCenter.Instance.GetConfigData<TranslationConfig>(109018);
                return tran109018.text;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 获取MY排名提示
    /// </summary>
    public void GetMYRankTip(NetProto.Proto.rank_info[] rankDatas,NetProto.Proto.rank_info myRankData,out string tps,out EMYRank rank)
    {
        // A uid or ranking of 0 is treated as not ranked: the text from config 109021 is used and
        // rank is Out.
        if (myRankData.uid == 0 || myRankData.ranking == 0)
        {
            TranslationConfig tran109021 = DataCenter.Instance.GetConfigData<TranslationConfig>(109021);
            tps = tran109021.text;
            rank = EMYRank.Out;
            return;
        }

        // If the player's uid appears in the board, the place is the array position plus one, not
        // the ranking field, so the array's order decides the place shown. For example, a match at
        // index 2 formats the text with 3 and sets InTop.
        for (int i = 0; i < rankDatas.Length; i++)
        {
            if (rankDatas[i].uid == myRankData.uid)
            {
                TranslationConfig tran109020 = DataCenter.Instance.GetConfigData<TranslationConfig>(109020);
                tps = string.Format(tran109020.text, i + 1);
                rank = EMYRank.InTop;
                return;
            }
        }
        TranslationConfig tran109019 = DataCenter.Instance.GetConfigData<TranslationConfig>(109019);

        // Otherwise ranking divided by rankNum, rounded to two decimals, is shown as a percentage:
        // ranking 1 of rankNum 4 gives 0.25, then 25, then the string 25%. A rankNum of 0 or less
        // shows 0%.
        tps = string.Format(tran109019.text, myRankData.rankNum > 0 ? Math.Round(myRankData.ranking / (float)myRankData.rankNum, 2) * 100 + "%" : "0%");
        rank = EMYRank.InSection;
    }

    /// <summary>
    /// 获取MY排名,若不在排名当中则显示0
    /// </summary>
    public int GetMyRank(NetProto.Proto.rank_info[] rankDatas, NetProto.Proto.rank_info myRankData, out EMYRank rank)
    {
        // Uses the same classification as GetMYRankTip but returns a number: 0 for Out and for
        // InSection, and the array position plus one for InTop.
        int rankNum = 0;

        if (myRankData.uid == 0 || myRankData.ranking == 0)
        {
            rank = EMYRank.Out;
            return rankNum;
        }
        for (int i = 0; i < rankDatas.Length; i++)
        {
            if (rankDatas[i].uid == myRankData.uid)
            {
                rankNum = i + 1;
                rank = EMYRank.InTop;
                return rankNum;
            }
        }

        rank = EMYRank.InSection;
        return rankNum;
    }

    /// <summary>
    /// 获取排行名字
    /// </summary>
    /// <param name="rankType"></param>
    /// <returns></returns>
    public string GetSelectRankName(ERankType rankType)
    {
        switch (rankType)
        {
            case ERankType.Archive:
                TranslationConfig _tran109100 = DataCenter.Instance.GetConfigData<TranslationConfig>(109100);
                return _tran109100.text;
            case ERankType.Sink:
                TranslationConfig tran109101 = DataCenter.Instance.GetConfigData<TranslationConfig>(109101);
                return tran109101.text;
            case ERankType.Prang:
                TranslationConfig tran109102 = DataCenter.Instance.GetConfigData<TranslationConfig>(109102);
                return tran109102.text;
            case ERankType.Exercise:
                TranslationConfig tran109103 = DataCenter.Instance.GetConfigData<TranslationConfig>(109103);
                return tran109103.text;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 获取排行绘姿
    /// </summary>
    /// <param name="id"></param>
    /// <param name="skinId"></param>
    /// <returns></returns>
    public Sprite GetUserImageById(uint id,int skinId)
    {
        Sprite sp = null;
        // A skin id of 0 selects the plain figure, whose ShipFigureConfig iconMax is loaded; any
        // other id loads the GirlSkinConfig's iconMax. A missing config returns null without
        // loading anything.
        if (skinId == 0)
        {
            ShipFigureConfig shipConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>((int)id);
            sp = shipConfig != null ? AssetManager.LoadSpriteSync(shipConfig.iconMax) : null;
        }
        else
        {
            GirlSkinConfig skinConfig = DataCenter.Instance.GetConfigData<GirlSkinConfig>(skinId);
            sp = skinConfig != null ? AssetManager.LoadSpriteSync(skinConfig.iconMax) : null;
        }
        return sp;
    }

    /// <summary>
    /// 时间格式
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public string GetDataTime(long time)
    {
        // Treats time as seconds after the Unix epoch and adds 8 hours before formatting on a
        // 24-hour clock; for example, 3600 shows 09:00:00 on the epoch day.
        DateTime startTime = new DateTime(1970, 1, 1);
        DateTime dt = startTime.AddSeconds(time).AddHours(8);
        return dt.ToString("yyyy/MM/dd HH:mm:ss");
    }

    /// <summary>
    /// 获取舰船数
    /// </summary>
    /// <returns></returns>
    public int GetWarShipCount()
    {
        // Counts every WarshipConfig whose open flag is set, whatever the player owns, and
        // recounts on each call.
        int count = 0;
        List<IConfig> configList = DataCenter.Instance.GetConfigList<WarshipConfig>();
        for (int i = 0; i < configList.Count; i++)
        {
            WarshipConfig config = configList[i] as WarshipConfig;
            if (config.open)
            {
                count++;
            }
        }
        return count;
    }
    #endregion
}
