/*
 * Drives the research screens: it links five UI singletons to one controller instance, sends
 * research requests through NetCore, and handles the server replies. Enter binds the UIs and
 * restores a one-second repeating time event for each accessory profile in state 1, and Exit tears
 * down every tracked coroutine and time event. Two dictionaries hold the running work. eventDic
 * has one time event per AccessoriesProfile, and coroutineDic has one countdown coroutine per
 * ItemData.InstanceID, so a build that is already running is not scheduled again. Reply handlers
 * unpack the bytes, update UserManager, then notify the matching UI. Failure handlers unpack
 * error_info, log it, and show the text of the TranslationConfig whose id is the error code as a
 * tip.
 */
using Game.Config;
using Game.Event;
using Game.SDK.Analyse;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Manager;
using Summoner;

/// <summary>
/// Enter must run before most members are used, because it sets mediator and wires the UI
/// singletons back to this instance.
/// </summary>
public class ResearchController : Controller
{
    /// <summary>
    /// Set only in Enter through an "as" cast, so it stays null if the mediator passed in is not a
    /// CampMediator; GetTypeImage then throws.
    /// </summary>
    private CampMediator mediator;
    private float endTime;

    /// <summary>
    /// Keyed by ItemData.InstanceID; the stored IEnumerator is the same object given to
    /// CoroutineManager.StartCoroutine, so it can be handed back to StopCoroutine later.
    /// </summary>
    private Dictionary<UInt64, IEnumerator> coroutineDic = new Dictionary<UInt64, IEnumerator>();

    /// <summary>
    /// AddAccessorToList keeps this list free of duplicates; SelectedList returns this same list
    /// object, so callers change it directly.
    /// </summary>
    private List<AccessoriesProfile> SelectedAccessorList = new List<AccessoriesProfile>();//选择的配件列表
    /// <summary>
    /// InitBuildList replaces this list outright and does not merge it with the old one; BuildList
    /// returns whichever list is current.
    /// </summary>
    private List<int> buildList = new List<int>();//画图箱数据数量
    /// <summary>
    /// A single instance that is reused: SendAccessoriesLockReq overwrites its id on each call,
    /// right before sending it.
    /// </summary>
    private entity_id shipId = new entity_id();//摧毁接口传入的参数

    //加一个配件事件字典。
    private Dictionary<AccessoriesProfile, ITimeEvent> eventDic = new Dictionary<AccessoriesProfile, ITimeEvent>();

    /// <summary>
    /// Transform.Find treats the slash-separated location as a path under Obj, so "a/b" finds
    /// grandchild b of child a. A missing path logs a message and returns null. Obj must not be
    /// null, because its transform is read first.
    /// </summary>
    public UnityEngine.GameObject FindChildSafe(UnityEngine.GameObject Obj, string location)
    {
        UnityEngine.Transform Child = Obj.transform.Find(location);

        if (Child != null)
        {
            return Child.gameObject;
        }

        UDebug.Log("This Controller UIObject is null or Obj is nil!");
        return null;
    }


    /// <summary>
    /// base.Enter runs first, then the cast, then SetController on the five UIs so their callbacks
    /// reach this instance; LoadBuildingAsset then restores timers for builds already in progress.
    /// </summary>
    public override void Enter(IMediator m)
    {   
        base.Enter(m);
        mediator = m as CampMediator;
        UIBase<ResearchUI>.Instance.SetController(this);
        UIBase<ResearchBuild>.Instance.SetController(this);
        UIBase<CommonBuildRecord>.Instance.SetController(this);
        UIBase<ResearchDismantle>.Instance.SetController(this);
        UIBase<ResearchShowAllAccessoriesUI>.Instance.SetController(this);

        LoadBuildingAsset();
    }

    /// <summary>
    /// Coroutines are stopped first, then the time events, so no countdown or build tick keeps
    /// calling into the UI after the screen is left.
    /// </summary>
    public override void Exit()
    {
        base.Exit();

        endTime = Time.time;
        CheckCorotineStatus();
        StopAllBuildingEvent();
    }

    /// <summary>
    /// 画图箱数据数量缓存
    /// </summary>
    public List<int> BuildList { get { return buildList; } }

    /// <summary>
    /// 配件分解选择的配件缓存
    /// </summary>
    public List<AccessoriesProfile> SelectedList { get { return SelectedAccessorList; } }

    public CampMediator Mediator{get { return mediator; }}

    /// <summary>
    /// 初始化画图箱数据缓存
    /// </summary>
    public void InitBuildList()
    {
        // Reads Condition2List from MiscellaneousConfig entry 10 and swaps the cached list for it.
        buildList = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(10).Condition2List;
    }

    /// <summary>
    /// 设置图纸UI
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="isDockBuild"></param>
    public void SetPaperUI(UnityEngine.GameObject obj, bool isDockBuild)
    {

        // Each child lookup result is dereferenced right away, so all three paths under
        // inform_ship_drawing must exist on obj.
        Image paperImage = FindChildSafe(obj, "inform_ship_drawing/icon").GetComponent<Image>();
        Text paperText = FindChildSafe(obj, "inform_ship_drawing/Text_kuaisujianzhu").GetComponent<Text>();
        Text paperNum = FindChildSafe(obj, "inform_ship_drawing/Text_kuaisujianzhu/Text_number").GetComponent<Text>();

        //获取坞造/船造图纸满足条件的数量
        TranslationConfig tCfg = DataCenter.Instance.GetConfigData<TranslationConfig>(74428);
        // If the translation entry is missing, the default of 1 stays. If its text is not an
        // integer, int.TryParse writes 0, so any non-negative count is then shown in the normal
        // colour. Example: text "3" and 2 held gives red.
        int resourceLimitNum = 1;
        if (tCfg != null)
        {
            int.TryParse(tCfg.text, out resourceLimitNum);
        }

        // The two branches differ only in the item id, the sprite atlas and the label text id;
        // both colour the count against the same resourceLimitNum.
        if (isDockBuild)
        {
            //坞造
            int paperConsumeGoldNum = UserManager.Instance.GetResouceAmount(5001);
            // The item config is read here only for its icon name, which is loaded from the
            // "OutCombat_all" atlas; the other branch uses "material".
            ItemConfig itemCfg = DataCenter.Instance.GetConfigData<ItemConfig>(5001);

            paperImage.sprite = AssetManager.FetchSpriteSync("OutCombat_all", itemCfg.icon);
            paperNum.text = paperConsumeGoldNum.ToString();
            paperText.text = DataCenter.Instance.GetConfigData<TextConfig>(1027).text.ToString();

            SetResNumColor(paperNum, paperConsumeGoldNum, resourceLimitNum);


        }
        else
        {
            //船造
            int paperConsumeGoldNum = UserManager.Instance.GetResouceAmount(5002);
            ItemConfig itemCfg = DataCenter.Instance.GetConfigData<ItemConfig>(5002);

            paperImage.sprite = AssetManager.FetchSpriteSync("material", itemCfg.icon);
            paperNum.text = paperConsumeGoldNum.ToString();
            paperText.text = DataCenter.Instance.GetConfigData<TextConfig>(1029).text.ToString();

            SetResNumColor(paperNum, paperConsumeGoldNum, resourceLimitNum);
        }
    }

    /// <summary>
    /// 设置图纸数字颜色
    /// </summary>
    public void SetResNumColor(Text text,int resNum,int limitNum)
    {
        // The comparison is strict, so holding exactly the limit counts as enough. Example: limit
        // 1 with 1 held is light grey (235,235,235), and 0 held is red.
        if (resNum < limitNum)
        {
            text.color = new Color32(255, 0, 0, 255);
        }
        else
        {
            text.color = new Color32(235, 235, 235, 255);
        }
    }

    /// <summary>
    /// 设置钻石UI
    /// </summary>
    /// <param name="obj"></param>
    public void SetDiamondsUI(UnityEngine.GameObject obj)
    {
        // The label is filled through TranslationConfig 78816's SetText, which receives the total
        // from GetAllDiamond.
        Text DiamondText = FindChildSafe(obj, "floor_Diamonds/Text_in").GetComponent<Text>();

        // A UnityEngine.Object used as a bool is false for null or destroyed components, so the
        // text is only set on a live Text.
        if (DiamondText)
        {
            int diamond = UserManager.Instance.GetAllDiamond();
            TranslationConfig tcfg = DataCenter.Instance.GetConfigData<TranslationConfig>(78816);
            tcfg.SetText(DiamondText, diamond);
        }
    }

    /// <summary>
    /// The ship and accessory versions of the build-record and collection replies share handlers,
    /// so those handlers cannot tell which kind of reply arrived; the UI is notified the same way
    /// for both.
    /// </summary>
    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_make_success_ack, GetAccessoriesMakeSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_make_failed_ack, GetAccessoriesMakeFailed);

        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_recieve_success_ack, GetAccessoriesRecieveSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_recieve_failed_ack, GetAccessoriesRecieveFailed);

        NetCore.Instance.RegisterHandler(ENetMsgId.ship_build_record_success_ack,GetBuildRecordSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.ship_build_record_failed_ack,GetBuildRecordFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.acs_build_record_success_ack,GetBuildRecordSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.acs_build_record_failed_ack,GetBuildRecordFailed);

        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_clearcd_success_ack,GetAccessoriesClearcdSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.accessories_clearcd_failed_ack,GetAccessoriesClearcdFailed);

        NetCore.Instance.RegisterHandler(ENetMsgId.open_fit_success_ack, AccessoriesUnLockSuccessed);
        NetCore.Instance.RegisterHandler(ENetMsgId.open_fit_by_failed_ack, AccessoriesUnLockFailed);

        //收藏协议相关
        NetCore.Instance.RegisterHandler(ENetMsgId.collect_ship_info_success_ack,GetBuildCollectSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.collect_ship_info_failed_ack,GetBuildCollectFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.get_collect_list_success_ack,GetBuildCollectRecordSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.get_collect_list_failed_ack,GetBuildCollectRecordFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.remove_collect_success_ack,GetRemoveBuildCollectSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.remove_collect_failed_ack, GetRemoveBuildCollectFailed);

        NetCore.Instance.RegisterHandler(ENetMsgId.collect_acs_info_success_ack,GetBuildCollectSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.collect_acs_info_failed_ack,GetBuildCollectFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.get_collect_acs_success_ack,GetBuildCollectRecordSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.get_collect_acs_failed_ack,GetBuildCollectRecordFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.remove_acs_collect_success_ack,GetRemoveBuildCollectSucceed);
        NetCore.Instance.RegisterHandler(ENetMsgId.remove_acs_collect_failed_ack, GetRemoveBuildCollectFailed);
    }
    /// <summary>
    /// 配件分解添加到选择列表
    /// </summary>
    /// <param name="profile"></param>
    public void AddAccessorToList(AccessoriesProfile profile)
    {
        // Adding a profile that is already selected leaves one entry, so the dismantle selection
        // behaves as a set.
        if (!SelectedAccessorList.Contains(profile))
        {
            SelectedAccessorList.Add(profile);
        }
    }

    /// <summary>
    /// 配件分解从选择列表中删除
    /// </summary>
    /// <param name="profile"></param>
    public void RemoveAccessorToList(AccessoriesProfile profile)
    {
        // Removing a profile that is not selected does nothing.
        if (SelectedAccessorList.Contains(profile))
        {
            SelectedAccessorList.Remove(profile);
        }
    }

    /// <summary>
    /// 根据是否已经将配件送到图纸箱中，来判断是否需要加入到建造队列
    /// </summary>
    public void LoadBuildingAsset()
    {
        // Only profiles in state 1 get a build timer. CheckCanHarvestAccesst treats state 2 as
        // ready to collect. A repeat call is harmless, because StartBuild skips profiles already
        // in eventDic.
        List<AccessoriesProfile> accesList = UserManager.Instance.GetAccesoriesProfileBuildingList();

        for (int i = 0; i < accesList.Count; i++)
        {
            if (accesList[i].CurrentState == 1)
            {
                StartBuild(accesList[i]);
            }
        }
    }

    /// <summary>
    /// Schedules one ResearchBuildEvent per profile and keeps it in eventDic under that profile.
    /// The first tick comes after 1 second and then repeats every second until RemoveBuildingEvent
    /// or StopAllBuildingEvent removes it. A profile already present returns early, so it is never
    /// scheduled twice.
    /// </summary>
    private void StartBuild(AccessoriesProfile shipProfile)
    {
        if (eventDic.ContainsKey(shipProfile))
            return;

        ResearchBuildEvent itemEvent = new ResearchBuildEvent();
        itemEvent.SetParam(shipProfile, this);
        itemEvent.DelayTime = 1f;
        itemEvent.RepeatInterval = 1f;
        TimeManager.Instance.AddTimeEvent(itemEvent);
        eventDic.Add(shipProfile, itemEvent);
    }

    /// <summary>
    /// 删除建造时间事件
    /// </summary>
    /// <param name="building"></param>
    public void RemoveBuildingEvent(AccessoriesProfile building)
    {
        // The event is removed from TimeManager and from eventDic together; an unknown profile is
        // a no-op. After removal StartBuild can schedule that profile again.
        if (eventDic.ContainsKey(building))
        {
            var buildingEvent = eventDic[building];
            TimeManager.Instance.RemoveTimeEvent(buildingEvent);
            eventDic.Remove(building);
        }

    }

    /// <summary>
    /// All events are removed from TimeManager while iterating, and the dictionary is cleared only
    /// after the loop; clearing inside it would make the Dictionary enumerator throw on MoveNext.
    /// </summary>
    private void StopAllBuildingEvent()
    {
        if (eventDic.Count != 0)
        {
            var enumerator = eventDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                TimeManager.Instance.RemoveTimeEvent(enumerator.Current.Value);
            }
            eventDic.Clear();
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// A coroutine is started per item instance; a second call for the same InstanceID only logs,
    /// so a different nDataIndex passed later is not applied to the running countdown.
    /// </summary>
    public void StartBuild(ItemData itemData, int nDataIndex)
    {
        if (!coroutineDic.ContainsKey(itemData.InstanceID))
            {
            var corotine = BuildCorotine(itemData, nDataIndex);
            CoroutineManager.Instance.StartCoroutine(corotine);
            coroutineDic.Add(itemData.InstanceID, corotine);
        }
            else
            {
                UDebug.Log("coroutineDic is Exist key= " + itemData.InstanceID + ":" + nDataIndex);
            }
    }

    /// <summary>
    /// ProduceTime is not changed here, so the loop ends only when other code brings it to zero or
    /// below. Each pass waits one second, then pushes the countdown for the same nDataIndex to
    /// ResearchBuild. A value already at or below zero skips the loop entirely.
    /// </summary>
    private IEnumerator BuildCorotine(ItemData itemData,int nDataIndex)
    {
        while (itemData.profile.ProduceTime > 0)
        {
            yield return StaticCoroutine.WaitForSecond(1f);
            UIBase<ResearchBuild>.Instance.SetCountDown(itemData, nDataIndex);
        }
        // The finished coroutine removes its own entry, so a later StartBuild for the same
        // instance can start a new countdown.
        StopCorotine(itemData);
    }

    /// <summary>
    /// Uses the same stop-while-iterating, clear-after-loop pattern as StopAllBuildingEvent, for
    /// the same enumerator reason.
    /// </summary>
    private void CheckCorotineStatus()
    {
        if (coroutineDic.Count != 0)
        {
            var enumerator = coroutineDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                CoroutineManager.Instance.StopCoroutine(enumerator.Current.Value);
            }
            coroutineDic.Clear();
            enumerator.Dispose();
        }
    }

    /// <summary>
    /// An InstanceID with no entry does nothing; otherwise the coroutine is stopped and forgotten
    /// in one step.
    /// </summary>
    public void StopCorotine(ItemData itemData)
    {
        IEnumerator crt;
        if (coroutineDic.TryGetValue(itemData.InstanceID, out crt))
        {
            CoroutineManager.Instance.StopCoroutine(crt);
            coroutineDic.Remove(itemData.InstanceID);
        }
    }
    /// <summary>
    /// 研究所按钮，建造完成
    /// </summary>
    /// <returns></returns>
    public static bool CheckCanHarvestAccesst()
    {
        List<AccessoriesProfile> accesList = UserManager.Instance.GetAccesoriesProfileBuildingList();

        for (int i = 0; i < accesList.Count; i++)
        {
            if (accesList[i].CurrentState == 2)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 锁定配件请求
    /// </summary>
    /// <param name="instanceId"></param>
    public void SendAccessoriesLockReq(UInt64 instanceId)
    {
        // The shared entity_id is overwritten and sent immediately, so each request carries the
        // latest instanceId.
        shipId.id = instanceId;
        NetCore.Instance.Send(ENetMsgId.accessories_lock_req, shipId);
    }

    /// <summary>
    /// 钻石解锁配件生产槽请求
    /// </summary>
    public void SendAccessoriesUnLockReq()
    {
        null_struct _struct = new null_struct();
        NetCore.Instance.Send(ENetMsgId.open_fit_by_diamon_req, shipId);
    }

    /// <summary>
    /// 请求配件制作
    /// </summary>
    public void SendAccessoriesMakeReq(int goldNum,int fuelNum,int materialNum)
    {
        // The three amounts are sent exactly as given; this method does not check them against
        // what the player holds.
        acs_make_payload _make = new acs_make_payload();
        _make.gold = goldNum;
        _make.fuel = fuelNum;
        _make.material = materialNum;
        NetCore.Instance.Send(ENetMsgId.accessories_make_req, _make);
    }

    /// <summary>
    /// 船/配件制作记录请求
    /// </summary>
    /// <param name="buildType">1 船 2 配件</param>
    public void SendBuildRecordReq(int buildType)
    {
        
        // Only 1 selects ship records; any other value, such as 0 or 3, requests accessory
        // records.
        null_struct _struct = new null_struct();
        if (buildType == 1)
        {
            //船建造记录请求
            NetCore.Instance.Send(ENetMsgId.ship_build_record_req, _struct);
        }else
        {
            //配件建造记录请求
            NetCore.Instance.Send(ENetMsgId.acs_build_record_req, _struct);
        }
    }

    /// <summary>
    /// 船/配件制作收藏记录请求
    /// </summary>
    /// <param name="buildType">1 船 2 配件</param>
    public void SendBuildCollectRecordReq(int buildType)
    {
        null_struct _struct = new null_struct();
        // As with SendBuildRecordReq, only 1 means ship and every other value falls through to the
        // accessory collection list.
        if (buildType == 1)
        {
            //获取船收藏列表请求
            NetCore.Instance.Send(ENetMsgId.get_collect_list_req,_struct);
        }else
        {
            //获取配件收藏列表请求
            NetCore.Instance.Send(ENetMsgId.get_collect_acs_info_req,_struct);
        }
    }

    /// <summary>
    /// 船/配件制作收藏请求
    /// </summary>
    /// <param name="buildType">1 船 2配件</param>
    public void SendBuildCollectReq(int buildType,BuildRecordData record)
    {
        // The narrowing casts keep only the low bits in an unchecked context. For example, a
        // playerIconID of 70000 becomes 4464 as a ushort, and a buildStar of 300 becomes 44 as a
        // byte.
        build_record_info _data = new build_record_info();
        _data.uid = record.uid;
        _data.tid = (ushort)record.playerIconID;
        _data.builderName = record.builderName;
        _data.buildStar = (byte)record.buildStar;

        // costRes always has three entries in a fixed order with tids 1, 2 and 3 for gold, oil and
        // steel, the same mapping the record handlers use to read them back.
        _data.costRes = new item_info[3];
        item_info _goldData = new item_info();
        _goldData.tid = 1u;
        _goldData.quanity = record.gold;
        item_info _oilData = new item_info();
        _oilData.tid = 2u;
        _oilData.quanity = record.oil;
        item_info _materialData = new item_info();
        _materialData.tid = 3u;
        _materialData.quanity = record.steel;

        _data.costRes[0] = _goldData;
        _data.costRes[1] = _oilData;
        _data.costRes[2] = _materialData;

        _data.buildTime = record.buildTime;

        if (buildType == 1)
        {
            NetCore.Instance.Send(ENetMsgId.collect_ship_info_req, _data);
        }else
        {
            NetCore.Instance.Send(ENetMsgId.collect_acs_info_req, _data);
        }
    }

    /// <summary>
    /// 船/配件删除制作收藏请求
    /// </summary>
    /// <param name="buildType"></param>
    /// <param name="index"></param>
    public void SendRemoveBuildCollectReq(int buildType, ulong index)
    {
        // index is the id of the collection entry to delete, sent inside an entity_id; buildType
        // picks the ship or accessory message as in the other senders.
        entity_id _data = new entity_id();
        _data.id = index;
        if (buildType == 1)
        {
            NetCore.Instance.Send(ENetMsgId.remove_collect_req,_data);
        }else
        {
            NetCore.Instance.Send(ENetMsgId.remove_acs_collect_req,_data);
        }
    }

    /// <summary>
    /// 配件分解请求
    /// </summary>
    /// <param name="id"></param>
    public void SendAccessoriesDismantleReq(UInt64[] id)
    {
        // The caller's array is assigned to the payload as is, so it should not be changed until
        // Send has serialised it.
        entity_id_array _array = new entity_id_array();
        _array.ids = id;
        NetCore.Instance.Send(ENetMsgId.accessories_disintegration_req, _array);
    }

    /// <summary>
    /// 配件接收请求
    /// </summary>
    public void SendAccessoriesRecieveReq(UInt64 id)
    {
        entity_id _id = new entity_id();
        _id.id = id;
        NetCore.Instance.Send(ENetMsgId.accessories_recieve_req, _id);
    }
    /// <summary>
    /// 请求配件立即完工
    /// </summary>
    /// <param name="id"></param>
    public void SendAccessoriesClearcdReq(ulong id)
    {
        entity_id _id = new entity_id();
        _id.id = id;
        NetCore.Instance.Send(ENetMsgId.accessories_clearcd_req, _id);
    }

    /// <summary>
    /// 回复配件立即完工请求协议
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetAccessoriesClearcdSucceed(byte[] data)
    {
        // The item changes are applied to UserManager before ResearchBuild is told which accessory
        // finished, and the guide advance is sent last.
        var d = new ByteArray(data);
        var responseSprite = accessories_clearcd_response.UnPack(d);
        UserManager.Instance.ChangeItemInfo(responseSprite.itemchange);
        UIBase<ResearchBuild>.Instance.OnBuildClearcdAckSucceed(responseSprite.acs_id);
        EventCenter.Instance.SendEvent(EnumEventType.GuideMoveNext);

        return null;
    }

    /// <summary>
    /// 回复配件立即完工协议失败
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetAccessoriesClearcdFailed(byte[] data)
    {
        var d = new ByteArray(data);
        var errorInfo = error_info.UnPack(d);
        UDebug.Log("errorinfo.code: " + errorInfo.code + "errorinfo.msg" + errorInfo.msg);
        // The server error code is used directly as a TranslationConfig id, so each error code
        // needs a matching translation entry for the tip text.
        TranslationConfig tcfg = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(tcfg.text, 1);
        UIBase<ResearchBuild>.Instance.OnBuildClearcdAckFailed();
        return null;
    }

    /// <summary>
    /// 回复配件制作消耗协议
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetAccessoriesMakeSucceed(byte[] data)
    {
        var d = new ByteArray(data);
        // The new profile is looked up from the first accessory entry only; an empty accessories
        // array makes the indexer throw before any build is scheduled.
        var itemChangeInfo = item_change_info.UnPack(d);
        UserManager.Instance.ChangeItemInfo(itemChangeInfo);

        AccessoriesProfile profile = UserManager.Instance.GetAccesoriesProfile(itemChangeInfo.accessories[0].acs_id);

        // This starts the one-second build event for the new profile, so its progress ticks
        // without leaving and re-entering the screen.
        StartBuild(profile);

        UIBase<ResearchBuild>.Instance.OnBuildConsumeAckSucceed();

        EventCenter.Instance.SendEvent(EnumEventType.GuideMoveNext);
        return null;
    }

    /// <summary>
    /// 回复配件制作消耗协议失败
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetAccessoriesMakeFailed(byte[] data)
    {
        var d = new ByteArray(data);
        var errorInfo = error_info.UnPack(d);
        UDebug.Log("errorinfo.code: " + errorInfo.code + "errorinfo.msg" + errorInfo.msg);
        TranslationConfig tcfg = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(tcfg.text, 1);
        UIBase<ResearchBuild>.Instance.OnBuildConsumeAckFailed();
        return null;
    }

    /// <summary>
    /// 回复获取建造收藏成功记录
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetBuildCollectRecordSucceed(byte[] data)
    {
        var d = new ByteArray(data);
        // Each server record becomes a BuildRecordData. Cost tids 1, 2 and 3 fill gold, oil and
        // steel; other tids are ignored, and a tid that does not appear leaves its field at
        // default. Example: costRes of {tid 2, 50} alone sets oil to 50 only.
        var records = build_records.UnPack(d);
        List<BuildRecordData> recordList = new List<BuildRecordData>();
        for (int i = 0, iLen = records.record.Length; i < iLen; i++)
        {
            var _data = new BuildRecordData();
            _data.builderName = records.record[i].builderName;
            _data.playerIconID = (int)records.record[i].tid;
            _data.buildTime = records.record[i].buildTime;
            _data.buildStar = records.record[i].buildStar;
            _data.uid = records.record[i].uid;

            for (int j = 0, jLen = records.record[i].costRes.Length; j < jLen; j++)
            {
                if (records.record[i].costRes[j].tid == 1u)
                {
                    _data.gold = records.record[i].costRes[j].quanity;
                }else if (records.record[i].costRes[j].tid == 2u)
                {
                    _data.oil = records.record[i].costRes[j].quanity;
                }
                else if (records.record[i].costRes[j].tid == 3u)
                {
                    _data.steel = records.record[i].costRes[j].quanity;
                }
            }

            recordList.Add(_data);
        }

        UIBase<CommonBuildRecord>.Instance.OnReceiveCollectRecordSuccess(recordList);

        return null;
    }

    /// <summary>
    /// 回复获取建造收藏记录失败
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetBuildCollectRecordFailed(byte[] data)
    {
        var d = new ByteArray(data);
        var errorInfo = error_info.UnPack(d);
        UDebug.Log("errorinfo.code: " + errorInfo.code + "errorinfo.msg" + errorInfo.msg);
        TranslationConfig tcfg = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(tcfg.text, 1);
        return null;
    }

    /// <summary>
    /// 回复船/配件建造收藏
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetBuildCollectSucceed(byte[] data)
    {
        // The reply body is not read; true tells CommonBuildRecord that an entry was added, and
        // the remove handler passes false.
        UIBase<CommonBuildRecord>.Instance.OnReceiveCollectAddOrRemove(true);
        return null;
    }

    /// <summary>
    /// 回复船建造收藏失败
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetBuildCollectFailed(byte[] data)
    {
        var d = new ByteArray(data);
        var errorInfo = error_info.UnPack(d);
        UDebug.Log("errorinfo.code: " + errorInfo.code + "errorinfo.msg" + errorInfo.msg);
        TranslationConfig tcfg = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(tcfg.text, 1);
        return null;
    }

    /// <summary>
    /// 回复移除船/配件建造收藏
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetRemoveBuildCollectSucceed(byte[] data)
    {
        // Shared by the ship and accessory remove replies; false marks a removal for the record
        // UI.
        UIBase<CommonBuildRecord>.Instance.OnReceiveCollectAddOrRemove(false);
        return null;
    }

    /// <summary>
    /// 回复移除船/配件建造收藏失败
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetRemoveBuildCollectFailed(byte[] data)
    {
        var d = new ByteArray(data);
        var errorInfo = error_info.UnPack(d);
        UDebug.Log("errorinfo.code: " + errorInfo.code + "errorinfo.msg" + errorInfo.msg);
        TranslationConfig tcfg = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(tcfg.text, 1);
        return null;
    }

    /// <summary>
    /// 配件收取回包
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetAccessoriesRecieveSucceed(byte[] data)
    {
        // The received accessory is added to UserManager first, then ResearchBuild is given its
        // acs_tid.
        var d = new ByteArray(data);
        var accessoriesInfo = accessories_info.UnPack(d);
        UserManager.Instance.AddAccessories(accessoriesInfo);

        UIBase<ResearchBuild>.Instance.OnBuildAccetAckSucceed( accessoriesInfo.acs_tid);

        return null;
    }
    /// <summary>
    /// Follows the shared failure pattern, then also tells ResearchBuild that the collect request
    /// failed.
    /// </summary>
    public object GetAccessoriesRecieveFailed(byte[] data)
    {
        var d = new ByteArray(data);
        var errorInfo = error_info.UnPack(d);
        UDebug.Log("errorinfo.code: " + errorInfo.code + "errorinfo.msg" + errorInfo.msg);
        TranslationConfig tcfg = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(tcfg.text, 1);
        UIBase<ResearchBuild>.Instance.OnBuildAccetAckFailed();
        return null;
    }

    /// <summary>
    /// 回复船/配件建造记录协议
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetBuildRecordSuccess(byte[] data)
    {
        // Same conversion as GetBuildCollectRecordSucceed, with the same tid-to-resource mapping,
        // but the list goes to OnGetBuildRecordSuccess for the plain build history.
        var d = new ByteArray(data);
        var records = build_records.UnPack(d);
        List<BuildRecordData> recordList = new List<BuildRecordData>();
        for (int i = 0, iLen = records.record.Length; i < iLen; i++)
        {
            var _data = new BuildRecordData();
            _data.builderName = records.record[i].builderName;
            _data.playerIconID = (int)records.record[i].tid;
            _data.buildTime = records.record[i].buildTime;
            _data.buildStar = records.record[i].buildStar;
            _data.uid = records.record[i].uid;

            for (int j = 0, jLen = records.record[i].costRes.Length; j < jLen; j++)
            {
                if (records.record[i].costRes[j].tid == 1u)
                {
                    _data.gold = records.record[i].costRes[j].quanity;
                }else if (records.record[i].costRes[j].tid == 2u)
                {
                    _data.oil = records.record[i].costRes[j].quanity;
                }
                else if (records.record[i].costRes[j].tid == 3u)
                {
                    _data.steel = records.record[i].costRes[j].quanity;
                }
            }

            recordList.Add(_data);
        }
        UIBase<CommonBuildRecord>.Instance.OnGetBuildRecordSuccess(recordList);

        return null;
    }

    /// <summary>
    /// 回复船/配件建造记录协议
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetBuildRecordFailed(byte[] data)
    {
        var d = new ByteArray(data);
        var errorInfo = error_info.UnPack(d);
        UDebug.Log("errorinfo.code: " + errorInfo.code + "errorinfo.msg" + errorInfo.msg);
        TranslationConfig tcfg = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(tcfg.text, 1);
        return null;
    }

    /// <summary>
    /// 配件定制/图纸分解返回处理
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetAccessoriesDismantleSucceed(byte[] data)
    {
        // Unlike the make and clear-cd replies, the UI here receives the change info before
        // UserManager applies it.
        var d = new ByteArray(data);
        var itemChangeInfo = item_change_info.UnPack(d);
        UIBase<ResearchDismantle>.Instance.OnGetAccesDismantleSucceed(itemChangeInfo);

        //添加图纸数量变化
        UserManager.Instance.ChangeItemInfo(itemChangeInfo);

        //添加分解返回的资源图标
        var len = itemChangeInfo.res.Length;
        // items and itemNums are parallel arrays: index i holds the tid and quantity of res[i],
        // for example res[0] {tid 7, quanity 3} gives items[0]=7 and itemNums[0]=3.
        var items = new UInt32[len];
        var itemNums = new int[len];
        for (int i = 0; i < len; i++)
        {
            items[i] = itemChangeInfo.res[i].tid;
            itemNums[i] = itemChangeInfo.res[i].quanity;
        }

        return null;
    }

    /// <summary>
    /// 配件定制/图纸分解返回错误答复处理
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object GetAccessoriesDismantleFailed(byte[] data)
    {
        var d = new ByteArray(data);
        var errorInfo = error_info.UnPack(d);
        UDebug.Log("errorinfo.code: " + errorInfo.code + "errorinfo.msg" + errorInfo.msg);
        TranslationConfig tcfg = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(tcfg.text, 1);
        return null;
    }

    /// <summary>
    /// 配件生产槽位解锁回包
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object AccessoriesUnLockSuccessed(byte[] data)
    {
        var d = new ByteArray(data);
        // The diamond tid and quantity go to AddResDic, SlotInfo is overwritten with the server's
        // slot count rather than incremented, and the purchase is reported to analytics before the
        // slot display is refreshed.
        var slotItemInfo = slot_item_info.UnPack(d);
        UserManager.Instance.AddResDic(slotItemInfo.diamond.tid, slotItemInfo.diamond.quanity);
        UserManager.Instance.SlotInfo = slotItemInfo.num;
        AnalyseManager.OnPurchase("配件生产槽位解锁", 1, (uint)slotItemInfo.diamond.quanity);
        UIBase<ResearchBuild>.Instance.RefreshSlotNum();

        return null;
    }

    /// <summary>
    /// 配件生产槽位解锁失败
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object AccessoriesUnLockFailed(byte[] data)
    {
        var d = new ByteArray(data);
        var errorInfo = error_info.UnPack(d);
        UDebug.Log("errorinfo.code: " + errorInfo.code + "errorinfo.msg" + errorInfo.msg);
        TranslationConfig tcfg = DataCenter.Instance.GetConfigData<TranslationConfig>(errorInfo.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(tcfg.text, 1);
        return null;
    }


    /// <summary>
    /// 配件锁定回包
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object AccessoriesLockSuccessed(byte[] data)
    {
        // The reply body is not read; the accessory list UI only updates its lock state.
        UIBase<ResearchShowAllAccessoriesUI>.Instance.OnRecive_ChangeLockStatus();
        return null;
    }
    /// <summary>
    /// 配件锁定失败回包
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object AccessoriesLockFailed(byte[] data)
    {
        // A failed lock reply is ignored apart from returning null.
        return null;
    }

    /// <summary>
    /// 设置图纸箱打开时候的类型
    /// </summary>
    public void GetShipTypeText(ShipType type, Text mText)
    {
        // Passes the CommonBuildRecord text group, so the type label uses that group's wording.
        CommonFunction.GetShipTypeText(type, UITextIDEnum.CommonBuildRecord, mText);
    }

    /// <summary>
    /// 时间戳格式转换
    /// </summary>
    /// <param name="timestamp"></param>
    /// <returns></returns>
    public System.DateTime UnixTimestampToDateTime(long timestamp)
    {
        // Unix timestamp is seconds past epoch
        System.DateTime dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0);
        // Counts seconds from midnight of the Unix epoch with DateTimeKind.Unspecified, with no
        // time zone applied; 86400 gives exactly one day after that base, and negative values go
        // before it.
        return dtDateTime.AddSeconds(timestamp);
    }

    public Sprite GetTypeImage(int type)
    {
        // Relies on mediator set in Enter, so it must not be called before the controller has
        // entered.
        return mediator.GetWarshipType(type);
    }
}
