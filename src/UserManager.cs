/*
 * Keeps the logged-in player's client-side state in one singleton and hands most requests to
 * per-feature data containers: ships, formations, buildings, resources, weapons, accessories,
 * handbook, campaign, commissions, shop, friends, dormitory, ranks, arena and research. Server
 * messages flow in through the Add*, Set*, Analysis* and ChangeItemInfo methods, and UI code reads
 * the results back through the Get* methods and properties. A few members do their own work: ship
 * filtering and sorting, level lookup from experience, unlock-index search, sale-window checks,
 * plot counters and a 64-bit flag set for first-time guide clips. Selection properties such as
 * BattleFormationID, CurrentSelectLevelId and CurrentSelectPointId are shared state: the
 * battle-list, HP-recharge and campaign-progress methods read them, so callers set them first.
 * ClearUsersData empties the containers in place, and AddBreakData and ClearBreakData create and
 * drop the break-line data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto.Proto;

/// <summary>
/// 必须清理数据的类都写到ClearUsersData函数中
/// </summary>
public class UserManager : Singleton<UserManager>
{
    #region 字段

    /// <summary>
    /// Written only by SetPlayerBaseInfo and exposed read-only through Curmedal.
    /// </summary>
    private int                                                currentMedal;
    private uint                                               iconId; //头像ID
    private uint                                               playerExp;
    private int                                                prepaidNum;
    /// <summary>
    /// Starts empty and changes only through SetBasePlayerInfo. NickName gives read-only access to
    /// it.
    /// </summary>
    private string                                             nickname  = string.Empty;
    /// <summary>
    /// Starts at 1 until the PlayerLevel setter stores a server value.
    /// </summary>
    private uint                                               playerLevel         = 1;
    private string                                             mount_third_uid     = string.Empty;
    private byte                                               currentHomeId;      //当前入住家园

    /// <summary>
    /// Each container is created once together with the manager and never replaced. ClearUsersData
    /// calls Clear on many of them instead of creating new ones, so references that callers already
    /// hold stay tied to the live objects.
    /// </summary>
    private CommissionData    commissionData        = new CommissionData();          //委任数据类
    private DormitoryData     dormitoryData         = new DormitoryData();           //宿舍数据
    private ShopData          shopData              = new ShopData();                //商店数据
    private FriendData        friendData            = new FriendData();              //好友数据
    private ResuorceData      resourceData          = new ResuorceData();            //资源数据
    private CampaignData      campaignData          = new CampaignData();            //主线战役数据
    private LevelData         levelData             = new LevelData();               //战役数据
    private AccessoriesData   accessoriesData       = new AccessoriesData();         //舰装数据
    private WeaponData        weaponData            = new WeaponData();              //武器数据
    private FormationData     formationData         = new FormationData();           //编队数据
    private WarShipData       warshipData           = new WarShipData();             //舰船数据
    private BuildingData      buildingData          = new BuildingData();            //建筑数据
    private TempData          tempData              = new TempData();                //临时数据
    /// <summary>
    /// Starts null. AddBreakData creates it and ClearBreakData sets it back to null, so readers of
    /// BreakData must expect null.
    /// </summary>
    private BreakLineData     breakLineData;                                           //破交类
    private IllustrateHandbookData bookDta          = new IllustrateHandbookData();  //图鉴数据
    private RankData rankData                       = new RankData();
    /// <summary>
    /// Has no initializer and stays null until the GetMessageData setter assigns it.
    /// </summary>
    private MessageData       m_messageData;                                            //单个消息
    public List<int>          waitingQueue          = new List<int>();
    private slot_info         slotInfos             = new slot_info();               //槽位数据
    /// <summary>
    /// Keyed by the plot id widened to int, while plot_info.id itself is a ushort. AddPlotInfo and
    /// IncrementPlotInfo keep at most one entry per id.
    /// </summary>
    private Dictionary<int, plot_info> plotInfoDict = new Dictionary<int, plot_info>();//剧情信息

    private ArenaData         arenaData             = new ArenaData();
    private SciamachyData     sciamachyData         = new SciamachyData();
    private share_info shareInfo                    = new share_info();

    private SkinData skinData                       = new SkinData();

    private ActivityChapterData activityChapterData = new ActivityChapterData();//活动章节

    /// <summary>
    /// Stays null until assigned through Get_all_discipline_info.
    /// </summary>
    private all_discipline_info m_all_discipline_info;

    private ScientificData scientificData = new ScientificData(); //科研站
    #endregion

    #region 属性

    public share_info ShareInfo { get { return shareInfo; } set { shareInfo = value; } }

    /// <summary>
    /// Fills list_dogs lazily from CommonFunction on first read and returns the same dictionary
    /// after that.
    /// </summary>
    public Dictionary<int, int> GetDogs
    {
        get
        {
            // The empty check also means that if the configured result is itself empty, every read
            // calls the loader again.
            if (list_dogs.Count == 0)
            {
                list_dogs = CommonFunction.GetDogShipsWithMiscellaneousConfig();
            }
            return list_dogs;
        }
    }

    public string ServerId                         { get; set; }
    public string ServerName                       { get; set; }
    public ulong  UserId                           { get; set; }
    public int    MonthcardTime                    { get; set; }//老玩家30功能标记连续签到 后续可能用作月卡标记

    public MessageData GetMessageData { get { return m_messageData; } set { m_messageData = value; } }
    public all_discipline_info Get_all_discipline_info { get { return m_all_discipline_info; } set { m_all_discipline_info = value; } }

    public uint        GuideNode                   { get; set; }                      //用于记录新手引导是哪一个新手节点的字段
    public long        AttackTime                  { get; set; }                      //当前匹配攻击时间

    public uint        PlayerExp                   { get { return playerExp; } set { playerExp = value; } }
    public int         PrepaidNum                  { get { return prepaidNum; } set { prepaidNum = value; } }

    public int         MakeTeamNum                 { get { return makeTeamNum; } set { makeTeamNum = value; } }

    public string      MountThirdUID               { get { return mount_third_uid; } set { mount_third_uid = value; } }
    public int         SelfDefaultDormId           { get; set; }
    public uint        PlayerLevel                 { get { return playerLevel; } set { playerLevel = value; } }
    public long        CreateUserTime              { get; set; }

    public long        FunctionClipPlayState       { get; set; }  //功能引导第一次播放标记

    #region PVP

    public int                   PortScore                     { get; set; }
    public int                   PvpTicket                     { get; set; }
    public long                  PvpTicketRestore              { get; set; }
    public int                   PvpTimes                      { get; set; }
    public int                   PvpScore                      { get; set; }

    #endregion

    public EnumBattleType  BattleType { get; set; }

    /// <summary>
    /// Six zero-filled slots by default. The PointLive2ds setter replaces the whole array, so its
    /// length after that depends on the caller.
    /// </summary>
    private int[]          pointLive2ds = new int[6];
    /// <summary>
    /// Starts at 1 and is read and written through MakeTeamNum.
    /// </summary>
    private int makeTeamNum = 1;
    public int[]           PointLive2ds                     { get { return pointLive2ds; } set { pointLive2ds = value; } }

    /// <summary>
    /// Returns the handbook container's own dictionary, so changes made through it go straight into
    /// bookDta.
    /// </summary>
    public Dictionary<uint, OwnShipInfo> OwnShipIdDic       { get { return bookDta.OwnShipIdDic; } }

    //获得图鉴奖励的领取状态
    public Dictionary<int, RewardBtnState> RewardBtnStateDic { get { return bookDta.RewardBtnStateDic; } }
    public void                            AddRewardBtnState(int id)
    {
        bookDta.InitAddHandbookRewardInfo(id);
    }

    public List<NewShipInfo> NewShipInfoList { get { return bookDta.NewShipList; } }
    #endregion

    #region  对战

    /// <summary>
    /// Match data is stored in tempData rather than in a field of this class, together with
    /// RewardShipList and BaseMatchInfo.
    /// </summary>
    public match_info MatchInfo { get { return tempData.MatchInfo; } set { tempData.MatchInfo = value; } }

    public List<RewardShip> RewardShipList { get { return tempData.RewardShipList; } }

    //对手飞机基础信息
    public base_match_info BaseMatchInfo { get { return tempData.BaseMatchInfo; } set { tempData.BaseMatchInfo = value; } }

    //当前有效出击编队
    //对战的时候使用 (记录当前使用的id)
    public byte BattleFormationID { get; set; }

    /// <summary>
    /// Selects the formation used by GetWarShipBattleListByPvP and RechargeBattleGroupHpByPvp. It
    /// is kept separately from BattleFormationID.
    /// </summary>
    public byte BattleFormationIDByPvp { get; set; }

    #endregion

    #region 主线和战役关卡

    //主线战役界面状态
    public EnumChapterSetType CurrentSelectChapterSetType { get; set; }

    //当前所选战役的id
    public int CurrentSelectModelId { get; set; }

    //当前所选章节的id
    public int CurrentSelectChapterId { get; set; }

    //当前所选关卡的id
    public int CurrentSelectLevelId { get; set; }

    //当前所选据点的id
    public int CurrentSelectPointId { get; set; }

    //当前防守编队的ID
    public sbyte defenceFormationPortID
    {
        // Always returns the fixed id 101. GetFormationProfileWithDefend casts it to byte to look
        // up that formation.
        get { return 101; }
    }

    #endregion

    #region 签到

    /// <summary>
    /// These untyped ArrayLists hold whatever the setter stores, so readers must cast each element.
    /// </summary>
    public System.Collections.ArrayList DrawStatusArrayList { get; set; }

    public System.Collections.ArrayList SignInDaysArrayList { get; set; }

    #endregion

    public int Curmedal { get { return currentMedal; } }

    public string NickName { get { return nickname; } }
    public uint IconId { get { return iconId; } }
    public int HeadSkinId { get; set; }

    #region 战役关卡

    //该关卡是否已领取过星级奖励
    public bool IsMissionRewardDraw(int levelid)
    {
        // Asks the campaign container whether the star-reward box of this level is cashed.
        // SetMissionRewardDraw marks it as cashed.
        return campaignData.LevelBoxCashed(levelid);
    }

    //设置当前关卡星级宝箱为已领取
    public void SetMissionRewardDraw(int levelid)
    {
        campaignData.CashLevelBox(levelid);
    }

    public void AddMissionInfo(mission_info info)
    {
        campaignData.AddTaskInfo(info);
    }

    //据点是否完成
    public bool IsFinishPoint(int pointId)
    {
        return campaignData.IsFinishPoint(pointId);
    }

    public void InitCampData(battle_mission_task progress)
    {
        // Rebuilds campaign progress from the server's mission-task message. Queries such as
        // IsFinishPoint and GetLevelRate depend on this having run.
        campaignData.Init(progress);
    }

    public void UpdateExLevelProgress(battle_mission_task progress)
    {
        campaignData.UpdateExTaskProgress(progress);
    }

    public void UpdateMissionInfo(int pointId)
    {
        // Records the point under CurrentSelectLevelId, so that property must be set before this
        // call or the point lands on whatever level was selected last.
        campaignData.AddCompletePoint(CurrentSelectLevelId, pointId);
    }

    public void AddTaskInfo(int levelID, mission_task_info info)
    {
        campaignData.AddTaskInfo(levelID, info);
    }

    public float GetLevelRate(int levelID)
    {
        // GetLevelRate reads the current rate. GetCacheLevelRate and RefreshCacheLevelRate read
        // and write a separately cached rate per level.
        return campaignData.GetLevelRate(levelID);
    }

    public float GetCacheLevelRate(int levelID)
    {
        return campaignData.GetCacheLevelRate(levelID);
    }

    public void RefreshCacheLevelRate(int levelID, float rate)
    {
        campaignData.RefreshCacheLevelRate(levelID, rate);
    }

    public void UpdateLevelProgress()
    {
        // Takes both CurrentSelectLevelId and CurrentSelectPointId, so both selections must be up
        // to date before the refresh.
        campaignData.RefreshLevelRate(CurrentSelectLevelId, CurrentSelectPointId);
    }

    //章节中关卡是否解锁
    public bool GetPointUnLock(int levelId, int pointid)
    {
        // Gets a finish count from levelData for the level, passing 0 for the first and third
        // arguments, then passes that count on to decide whether the point is unlocked.
        int level = levelData.GetLevletFinshNum(0, levelId, 0);
        return levelData.GetPointUnLock(level, pointid);
    }

    #endregion

    //插入破交入操作部分
    #region 破交入操作
    public void AddBreakData(mission_save info)
    {
        // Builds a fresh BreakLineData on each call, so only the most recent mission_save is kept
        // and any earlier break data is dropped without being cleared.
        breakLineData = new BreakLineData();
        breakLineData.AddMissionInfo(info);
    }

    public void ClearBreakData()
    {
        // Does nothing when no break data exists, so it can be called repeatedly, as
        // ClearUsersData does.
        if (breakLineData != null)
        {
            breakLineData.Clear();
            breakLineData = null;
        }
    }
    public BreakLineData BreakData { get { return breakLineData; } set { breakLineData = value; } }
    #endregion

   
    #region 皮肤数据（宿舍内改变立绘的数据）
    //皮肤
    public Dictionary<uint, skin_info> GetGirlSkinDic                  { get { return skinData.GetGirlSkinDic; } }
    /// <summary>
    /// Like GetGirlSkinDic, these return the skin container's dictionaries directly, and the Add
    /// methods below insert into them.
    /// </summary>
    public Dictionary<uint, skin_info> GetShipSkinDic                  { get { return skinData.GetShipSkinDic; } }
    public Dictionary<uint, skin_info> GetWeaponSkinDic                { get { return skinData.GetWeaponSkinDic; } }
    public void                        AddGirlSkin(skin_info info)     { skinData.AddGirlSkin(info); }
    public void                        AddShipSkin(skin_info info)     { skinData.AddShipSkin(info); }
    public void                        AddWeaponSkin(skin_info info)   { skinData.AddWeaponSkin(info); }
    #endregion

    #region 编队/阵容

    public FormationProfile GetFormationProfile(byte id)
    {
        return formationData.GetFormationProfile(id);
    }

    public FormationProfile GetFormationProfileWithDefend()
    {
        // Looks up formation 101, the fixed defence formation id.
        return GetFormationProfile((byte)defenceFormationPortID);
    }


    public FormationProfile GetPvpFormationProfile(byte id)
    {
        return formationData.GetPvpFormationProfile(id);
    }

    #endregion

    //获得已拥有船的数量
    public uint GetOwnedShipNum()
    {
        return warshipData.GetOwnedShipNum();
    }

    //舰船是否已达上限
    public bool IsShipOverLimit()
    {
        // Counts every warship the container holds against the slot cap; for example, 200 ships
        // with a shipCap of 200 already counts as over the limit.
        return warshipData.GetAllWarShipNum() >= SlotInfo.shipCap;
    }

    //获取当前ID的战力
    public int GetFightingCapacity(ulong id)
    {
        // Expects a ship with this id to exist. A null result from GetShipData would throw on the
        // next line.
        WarShipProfile ship = GetShipData(id);
        return ship.GetFightingCapacity();
    }

    public void RemoveShip(ulong id)
    {
        warshipData.RemoveShip(id);
    }

    //获取出击舰队id
    public byte GetBattleForm()
    {
        return GetTeamForm(BattleFormationID);
    }

    public byte GetTeamForm(byte teamId)
    {
        // Expects a profile to exist for teamId. The chosen formation index is offset by one to
        // form the config key, so ChooseFormation 0 reads FormationConfig 1.
        int formationId = GetFormationProfile(teamId).ChooseFormation;
        var config = DataCenter.Instance.GetConfigData<FormationConfig>(formationId + 1);
        // Returns 0 when no config row matches. Otherwise it returns the config's formationId
        // narrowed to a byte.
        if(config == null) return 0;

        return (byte) config.formationId;
    }

    //战旗内所有船 体力回满
    public void RechargeBattleGroupHp()
    {
        // Uses the PvE battle list, which is sorted by PitNum as a side effect of
        // GetWarShipBattleList. It passes true to RechargeHp, while the PvP variant passes false.
        List<WarShipProfile> battleGroup = GetWarShipBattleList();

        if (battleGroup == null)
        {
            // Logs a warning when no formation profile exists. The null check that follows then
            // skips the loop.
            UDebug.LogWarning("NoBattleGroup");
        }

        if (battleGroup != null)
        {
            for (int i = 0; i < battleGroup.Count; i++)
            {
                // Null slots in the group are skipped, so an incomplete formation recharges only
                // the ships that are present.
                if (battleGroup[i] != null)
                {
                    battleGroup[i].RechargeHp(true);
                }
            }
        }
    }


    //战旗内所有船 体力回满
    public void RechargeBattleGroupHpByPvp()
    {
        // Same flow as RechargeBattleGroupHp, but it reads the PvP formation selected by
        // BattleFormationIDByPvp and calls RechargeHp(false).
        List<WarShipProfile> battleGroup = GetWarShipBattleListByPvP();

        if (battleGroup == null)
        {
            UDebug.LogWarning("NoBattleGroup");
        }

        if (battleGroup != null)
        {
            for (int i = 0; i < battleGroup.Count; i++)
            {
                if (battleGroup[i] != null)
                {
                    battleGroup[i].RechargeHp(false);
                }
            }
        }
    }

    /// <summary>
    /// Comparison for List.Sort that orders ships by ascending PitNum; for example, pit 2 against
    /// pit 5 returns -1, so pit 2 comes first. Equal pits return 0.
    /// </summary>
    public int ShipCompare(WarShipProfile a, WarShipProfile b)
    {
        if (a.PitNum == b.PitNum)
        {
            return 0;
        }
        else if (a.PitNum > b.PitNum)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Same ascending order as ShipCompare, but keyed on PvpPitNum, for sorting PvP formations.
    /// </summary>
    public int ShipCompareByPvp(WarShipProfile a, WarShipProfile b)
    {
        if (a.PvpPitNum == b.PvpPitNum)
        {
            return 0;
        }
        else if (a.PvpPitNum > b.PvpPitNum)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }

    #region 建筑系统
    public void AddConstruction(BuildingProfile building)
    {
        buildingData.AddConstruction(building);
    }

    public bool HasConstruction(ulong ulConstructionID)
    {
        return buildingData.HasConstruction(ulConstructionID);
    }

    public BuildingProfile GetConstruction(ulong ulConstructionID)
    {
        return buildingData.GetConstruction(ulConstructionID);
    }

    //获得建筑上限
    public int GetMaterialNumLimit()
    {
        // Storage limits for the three resource kinds are computed by the building container from
        // the buildings it holds.
        return buildingData.GetMaterialNumLimit();
    }

    public int GetFuelNumLimit()
    {
        return buildingData.GetFuelNumLimit();
    }

    public int GetGoldNumLimit()
    {
        return buildingData.GetGoldNumLimit();
    }

    //获得建筑当前等级
    public uint GetBuildingLevel(int iTempBuildID)
    {
        return buildingData.GetBuildingLevel(iTempBuildID);
    }


    //根据类型获得建筑信息
    public BuildingProfile GetBuildingByType(int type)
    {
        return buildingData.GetBuildingByType(type);
    }

    //获得已完成的某个ID的建筑有几个
    public uint GetBuildingNumByType(uint iTempBuildID)
    {
        return buildingData.GetBuildingNumByType(iTempBuildID);
    }

    //获得正在新建的建筑的数目
    public uint GetUnderBuildingCount()
    {
        // Returns the container's GetBuildingCount. GetEngineeringAmount below comes from a
        // separate counter.
        return buildingData.GetBuildingCount();
    }

    //获得正在建造中的总数
    public uint GetEngineeringAmount()
    {
        return buildingData.GetEngineeringAmount();
    }

    public List<BuildingProfile> GetConstructionList()
    {
        return buildingData.GetConstructionList();
    }

    public void RemoveConstruction(ulong ulConstructionID)
    {
        buildingData.RemoveConstruction(ulConstructionID);
    }


    public List<string> ProtConstructionList
    {
        get
        {
            // Builds a new list on each read, so callers can modify it without affecting the
            // building data.
            List<string> list = new List<string>();
            foreach (BuildingProfile building in GetConstructionList())
            {
                // Keeps only buildings whose Type equals 11000 and converts their instance ids to
                // strings.
                if (building.Type == 11000)
                    list.Add(building.InstanceId.ToString());
            }
            return list;
        }
    }

    #endregion

    #region 资源数据

    public int GetAllDiamond()
    {
        // Adds the normal and free diamond balances; for example, 30 normal plus 20 free gives 50.
        int num = GetNormalDiamond() + GetFreeDiamond();
        return num;
    }

    public int GetNormalDiamond()
    {
        int num = GetResouceAmount(EnumItemType.NormalDiamond);
        return num;
    }

    public int GetFreeDiamond()
    {
        int num = GetResouceAmount(EnumItemType.FreeDiamond);
        return num;
    }

    //根据道具类型获得道具数量
    public int GetResouceAmount(uint itemID)
    {
        return resourceData.GetResouceAmount(itemID);
    }

    public int GetResouceAmount(int itemID)
    {
        // Convert.ToUInt32 throws OverflowException for a negative id, so only non-negative ids
        // reach the resource lookup.
        return resourceData.GetResouceAmount(Convert.ToUInt32(itemID));
    }

    public int GetResouceAmount(EnumItemType type)
    {
        // The enum value itself is used as the item id for the lookup.
        return GetResouceAmount((uint)type);
    }

    public List<uint> GetItemWarehouse()
    {
        return resourceData.GetItemWarehouse();
    }

    public List<uint> GetItemGift()
    {
        return resourceData.GetItemGift();
    }

    #endregion

    #region 战役走马灯数据 活动章节
    public void AnalysisActivityChapter(team_warzones tw)
    {
        activityChapterData.AnalysisActivityChapter(tw);
    }
    public void AnalysisNode(ref team_war_report_info twri)
    {
        // The report carries two node payloads. isRandPoint picks which one is analysed, and it is
        // passed by ref so the chapter data can work on the report's own field.
        if (twri.isRandPoint)
        {
            activityChapterData.AnalysisNode(twri.warzoneid, ref twri.rand_node_info);
        }
        else
        {
            activityChapterData.AnalysisNode(twri.warzoneid, ref twri.node_info);
        }
        
    }

    public void AnalysisActivityChapter(activity_expeditions ae)
    {
        activityChapterData.AnalysisActivityChapter(ae);
    }
    public void UpdateLimitBoss()
    {
        // Refreshes the limited-boss state held in the activity chapter data.
        activityChapterData.UpdateLimitBoss();
    }
    public List<ActivityChapterData.PointData> GetActivityChapterData(int chapterID)
    {
        return activityChapterData.GetActivityChapterData(chapterID);
    }

    public ActivityChapterData.PointData GetActivityPointData(int levelID)
    {
        return activityChapterData.GetActivityPointData(levelID);
    }

    public List<ActivityChapterData.PointData> GetAllExpeditionPoint()
    {
        return activityChapterData.GetAllExpeditionPoint();
    }

    public List<ActivityChapterData.PointData> GetAllRandomPoint()
    {
        return activityChapterData.GetAllRandomPoint();
    }
    #endregion

    #region 物品添加


    public void ChangeItemInfo(item_change_info item_change_info)
    {
        // Every array in the message must be non-null, because each loop reads its Length
        // directly.
        for (int i = 0; i < item_change_info.res.Length; ++i)
        {
            // Plain resources, items, gifts and dorm gifts all go through AddResDic by template id
            // and quantity. Ships, weapons, accessories, ship resources and the three skin kinds
            // each use their own add method.
            AddResDic(item_change_info.res[i].tid, item_change_info.res[i].quanity);
        }
        for (int i = 0; i < item_change_info.item.Length; ++i)
        {
            AddResDic(item_change_info.item[i].tid, item_change_info.item[i].quanity);
        }
        for (int i = 0; i < item_change_info.gift.Length; ++i)
        {
            AddResDic(item_change_info.gift[i].tid, item_change_info.gift[i].quanity);
        }
        for (int i = 0; i < item_change_info.dormGift.Length; ++i)
        {
            AddResDic(item_change_info.dormGift[i].tid, item_change_info.dormGift[i].quanity);
        }
        for (int i = 0; i < item_change_info.warship.Length; ++i)
        {
            // Ship changes also update the handbook through AddWarShipChange.
            AddWarShipChange(item_change_info.warship[i]);
        }
        for (int i = 0; i < item_change_info.weapon.Length; ++i)
        {
            AddWeapon(item_change_info.weapon[i]);
        }
        for (int i = 0; i < item_change_info.accessories.Length; ++i)
        {
            AddAccessories(item_change_info.accessories[i]);
        }
        for (int i = 0; i < item_change_info.ship_res.Length; i++)
        {
            AddShipResChange(item_change_info.ship_res[i]);
        }

        for (int i = 0; i < item_change_info.girlskin.Length; i++)
        {
            AddGirlSkin(item_change_info.girlskin[i]);
        }

        for (int i = 0; i < item_change_info.shipskin.Length; i++)
        {
            AddShipSkin(item_change_info.shipskin[i]);
        }

        for (int i = 0; i < item_change_info.weaponskin.Length; i++)
        {
            AddWeaponSkin(item_change_info.weaponskin[i]);
        }
        // Both events are sent only after every part of the message has been applied, so listeners
        // see the complete new state. The resource event carries the res array, and the ship event
        // carries no payload.
        EventCenter.Instance.SendEvent(EnumEventType.ResourceChange, item_change_info.res);//物资改变通知
        EventCenter.Instance.SendEvent(EnumEventType.WarShipChange);//船舶改变通知
    }

    #endregion

    public void SetPlayerBaseInfo(pvp_base_info pvp_base_info)
    {
        // Takes only the medal count from the PvP base info and stores it cast to int.
        currentMedal = (int)pvp_base_info.medal;
    }

    public void SetBasePlayerInfo(string nick, uint headIcon,int skinId)
    {
        // Sets name, head icon and head skin together. SetPlayerIconID below changes only the icon
        // and skin and leaves the name as it is.
        nickname = nick;
        iconId = headIcon;
        HeadSkinId = skinId;
    }

    public void SetPlayerIconID(uint id,int skinId)
    {
        iconId = id;
        HeadSkinId = skinId;
    }

    /// <summary>
    /// The setter replaces the whole slot_info. IsShipOverLimit reads shipCap from whichever
    /// instance is current.
    /// </summary>
    public slot_info SlotInfo { get { return slotInfos; } set { slotInfos = value; } }

    #region 资源部分

    //资源类
    #region

    public void AddResDic(uint iItemID, int iItemNum)
    {
        resourceData.AddResDic(iItemID, iItemNum);
    }

    #endregion

    #endregion

    #region 舰船部分

    //增加舰船信息
    public void AddWarShip(warship_info warShipInfo, bool changebook = true, bool isLogin = false)
    {
        // The ship is always stored. The handbook is updated only when changebook is true, and
        // isLogin is passed through to it unchanged.
        warshipData.AddWarShip(warShipInfo);
        if (changebook)
            bookDta.ChangeOwnShipId(warShipInfo.warshipId, (uint)warShipInfo.warshipTid, isLogin);
    }

    public void RefreshAllShipMaxHp() 
    {
        // Asks the ship container to recompute every ship's maximum HP.
        warshipData.RefreshMaxHp();
    }

    //增加指定图鉴信息
    public void AddHandbookShipID(handbook[] shiphandbook)
    {
        // Both methods feed server handbook arrays into the handbook container.
        bookDta.AddOwnShipId(shiphandbook);
    }

    //增加指定图鉴信息
    public void AddHandbookRewardBtnInfo(shipbookstatusinfo[] pickingStatus)
    {
        bookDta.AddHandbookRewardInfo(pickingStatus);
    }

    //设置指定图鉴信息的奖励状态
    public void ChangeRewardStateInfo(int id, int index)
    {
        bookDta.ChangeRewardStateInfo(id, index);
    }

    //船舶状态信息
    public void AddWarShipChange(warship_change warship_change)
    {
        // Unlike AddWarShip, this always updates the handbook, passing isLogin as false.
        warshipData.AddWarShipChange(warship_change);

        bookDta.ChangeOwnShipId(warship_change.id, warship_change.tid, false);
    }

    public void AddShipResChange(ship_res_info ship_res_change)
    {
        // Ship-resource changes go to the ship container only, with no handbook update.
        warshipData.AddShipResChange(ship_res_change);
    }

    #endregion

    #region 舰装部分
    public void AddAccessories(accessories_info accessoriesInfo)
    {
        accessoriesData.AddAccessories(accessoriesInfo);
    }
    #endregion

    /// <summary>
    /// 获取舰船属性
    /// </summary>
    /// <param name="unId"></param>
    /// <param name="attrType"></param>
    /// <returns></returns>
    public float GetAttri(uint unId, EnumShipAttrType attrType)
    {
        // The attribute is computed by the ship container for the ship identified by unId.
        return warshipData.GetAttri(unId, attrType);
    }

    #region 破交删除
    public void RemoveWarshiAdvance(List<ulong> IdList)
    {
        // Passes the whole id list to the ship container in one call.
        warshipData.RemovePeopleWarsh(IdList);
    }
    #endregion


    #region 武器部分

    public void AddWeapon(WeaponProfile weapon)
    {
        weaponData.AddWeapon(weapon);
    }

    public void AddWeapon(newWeapon_info weaponInfo)
    {
        weaponData.AddWeapon(weaponInfo);
    }

    public void AddWeapons(newWeapon_info[] weaponInfos)
    {
        // Adds the whole array in one call. AddWeapon handles single weapons, either as a ready
        // profile or as a network message.
        weaponData.AddWeapons(weaponInfos);
    }

    public void RemoveWeapon(ulong id)
    {
        weaponData.RemoveWeapon(id);
    }

    #region 好感度
    //服务器推送 传下来的信息
    public void AddFavorInfo(ship_favorability favorabilityInfos)
    {
        // Two overloads accept the bulk and the single favourability messages. RefeshFavorState
        // then recomputes the derived state.
        warshipData.RefeshFavorable(favorabilityInfos);
    }

    public void AddFavorInfo(favorability_info favorabilityInfo)
    {
        warshipData.RefeshFavorable(favorabilityInfo);
    }
    public void RefeshFavorState()
    {
        warshipData.RefeshFavorState();
    }

    #endregion

    #endregion
    #region 船舶数据

    public List<WarShipProfile> GetAllWarShipList() //返回所有船
    {
        return warshipData.GetAllWarShipList();
    }

    public List<WarShipProfile> GetWarShipListByConfigId(int configId) //获取 配置tid的船
    {
        return warshipData.GetWarShipListByConfigId(configId);
    }

    //可以改造的船只
    public List<WarShipProfile> WarShipNeedEvolutionList()
    {
        // Builds a new list on each call. It loads the excluded config ids straight from
        // CommonFunction instead of using the cached GetDogs dictionary.
        List<WarShipProfile> list = new List<WarShipProfile>();
        List<WarShipProfile> av_list = warshipData.GetAllWarShipList();
        var dogList = CommonFunction.GetDogShipsWithMiscellaneousConfig();
        for (int i = 0; i < av_list.Count; i++)
        {
            WarShipProfile war = av_list[i];
            // Only ships in the Own state qualify, so placeholder slots are skipped.
            if (war.CurrentState == EnumWarshipState.Own)//非占位状态下(无船，锁定船...)
            {
                // A ship on expedition still qualifies while below level 100; for example, an
                // expedition ship at level 80 is kept, while one at level 100 is dropped. Ships
                // not on expedition qualify at any level.
                if (war.CurrentSelfState != EnumOwnedShipState.Expedition || war.Level < 100)
                {
                    // Ships whose config id is a key in the excluded dictionary are left out even
                    // if they pass the checks above.
                    if (!dogList.ContainsKey(av_list[i].WarshipConfigID))
                    {
                        list.Add(war);
                    }
                }
            }
        }
        return list;
    }

    public List<WarShipProfile> GetOwnedShipList() //返回玩家拥有的船
    {
        return warshipData.GetOwnedShipList();
    }

    public List<WeaponProfile> GetOwnedAllShipWeapon() //返回玩家拥有的船
    {
        return warshipData.GetOwnedAllShipWeapon();
    }

    public List<WeaponProfile> GetShipWeaponListByID(int id) //返回装备上功能性装备的列表
    {
        // Fetches every weapon with this config id, then keeps only those whose Slot is set, so
        // unequipped weapons are filtered out.
        List<WeaponProfile> list = GetWeaponProfileListByID(id);
        List<WeaponProfile> result = new List<WeaponProfile>();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Slot != null)
            {
                result.Add(list[i]);
            }
        }
        return result;
    }

    public WarShipProfile GetShipData(ulong id)
    {
        return warshipData.GetShipData(id);
    }

    //出击编队使用
    public List<WarShipProfile> GetWarShipBattleList()
    {
        // Returns null when BattleFormationID has no profile. Callers such as
        // RechargeBattleGroupHp check for that.
        FormationProfile profile = GetFormationProfile(BattleFormationID);
        List<WarShipProfile> warShipGroup = null;
        if (profile != null)
        {
            warShipGroup = profile.WarshipGroup;
            // List.Sort reorders the list returned by WarshipGroup in place by PitNum, so each
            // call also leaves that list sorted.
            warShipGroup.Sort(ShipCompare);
        }
        return warShipGroup;
    }

    public List<WarShipProfile> GetWarShipBattleListByPvP()
    {
        // Mirrors GetWarShipBattleList, using the PvP formation id and sorting by PvpPitNum.
        FormationProfile profile = GetPvpFormationProfile(BattleFormationIDByPvp);
        List<WarShipProfile> warShipGroup = null;
        if (profile != null)
        {
            warShipGroup = profile.WarshipGroup;
            warShipGroup.Sort(ShipCompareByPvp);
        }
        return warShipGroup;
    }

    #endregion

    public List<WarShipProfile> GetActiveWarshList(int warshipId, ulong selfid)
    {
        // Delegates to the ship container with a ship config id and the caller's own ship id.
        return warshipData.GetPeoPleActive(warshipId, selfid);
    }

    public WarShipProfile GetWarshipForId(ulong id)
    {
        // Same lookup as GetShipData.
        return warshipData.GetShipData(id);
    }

    #region 编队/阵容

    public void AddFormation(team_info teamInfo)
    {
        formationData.AddFormation(teamInfo);
    }

    public List<FormationProfile> GetFormationList()
    {
        return formationData.GetFormationList();
    }

    public List<FormationProfile> GetPvpFormationList()
    {
        return formationData.GetPvpFormationList();
    }

    #endregion

    #region 建筑

    public BuildingProfile GetConstructionByConfigID(int tid)
    {
        // Returns the first building whose Type equals tid, skipping null entries, or null when
        // none matches.
        List<BuildingProfile> list = GetConstructionList();
        for (int i = 0; i < list.Count; ++i)
        {
            BuildingProfile data = list[i];
            if (data != null && data.Type == tid)
            {
                return data;
            }
        }
        return null;
    }
    #endregion

    #region 编队信息

    //是否位于编队中
    public bool IsInFormation(ulong shipId)
    {
        // Checks every formation the container holds. GetTeamNumByShipID reports which team holds
        // the ship.
        return formationData.IsInFormation(shipId);
    }

    //制定船ID是在哪个编队中
    public int GetTeamNumByShipID(ulong shipId)
    {
        return formationData.GetTeamNumByShipID(shipId);
    }

    public int GetFormationNum()
    {
        return formationData.GetFormationNum();
    }

    #endregion

    #region 统计模块

    /// <summary>
    /// The list must not be empty, because its last element is read first. curLevel does not take
    /// part in the result.
    /// </summary>
    public int UnLockLevel(int curLevel, int index, List<int> _list)
    {
        int unLock = 0;
        int _lockCount = _list.Count;
        // An index above the last threshold returns -1.
        if (index > _list[_lockCount - 1])
        {
            unLock = -1;
            return unLock;
        }
        for (int i = 0; i < _lockCount; i++)
        {
            // Otherwise this returns the 1-based position of the first threshold at or above
            // index; for example, with [10,20,30], index 15 gives 2 and index 5 gives 1. Because
            // index is at most the last threshold, the loop always returns.
            if (index <= _list[i])
            {
                unLock = i;
                return unLock + 1;
            }
        }
        return unLock;
    }
    #endregion

    #region 舰装

    public AccessoriesProfile GetAccesoriesProfile(ulong id)
    {
        return accessoriesData.GetAccesoriesProfile(id);
    }

    //失去Profile数据
    public bool RemoveAccessoriesProfile(ulong instanceID)
    {
        // Returns the container's result, so callers learn whether an accessory with that instance
        // id was removed.
        return accessoriesData.RemoveAccesoriesProfile(instanceID);
    }

    public List<AccessoriesProfile> GetAllAccesoriesProfileList()
    {
        return accessoriesData.GetAllAccesoriesProfileList();
    }

    public List<AccessoriesProfile> GetAccesoriesProfileBuildingList()
    {
        return accessoriesData.GetAccesoriesProfileBuildingList();
    }


    #endregion

    #region 武器

    public WeaponProfile GetWeaponProfileByID(ulong id)
    {
        return weaponData.GetWeaponProfileByID(id);
    }

    public List<WeaponProfile> GetWeaponProfileList()
    {
        return weaponData.GetWeaponProfileList();
    }

    public bool IsWeaponOverLimit()
    {
        // The weapon container decides the limit itself. IsShipOverLimit compares against
        // slot_info instead.
        return weaponData.IsWeaponOverLimit();
    }

    public List<WeaponProfile> GetWeaponProfileListByID(int weapontid)
    {
        return weaponData.GetWeaponProfileListByID(weapontid);
    }

    #endregion



    #region 建造物品

    public bool IsHaveTypeConstruction(int tid)
    {
        bool bff = false;
        // Stops at the first building whose Type equals tid. Unlike GetConstructionByConfigID, it
        // does not skip null entries.
        foreach (BuildingProfile building in GetConstructionList())
        {
            if (building.Type == tid)
            {
                bff = true;
                return bff;
            }
        }
        return bff;
    }

    #endregion



    public bool GetNeedConfirmAccessoriespNum()
    {
        // Both calls report accessory-building state held by the accessories container.
        return accessoriesData.GetNeedConfirmAccessoriespNum();
    }


    public bool IsAccessoriesBuilding()
    {
        return accessoriesData.IsAccessoriesBuilding();
    }

    //返回商品是否在销售时间 货币表中部分道具拥有折扣销售时间
    public int IsGoodsOnSale(string validTime)
    {
        //折扣的时间控制
        string[] vailds = validTime.Split('-');
        // validTime must hold two stamps joined by '-', each in year/month/day/hour/minute form
        // parsed with the invariant culture. A missing part or a bad format makes the parse or the
        // index throw.
        DateTime sTime = DateTime.ParseExact(vailds[0], "yyyy/MM/dd/HH/mm", CultureInfo.InvariantCulture);
        DateTime eTime = DateTime.ParseExact(vailds[1], "yyyy/MM/dd/HH/mm", CultureInfo.InvariantCulture);

        // The check uses the device's local clock, not server time.
        DateTime now = DateTime.Now; //设备时间
        // Returns 1 only when now is at or after the start and at or before the end, both bounds
        // inclusive. Any other time returns 0.
        if (now.CompareTo(sTime) >= 0)
        {
            if (DateTime.Now.CompareTo(eTime) <= 0)
            {
                return 1; //在时间内
            }
        }
        return 0; //时间外
    }



    //重新登录时调用
    public void ClearUsersData()
    {
        #region 各类数据

        // Each container is cleared in place. Members not reached here, such as dormitory, skin,
        // rank, arena, plot data and the scalar player fields, keep their values through this
        // call.
        warshipData.Clear();

        campaignData.Clear();

        levelData.Clear();

        accessoriesData.Clear();

        formationData.Clear();

        weaponData.Clear();

        resourceData.Clear();


        tempData.Clear();

        buildingData.Clear();

        bookDta.Clear();

        //委任数据在外面收到委任开始通知才初始化
        commissionData.Clear();

        shopData.Clear();

        friendData.Clear();

        // After the containers are cleared, ClearBreakData clears the break-line data and sets its
        // reference to null.
        activityChapterData.Clear();

        //清理其他数据（别的类中的数据）
        ClearBreakData();
        #endregion
    }

    public void ClearRewardShips() //奖励船清空
    {
        // Empties only the reward-ship list in tempData, leaving the other temporary match data
        // alone.
        tempData.ClearRewardShips();
    }

    public uint GetLevelByExp(ulong exp)
    {
        // The loop walks the config list from the end, so it assumes rows are ordered by rising
        // exp thresholds.
        List<IConfig> _List = DataCenter.Instance.GetConfigList<PlayerRiseConfig>();
        PlayerRiseConfig playerRise = null;

        for (int i = _List.Count - 1; i >= 0; --i)
        {
            playerRise = _List[i] as PlayerRiseConfig;
            // Returns the first row from the top whose threshold exp reaches; for example, with
            // thresholds 0, 100 and 300 for levels 1 to 3, exp 150 skips 300 and matches 100,
            // giving level 2. If no row matches, it returns 1.
            if (exp >= playerRise.exp)
            {
                return playerRise.level;
            }
        }
        return 1;
    }

    #region 剧情

    //互动信息
    public void AddPlotInfo(plot_info info)
    {
        // Inserts a new entry or overwrites the existing one with the same id, so the latest
        // server copy wins.
        ushort plotId = info.id;
        if (!plotInfoDict.ContainsKey(plotId))
        {
            plotInfoDict.Add(plotId, info);
        }
        else
        {
            plotInfoDict[plotId] = info;
        }
    }

    public plot_info GetPlotInfo(int plotId)
    {
        plot_info info = null;
        // TryGetValue leaves info as null when the id is unknown, so callers must handle null.
        plotInfoDict.TryGetValue(plotId, out info);

        return info;
    }

    public void IncrementPlotInfo(int plotid)
    {
        plot_info value;
        // For an unknown id, a new entry is created with num 0 and stored before the increment.
        if (plotInfoDict.ContainsKey(plotid))
        {
            value = GetPlotInfo(plotid);
        }
        else
        {
            value = new plot_info();
            value.id = (ushort)plotid;
            value.num = 0;
            plotInfoDict.Add(plotid, value);
        }
        // plot_info is a reference type, so incrementing the object in hand updates the stored
        // entry; a new id therefore ends up with num 1.
        value.num++;
    }



    //功能引导第一次播放标记
    public bool IsFunctionClipPlay(int effectId)
    {
        // Each effect id is one bit of the 64-bit state; for example, effectId 3 reads bit value
        // 8. C# masks a long shift count to its low six bits, so ids beyond 63 wrap onto lower
        // bits.
        return ((FunctionClipPlayState >> effectId) & 1) == 1;
    }

    //功能引导第一次播放标记
    public void SetFunctionClipPlay(int effectId)
    {
         // ORs the bit in, so setting an effect twice changes nothing and other effects' bits are
         // kept.
         FunctionClipPlayState |= (1L << effectId);
    }

    #endregion
    public byte CurrentHomeId { get { return currentHomeId; } set { currentHomeId = value; } }

    #region 委任

    //添加一个去委任完成的小队
    public void AddCommissionCompleteTeam(byte teamId)
    {
        commissionData.AddCompleteTeam(teamId);
    }

    //删除一个去委任完成的小队
    public void RemoveCommissionCompleteTeam(byte teamId)
    {
        commissionData.RemoveCompleteTeam(teamId);
    }

    public void RemoveFirstCommissionCompleteTeam()
    {
        // Removes the first entry of the completed-team list, so the list must not be empty.
        commissionData.RemoveCompleteTeam(CommissionCompleteTeamList[0]);
    }

    //完成的小队列表
    public List<byte> CommissionCompleteTeamList { get { return commissionData.CompleteTeamList; } }
    /// <summary>
    /// These properties read and write straight through to the commission container.
    /// CurrentWarZoneTaskId is read-only.
    /// </summary>
    public int CurrentWarZoneId { get { return commissionData.CurrentWarZoneId; } set { commissionData.CurrentWarZoneId = value; } }
    public int CurrentWarZoneTaskPos { get { return commissionData.CurrentWarZoneTaskPos; } set { commissionData.CurrentWarZoneTaskPos = value; } }
    public int CurrentCommissionTeamId { get { return commissionData.CurrentTeamId; } set { commissionData.CurrentTeamId = value; } }
    public int LastCommissionTeamId { get { return commissionData.LastTeamId; } set { commissionData.LastTeamId = value; } }
    public int LastWarZoneId { get { return commissionData.LastWarZoneId; } set { commissionData.LastWarZoneId = value; } }
    public int LastWarZoneTaskPos { get { return commissionData.LastWarZoneTaskPos; } set { commissionData.LastWarZoneTaskPos = value; } }
    public int CurrentWarZoneTaskId { get { return commissionData.CurrentWarZoneTaskId; } }
    //得到所有战区
    public List<WarZoneData> GetAllWarZoneData()
    {
        return commissionData.GetAllWarZoneData();
    }
    //获取战区解锁状态
    public bool IsWarZoneIdUnLocked(int warZoneId)
    {
        return commissionData.IsWarZoneIdUnLocked(warZoneId);
    }
    //第一个未解锁的战区is
    public int GetMinUnLockWarZoneId()
    {
        return commissionData.GetMinUnLockWarZoneId();
    }
    public WarZoneData GetWarZoneDataById(int warZoneId)
    {
        return commissionData.GetWarZoneDataById(warZoneId);
    }
    //获得某战区的所有范围内任务信息
    public List<WarZoneTaskDate> GetAllWarZoneTaskData(int warZoneId)
    {
        return commissionData.GetAllWarZoneTaskData(warZoneId);
    }
    //获得所有战区的范围内所有任务信息
    public List<WarZoneTaskDate> GetAllWarZoneTaskDatas()
    {
        return commissionData.GetAllWarZoneTaskDatas();
    }
    public List<WarZoneTaskDate> GetAllExpedList()
    {
        return commissionData.GetAllExpedList();
    }
    public WarZoneTaskDate GetWarZoneTaskDataById(int warZoneId, int warZoneTaskPosId)
    {
        return commissionData.GetWarZoneTaskDataById(warZoneId, warZoneTaskPosId);
    }

    //某战区所有任务位置状态
    public void SetWarZoneDataByUnLockIds(uint[] unlockIds)
    {
        // Passes the server's unlocked ids to the commission container. IsWarZoneIdUnLocked and
        // GetMinUnLockWarZoneId answer from that state.
        commissionData.SetWarZoneDataByUnLockIds(unlockIds);
    }

    //设置某战区所有任务信息
    public void SetWarZoneTaskDatas(int warZoneId, warzone_task[] warZoneTasks)
    {
        commissionData.SetWarZoneTaskDatas(warZoneId, warZoneTasks);
    }

    //取消委任
    public void CancelWarZoneTask(int warZoneId, int warZoneTaskPos)
    {
        commissionData.CancelWarZoneTask(warZoneId, warZoneTaskPos);
    }

    //设置某个任务
    public void SetWarZoneTaskData(int warZoneId, warzone_task warZoneTask)
    {
        commissionData.SetWarZoneTaskData(warZoneId, warZoneTask);
    }

    //执行委任
    public void ExecuteWarZoneTask(int warZoneId, int warZoneTaskPos, int teamId, long time)
    {
        // Hands the zone, task position, team and time to the commission container to start the
        // task.
        commissionData.ExecuteWarZoneTask(warZoneId, warZoneTaskPos, teamId, time);
    }


    #endregion

    #region 商店

    public void AddShopData(NetProto.Proto.shop_info info)
    {
        shopData.AddShopData(info);
    }

    public ShopData GetShopData()
    {
        // Returns the live shop container itself, so callers can change it directly.
        return shopData;
    }

    public int GetHasBuyTime(uint id)
    {
        return shopData.GetHasBuyTime(id);
    }

    #endregion

    #region 好友数据

    public void AddFriendData(NetProto.Proto.friend_info info)
    {
        friendData.AddFriendData(info);
    }

    public void AddBlackFrendData(ulong id)
    {
        friendData.AddBlackFriendData(id);
    }

    public void DelectFriendData(ulong id)
    {
        friendData.DelectFriendData(id);
    }

    public void DelectBlackFriendData(ulong id)
    {
        friendData.DelectBlackFriendData(id);
    }

    public void AddOfflineMsg(MessageData messageData, ulong userId)
    {
        friendData.AddOfflineMsg(messageData, userId);
    }

    public LinkedList<MessageData> GetMessageDataLinkedList(ulong userId)
    {
        return friendData.GetMessageDataLinkedList(userId);
    }

    public Dictionary<ulong, friend_info> GetFriendDic()
    {
        // Both getters return the friend container's own collections rather than copies made here.
        return friendData.FriendDataDic;
    }

    public List<ulong> GetBlackFriendDic()
    {
        return friendData.BlackfriendDic;
    }

    #endregion

    #region 宿舍数据
    //Point
    public Dictionary<int, freindshipinfo[]> GetDormShipDictionary(ulong userId)
    {
        // Dormitory data is kept per user id, so the same calls serve the player's own dorm and
        // other players' dorms.
        return dormitoryData.GetDormShipDictionary(userId);
    }

    public Message_info[] GetMessageList(ulong userId)
    {
        return dormitoryData.GetMessageList(userId);
    }

    public Dictionary<int, bool> GetDormUnLockDictionary(ulong userId)
    {
        return dormitoryData.GetDormUnLockDictionary(userId);
    }

    public int GetDormUnLockCount(ulong userId)
    {
        return dormitoryData.GetDormUnLockCount(userId);
    }

    public dormgift_info[] GetGiftList(ulong userId)
    {
        return dormitoryData.GetGiftList(userId);
    }

    public int GetDefaultDormId(ulong userId)
    {
        return dormitoryData.GetDefaultDormId(userId);
    }

    public void SetDormShipDictionary(ulong userId, int teamId = 0, freindshipinfo[] shipList = null, byte defaultDormId = 0)
    {
        // All arguments except userId are optional, so a call can register a user with default
        // team, ships and dorm id.
        dormitoryData.SetDormShipDictionary(userId, teamId, shipList, defaultDormId);
    }

    public void SetMessageList(ulong userId, Message_info[] messageList)
    {
        dormitoryData.SetMessageList(userId, messageList);
    }

    public void AddMessage(ulong userId, Message_info message)
    {
        dormitoryData.AddMessage(userId, message);
    }

    public void SetDormUnLockCount(ulong userId, int unLockCount = 0)
    {
        dormitoryData.SetDormUnLockCount(userId, unLockCount);
    }

    public void SetGiftList(ulong userId, dormgift_info[] giftList)
    {
        dormitoryData.SetGiftList(userId, giftList);
    }

    public int GetMessageUnReadCount(ulong userId)
    {
        return dormitoryData.GetMessageUnReadCount(userId);
    }
    #endregion

    #region 排行榜
    /// <summary>
    /// Each rank list and the player's own entry read and write straight through to rankData.
    /// </summary>
    public rank_info[] ArchivesRank { get { return rankData.ArchivesRank; } set { rankData.ArchivesRank = value; } }
    public rank_info[] SinkingRank { get { return rankData.SinkingRank; } set { rankData.SinkingRank = value; } }
    public rank_info[] PrangRank { get { return rankData.PrangRank; } set { rankData.PrangRank = value; } }
    public rank_info[] ExerciseRank { get { return rankData.ExerciseRank; } set { rankData.ExerciseRank = value; } }

    public rank_info MYSelfArchivesRank { get { return rankData.MYSelfArchivesRank; } set { rankData.MYSelfArchivesRank = value; } }
    public rank_info MYSelfSinkingRank { get { return rankData.MYSelfSinkingRank; } set { rankData.MYSelfSinkingRank = value; } }
    public rank_info MYSelfPrangRank { get { return rankData.MYSelfPrangRank; } set { rankData.MYSelfPrangRank = value; } }
    public rank_info MYSelfExerciseRank { get { return rankData.MYSelfExerciseRank; } set { rankData.MYSelfExerciseRank = value; } }
    #endregion

    #region packing赛季数据

    public ArenaData Arenadata { get { return arenaData; } }

    public void AddArenaInfo(arena_basic_info info)
    {
        // Replaces the stored arena info wholesale.
        arenaData.AremaInfo = info;
    }

    public arena_basic_info GetArenaInfo()
    {
        return arenaData.AremaInfo;
    }

    public bool isNewSean()
    {
        // AremaInfo itself must be set first, because only its arenaInfo array is null-checked.
        // Any entry with changestatus set makes this return true, and a null array logs an error
        // and returns false.
        if (arenaData.AremaInfo.arenaInfo != null)
        {
            for (int i = 0; i < arenaData.AremaInfo.arenaInfo.Length; i++)
            {
                if (arenaData.AremaInfo.arenaInfo[i].changestatus)
                {
                    return true;
                }
            }
        }
        else
        {
            UnityEngine.Debug.LogError("Pvp Data is null");
        }
        return false;
    }

    #endregion



#region 战术研讨讯

    public SciamachyData sciamachyDatainfo
    {
        // The setter replaces the whole research container held here.
        get { return sciamachyData; }
        set { sciamachyData = value; }
    }
    #endregion
   
    #region 冰海战术
    /// <summary>
    /// 重置冰海战术
    /// </summary>
    /// <param name="serverNum"></param>
    public void ResetScientific(int serverNum)
    {
        // Resets the scientific data with the given server number. The getters below read the
        // values that result.
        scientificData.Reset(serverNum);
    }

    /// <summary>
    /// 获得当前服务器的科研点
    /// </summary>
    /// <returns></returns>
    public int GetServerScientificNum()
    {
        return scientificData.ServerScientific;
    }

    /// <summary>
    /// 获得科研等级
    /// </summary>
    /// <returns></returns>
    public int GetScientificLevel()
    {
        return scientificData.ScientificLevel;
    }

    /// <summary>
    /// 计算当前等级的需求
    /// </summary>
    /// <returns></returns>
    public int GetScientificNumLevel(int num)
    {
        return scientificData.GetScientificNumLevel(num);
    }

    /// <summary>
    /// 获得所有的配置表
    /// </summary>
    /// <returns></returns>
    public List<IceBreakScienceConfig> GetAllScientificConfigs()
    {
        return scientificData.GetAllConfigs();
    }
    /// <summary>
    /// 获得玩家可能获得的技能
    /// </summary>
    /// <returns></returns>
    public SkillConfig GetTechnologyPlayersPassiveList()
    {
        return scientificData.GetActivityBattleBuffList();
    }

    /// <summary>
    /// 获得敌人可能获得的技能
    /// </summary>
    /// <returns></returns>
    public SkillConfig GetTechnologyEnemysPassiveList()
    {
        return null;
    }
    #endregion

    #region Dog
    /// <summary>
    /// Starts empty and is filled on the first read of GetDogs.
    /// </summary>
    private Dictionary<int, int> list_dogs = new Dictionary<int, int>();
    #endregion
}
