/*
 * Drives node selection on a campaign map: it picks map sprites and materials for level points,
 * moves the map camera, checks whether the selected formation meets a node's entry condition, and
 * sends node requests to the server and handles the replies. Enter wires the controller into
 * CampaignPointUI and subscribes to resource-change events, and Exit removes that subscription.
 * Send methods store the target point (and for non-battle points the team) in
 * askPointId/askTeamId. The matching ack handlers read those fields back, so each reply is applied
 * to whichever request was sent last. Resource deltas from events are summed into resChangeDic and
 * into ResourceItemUI's own dictionary.
 */
using System;
using System.Collections.Generic;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.UI;
using NetProto;
using Game;
using Game.UI;
using Game.Event;
using Game.Config;
using DG.Tweening;
/// <summary>
/// CampaignPointController 节点选择 控制器 控制的业务类 相当于MVP中P的部分 主要用来处理事件
/// </summary>
public class CampaignPointController : Controller
{
	/// <summary>
	/// Set in Enter by casting the mediator passed in; DrawPoint and EnterEXLevelSucceed call
	/// through it.
	/// </summary>
	public CampMediator mediator;
    /// <summary>
    /// Holds the event type from the last random-point reply; stays None until RadomPointSucceed
    /// runs.
    /// </summary>
    private EnumRandomPointEvent randomType = EnumRandomPointEvent.None;
    /// <summary>
    /// Target point of the most recent request, written by both send methods and read by every
    /// success handler, so a second request sent before the first reply overwrites it.
    /// </summary>
    private int  askPointId = 0;
    /// <summary>
    /// Team of the most recent non-battle point request; only SendResPointReq writes it, so
    /// EnterEXLevelSucceed reuses the team from that call.
    /// </summary>
    private byte askTeamId = 0;
    /// <summary>
    /// Read only by EnterEXLevelSucceed; while it is 0 that handler loads the PVE scene.
    /// </summary>
    private int  battleType = 0;
    /// <summary>
    /// Keeps the array from the latest ResourceChange event until the next one replaces it.
    /// </summary>
    private res_change[] resItem;
    private Dictionary<uint, int> resChangeDic = new Dictionary<uint, int>();//资源改变数量List
    /// <summary>
    /// Per-key snapshots of ammo and oil taken before a move; this class exposes the dictionary but
    /// does not fill it.
    /// </summary>
    private Dictionary<int, MovePointOldData> oldDataDic = new Dictionary<int, MovePointOldData>();
    public EnumRandomPointEvent RandomType
    {
        get { return randomType; }
    }
    public int AskPointId
    {
        get { return askPointId; }
    }
    public Dictionary<uint, int> ResChangeDic
    {
        get { return resChangeDic; }
    }
    public Dictionary<int, MovePointOldData> OldDataDic
    {
        get { return oldDataDic; }
    }
    /// <summary>
    /// Runs when the mediator activates this controller; Exit must be called later to drop the
    /// event listener added here.
    /// </summary>
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        // Becomes null if the mediator is not a CampMediator, and later calls through mediator
        // would then fail.
        mediator = m as CampMediator;
        UIBase<CampaignPointUI>.Instance.SetController(this);
        // Paired with the UnRegisterListener in Exit; without that call UpdateResourceAnim would
        // keep adding to the dictionaries after the page closes.
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ResourceChange, UpdateResourceAnim);
    }
    //注册网络事件处理函数
    protected override void OnRegisterNetHandler()
    {
        // Registers three success/failure pairs, one for each request kind sent below; the server
        // answers with exactly one message of each pair.
        base.OnRegisterNetHandler();
        // Random-point replies: the success message carries the rolled event type.
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.random_battle_mission_levelpoint_succeed_ack, RadomPointSucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.random_battle_mission_levelpoint_fail_ack, RadomPointFailed);

        // Non-battle point entry replies, answering SendResPointReq.
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.enter_point_success_ack, GetResPointSucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.enter_point_failed_ack, GetResPointFailed);

        // Cycle-mission (EX) entry replies; the request for these is not sent from this class.
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.enter_cycle_mission_success_ack, EnterEXLevelSucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.enter_cycle_mission_failed_ack, EnterEXLevelFailed);
    }
    public override void Exit()
    {
        base.Exit();
        // Removes the listener added in Enter.
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.ResourceChange, UpdateResourceAnim);
    }
    /// <summary>
    /// 更新资源变化动效
    /// </summary>
    public void UpdateResourceAnim(GameEvent mEvent)
    {
        // Expects the event parameter to be a res_change array.
        resItem = mEvent.Param as res_change[];
        for (int itemIndex = 0; itemIndex < resItem.Length; itemIndex++)
        {
            // Zero changes are skipped, so no key is created for a resource that did not move.
            if (resItem[itemIndex].quanity != 0)
            {
                if (!resChangeDic.ContainsKey(resItem[itemIndex].tid))
                {
                    //如果资源变化列表里没有这个资源 增加对应的资源类型和数量
                    resChangeDic.Add(resItem[itemIndex].tid, resItem[itemIndex].quanity);
                }
                else
                {
                    //如果资源变化列表里有这个资源 在之前的数量基础上增加变化数量
                    resChangeDic[resItem[itemIndex].tid] += resItem[itemIndex].quanity;
                }
                // Same accumulation on ResourceItemUI's dictionary, so the two totals rise
                // together; for example deltas of +10 and then -3 for one tid leave 7 in both.
                if (!UIBase<ResourceItemUI>.Instance.ResChangeDic.ContainsKey(resItem[itemIndex].tid))
                {
                    //如果资源变化列表里没有这个资源 增加对应的资源类型和数量
                    UIBase<ResourceItemUI>.Instance.ResChangeDic.Add(resItem[itemIndex].tid, resItem[itemIndex].quanity);
                }
                else
                {
                    //如果资源变化列表里有这个资源 在之前的数量基础上增加变化数量
                    UIBase<ResourceItemUI>.Instance.ResChangeDic[resItem[itemIndex].tid] += resItem[itemIndex].quanity;
                }
            }
        }
    }
    /// <summary>
    /// Returns the skin icon of the ship in pit 1 of the given formation, or null when no ship
    /// occupies pit 1.
    /// </summary>
    public Sprite GetCaptainSprite(byte teamId)
    {
        Sprite captainSprite = null;
        WarShipProfile warShipInfo = null;
        // The profile is used without a null check, so teamId must name an existing formation.
        FormationProfile profile = Singleton<UserManager>.Instance.GetFormationProfile(teamId);
        for (int i = 0; i < profile.WarshipGroup.Count; i++)
        {
            // Takes the first ship found in pit 1 and stops searching.
            if (profile.WarshipGroup[i].PitNum == 1)
            {
                warShipInfo = profile.WarshipGroup[i];
                break;
            }
        }
        // A formation with no pit-1 ship skips the load and returns null.
        if (warShipInfo != null)
        {
           captainSprite = Summoner.AssetManager.LoadSpriteSync(warShipInfo.SkinIconMax);
        }
        return captainSprite;
    }

    /// <summary>
    /// 改变点状态图片材质
    /// </summary>
    public void ChangeMapMaterial(GameObject obj, int num)
    {
        // num selects the state material: 0 gray, 1 yellow, 2 red, 3 the second gray variant; any
        // other value leaves material null.
        Material material = null;
        if (num == 0)
        {
            material = Summoner.AssetManager.LoadMaterialSync("ui_map_gray_new");
        }
        else if (num == 1)
        {
            material = Summoner.AssetManager.LoadMaterialSync("ui_map_yellow_new");
        }
        else if (num == 2)
        {
            material = Summoner.AssetManager.LoadMaterialSync("ui_map_red_new");
        }
        else if (num == 3)
        {
            material = Summoner.AssetManager.LoadMaterialSync("ui_map_gray_new_1");
        }
        // Replaces the renderer's whole material list with this single material; obj must carry a
        // MeshRenderer.
        Material[] materialArray = { material };
        MeshRenderer renderer = obj.GetComponent<MeshRenderer>();
        renderer.materials = materialArray;
    }

    /// <summary>
    /// 移动镜头
    /// </summary>
    public void MoveCamera(GameObject ma,Transform tran,GameObject go,GameObject go2,int type)
    {
        // Type 1 animates over 0.5 seconds and shows the two objects only when the tween
        // completes, then advances the guide. Every other type jumps straight to the target
        // without sending the guide event.
        if (type == 1)
        {
            // Moves in local space to the target's local position, so ma and tran should share a
            // parent for the positions to line up.
            ma.transform.DOLocalMove(tran.localPosition, 0.5f, false).OnComplete(() =>
            {
                go.SetActive(true);
                go2.SetActive(true);
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);
            });
        }
        else 
        {
            // The instant path does not send GuideMoveNext, so guide steps that wait on it depend
            // on type 1.
            ma.transform.localPosition = tran.localPosition;
            go.SetActive(true);
            go2.SetActive(true);
        }
    }

    /// <summary>
    /// 返回对应节点的背景图片类型
    /// </summary>
    public Sprite SetPointBgSprite(LevelPointConfig config)
    {
        // Checks run in priority order: battle type before point type. A Random point configured
        // with NormalBoss would therefore get the boss background.
        Sprite mSprite = null;
        // Boss backgrounds cover both the Normal and PutShip variants of the battle.
        if (config.BattleType == EnumPointBattleType.NormalBoss || config.BattleType == EnumPointBattleType.PutShipBoss)
        {
            mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_boss2");
        }
        else if (config.BattleType == EnumPointBattleType.NormalElite || config.BattleType == EnumPointBattleType.PutShipElite)
        {
            mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_boss03");
        }
        else if (config.PointType == EnumLevelPointType.Random || config.PointType == EnumLevelPointType.Resources || config.PointType == EnumLevelPointType.Supply)
        {
            mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_buji2");
        }
        else
        {
            mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_yudi2");
        }
        return mSprite;
    }

    /// <summary>
    /// 设置节点上的图片类型
    /// </summary>
    public Sprite SetPointIconSprite(LevelPointConfig config)
    {
        // Returns null whenever the configuration has no icon, including Start points and logged
        // configuration errors, so callers must handle null.
        Sprite mSprite = null;
        // Battle and FakeEnd share the same battle-type-to-icon mapping; a battle type outside
        // those listed leaves the sprite null without logging.
        switch (config.PointType)
        {
            case EnumLevelPointType.None:
                Debug.LogError("节点类型配置错误!李明出来挨打!");
                break;
            // Start points deliberately get no icon.
            case EnumLevelPointType.Start:
                break;
            // Icon chosen from the battle type: regular, elite, boss, and the two building battle
            // types each have their own sprite.
            case EnumLevelPointType.Battle:
                if (config.BattleType == EnumPointBattleType.Normal || config.BattleType == EnumPointBattleType.PutShip)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_yudi3");
                }
                else if (config.BattleType == EnumPointBattleType.NormalElite || config.BattleType == EnumPointBattleType.PutShipElite)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_boss");
                }
                else if (config.BattleType == EnumPointBattleType.NormalBoss || config.BattleType == EnumPointBattleType.PutShipBoss)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_bigboss");
                }
                else if (config.BattleType == EnumPointBattleType.GuardBuilding)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_hangkongjid");
                }
                else if (config.BattleType == EnumPointBattleType.OccupyBuilding)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_jungang");
                }
                break;
            // Same mapping as Battle.
            case EnumLevelPointType.FakeEnd:
                if (config.BattleType == EnumPointBattleType.Normal || config.BattleType == EnumPointBattleType.PutShip)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_yudi3");
                }
                else if (config.BattleType == EnumPointBattleType.NormalElite || config.BattleType == EnumPointBattleType.PutShipElite)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_boss");
                }
                else if (config.BattleType == EnumPointBattleType.NormalBoss || config.BattleType == EnumPointBattleType.PutShipBoss)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_bigboss");
                }
                else if (config.BattleType == EnumPointBattleType.GuardBuilding)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_hangkongjid");
                }
                else if (config.BattleType == EnumPointBattleType.OccupyBuilding)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_jungang");
                }
                break;
            // A RealEnd with Piece or Normal battle type shows no icon; every other battle type
            // shows the big-boss icon.
            case EnumLevelPointType.RealEnd:
                if (config.BattleType == EnumPointBattleType.Piece || config.BattleType == EnumPointBattleType.Normal)
                {
                }
                else
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_bigboss");
                }
                break;
            // Random points must have battle type 0; any other value is logged and yields null.
            case EnumLevelPointType.Random:
                if (config.BattleType == 0)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "SuiJi");
                }
                else
                {
                    Debug.LogError("随机点战斗类型配置错误!李明出来挨打!");
                }
                break;
            case EnumLevelPointType.Resources:
                if (config.BattleType == EnumPointBattleType.Piece)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_wuzi");
                }
                else
                {
                    Debug.LogError("资源点战斗类型配置错误!李明出来挨打!");
                }
                break;
            case EnumLevelPointType.Supply:
                if (config.BattleType == EnumPointBattleType.Piece)
                {
                    mSprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqia_jiayou");
                }
                else
                {
                    Debug.LogError("补给点战斗类型配置错误!李明出来挨打!");
                }
                break;
            default:
                Debug.LogError("节点类型配置错误!李明出来挨打!");
                break;
        }
        return mSprite;
    }

    /// <summary>
    /// Forwards to the mediator, always passing 0 as the last argument; model defaults to 0.
    /// </summary>
    public List<GameObject> DrawPoint(List<int> list,GameObject parent,int model = 0)
    {
        // Returns whatever list of created objects the mediator builds for these point ids.
        return mediator.DrawPoint(list, parent, model, 0);
    }
    /// <summary>
    /// 发送随机点请求
    /// </summary>
    /// <param name="pointId">目标点ID</param>
    public void SendRadomPointReq(uint pointId)
    {
        // Stores the point before sending, so RadomPointSucceed can report it back to the UI.
        UDebug.Log("发送随机点请求:::" + pointId);
        random_levelpoint req = new random_levelpoint();
        req.id = pointId;
        // The uint id is cast to int for storage; the success handlers hand this int value on to
        // the UI and UserManager.
        askPointId = (int)pointId;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.random_battle_mission_levelpoint_req, req);
    }
    /// <summary>
    /// 随机点请求成功
    /// </summary>
    object RadomPointSucceed(byte[] data)
    {
        UDebug.Log("请求随机点成功!!!");
        // The reply reuses the random_levelpoint message, and its id field carries the event type
        // rather than a point id.
        ByteArray ba = new ByteArray(data);
        random_levelpoint msg = random_levelpoint.UnPack(ba);
        // Casting the raw id to the enum can yield values outside the declared members if the
        // server sends one.
        randomType = (EnumRandomPointEvent)msg.id;
        UDebug.Log("请求随机点成功!!! randomType = " + randomType.ToString());
        // The UI receives the stored point id, not one from the reply, because the reply's id
        // holds the event type.
        UIBase<CampaignPointUI>.Instance.RandomPointReqBack(askPointId,randomType);
        return null;
    }
    /// <summary>
    /// 随机点请求失败
    /// </summary>
    object RadomPointFailed(byte[] data)
    {
        // Failure replies carry an error code that is turned into localized text through
        // TranslationConfig.
        UDebug.Log("请求随机点失败!!!");
        ByteArray ba = new ByteArray(data);
        error_info msg = error_info.UnPack(ba);
        // The config is used without a null check, so the code must exist in TranslationConfig.
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msg.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        return null;
    }
    /// <summary>
    /// 进入EX成功
    /// </summary>
    public object EnterEXLevelSucceed(byte[] data)
    {
        UDebug.Log("进入EX成功!!!");
        ByteArray ba = new ByteArray(data);
        // Item changes in the reply are applied to the user data first, in both branches.
        item_change_info msg = item_change_info.UnPack(ba);
        Singleton<UserManager>.Instance.ChangeItemInfo(msg);
        // With battleType at 0 the selected point and team are recorded before the scene load, so
        // the PVE scene can read them from UserManager.
        if (battleType == 0)
        {
            Singleton<UserManager>.Instance.CurrentSelectPointId = askPointId;
            Singleton<UserManager>.Instance.BattleFormationID = askTeamId;
            UIBase<CampaignPointUI>.Instance.SetVisible(false, 0);
            mediator.CloseDormitory();
            GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.PVEScene, false, null, "LoadingScene");
            CameraController.Instance.IsAllowMove = true;
        }
        //发送通知,如果请求成功，进行下一步强引导
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext);
        // Handlers return null; the value is only needed to match NetCore's handler signature.
        return null;
    }
    /// <summary>
    /// 进入EX失败
    /// </summary>
    public object EnterEXLevelFailed(byte[] data)
    {
        // This failure reply is read as error_index, not error_info as in the other failure
        // handlers.
        ByteArray ba = new ByteArray(data);
        error_index msg = error_index.UnPack(ba);
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msg.code);
        // The tip is skipped when the code has no translation entry.
        if (config != null)
        {
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        }
        return null;
    }
    /// <summary>
    /// 发送非战役点请求
    /// </summary>
    /// <param name="teamId">出战ID</param>
    /// <param name="pointID">目标点ID</param>
    public void SendResPointReq(byte teamId,uint pointID)
    {
        // Used for points entered with a team but no campaign battle; the team and point are kept
        // for the success handler.
        UDebug.Log("发送非战役点请求");
        battle_attack_info req = new battle_attack_info();
        req.teamNo = teamId;
        req.missionId = pointID;
        // Both ids are stored so GetResPointSucceed can record them in UserManager.
        askPointId = (int)pointID;
        askTeamId = teamId;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.enter_point_req, req);

    }
    /// <summary>
    /// 非战役点请求成功
    /// </summary>
    public object GetResPointSucceed(byte[] data)
    {
        UDebug.Log("非战役点请求成功!!!");
        ByteArray ba = new ByteArray(data);
        // Resources are applied before the UI callback, so the UI sees updated amounts.
        item_change_info msg = item_change_info.UnPack(ba);
        Singleton<UserManager>.Instance.ChangeItemInfo(msg);
        foreach (res_change resTemp in msg.res)
        {
            UDebug.Log("非战役点请求成功!!! resChange  " + resTemp.tid + ":" + resTemp.quanity);
        }
        // Records the current point and formation, then updates mission progress for that point
        // before telling the UI.
        Singleton<UserManager>.Instance.CurrentSelectPointId = askPointId;
        Singleton<UserManager>.Instance.BattleFormationID = askTeamId;
        // Must follow ChangeItemInfo and run before NoBattlePointBack, which reacts to the updated
        // mission state.
        Singleton<UserManager>.Instance.UpdateMissionInfo(askPointId);
        UIBase<CampaignPointUI>.Instance.NoBattlePointBack(askPointId);
        return null;
    }
    /// <summary>
    /// 非战役点请求失败
    /// </summary>
    public object GetResPointFailed(byte[] data)
    {
        // Logs the raw code and message, then shows the translated text for the code.
        ByteArray ba = new ByteArray(data);
        error_info msg = error_info.UnPack(ba);
        UDebug.Log("errorinfo.code: " + msg.code + "errorinfo.msg" + msg.msg);
        // As in RadomPointFailed, the translation entry must exist for the code.
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(msg.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        return null;
    }
    /// <summary>
    /// 判断当前编队是否满足条件
    /// </summary>
    public bool EntryCondition(int conditionId,int pointId)
    {
        // Checks the formation currently selected in CampaignPointUI. bigType picks the rule
        // family, littleType the target, and condition.condition the comparison passed to Judge.
        bool state = false;
        // The profile comes from the UI's TeamId and must exist.
        FormationProfile profile = Singleton<UserManager>.Instance.GetFormationProfile(UIBase<CampaignPointUI>.Instance.TeamId);
        List<WarShipProfile> tempList = profile.WarshipGroup;
        ConditionscreeningConfig condition = Singleton<DataCenter>.Instance.GetConfigData<ConditionscreeningConfig>(conditionId);
        // bigType 1 tests the fleet as a whole: counts, levels or size.
        if (condition.bigType == 1)
        {
            // littleType 0–6 counts ships of that unit type. For example, 2 ships of type 3
            // against condition 1 with number 1 gives 2 > 1, which is true.
            if (condition.littleType <= 6)
            {
                int number = 0;
                for (int index = 0; index < tempList.Count; index++)
                {
                    if (tempList[index].UnitType == condition.littleType)
                    {
                        number++;
                    }
                }
                state = Judge(condition.condition, condition, number);
            }
            else if (condition.littleType == 7)
            {
                // littleType 7 requires every ship's level to pass; an empty formation passes
                // because 0 equals 0.
                int number = 0;
                for (int index = 0; index < tempList.Count; index++)
                {
                    if (Judge(condition.condition, condition, tempList[index].Level))
                    {
                        number++;
                    }
                }
                // True only when every ship passed.
                state = (number == tempList.Count);
            }
            else if (condition.littleType == 8)
            {
                // littleType 8 compares the highest level; an empty formation compares 0.
                uint maxLevel = 0;
                for (int index = 0; index < tempList.Count; index++)
                {
                    if (maxLevel < tempList[index].Level)
                    {
                        maxLevel = tempList[index].Level;
                    }
                }
                state = Judge(condition.condition, condition, maxLevel);
            }
            else if (condition.littleType == 9)
            {
                // littleType 9 compares the lowest level, starting from 1000, so an empty
                // formation compares 1000.
                uint minLevel = 1000;
                for (int index = 0; index < tempList.Count; index++)
                {
                    if (minLevel > tempList[index].Level)
                    {
                        minLevel = tempList[index].Level;
                    }
                }
                state = Judge(condition.condition, condition, minLevel);
            }
            else if (condition.littleType == 10)
            {
                // littleType 10 compares the number of ships in the formation.
                state = Judge(condition.condition, condition, tempList.Count);
            }
            else if (condition.littleType == 11)
            {
                // littleType 11 compares the average level. For example, levels 10 and 20 give 15.
                uint level = 0;
                for (int index = 0; index < tempList.Count; index++)
                {
                    level += tempList[index].Level;
                }
                // With no ships the division gives NaN, and every comparison in Judge is then
                // false.
                state = Judge(condition.condition, condition, (float)level / tempList.Count);

            }
            else
            {
                state = false;
            }
        }
        else if (condition.bigType == 2)
        {
            // bigType 2 looks only at the ship in pit 1. littleType 0–6 tests its unit type, 7
            // tests its level, and anything else ends as false.
            for (int index = 0; index < tempList.Count; index++)
            {
                // The first pit-1 ship decides the result through an early return or the break
                // below.
                if (tempList[index].PitNum == 1)
                {
                    if (condition.littleType <= 6)
                    {
                        return tempList[index].UnitType == condition.littleType;
                    }
                    else if (condition.littleType == 7)
                    {
                        return Judge(condition.condition, condition, tempList[index].Level);
                    }
                    // Reached only when littleType is above 7, so the result stays false.
                    break;

                }
            }
            // Also the result when no ship is in pit 1.
            state = false;
        }
        else if (condition.bigType == 3)
        {
            // bigType 3 is met when any ship's WarshipConfigID equals littleType.
            for (int index = 0; index < tempList.Count; index++)
            {
                if(tempList[index].WarshipConfigID == condition.littleType)
                {
                    return true;
                }
            }
            state = false;
        }
        else if (condition.bigType == 4)
        {
            // bigType 4 needs one ship that has that config id and whose level also passes Judge.
            for (int index = 0; index < tempList.Count; index++)
            {
                if (tempList[index].WarshipConfigID == condition.littleType 
                    && Judge(condition.condition, condition, tempList[index].Level))
                {
                    return true;
                }
            }
            state = false;
        }
        else if (condition.bigType == 5)
        {
            // bigType 5 ignores the formation and asks UserManager whether pointId is unlocked in
            // the UI's current level; pointId is used only here.
            state = Singleton<UserManager>.Instance.GetPointUnLock(UIBase<CampaignPointUI>.Instance.LevelID, pointId);
        }
        else
        {
            state = false;
        }
        return state;
    }

    /// <summary>
    /// Compares curNum with data.number: type 1 is &gt;, 2 is &lt;, 3 is &gt;=, 4 is &lt;=, and
    /// other types are false. For example, type 3 with number 5 and curNum 5 gives true. Integer
    /// arguments are widened to float.
    /// </summary>
    private bool Judge(int type, ConditionscreeningConfig data, float curNum)
    {
        bool state;
        // The type argument is always condition.condition at the call sites, so data supplies only
        // the threshold.
        if (type == 1)
        {
            state = curNum > data.number;
        }
        else if (type == 2)
        {
            state = curNum < data.number;
        }
        else if (type == 3)
        {
            state = curNum >= data.number;
        }
        else if (type == 4)
        {
            state = curNum <= data.number;
        }
        else
        {
            state = false;
        }
        return state;
    }

    /// <summary>
    /// Holds state kept for returning to this page: the auto-supply flag and the finished points;
    /// it is null until assigned.
    /// </summary>
    public BackData MBackData
    {
        get { return backData; }
        set { backData = value; }
    }
    private BackData backData;

    /// <summary>
    /// Finished point ids and the auto-supply flag, kept together so Clear resets both.
    /// </summary>
    public class BackData
    {
        public bool isAutoSupply = false;

        /// <summary>
        /// AddFinishPoint keeps ids unique, so the list order is the order points were first added.
        /// </summary>
        public List<int> finishPointList = new List<int>();
        /// <summary>
        /// Contains is a linear scan, which is enough for the few points on a map.
        /// </summary>
        public void AddFinishPoint(int id)
        {
            if (!finishPointList.Contains(id))
            {
                finishPointList.Add(id);
            }
        }

        /// <summary>
        /// Empties the list and turns auto-supply off; the instance itself is kept.
        /// </summary>
        public void Clear()
        {
            finishPointList.Clear();
            isAutoSupply = false;
        }
    }

    /// <summary>
    /// Ammo and oil amounts captured before a move, stored in oldDataDic.
    /// </summary>
    public class MovePointOldData
    {
        public int oldAmmo = 0;//记录移动前弹药数量
        public int oldOil = 0;//记录移动前油料数量
    }
}
