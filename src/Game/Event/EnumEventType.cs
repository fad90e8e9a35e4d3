/*
 * Lists the event identifiers used across the game, from resource and building changes to battle,
 * guide, purchase, dormitory and voice events. Most values are implicit and count up by one from
 * Default at 0, with explicit anchors at 57, 76 and 999 to 1005. Any code that stores, sends or
 * compares the numeric value depends on member order, because inserting a member in the middle
 * renumbers every implicit member after it up to the next anchor.
 */
namespace Game.Event
{
    public enum EnumEventType
    {
        /// <summary>
        /// Default is 0, so default(EnumEventType) and an uninitialised field both read as Default.
        /// </summary>
        Default,
        UpdateGame,
        ClientReady,
        HarvestResource,

        ResourceChange,
        ShipBuilding,
        WeaponDeveloping,
        AccessoryProducing,
        NewMailUpdate,
        Chat,
        Task,
        BuildConstSuccess,
        DockBuildSuccess,
        GraduateSchoolSuccess,
        ArsenalBuildSuccess,
        WareHouseSuccess,
        BuildUnLock,
        AttackInfo,
        ShipBorn,
        ShipSelect,
        BattleTime,
        ShipRemove,
        SkillUse,
        SkillCD,
        CancelSelect,
        SkillInfo,
        ConstantDamage,
        BuffAdd,
        BuffRemove,
        PauseBattle,
        GuideFollowBoss,
        BattleEndFollowCamera,
        EnemySpawn,
        AssignMovePoint,
        FormationGuideEnd,
        /// <summary>
        /// The three network members take 35, 36 and 37 from their position after FormationGuideEnd
        /// at 34.
        /// </summary>
        NetworkError, // 网络错误
        NetworkTimeOut, // 网络链接时间过期
        ConnectSuccess, // 网络连接成功
        LevelPointEndGuide, //战役点结束
        CancelBreakData,
        GuideFreezeButton, // field.freezeButton
        GuideMoveNext,
        PlayerLogin,
        ApplicationPause,//程序暂停或者仍然
        BuildingDone, // 建造完成
        BuildingCanUpgrade,
        BuildingUpgradeDone, // 升级完成
        HomeResChange,
        FireStart,
        HomeDollFavor,
        FreezeAllBattleUI,
        FreezeRetreatUI,
        SkillReady,//技能已转好
        BulletHit,//子弹击中目标
        FreezeMove,
        /// <summary>
        /// BookGiftUpdate is 55, and the next member is pinned to 57, so 56 is unused. Adding two
        /// members here would give the second one the value 57 as well, and C# accepts such
        /// duplicate values without error.
        /// </summary>
        BookGiftUpdate,
        PurchaseInitSucceed = 57, // 购买初始化ready
        PurchaseFailed, // 购买失败
        PurchaseSucceed, // 购买成功
        PurchaseVerifyFailed, // 购买验证失败
        SpawnAllyFleet,//召唤服务器组舰船
        GetUnlockWarZoneInfo,//关卡解锁信息
        GetWarZoneTaskRewardInfo,//关卡任务信息
        CampSceneEnter, //进入营地ui
        BattleDialogAni,  // 战斗对话框
        CheckGuideCondition,
        BuildingStartUpgrade,
        BuildingStartBuild,
        UIOpen, // useUIManager.OpenToIndex(enum)的时候
        ShipPick,//选择驱逐舰
        ResumeCampaign,  // 恢复战役开始
        GuideComplete,//指引完成
        MissileAttack, // 导弹攻击，用于通知目标触发子弹击中的dialogList
        /// <summary>
        /// RefeshWarZoneTaskInfo is 74, and SkillLaunch is pinned to 76, which leaves 75 unused.
        /// </summary>
        RefeshWarZoneTaskInfo,  //刷新任务信息
        /// <summary>
        /// From here, implicit numbering runs unbroken to ChangeStageMin at 170, so inserting one
        /// member anywhere below moves every later value, including that 170, up by one.
        /// </summary>
        SkillLaunch = 76,// 技能发动效果
        SkillClose,//技能结束效果
        BuildingStartRepair, //开始建筑维修
        BuildingHurt,//建筑被炸触发目标寻找
        HitVoice,
        FireVoice,
        EffectPortVoice,
        ClickBuilding,
        Friend, // 设置Friend操作界面是否显示， 目前主要是登录初始化的时候，出现了弹窗
        GetDormitoryInfo,//获取宿舍数据
        ShipSink,
        BuidingOutputDecline,
        EnemyBuildingInfo, // 敌方建筑信息数据包
        BuildingSink,  // 建筑沉没
        FreezeBattleInput, //锁定战斗UI输入
        BattleStartReady,//战斗场景ready
        UpdateEngineerBayNum,
        BattleFormationSucceed,
        //=======大红点事件开始 ======
        ActiveFlag, //活动大红点刷事件
        /// <summary>
        /// The red-dot block, ActiveFlag through PortBuildFlag, takes the values 94 to 97.
        /// </summary>
        DockFlag,   //船坞大红点
        ResearchFlag,//研发大红点
        PortBuildFlag,//船厂大红点
        //=======大红点事件结束======

        LoadDormitoryScene,//解锁宿舍
        ChangeDormitoryLive2DList,
        ReplayRequest,
        ReplayStart,
        BuildingInited,
        DormitoryShipInter,
        ExitShipInter,    //退出交互
        EnterShipInter,//进入交互
        BattleLogReceived,
        PortCancelSelect,
        ChangeDormitoryGift,
        ChangeDormitoryCameraMode,
        DormitoryFlag,
        DormitoryNewMessage,//宿舍消息
        ConstructionMove,//战斗建筑移动
        SkillDone,
        TransportShip,  // 跨区移动船
        CVStop,  // 航母停止
        CVFire,  // 航母攻击
        OldVersionVoice,  // 语音——老的事件
        NewVersionVoice,
        PlayVoiceLines,
        PlayBGM,
        WarShipChange,  // 舰船形象变化事件
        GuideMoveShip,  // 引导需要主动将舰船的的位置调整到某处
        GuideCacheShip,  // 引导需要缓存舰船
        AircraftDown,//飞机坠落
        ShowCampScene,//显示基地
        HideCampScene,//隐藏基地
        BattleFreezeDrag, //锁定航向
        ChangeFormation,
        ChangeRoleShip, // 更换舰船
        GuideWaitByEvent,
        FreezeAutoAndRetreat,//锁定自动修复和撤退按钮
        ApChange,
        //换弹事件
        WeaponReformDetail,  //换弹详情
        WeaponReformSelect,
        WeaponReformUnload,
        WeaponReformSet,//换弹
        UnFitWeapon,//换弹成功
        WeaponReformFlush,//刷新装配情况
        ShipFlushSlots,//更新船体栏位情况
        AddAutoRepair,//加入自动修理栏
        RemoveAutoRepair,//移出自动修理栏
        BattleShipRange,
        BattleShipMoveMode,
        BattleCameraMode,
        DefendShips,
        SkillDamage,//技能产生伤害

        unLockComplete,
        DefendFlag,
        BattleEnd,  // 战斗结束
        PvpTime,
        FreezeAllBattleUIOnSkill,
        ArenaBattleStartReady,
        ArenaBattleShipInfo,
        ArenaAction, // 触发竞技场que
        //-------------------------------------------------------
        PanelShownCheckGuide,       // 在检查但当前cameraShake的节点时进行广播（Controller上）
        SpineAnimState,
        BulletTime,                 // 开启/关闭 子弹时间特效
        OnSkillHasTempTarget,       // 触发技能cast临时目标, 子弹时间下 没有指定目标选择目标时触发
        PvpSeanEnd,
        RefreshPlanesNumber,
        SignSuccessfull,
        RefreshLoadSize,
        ActivityUICommunication,//活动UI之间的交互数据
        NoHitEffect,            // 攻击未命中的特效
        SimulationScore,        // 模拟作战，分数正常改变
        SimulationDefend,       // 模拟作战，战争被防守掉了
        StopMusic,              //停止背景音乐
        ChangeScene,            //战场换图
        ActivityExpedition,     // 活动作战，作战时间停止
        /// <summary>
        /// Sent when the dormitory scene is entered; it lands on 170.
        /// </summary>
        ChangeStageMin,
        /// <summary>
        /// Jumps to 999, so 171 to 998 are unused; every member from here on has an explicit value.
        /// </summary>
        NetErrorToPauseGame=999,
        BattleMoveFree=1000,//战斗移动功能控制'
        PauseGame=1001,
        LockFuanction=1002,//锁定操作
        LockInput=1003,//锁定界面输入
        SkillTest_ConfigInit=1004,
        /// <summary>
        /// LoginSuccess is the highest value at 1005, so a member appended after it without a value
        /// would become 1006.
        /// </summary>
        LoginSuccess=1005,
    }
}
