/*
 * Runs one battle in a Unity scene. It builds the player fleet, the enemy waves and the buildings
 * from level config, registers every unit in shared lookup lists, and drives the fight through a
 * state machine (Prepare, AirWar, Battle, Pause, Result) that Update ticks. Enter wires up events
 * and the state machine; the Prepare handler loads data, spawns units, then moves to either the
 * air war phase or the main battle. During battle, UnitAttack, UnitDoSkill and BuffDoDamage apply
 * damage and shields, fire skill triggers and record totals per attacker. OnUnitDeath removes
 * units and decides when a wave respawns or the battle ends. Action points, auto battle and pause
 * live in static fields, so Exit resets them along with every container.
 */
using LitJson;
using NetProto;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Summoner;
using Game.UI;
using Game.Guide;
using Game.Pool;
using Game.Shape;
using Manager;
using NetProto.Proto;
using Game.Command;
using Game.Config;
using Game.Battle;
using Game.Event;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BattleController : Controller
{
    /// <summary>
    /// Sea units per team. Index 0 is the player side and index 1 the enemy side, matching the
    /// TeamID values given at spawn. Buildings are stored here too, so entries are not all
    /// ShipController, and many loops filter by type. InitTeamList creates exactly two lists.
    /// </summary>
    public List<List<IUnitController>> teamSeaLists;
    /// <summary>
    /// Aircraft per team, indexed by TeamID like teamSeaLists. Only AddAirPlane fills it.
    /// GetEnemyList and GetAllyList read it when their type argument is not 1.
    /// </summary>
    protected List<List<IUnitController>> teamAirLists;

    protected BattleEffect battleEffect = new BattleEffect();
    protected Vector2 _fieldLimit;
    /// <summary>
    /// Level config of the current battle. It is null before InitData and after Exit, and several
    /// checks treat null as a level with no special battle type.
    /// </summary>
    protected LevelPointConfig _levelConfig;
    protected PortAttributeConfig _portAttrConfig;
    protected GameObject _fx_weather;
    protected GameObject _waterObj;

    /// <summary>
    /// Static, so the pause flag is shared by every controller instance and persists until Exit
    /// sets it false.
    /// </summary>
    protected static bool pauseLogic;

    protected BattleMediator mediator;
    protected IntersectDetector intersectDetector = new IntersectDetector();

    /// <summary>
    /// Every unit that gets Update calls: ships, buildings and aircraft. Traps are not added.
    /// </summary>
    protected List<IUnitController> allUnitsList = new List<IUnitController>();
    /// <summary>
    /// Lookup by InstanceID cast to long. Ids come from GetUnitIndex when a unit arrives with
    /// InstanceID 0. Dictionary.Add throws on a duplicate id.
    /// </summary>
    protected Dictionary<long, IUnitController> unitsIndexDic = new Dictionary<long, IUnitController>();
    /// <summary>
    /// Indexed by TeamID, then by UnitType byte, giving the units of that type. AddToTeamTypeLists
    /// creates the two team dictionaries lazily, and ClearContainer removes them.
    /// </summary>
    protected List<Dictionary<byte, List<IUnitController>>> teamTypeLists =
        new List<Dictionary<byte, List<IUnitController>>>();
    /// <summary>
    /// Maps a unit's Transform back to its controller for GetUnitByTransform. Aircraft are not
    /// registered here.
    /// </summary>
    protected Dictionary<Transform, IUnitController> unitsTransformDic =
        new Dictionary<Transform, IUnitController>();
    protected List<MonsterFormationConfig> enemySpawnList = new List<MonsterFormationConfig>();
    /// <summary>
    /// InitData replaces this with the level config's own SpawnPoint list, so during a battle the
    /// field shares that config list.
    /// </summary>
    protected List<Vector2> _spawnPoint = new List<Vector2>(); //0  1
    protected List<Vector2> _assemblyPoint = new List<Vector2>();
    protected List<GameObject> _objList = new List<GameObject>();

    /// <summary>
    /// Plane counts per weapon type for team 0 carriers, rebuilt from scratch by
    /// GetAllAircraftNumber; enemy_planes_number holds the same for team 1.
    /// </summary>
    private Dictionary<EnumWeaponType, int> self_planes_number = new Dictionary<EnumWeaponType, int>();
    private Dictionary<EnumWeaponType, int> enemy_planes_number = new Dictionary<EnumWeaponType, int>();

    public Dictionary<EnumWeaponType, int> SelfPlaneNumber
    {
        get { return self_planes_number; }
    }

    public Dictionary<EnumWeaponType, int> EnemyPlaneNumber
    {
        get { return enemy_planes_number; }
    }


    /// <summary>
    /// Shared result buffer of GetTypeEnemyList. Each call clears and refills it, so a caller must
    /// copy the contents before calling again.
    /// </summary>
    protected List<IUnitController> tempEnemyList = new List<IUnitController> ();
    public List<IUnitController> buildingList = new List<IUnitController>();
    protected List<IUnitController> trapList = new List<IUnitController>();

    private ConstructionBuilder constructionBuilder = new ConstructionBuilder();
    /// <summary>
    /// Maps an area index to the buildings that cover it. Together with currentArea it limits which
    /// buildings GetTypeEnemyList offers as targets.
    /// </summary>
    private Dictionary<int, List<IUnitController>> buildingAreaDic = new Dictionary<int, List<IUnitController>>();

    /// <summary>
    /// Accumulated absolute damage or healing per attacking ship's InstanceID, filled by
    /// AddDamageOfAttacker and read by GetDamageOfAttacker.
    /// </summary>
    protected Dictionary<ulong, float> totalDamage = new Dictionary<ulong, float>();

    /// <summary>
    /// JSON object that maps asset names to an asset kind. PreLoadGameObjects parses it and loads
    /// each entry with the loader that matches its kind.
    /// </summary>
    private string pre_json =
        "{\"aircraft_jp_keep_skill_stay\": \"GameObject\"," +
        "\"Fire_skillhuan\": \"GameObject\"," +
        "\"FX_buff_common_02\": \"GameObject\"," +
        "\"FX_Range_Target\": \"GameObject\"," +
        "\"FX_Range01\": \"GameObject\"," +
        "\"fx_rectangle_attack_01\": \"GameObject\"," +
        "\"fx_rectangle_attack_boss_03\": \"GameObject\"," +
        "\"fx_round_attack_01\": \"GameObject\"," +
        "\"fx_round_attack_boss_01\": \"GameObject\"," +
        "\"fx_round_attack_02\": \"GameObject\"," +
        "\"fx_round_attack_03\": \"GameObject\"," +
        "\"FX_round_attack_jianzhu_03\": \"GameObject\"," +
        "\"fx_ship_selected\": \"GameObject\"," +
        "\"fx_sector_attack02\": \"Material\"," +
        "\"fx_sector_attack_boss01\": \"Material\"}";

    private Dictionary<string, string> pre_names = new Dictionary<string, string>();
    /// <summary>
    /// A single ApChange instance is reused for every ApChange event, so the next gain overwrites
    /// the value listeners saw.
    /// </summary>
    private static ApChange apInfo = new ApChange();

    public IUnitController SelectedShip
    {
        get { return selectShip; }
        set
        {
            selectShip = value;
        }
    }
    /// <summary>
    /// Setting true enters the Pause state and pauses 3D voice and 2D story audio. Setting false
    /// resumes only when the machine is currently in Pause: it returns to the previous state and
    /// unpauses audio. In any other state it only clears the flag.
    /// </summary>
    public bool PauseLogic
    {
        get { return pauseLogic; }
        set
        {
            pauseLogic = value;
            if (value)
            {
                _fsm.ChangeState(BattleStatus.Pause);
                Singleton<AudioManager>.Instance.PauseAll3DVoice();
                Singleton<AudioManager>.Instance.Pause2DStory();
            }
            else
            {
                if (_fsm.curState == BattleStatus.Pause)
                {
                    _fsm.ReturnToLastState();
                    Singleton<AudioManager>.Instance.UnPauseAll3DVoice();
                    Singleton<AudioManager>.Instance.UnPause2DStory();
                }
            }
        }
    }

    protected IUnitController selectShip;
    /// <summary>
    /// In battles with an AP cap (maxAP above 0) the getter reports false whatever flag is stored.
    /// Enabling moves the camera to its auto-fight height and calls startAutoBattle on
    /// BattleTool.Controller. Disabling restores the original camera position.
    /// </summary>
    public static bool AutoBattle
    {
        get
        {
            if (maxAP > 0)
            {
                return false;
            }

            return isAuto;
        }
        set
        {
            if (maxAP > 0)
            {
                isAuto = false;
            }
            isAuto = value;

            if (isAuto)
            {
                CameraController.Instance.SetAutoFightHeight();
                BattleTool.Controller.startAutoBattle();
            }
            else
            {
                CameraController.Instance.SetOrigPos();
            }
        }
    }
    /// <summary>
    /// Truncates the float AP, so 7.9 reads as 7. CurrentFloatAP gives the fractional value that
    /// RechargeAP accumulates.
    /// </summary>
    public static ushort CurrentAP
    {
        get { return (ushort)currentAp; }
    }
    public static float CurrentFloatAP
    {
        get { return currentAp; }
    }
    public static ushort MaxAP
    {
        get { return maxAP; }
    }
    public List<Vector2> SpawnPoint
    {
        get { return _spawnPoint; }
    }
    public List<Vector2> AssemblyPoint
    {
        get { return _assemblyPoint; }
    }
    public Vector2 FieldLimit
    {
        get { return _fieldLimit; }
    }
    public uint TimeLimit
    {
        get { return _timeLimit; }
    }


    /// <summary>
    /// Whole seconds left in the battle, counted down by UpdateBattleTime; OnTimeEnd runs when it
    /// reaches 0.
    /// </summary>
    protected uint _timeLimit;

    /// <summary>
    /// Fraction of a second carried toward the next _timeLimit decrement.
    /// </summary>
    protected float tick;

    /// <summary>
    /// Living enemy count. SendEnemySpawnCommand adds the monsters of every formation up front, and
    /// RemoveShip subtracts one per dead team 1 ship, so the count reaches 0 only after all queued
    /// waves die.
    /// </summary>
    protected int enemyNum;
    /// <summary>
    /// Living player ships. SpwanPlayerFleet counts them at spawn; in drag battles InitData counts
    /// them from profiles. RemoveShip decrements it.
    /// </summary>
    protected int playerNum;

    /// <summary>
    /// Last id handed out by GetUnitIndex. Prepare resets it to 0, so the first id is 1.
    /// </summary>
    protected uint unitIndex;
    /// <summary>
    /// Whole seconds elapsed, advanced by UpdateToBattle and reported to the guide condition check;
    /// battletick holds the fraction.
    /// </summary>
    protected uint battleTime;
    protected float battletick;

    /// <summary>
    /// Helper GameObject used as a movable frame for placing enemy formations from config points;
    /// Exit destroys it.
    /// </summary>
    private GameObject formation_position_obj;
    /// <summary>
    /// Highest area index that still has a building. Only buildings covering this area are offered
    /// as targets.
    /// </summary>
    private int currentArea;
    /// <summary>
    /// Static AP cap. A value of 0 means the battle uses no AP, which also leaves AutoBattle usable
    /// and stops kill rewards.
    /// </summary>
    protected static ushort maxAP;

    protected static float currentAp;
    private static bool isAuto;
    /// <summary>
    /// AP regained per second of battle time in RechargeAP.
    /// </summary>
    protected float recoveryAp;

    protected Summoner.FsmLitFactory<BattleStatus> _fsm;

    /// <summary>
    /// Sets Team formation mode and creates the formation helper object before InitFSM starts the
    /// machine in Prepare, so the object exists when enemy formations are placed. Exit removes
    /// every listener registered here.
    /// </summary>
    public override void Enter(IMediator m)
    {
        formationType = EnumFormationType.Team;
        formation_position_obj = new GameObject();
        base.Enter(m);
        mediator = m as BattleMediator;
        InitFSM();

        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.AircraftDown, AircraftDown);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.NetErrorToPauseGame, NetErrorToPauseGameHandler);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.PauseGame, PauseGame);

        PreLoadGameObjects();
    }

    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(NetProto.Api.ENetMsgId.warchip_lock_success_ack, GetDockLockSuccess);
        NetCore.Instance.RegisterHandler(NetProto.Api.ENetMsgId.warchip_lock_faild_ack, GetDockLockFailed);
    }

    protected float battleStartTime;
    protected float checkDragLastTime;
    protected bool selfDraged;
    protected bool selfTiped;

    protected float check_lastTime;

    protected EnumFormationType formationType;

    public EnumFormationType FormationType
    {
        get { return formationType; }
        set
        {
            formationType = value;
        }
    }

    /// <summary>
    /// Does nothing if the mode is unchanged. When the mode switches and there is no usable
    /// selection (none, an enemy, or a dead ship), the first living team 0 ShipController is
    /// selected through the mediator.
    /// </summary>
    public void SetFormationMode(EnumFormationType type)
    {
        if (FormationType == type)
        {
            return;
        }

        FormationType = type;
        if (SelectedShip == null || SelectedShip.TeamID == 1 || SelectedShip.CurrentHp == 0)
        {
            foreach (IUnitController controller in teamSeaLists[0])
            {
                if (controller is ShipController == false)
                    continue;

                if (controller.CurrentHp <= 0)
                    continue;

                OnSelectShip(controller as ShipController);
                break;
            }
        }
    }


    #region 战机相关
    private int air_war_enemy_hurt = 0;
    private Coroutine SpawnNextCoroutine;

    /// <summary>
    /// Handler for the lock-success network reply. The payload is ignored and the recruit UI is
    /// told directly.
    /// </summary>
    private object GetDockLockSuccess(byte[] data)
    {
        Game.UI.UIBase<RecruitShipUI>.Instance.GetShipLockSuccess();
        return null;
    }
    private object GetDockLockFailed(byte[] data)
    {
        // Shows a configured text entry as a tip; the payload is not read.
        string text = Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(1848).text;
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(text, 1);
        return null;
    }



    /// <summary>
    /// Loads scene dressing for the weather config id. The literal string "null" in a config field
    /// marks an absent asset. In each SizeN pair, [0] is the asset argument for AddAddionObj and
    /// [1] is an instance count. ModelN[i] gives an x,z position, placed at y 0.
    /// </summary>
    protected void LoadBattleScene(int weather = 0)
    {
        _portAttrConfig = Singleton<DataCenter>.Instance.GetConfigData<PortAttributeConfig>(weather);

        if (_portAttrConfig != null)
        {
            //水面资源
            if (_portAttrConfig.watercoler != "null")
            {
                _waterObj = AssetManager.LoadGameObjectSync(_portAttrConfig.watercoler);
                if (_waterObj != null)
                {
                    if (_portAttrConfig.size1 != "null")
                    {
                        // Model1 objects are placed only when the entry count matches the declared
                        // count. Otherwise a warning is logged and none are placed.
                        if (_portAttrConfig.Size1[1] == _portAttrConfig.Model1.Count)
                        {
                            for (int i = 0; i < _portAttrConfig.Size1[1]; ++i)
                            {
                                List<int> modelList = _portAttrConfig.Model1[i];
                                BattleTool.AddAddionObj(_portAttrConfig.Size1[0], new Vector3(modelList[0], 0, modelList[1]));
                            }
                        }
                        else
                        {
                            UDebug.LogWarning(string.Format("Id {0} in table has no Model1 data !", _portAttrConfig.id));
                        }
                    }
                    if (_portAttrConfig.size2 != "null")
                    {
                        for (int i = 0; i < _portAttrConfig.Size2[1]; ++i)
                        {
                            List<int> modelList = _portAttrConfig.Model2[i];
                            BattleTool.AddAddionObj(_portAttrConfig.Size2[0], new Vector3(modelList[0], 0, modelList[1]));
                        }
                    }
                    if (_portAttrConfig.size3 != "null")
                    {
                        for (int i = 0; i < _portAttrConfig.Size3[1]; ++i)
                        {
                            List<int> modelList = _portAttrConfig.Model3[i];
                            BattleTool.AddAddionObj(_portAttrConfig.Size3[0], new Vector3(modelList[0], 0, modelList[1]));
                        }
                    }
                    if (_portAttrConfig.size4 != "null")
                    {
                        for (int i = 0; i < _portAttrConfig.Size4[1]; ++i)
                        {
                            List<int> modelList = _portAttrConfig.Model4[i];
                            BattleTool.AddAddionObj(_portAttrConfig.Size4[0], new Vector3(modelList[0], 0, modelList[1]));
                        }
                    }
                }

                //天气效果资源
                if (_fx_weather == null)
                {
                    // The weather effect is loaded only while _fx_weather is unset and a main
                    // camera exists. It is parented to that camera with zero local offset and
                    // rotation, so it moves with the view; Exit deletes it.
                    if (_portAttrConfig.weather != "null" && Camera.main != null)
                    {
                        _fx_weather = AssetManager.LoadGameObjectSync(_portAttrConfig.weather);

                        if (_fx_weather != null)
                        {
                            _fx_weather.transform.SetParent(Camera.main.transform);
                            _fx_weather.transform.localPosition = Vector3.zero;
                            _fx_weather.transform.localRotation = Quaternion.identity;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Prepare, Pause and Result handlers are assigned with =, while AirWar and Battle use +=.
    /// UpdateToBattle is added to the AirWar, Battle and Pause updates, so the guide clock keeps
    /// running while paused and a guide check can unpause. Exit removes exactly these delegates, so
    /// any handler added here must also be removed there.
    /// </summary>
    protected void InitFSM()
    {
        _fsm = new FsmLitFactory<BattleStatus>();
        _fsm[BattleStatus.Prepare].onEnterAction = OnEnterPrepare;

        _fsm[BattleStatus.AirWar].onEnterAction += OnEnterAirWar;
        _fsm[BattleStatus.AirWar].onUpdateAction += OnUpdateAirWar;
        _fsm[BattleStatus.AirWar].onUpdateAction += UpdateToBattle;
        _fsm[BattleStatus.AirWar].onExitAction += OnExitAirWar;

        _fsm[BattleStatus.Battle].onEnterAction += OnEnterBattle;
        _fsm[BattleStatus.Battle].onUpdateAction += OnUpdateBattle;
        _fsm[BattleStatus.Battle].onUpdateAction += UpdateToBattle;

        _fsm[BattleStatus.Pause].onEnterAction = OnEnterPause;
        _fsm[BattleStatus.Pause].onUpdateAction = OnUpdatePause;
        _fsm[BattleStatus.Pause].onUpdateAction += UpdateToBattle;
        _fsm[BattleStatus.Pause].onExitAction = OnExitPause;

        _fsm[BattleStatus.Result].onEnterAction = OnEnterResult;
        _fsm.Start(BattleStatus.Prepare);
    }

    /// <summary>
    /// Once per accumulated second, advances battleTime and sends CheckGuideCondition with the UI
    /// name, elapsed seconds and level point. The guide system answers through the callback, which
    /// sets PauseLogic. The tick is reset to 0 rather than reduced, so a 1.03 s tick counts as
    /// exactly one second.
    /// </summary>
    private void UpdateToBattle()
    {
        battletick += TimeManager.DeltaTime;
        if (battletick >= 1f)
        {
            battletick = 0f;
            ++battleTime;
            NodeCondition condition = new NodeCondition();
            condition.UI = UIBase<BattleUI>.Instance.ComponentName;
            condition.PassTime = (int)battleTime;
            condition.LevelPointID = GetCurrentLevelPoint();
            condition.CheckGuideConditionCallBack = delegate (bool paus)
            {
                PauseLogic = paus;
            };
            GameEvent mEvent = new GameEvent();
            mEvent.Param = condition;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.CheckGuideCondition, mEvent);
        }
    }

    /// <summary>
    /// Recounts both teams' planes from their carriers, then tells the UI to refresh.
    /// </summary>
    protected void AircraftDown(GameEvent mEvent)
    {
        GetAllAircraftNumber();
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.RefreshPlanesNumber);
    }

    /// <summary>
    /// The event parameter must be a boxed bool; it drives PauseLogic directly.
    /// </summary>
    private void PauseGame(GameEvent mEvent)
    {
        PauseLogic = (bool)mEvent.Param;
    }

    private void NetErrorToPauseGameHandler(GameEvent mEvent)
    {
        PauseLogic = true;
    }


    /// <summary>
    /// Resets ids and initialises the skill, UI and effect systems. InitTeamList and InitData run
    /// before the rest because later steps read teamSeaLists and _levelConfig. SetCameraLimit and
    /// the border effect use the _fieldLimit that InitData just read.
    /// </summary>
    protected void Prepare()
    {
        unitIndex = 0;
        SkillManager.Instance.Init();
        BattleUI.Instance.SetController(this);
        BattleUI.Instance.RegisterEvent();
        BattleDialogueUI.Instance.SetController(this);
        BattleTool.InitConst();
        battleEffect.Init();

        InitTeamList();
        InitData();
         
        initDragParams();

        SetCameraLimit();
        battleEffect.ChangeBorderEffect(_fieldLimit);

        totalDamage.Clear();
        AirWarEnemyHurt = 0;
    }

    /// <summary>
    /// Order matters. Prepare loads the level config and team lists, then buildings and scenery
    /// follow. The player fleet comes next, except in drag battles where SpawnPlayerShip places
    /// ships later, and then the first enemy wave. Carriers and plane counts are gathered only
    /// after those ships exist. The air war runs only when the level allows it and the air war
    /// manager finds one; otherwise the machine goes straight to Battle.
    /// </summary>
    protected virtual void OnEnterPrepare()
    {
        Prepare();
        SpawnBuilding();
        LoadBattleScene(_levelConfig.levelWeather);
        Singleton<RefreshMonsterManager>.Instance.Begin(this);
        if (_levelConfig != null && !IsDragShipBattle)
        {

            SpwanPlayerFleet();

        }

        SendEnemySpawnCommand();

        GetAircraftCarrierShip();

        GetAllAircraftNumber();

        if (UseAirWar && Singleton<BattleAirWarManager>.Instance.CheckAirWar())
        {
            Singleton<BattleAirWarManager>.Instance.GetAllHandersByShip();
            _fsm.ChangeState(BattleStatus.AirWar);
        }
        else
        {
            _fsm.ChangeState(BattleStatus.Battle);

        }
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.RefreshPlanesNumber);
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {

        UDebug.Log(scene.name);

    }

    /// <summary>
    /// Resets the drag-battle timers for CheckSelfDrag. battleStartTime is the origin for its 30,
    /// 50 and 61 second thresholds.
    /// </summary>
    protected void initDragParams()
    {
        checkDragLastTime = 0;
        selfDraged = false;
        selfTiped = false;
        battleStartTime = TimeManager.Instance.BattleTime;
        check_lastTime = 0;
    }


    /// <summary>
    /// Passes each team's sea list to the air war manager, or null when the list is missing, so the
    /// manager can collect carriers.
    /// </summary>
    private void GetAircraftCarrierShip()
    {
        List<IUnitController> self_ship_list = null;
        List<IUnitController> enemy_ship_list = null;
        if (teamSeaLists != null)
        {

            if (teamSeaLists.Count > 0)
                self_ship_list = teamSeaLists[0];
            if (teamSeaLists.Count > 1)
                enemy_ship_list = teamSeaLists[1];
        }


        Singleton<BattleAirWarManager>.Instance.GetAllAircraftCarriers(self_ship_list, enemy_ship_list);
    }

    /// <summary>
    /// Returns true at the first ShipController of class Zhanghang or Qinghang; non-ship units are
    /// skipped.
    /// </summary>
    public bool isHaveCarrierShip(List<IUnitController> ship)
    {
        foreach (var item in ship)
        {
            if (item is ShipController)
            {
                ShipController Controller = item as ShipController;
                if (Controller.Class == ShipType.Zhanghang || Controller.Class == ShipType.Qinghang)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Adds, per weapon type, the plane counts of each armed weapon slot on the team's Zhanghang
    /// and Qinghang ships. It only adds, so callers clear the dictionary first, as
    /// GetAllAircraftNumber does. The count read depends on BattleTool.Controller's
    /// IsRealConsumeAir, not this instance's: CurrentPlaneNum when true, CurrentPlaneNumEx
    /// otherwise. Example: two carriers with Fighter slots of 12 and 8 give Fighter = 20.
    /// </summary>
    public void GetOneTeamAircraftNumber(List<IUnitController> controllers, Dictionary<EnumWeaponType, int> planes_number)
    {
        foreach (var item in controllers)
        {
            if (item is ShipController)
            {
                ShipController Controller = item as ShipController;
                ShipType st = Controller.Class;
                if (st != ShipType.Zhanghang && st != ShipType.Qinghang)
                {
                    continue;
                }
                List<WeaponSlot> slots = Controller.GetAllSlots();

                foreach (var it in slots)
                {
                    if (it.Weapon != null)
                    {
                        if (!planes_number.ContainsKey(it.Weapon.Type))
                        {
                            planes_number.Add(it.Weapon.Type, 0);
                        }

                        if (!BattleTool.Controller.IsRealConsumeAir)
                        {
                            planes_number[it.Weapon.Type] += it.CurrentPlaneNumEx;
                        }
                        else
                        {
                            planes_number[it.Weapon.Type] += it.CurrentPlaneNum;
                        }

                    }
                }
            }
        }

    }

    /// <summary>
    /// Resets plane counts on team 0 ships only; SpwanEnemyFleet calls it after a new wave arrives.
    /// </summary>
    public void ResetPlaneNum()
    {
        if (teamSeaLists != null && teamSeaLists.Count > 0)
        {
            foreach (var item in teamSeaLists[0])
            {
                if (item is ShipController)
                {
                    ShipController Controller = item as ShipController;
                    Controller.ResetPlaneNum();
                }
            }
        }
    }
    /// <summary>
    /// Rebuilds both plane tables from scratch: team 0 into SelfPlaneNumber and team 1 into
    /// EnemyPlaneNumber.
    /// </summary>
    public virtual void GetAllAircraftNumber()
    {
        self_planes_number.Clear();
        enemy_planes_number.Clear();
        if (teamSeaLists != null)
        {

            if (teamSeaLists.Count > 0)
                GetOneTeamAircraftNumber(teamSeaLists[0], self_planes_number);
            if (teamSeaLists.Count > 1)
                GetOneTeamAircraftNumber(teamSeaLists[1], enemy_planes_number);
        }
    }
    /// <summary>
    /// Reading returns the damage dealt to enemies during the air war and resets it to 0, so a
    /// second read returns 0 until more damage accrues. Prepare uses the private setter to clear
    /// it.
    /// </summary>
    public int AirWarEnemyHurt
    {
        get
        {
            int air_war_enemy_hurt_backup = air_war_enemy_hurt;
            air_war_enemy_hurt = 0;
            return air_war_enemy_hurt_backup;
        }
        private set
        {
            air_war_enemy_hurt = value;
        }
    }

    /// <summary>
    /// Puts the camera in a top-down angle with shake and zoom off and starts counting damage
    /// through AttackInfo events. It also pauses every ship, so that the air war manager drives
    /// them.
    /// </summary>
    private void OnEnterAirWar()
    {
        CameraController.Instance.UnLocked = false;
        CameraController.Instance.CanShake = false;
        CameraController.Instance.MainCamera.transform.localEulerAngles = new Vector3(-90, 135, 0);
        CameraController.Instance.CanZoom = false;
        Singleton<Game.Event.EventCenter>.Instance.RegisterListener(Game.Event.EnumEventType.AttackInfo, AttackInfoEvent);
        for (int i = 0; i < allUnitsList.Count; ++i)
        {
            if (allUnitsList[i] is ShipController)
            {
                (allUnitsList[i] as ShipController).Pause = true;
            }
        }
    }

    /// <summary>
    /// The air war manager receives Unity's frame delta to update ships, not TimeManager.DeltaTime;
    /// other units, such as aircraft, run their own Update. Unlike OnUpdateBattle, this phase
    /// pushes no frame orders and runs no skills, wave manager, AP or battle timer. When the
    /// manager reports the air war finished, the machine moves to Battle, which runs OnExitAirWar.
    /// </summary>
    private void OnUpdateAirWar()
    {
        float deltaTime = Time.deltaTime;
        Singleton<BattleAirWarManager>.Instance.UpdateAllShips(deltaTime);
        for (int i = 0; i < allUnitsList.Count; ++i)
        {
            var item = allUnitsList[i];
            if (item is ShipController)
            {
                continue;
            }

            item.Update();
        }

        intersectDetector.Update();
        CommandCenter.Instance.Run();

        FrameEventCenter.Instance.Update();
        if (Singleton<BattleAirWarManager>.Instance.CheckAirWarEnd == true)
        {
            _fsm.ChangeState(BattleStatus.Battle);
        }
    }

    /// <summary>
    /// Adds the damage to air_war_enemy_hurt when the victim is a ship or building in the enemy sea
    /// list. Damage to team 0 is not counted.
    /// </summary>
    private void AttackInfoEvent(GameEvent mEvent)
    {
        AttackInfo attackInfo = mEvent.Param as AttackInfo;
        if (attackInfo.victim is ShipController || attackInfo.victim is BuildingUnitController)
        {
            if (teamSeaLists.Count > 1 && (teamSeaLists[1]).Contains(attackInfo.victim))
            {
                air_war_enemy_hurt += attackInfo.damage;
            }
        }
    }
    /// <summary>
    /// Reverses OnEnterAirWar: unpauses ships, stops the damage listener, and restores the normal
    /// tilted camera angle with shake and zoom back on.
    /// </summary>
    private void OnExitAirWar()
    {
        for (int i = 0; i < AllUnitsList.Count; ++i)
        {
            if (AllUnitsList[i] is ShipController)
            {
                (AllUnitsList[i] as ShipController).Pause = false;
            }
        }

        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.AttackInfo, AttackInfoEvent);

        CameraController.Instance.UnLocked = true;

        CameraController.Instance.MainCamera.transform.localEulerAngles = new Vector3(45, 135, 0);
        CameraController.Instance.CanShake = true;
        CameraController.Instance.CanZoom = true;
    }

    /// <summary>
    /// Shows the battle dialogue and fires SpecShip triggers for every sea unit present now. In
    /// drag battles, SpawnPlayerShip fires the same trigger for ships placed later.
    /// </summary>
    private void OnEnterBattle()
    {
        mediator.ShowDialog();
        CheckSpecShipTriggerEvent();
    }

    /// <summary>
    /// One battle frame runs in this order: AP, clock and extension checks; then every unit; then
    /// collisions, queued commands, frame orders and skills; last, the monster wave manager.
    /// OnUnitDeath can remove units from allUnitsList during the unit loop, which re-reads Count on
    /// each pass.
    /// </summary>
    private void OnUpdateBattle()
    {
        RechargeAP();
        UpdateBattleTime();
        UpdateExtend ();

        for (int i = 0; i < allUnitsList.Count; ++i)
        {
            var item = allUnitsList[i];

            item.Update();
        }
        intersectDetector.Update();
        CommandCenter.Instance.Run();
        FrameEventCenter.Instance.PushOrderQueue();
        FrameEventCenter.Instance.Update();
        SkillManager.Instance.Update();

        Singleton<RefreshMonsterManager>.Instance.Update();
    }



    /// <summary>
    /// Pauses ships only. OnUpdatePause keeps pushing the frame order queue, but no unit is
    /// updated.
    /// </summary>
    private void OnEnterPause()
    {
        for (int i = 0; i < AllUnitsList.Count; ++i)
        {
            if (AllUnitsList[i] is ShipController)
            {
                (AllUnitsList[i] as ShipController).Pause = true;
            }
        }
    }
    private void OnUpdatePause()
    {
        FrameEventCenter.Instance.PushOrderQueue();
    }
    private void OnExitPause()
    {
        for (int i = 0; i < AllUnitsList.Count; ++i)
        {
            if (AllUnitsList[i] is ShipController)
            {
                (AllUnitsList[i] as ShipController).Pause = false;
            }
        }
    }

    /// <summary>
    /// Restores normal time scale and hides each unit's horizon. Every entry in allUnitsList is
    /// treated as a UnitControllerBase here.
    /// </summary>
    private void OnEnterResult()
    {
        TimeManager.Instance.SetTimeScale(1.0f);
        for (int i = 0; i < allUnitsList.Count; ++i)
        {
            (allUnitsList[i] as UnitControllerBase).HideHorizon();
        }
    }
    #endregion











    /// <summary>
    /// Virtual so a mode can choose the level point. InitData and the guide check use it.
    /// </summary>
    public virtual int GetCurrentLevelPoint ()
    {
        return UserManager.Instance.CurrentSelectPointId;
    }
    /// <summary>
    /// Loads the level config and battle bounds. In drag battles it also counts living profiles
    /// into playerNum and reads the AP cap, starting AP and regeneration rate from constants;
    /// starting AP is truncated to a whole number. Assembly point x values are scaled by 0.8, so
    /// (50, 20) becomes (40, 20).
    /// </summary>
    protected virtual void InitData()
    {
        _levelConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(GetCurrentLevelPoint());
        Debug.Log("_levelConfig:::" + UserManager.Instance.CurrentSelectPointId);
        if (IsDragShipBattle)
        {
            List<WarShipProfile> list = GetWarShipBattleList();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].CurrentHp <= 0)
                    continue;
                playerNum++;
            }
            maxAP = (ushort)DataCenter.Instance.GetConfigData<ConstConfig>("ConstMaxAp").value;
            currentAp = (ushort)DataCenter.Instance.GetConfigData<ConstConfig>("ConstInitialAp").value;
            recoveryAp = DataCenter.Instance.GetConfigData<ConstConfig>("ConstRecoveryAp").value;
        }

        battleEffect.ChangeWeatherEffect(_levelConfig);
        //关卡战场限制
        _timeLimit = _levelConfig.timeLimit;
        _fieldLimit = new Vector2(_levelConfig.MapSize.x, _levelConfig.MapSize.y);
        _spawnPoint = _levelConfig.SpawnPoint;
        _assemblyPoint.Add(new Vector2(_levelConfig.AssemblyPoint[0].x * 0.8f, _levelConfig.AssemblyPoint[0].y));
        _assemblyPoint.Add(new Vector2(_levelConfig.AssemblyPoint[1].x * 0.8f, _levelConfig.AssemblyPoint[1].y));

        battleTime = 0;
    }

    /// <summary>
    /// Only OccupyBuilding and GuardBuilding levels get buildings. The team passed is 8 minus the
    /// battle type's numeric value. That result becomes TeamID and indexes the two-entry team
    /// lists, so it must come out as 0 or 1.
    /// </summary>
    protected void SpawnBuilding()
    {
        if (_levelConfig == null)
        {
            return;
        }
        if (_levelConfig.BattleType == EnumPointBattleType.OccupyBuilding ||
            _levelConfig.BattleType == EnumPointBattleType.GuardBuilding)
        {
            Debug.Log("进入SpawnBuilding");
            CameraController.Instance.ResetCampCameraPos();
            CampGridsManager.Instance.Init();
            LevelBuildingConfig config = DataCenter.Instance.GetConfigData<LevelBuildingConfig>(_levelConfig.buildingId);
            if (config != null)
            {
                List<BuildingProfile> list = config.GetBuildingList();
                SpawnBuilding(list, (byte)(8 - (int)_levelConfig.BattleType));
            }
            else
            {
                Debug.LogError("找不到建筑ID = " + _levelConfig.buildingId);
            }
        }
    }

    /// <summary>
    /// Compares whole AP against the cost. This implementation does not read teamId.
    /// </summary>
    public virtual bool IsDragShipSkillLoaded(int teamId, int cost)
    {
        return CurrentAP >= cost;
    }

    /// <summary>
    /// True for the three PutShip battle types; false while no level config is loaded.
    /// </summary>
    public virtual bool IsDragShipBattle
    {
        get
        {
            if (_levelConfig != null)
            {
                if (_levelConfig.BattleType == EnumPointBattleType.PutShip ||
                _levelConfig.BattleType == EnumPointBattleType.PutShipElite ||
                _levelConfig.BattleType == EnumPointBattleType.PutShipBoss)
                {
                    return true;
                }
            }
            return false;

        }
    }
    /// <summary>
    /// No air war in drag battles, when the level config is missing, or for EX levels.
    /// </summary>
    public virtual bool UseAirWar
    {
        get
        {
            LevelConfig config = DataCenter.Instance.GetConfigData<LevelConfig>(UserManager.Instance.CurrentSelectLevelId);
            return !IsDragShipBattle && config != null && !(config.LevelType == EnumBattleLevelType.EX);
        }
    }

    /// <summary>
    /// Chooses which slot counter GetOneTeamAircraftNumber reads; true here selects
    /// CurrentPlaneNum.
    /// </summary>
    public virtual bool IsRealConsumeAir
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Player control is disabled in drag battles.
    /// </summary>
    public virtual bool IsCanOperator
    {
        get
        {
            return !IsDragShipBattle;
        }
    }

    public bool IsAirWaring()
    {
        return _fsm.curState == BattleStatus.AirWar;
    }

    public virtual List<WarShipProfile> GetWarShipBattleList()
    {
        return UserManager.Instance.GetWarShipBattleList();
    }

    /// <summary>
    /// Creates both teams' sea and air lists only once. Later battles reuse them after
    /// ClearContainer empties them.
    /// </summary>
    protected void InitTeamList()
    {
        if (teamSeaLists == null)
        {
            teamSeaLists = new List<List<IUnitController>>();

            teamSeaLists.Add(new List<IUnitController>());
            teamSeaLists.Add(new List<IUnitController>());
        }

        if (teamAirLists == null)
        {
            teamAirLists = new List<List<IUnitController>>();

            teamAirLists.Add(new List<IUnitController>());
            teamAirLists.Add(new List<IUnitController>());
        }
    }

    /// <summary>
    /// Queues every monster formation of the level with the wave manager and counts all their
    /// monsters into enemyNum at once, skipping ids with no config. Only the manager's first config
    /// is spawned now: zero delay, executed directly rather than through CommandCenter. Later waves
    /// come through RemoveShip and CreateSpwanFleetCommand.
    /// </summary>
    protected void SendEnemySpawnCommand()
    {
        for(int i=0;i< _levelConfig.MonsterList.Count;i++)
        {
            MonsterFormationConfig formationConfig = DataCenter.Instance.GetConfigData<MonsterFormationConfig>(_levelConfig.MonsterList[i]);
            if (formationConfig == null)
            {
                UDebug.LogWarning("MonsterFormationConfig not exist:" + _levelConfig.MonsterList[i]);
                continue;
            }
            enemyNum += formationConfig.MonsterList.Count;
            Singleton<RefreshMonsterManager>.Instance.AddMonsterFormationConfig(formationConfig);
        }
        MonsterFormationConfig config = Singleton<RefreshMonsterManager>.Instance.GetFirstConfig();
        IManagedObj command = ObjectPool.Instance.Get(typeof(SpwanFleetCommand));
        SpwanFleetCommand spwan = (SpwanFleetCommand)command;
        spwan.SetParam(config, this, 0f);
        spwan.Excute();
    }

    /// <summary>
    /// The default fleet comes from the user's battle list and chosen formation.
    /// </summary>
    protected virtual void SpwanPlayerFleet()
    {
        SpwanPlayerFleet(GetWarShipBattleList(), GetBattleForm());
    }

    protected virtual byte GetBattleForm()
    {
        return UserManager.Instance.GetBattleForm();
    }

    /// <summary>
    /// 创建玩家编队
    /// </summary>
    protected virtual void SpwanPlayerFleet(List<WarShipProfile> battleList, byte form)
    {
        // A new BattleFormation replaces team 0's formation before any ship is added. Ships with
        // no HP are skipped and not counted. Each ship is registered, given collision, slotted
        // into the formation and subscribed to OnUnitDeath before Start. Positions are set for the
        // whole list afterwards, because they come from formation slots.
        List<IUnitController> formationList = new List<IUnitController>();

        BattleFormation battleForm = new BattleFormation();
        battleForm.SetFormation(form);
        BattleTool.Formation[0] = battleForm;

        for (int i = 0; i < battleList.Count; i++)
        {
            if (battleList[i].CurrentHp <= 0)
                continue;
            ShipController controller = ShipBuilder.Build(battleList[i], this);
            playerNum++;

            controller.TeamID = 0;
            controller.UnitTransform.Find("Trigger").gameObject.SetActive(true);
            AddUnitToContainer(controller);
            intersectDetector.AddObj(controller);
            formationList.Add(controller);
            AddToFormation(controller, form);

            controller.onDeath += OnUnitDeath;
            
            controller.Start();
        }
        SetTeamPosition(formationList, 0,false);
       
        // The camera focuses the first ship. An empty fleet is logged as an error and the focus is
        // cleared.
        if (formationList.Count > 0)
        {
            CameraController.Instance.FocusTarget = formationList[0].UnitTransform;
        }
        else
        {
            Debug.LogError("创建玩家编队失败 battleList.count == 0");
            CameraController.Instance.FocusTarget = null;
        }

    }

    /// <summary>
    /// Unsubscribes first, so each unit is processed once. A ship gives AP for a kill, runs its
    /// hook, and may end the battle or spawn a wave in RemoveShip. A building goes through
    /// RemoveBuilding, and anything else is treated as an aircraft. If the camera was following the
    /// dead unit, it switches to the first team 0 sea unit, if any remain.
    /// </summary>
    protected void OnUnitDeath(IUnitController unit)
    {
        (unit as UnitControllerBase).onDeath -= OnUnitDeath;

        unitsTransformDic.Remove(unit.UnitTransform);
        if (unit is ShipController)
        {
            RechargeAPFromKill(unit);
            OnShipDeath(unit as ShipController);
            RemoveShip(unit);
        }
        else if (unit is BuildingUnitController)
        {
            OnBuildingDeath(unit as BuildingUnitController);
            RemoveBuilding(unit);
        }
        else
        {
            RemoveAirPlane(unit);
        }

        if (CameraController.Instance.FollowTarget == unit.UnitTransform)
        {
            List<IUnitController> list = BattleTool.Controller.GetAllyList(0, 1);
            if (list.Count > 0)
            {
                CameraController.Instance.FollowTarget = list[0].UnitTransform;
            }
        }
    }

    /// <summary>
    /// Hook for subclasses, called before the ship is removed from the lists.
    /// </summary>
    protected virtual void OnShipDeath(ShipController ship)
    {
    }

    /// <summary>
    /// Hook for subclasses, called before the building is removed from the lists.
    /// </summary>
    protected virtual void OnBuildingDeath(BuildingUnitController building)
    {
    }

    /// <summary>
    /// 创建玩家舰队
    /// </summary>
    public virtual ShipController SpawnPlayerShip(WarShipProfile profile)
    {
        // Places one ship in drag battles. It returns null for a dead profile or when float AP is
        // below the cost, so 4.6 AP cannot pay a cost of 5. The ship stays out of any formation
        // (FormationID -1), appears at the team 0 spawn transform, and the cost is deducted.
        // playerNum is not changed here, since InitData already counted the living profiles.
        // Setting selfDraged stops the CheckSelfDrag timeout.
        if (profile.CurrentHp <= 0)
        {
            //血量为0
            return null;
        }
        if (currentAp < profile.Cost)
        {
            //ap不足
            return null;
        }

        ShipController controller = ShipBuilder.Build(profile, this);
        controller.TeamID = 0;
        controller.FormationID = -1; //脱离编队
        controller.UnitTransform.Find("Trigger").gameObject.SetActive(true);
        AddUnitToContainer(controller);
        intersectDetector.AddObj(controller);

        Transform spawn = GetSpawnPoint(0);
        controller.UnitTransform.position = spawn.position;
        controller.UnitTransform.rotation = spawn.rotation;

        ChangeAP(-profile.Cost);

        CameraController.Instance.FocusTarget = controller.UnitTransform;

        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ShipBorn, controller);

        controller.onDeath += OnUnitDeath;
        controller.Start();
        selfDraged = true;
        BattleUI.Instance.CloseArenaTimeTips();

        if (IsDragShipBattle)
            TriggerEvent(EnumSkillTrigger.SpecShip, controller, controller);

        return controller;
    }

    /// <summary>
    /// Builds one enemy wave from a formation config. Ships still in the previous team 1 formation
    /// are detached permanently before the formation is replaced. When isBoss is 1, only the last
    /// ship in the list is built as the boss. Each ship starts at full HP. After placement, the
    /// plane tables and carrier lists are rebuilt so the air UI includes the new wave.
    /// </summary>
    public void SpwanEnemyFleet(MonsterFormationConfig config)
    {
        bool isBoss = config.isBoss == 1;

        List<WarShipProfile> battleList = new List<WarShipProfile>();
        for (int i = 0; i < config.MonsterList.Count; i++)
        {
            warship_info warshipinfo = new warship_info();
            warshipinfo.warshipTid = config.MonsterList[i];
            MonsterProfile profile = new MonsterProfile(warshipinfo);
            battleList.Add(profile);
        }
        
        BattleFormation enemyLeft = BattleTool.Formation[1];
        if (enemyLeft != null)
        {
            List<ShipController> l = enemyLeft.GetAllShips();
            if (l != null)
            {
                foreach (ShipController sc in l)
                {
                    enemyLeft.RemoveFromFormation(sc);
                    sc.IsLeaveFormationPerpetual = true;
                }
            }
        }

        List<IUnitController> formationList = new List<IUnitController>();


        BattleFormation battleForm = new BattleFormation();
        battleForm.SetFormation(config.form);
        BattleTool.Formation[1] = battleForm;
        for (int i = 0; i < battleList.Count; i++)
        {
            ShipController controller = ShipBuilder.Build(battleList[i], this, isBoss && i == (battleList.Count - 1));
            controller.TeamID = 1;
            controller.UnitTransform.Find("Trigger").gameObject.SetActive(true);
            controller.CurrentHp = controller.MaxHp;
            AddUnitToContainer(controller);
            intersectDetector.AddObj(controller);
            formationList.Add(controller);
            AddToFormation(controller, 0);

            NewVersionVoiceInfo info = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.PVEEnermyAppear, controller.UnitTransform); ;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NewVersionVoice, info);

            controller.onDeath += OnUnitDeath;
            controller.Start();
        }

        SetMonsterFormationPosition(formationList, config.Points );
        ResetPlaneNum();
        GetAircraftCarrierShip();
        UIBase<BattleUI>.Instance.AirState = BattleUI.BattleAirState.Battle;
        GetAllAircraftNumber();
    }

    /// <summary>
    /// With two or more points, the wave is centred on points[0] and faces points[1], and each
    /// ship's slot offset is transformed from that frame. Example: offset (5,0,0) at point (10,20)
    /// facing +z lands at (15,0,20). With fewer points the wave is placed at the enemy spawn
    /// transform instead.
    /// </summary>
    private void SetMonsterFormationPosition(List<IUnitController> formationList ,List<Vector2> points)
    {


        if (points.Count >= 2)
        {
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ShipBorn, formationList);
            formation_position_obj.transform.position = new Vector3(points[0].x, 0, points[0].y);
            formation_position_obj.transform.LookAt(new Vector3(points[1].x, 0, points[1].y));
            for (int i = 0; i < formationList.Count; i++)
            {
                ShipController ship = formationList[i] as ShipController;
                Vector3 relativeVector = BattleTool.Formation[1].GetRelativeVector(0, ship.PositionID);
                Vector3 shipPos = Vector3.zero;
                shipPos = formation_position_obj.transform.TransformPoint(relativeVector);
                formationList[i].UnitTransform.position = shipPos;
                  
                formationList[i].UnitTransform.rotation = formation_position_obj.transform.rotation;

            }

        }
        else
        {
            SetTeamPosition(formationList, 1, false);
        }

    }
    /// <summary>
    /// Spawns the given profiles as team 1 in formation 0 at the enemy spawn point. Unlike
    /// SpwanEnemyFleet, it uses no boss flag or config points and does not refresh plane tables.
    /// </summary>
    public void SpwanEnemyShips(List<WarShipProfile> battleList)
    {
        List<IUnitController> formationList = new List<IUnitController>();

        BattleFormation battleForm = new BattleFormation();
        battleForm.SetFormation(0);
        BattleTool.Formation[1] = battleForm;
        for (int i = 0; i < battleList.Count; i++)
        {
            ShipController controller = ShipBuilder.Build(battleList[i], this);
            controller.TeamID = 1;
            controller.UnitTransform.Find("Trigger").gameObject.SetActive(true);
            controller.CurrentHp = controller.MaxHp;
            AddUnitToContainer(controller);
            intersectDetector.AddObj(controller);
            formationList.Add(controller);
            AddToFormation(controller, 0);

            OldVersionVoiceInfo info = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("Tips_Enermy_Appear", "Ingame_Ship", null, null, controller.UnitTransform.gameObject);

            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.OldVersionVoice, info);

            controller.onDeath += OnUnitDeath;
            controller.Start();

        }
        SetTeamPosition(formationList, 1, false);
    }

    /// <summary>
    /// A non-trap building with no BoxCollider gets one sized at three times its footprint and 5
    /// high: a 2 by 3 footprint gives 6 by 5 by 9. It then starts and joins the unit containers.
    /// Traps stay out of allUnitsList and the team lists; a pooled Trap shape carries their weapon
    /// into the intersect detector. Both kinds go into the area map.
    /// </summary>
    protected void SpawnBuilding(List<BuildingProfile> list, byte team = 0)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            BuildingProfile profile = list[i];
            BuildingUnitController controller = constructionBuilder.Build(profile);
            controller.onDeath += OnUnitDeath;
            controller.TeamID = team;
            if (profile.Class != EnumBuildClassify.Trap)
            {//建筑
                BoxCollider boxCollider = controller.UnitTransform.GetComponent<BoxCollider>();
                if (boxCollider==null)
                {
                    boxCollider = controller.UnitTransform.gameObject.AddComponent<BoxCollider>();
                    boxCollider.size=new Vector3(controller.Size.X*3.0f,5,controller.Size.Y*3.0f);
                }

                controller.Start();
                buildingList.Add(controller);
                AddUnitToContainer(controller);
            }
            else
            {//陷阱 
                trapList.Add(controller);
                Game.Pool.IManagedObj managedObj = ObjectPool.Instance.Get(typeof(Trap));
                Trap trap = (Trap)managedObj;
                trap.SetParam(controller.GetWeapon(), controller.UnitTransform);

                AddBullet(trap);
                //陷阱死亡才调用OnUnitDeath
            }

            intersectDetector.AddObj(controller);
            AddToAreaDic(controller);
        }
        Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.ShipBorn, buildingList);
    }

    /// <summary>
    /// Adds the building to the list of every area it covers, creating lists on demand, and raises
    /// currentArea to the highest area index seen.
    /// </summary>
    private void AddToAreaDic(BuildingUnitController unit)
    {
        HashSet<int> set = unit.Area;
        foreach (int index in set)
        {
            List<IUnitController> list = null;
            buildingAreaDic.TryGetValue(index, out list);
            if (list == null)
            {
                list = new List<IUnitController>();
                buildingAreaDic.Add(index, list);
            }
            list.Add(unit);
            if (index > currentArea)
            {
                currentArea = index;
            }
        }
    }

    /// <summary>
    /// After removing the building from its areas, finds the highest area that still has buildings
    /// and lowers currentArea to it; it never raises it. Example: areas 1, 2 and 3 with currentArea
    /// 3; once no building covers area 3, max is 2 and area 2 buildings become targets. With no
    /// buildings left, currentArea becomes 0.
    /// </summary>
    private void RemoveFromAreaDic(BuildingUnitController unit)
    {
        HashSet<int> set = unit.Area;
        foreach (int index in set)
        {
            unit.End();
            buildingAreaDic[index].Remove(unit);
        }
        int max = 0;
        foreach (KeyValuePair<int, List<IUnitController>> pair in buildingAreaDic)
        {
            if (pair.Value.Count != 0 && pair.Key >= max)
            {
                max = pair.Key;
            }
        }
        if (max < currentArea)
        {
            currentArea = max;
        }
    }

    /// <summary>
    /// Registers a unit in every lookup. TeamID must already be set, since it selects the team
    /// lists, and teamSeaLists must exist. An InstanceID of 0 counts as unassigned and gets the
    /// next id. A duplicate Transform or id makes Dictionary.Add throw.
    /// </summary>
    protected void AddUnitToContainer(IUnitController unit)
    {
        allUnitsList.Add(unit);
        unitsTransformDic.Add(unit.UnitTransform, unit);
        if (unit.InstanceID == 0)
        {
            uint index = GetUnitIndex();
            unit.InstanceID = index;
        }
        unitsIndexDic.Add((long)unit.InstanceID, unit);

        AddToTeamUnitLists(unit);
        AddToTeamTypeLists(unit);
    }

    /// <summary>
    /// Lets the camera go 20% beyond the field, shifted by the camera's base height. Example: field
    /// (100, 50) and base y 30 give limits 90, -150, 90 and -30, in argument order.
    /// </summary>
    protected void SetCameraLimit()
    {
        Vector3 basePos = CameraController.Instance.GetCameraPosition();
        CameraController.Instance.SetFiledLimit(_fieldLimit.x * 1.2f - basePos.y, -_fieldLimit.x * 1.2f - basePos.y,
            _fieldLimit.y * 1.2f + basePos.y, -_fieldLimit.y * 1.2f + basePos.y);
    }

    /// <summary>
    /// Skill use, selection and deselection are delegated to the mediator.
    /// </summary>
    public void UseSkill(ISkill skill)
    {
        mediator.UseSkill(skill);
    }

    public void OnSelectShip(IUnitController unit)
    {
        mediator.OnSelectShip(unit);
    }
    public IUnitController CurSelectShip()
    {
        return mediator.CurSelectShip();
    }
    public void OnCancelSelectShip(IUnitController unit)
    {
        mediator.OnCancelSelectShip(unit);
    }

    /// <summary>
    /// Called through BattleTool.Controller from the AutoBattle setter; switches each living team 0
    /// ShipController to auto battle.
    /// </summary>
    private void startAutoBattle()
    {
        foreach (IUnitController controller in teamSeaLists[0])
        {
            if (controller is ShipController == false || controller.CurrentHp <= 0)
                continue;
            (controller as ShipController).OnAutoBattle();
        }
    }

    /// <summary>
    /// Team mode moves the whole fleet; any other mode moves only the selected ship.
    /// </summary>
    internal void SetMovePosition(Vector3 position, Action calback)
    {

        if (FormationType == EnumFormationType.Team)
            SetFleetMovePosition(position, calback);
        else
            SetShipMovePosition(position, calback);
    }
    /// <summary>
    /// Clears single-ship control on each living team 0 ship. Each one is reset into formation with
    /// slot type 0 unless it left the formation permanently. The move order then goes to the leader
    /// only, and nothing moves when there is no leader.
    /// </summary>
    internal void SetFleetMovePosition(Vector3 position, Action calback)
    {
        if (FormationType != EnumFormationType.Team)
            return;
        foreach (IUnitController controller in teamSeaLists[0])
        {
            if (controller is ShipController == false || controller.CurrentHp <= 0)
                continue;
            ShipController ship = controller as ShipController;
            ship.IsSingleOperating = false;

            if (!ship.IsLeaveFormationPerpetual)
                AddToFormationReset(ship, 0);
        }
        ShipController leader = GetLeader(0);
        if (leader != null && leader.IsLeader)
            leader.SetFleetMovePosition(position, calback);

    }
    /// <summary>
    /// Works only in Single mode with a living own ship selected. The ship leaves its formation if
    /// it is still in one, then moves alone and receives the callback.
    /// </summary>
    internal void SetShipMovePosition(Vector3 position, Action calback)
    {
        if (FormationType != EnumFormationType.Single)
            return;

        if (SelectedShip == null || SelectedShip.TeamID == 1 || SelectedShip.CurrentHp == 0)
            return;
        ShipController ship = SelectedShip as ShipController;
        if (ship.FormationID != -1)
            RemoveFromFormation(ship);
        ship.IsSingleOperating = true;
        ship.SetFleetMovePosition(position, calback);
    }

    /// <summary>
    /// Tells every team 0 ship to converge on the given unit.
    /// </summary>
    internal void SetConvergeTarget(IUnitController ship)
    {
        for (int i = 0; i < teamSeaLists[0].Count; i++)
        {
            if (teamSeaLists[0][i] is ShipController)
                (teamSeaLists[0][i] as ShipController).SetConverge(ship);
        }
    }

    /// <summary>
    /// Returns false while any team 0 ship is taunted and its target is still alive; otherwise
    /// true, including for an empty team.
    /// </summary>
    internal bool CanSetConvergeTarget()
    {
        for (int i = 0; i < teamSeaLists[0].Count; i++)
        {
            if (teamSeaLists[0][i] is ShipController)
            {
                ShipController temp = (ShipController)teamSeaLists[0][i];
                if (temp.IsTaunt)
                {
                    if (temp.Target != null && temp.Target.CurrentHp > 0)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    internal void CancelConvergeTarget(IUnitController ship)
    {
        for (int i = 0; i < teamSeaLists[0].Count; i++)
        {
            if (teamSeaLists[0][i] is ShipController)
                (teamSeaLists[0][i] as ShipController).CancelConverge(ship);
        }
    }

    /// <summary>
    /// Applies the taunt to every ship of the opposite team. Taunting an enemy also cancels the
    /// mediator's converge selection.
    /// </summary>
    internal void SetTauntTarget(IUnitController ship)
    {
        int teamIndex = (ship.TeamID == 0) ? 1 : 0;

        for (int i = 0; i < teamSeaLists[teamIndex].Count; i++)
        {
            if (teamSeaLists[teamIndex][i] is ShipController)
                (teamSeaLists[teamIndex][i] as ShipController).SetTaunt(ship);
        }

        //如果点击的是敌军 要取消选中状态
        if (ship.TeamID == 1)
        {
            mediator.OnCancelConvertShip();
        }
    }

    /// <summary>
    /// Removes the taunt from every ship of the opposite team.
    /// </summary>
    internal void CancelTanueTarget(IUnitController ship)
    {
        int teamIndex = (ship.TeamID == 0) ? 1 : 0;

        for (int i = 0; i < teamSeaLists[teamIndex].Count; i++)
        {
            if (teamSeaLists[teamIndex][i] is ShipController)
                (teamSeaLists[teamIndex][i] as ShipController).CancelTaunt(ship);
        }
    }

    /// <summary>
    /// Virtual so a mode can keep the battle running after all player ships die.
    /// </summary>
    public virtual bool CanEndBattleOnShipClear { get { return true; } }
    /// <summary>
    /// Aircraft join the air list, the type lists and allUnitsList, but not the Transform or id
    /// maps. GetUnitByTransform and GetUnitByIndex therefore return null for them. The unit must be
    /// an AircraftController for the death subscription.
    /// </summary>
    public void AddAirPlane(IUnitController unit)
    {
        (unit as AircraftController).onDeath += OnUnitDeath;

        teamAirLists[unit.TeamID].Add(unit);
        AddToTeamTypeLists(unit);
        allUnitsList.Add(unit);
    }
    /// <summary>
    /// Aircraft missing from allUnitsList are ignored, so a repeated removal does nothing.
    /// </summary>
    public void RemoveAirPlane(IUnitController unit)
    {
        if (!allUnitsList.Contains(unit))
            return;
        teamAirLists[unit.TeamID].Remove(unit);
        RemoveFromTypeDic(unit);
        allUnitsList.Remove(unit);
    }
    /// <summary>
    /// Removes a dead ship from every container and from its formation. For team 0, it mutes 3D
    /// audio and ends the battle as lost when no player ship remains and CanEndBattleOnShipClear
    /// allows it. For team 1, enemyNum reaching 0 ends the battle through DelayEndForCamera, except
    /// in OccupyBuilding levels. Otherwise an empty enemy sea list starts the next wave.
    /// </summary>
    public void RemoveShip(IUnitController unit)
    {
        teamSeaLists[unit.TeamID].Remove(unit);
        ShipController controller = unit as ShipController;
        intersectDetector.RemoveObj(controller);
        controller.reachTarget = null;
        allUnitsList.Remove(unit);
        RemoveFromTypeDic(unit);
        RemoveFromFormation(controller);

        Singleton<Game.Event.EventCenter>.Instance.SendEvent(EnumEventType.ShipRemove, unit);

        if (unit.TeamID == 0)
        {
            playerNum--;
            Singleton<AudioManager>.Instance.SetAll3DMute(true);
            if (playerNum == 0&&CanEndBattleOnShipClear)
            {
                BattleEnd(false);
            }
        }
        else if (unit.TeamID == 1)
        {
            enemyNum--;

            // 关卡找不到，非据点战，敌人为0 则结束战斗
            if (_levelConfig == null || _levelConfig.BattleType != EnumPointBattleType.OccupyBuilding)
            {
                if (enemyNum == 0)
                {
                    Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(DelayEndForCamera(unit));
                    return;
                }
            }

            if (teamSeaLists[unit.TeamID].Count == 0)
            {
                //召唤新的敌军
                if (!BattleUI.Instance.IsCardShown)
                {
                    // While the card UI is not yet shown, the spawn waits in a coroutine. Any
                    // earlier waiting coroutine is stopped first, so only one of them spawns the
                    // next wave.
                    if (SpawnNextCoroutine != null)
                    {
                        CoroutineManager.Instance.StopCoroutine(SpawnNextCoroutine);
                    }
                    SpawnNextCoroutine = Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(DelaySpawnNext());
                }
                else
                {
                    Singleton<RefreshMonsterManager>.Instance.SpawnNext();
                }
            }
        }
    }

    /// <summary>
    /// Checks at each frame end until the card UI is shown, then spawns the next wave and stops.
    /// </summary>
    private IEnumerator DelaySpawnNext()
    {
        while (true)
        {
            if (BattleUI.Instance.IsCardShown)
            {
                Singleton<RefreshMonsterManager>.Instance.SpawnNext();
                yield break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Queues a spawn command on CommandCenter with the ConstDelayTime delay, unlike the first
    /// wave, which runs immediately.
    /// </summary>
    public void CreateSpwanFleetCommand(MonsterFormationConfig config)
    {
        float delaytime = DataCenter.Instance.GetConfigData<ConstConfig>("ConstDelayTime").value;
        IManagedObj command = ObjectPool.Instance.Get(typeof(SpwanFleetCommand));
        SpwanFleetCommand spwan = (SpwanFleetCommand)command;
        spwan.SetParam(config, this, delaytime);
        CommandCenter.Instance.AddCommand(spwan);
    }
    /// <summary>
    /// Sends an ApChange event only for gains made while whole AP is below the cap, then clamps AP
    /// to 0..maxAP. Example: AP 8, cap 10, +5 sends the event with 5 and stores 10; from 8, -3
    /// sends nothing and stores 5. With maxAP 0 the clamp keeps AP at 0.
    /// </summary>
    public static void ChangeAP(int value)
    {
        if ((ushort)currentAp < maxAP && value > 0)
        {
            apInfo.value = value;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ApChange, apInfo);
        }
        currentAp += value;
        currentAp = Mathf.Clamp(currentAp, 0, maxAP);
    }

    /// <summary>
    /// Virtual so a mode can price skill use per unit; this version only changes AP.
    /// </summary>
    public virtual void ChangeApOnUserSkill(IUnitController controller,int value)
    {
        ChangeAP(value);
    }

    /// <summary>
    /// Passes the whole unit list to OnEnemySpawn, not only the enemies.
    /// </summary>
    public void DelayOnEnemySpawn()
    {
        OnEnemySpawn(allUnitsList);
    }

    /// <summary>
    /// Removes the building from the containers and the area map. When the last building goes, the
    /// result depends on the level. With no level config, the battle ends as won through
    /// DelayEndForCamera. In OccupyBuilding, the state first switches to Result, then the same
    /// delayed win follows. In GuardBuilding, the battle ends as lost.
    /// </summary>
    public void RemoveBuilding(IUnitController unit)
    {
        teamSeaLists[unit.TeamID].Remove(unit);
        BuildingUnitController controller = unit as BuildingUnitController;
        intersectDetector.RemoveObj(controller);
        buildingList.Remove(controller);
        RemoveFromAreaDic(controller);

        allUnitsList.Remove(unit);
        RemoveFromTypeDic(unit);
        Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.ShipRemove, unit);

        if (buildingList.Count == 0)
        {
            if (_levelConfig == null)
            {
                Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(DelayEndForCamera(unit));
            }
            else if (_levelConfig.BattleType == EnumPointBattleType.OccupyBuilding)
            {
                if (_fsm != null)
                {
                    _fsm.ChangeState(BattleStatus.Result);
                }
                Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(DelayEndForCamera(unit));
            }
            else if (_levelConfig.BattleType == EnumPointBattleType.GuardBuilding)
            {
                BattleEnd(false);
            }
        }
    }
    protected virtual void OnEnemySpawn(List<IUnitController> enemies)
    {
    }

    /// <summary>
    /// Places each ship at its formation slot relative to the team's spawn transform and copies the
    /// spawn rotation; nothing happens without a formation. Tutorial mode adds 10 units of x per
    /// index, so the third ship shifts by 20. Every entry must be a ShipController.
    /// </summary>
    protected void SetTeamPosition(List<IUnitController> list, byte teamId , bool isTutorial = false)
    {
        if (BattleTool.Formation[teamId] == null)
            return;
        Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.ShipBorn, list);
        Transform spawn = GetSpawnPoint(teamId);
        for (int i = 0; i < list.Count; i++)
        {
            ShipController ship = list[i] as ShipController;
            Vector3 relativeVector = BattleTool.Formation[teamId].GetRelativeVector(0, ship.PositionID);
            Vector3 shipPos = Vector3.zero;
            if (isTutorial)
            {
                shipPos = spawn.TransformPoint(relativeVector) + new Vector3(10 * i, 0, 0);
            }
            else
            {
                shipPos = spawn.TransformPoint(relativeVector);

            }
            list[i].UnitTransform.position = shipPos;
            list[i].UnitTransform.rotation = spawn.rotation;

        }
    }

    /// <summary>
    /// Moves the scene objects named PlayerSpawn and EnemySpawn to their config spawn points and
    /// turns each toward its assembly point. It returns the player transform for teamId 0 and the
    /// enemy transform for any other value. Both objects must exist in the scene.
    /// </summary>
    protected virtual Transform GetSpawnPoint(byte teamId = 0)
    {
        Vector2 spawnPos = SpawnPoint[teamId];
        Transform player = GameObject.Find("PlayerSpawn").transform;
        Transform enemy = GameObject.Find("EnemySpawn").transform;
        //敌我部署位置，战斗开始的起始位置
        player.position = new Vector3(SpawnPoint[0].x, 0, SpawnPoint[0].y);
        enemy.position = new Vector3(SpawnPoint[1].x, 0, SpawnPoint[1].y);

        //两方阵地朝向互相朝向的集结点的朝向
        player.LookAt(new Vector3(_assemblyPoint[0].x, 0, _assemblyPoint[0].y));
        enemy.LookAt(new Vector3(_assemblyPoint[1].x, 0, _assemblyPoint[1].y));


        Transform spawn = null;
        if (teamId == 0)
        {
            //实际玩家出生点
            spawn = player;
        }
        else
        {
            //实际敌人出生
            spawn = enemy;
        }
        return spawn;
    }

    /// <summary>
    /// TeamID indexes teamSeaLists directly, so it must be 0 or 1.
    /// </summary>
    protected void AddToTeamUnitLists(IUnitController unit)
    {
        teamSeaLists[unit.TeamID].Add(unit);
    }

    /// <summary>
    /// Creates the two team dictionaries on first use, then each type's list on demand.
    /// </summary>
    protected void AddToTeamTypeLists(IUnitController unit)
    {
        if (teamTypeLists.Count == 0)
        {
            teamTypeLists.Add(new Dictionary<byte, List<IUnitController>>());
            teamTypeLists.Add(new Dictionary<byte, List<IUnitController>>());
        }

        Dictionary<byte, List<IUnitController>> dic = teamTypeLists[unit.TeamID];
        if (!dic.ContainsKey(unit.UnitType))
        {
            dic.Add(unit.UnitType, new List<IUnitController>());
        }
        dic[unit.UnitType].Add(unit);
    }

    /// <summary>
    /// The state machine runs only after Enter has created it.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (_fsm != null)
            _fsm.Update();
    }

    /// <summary>
    /// Adds recoveryAp per second of battle time while AP is below the cap; with maxAP 0 nothing is
    /// added. Example: recoveryAp 0.5 and a 0.2 s frame add 0.1 AP.
    /// </summary>
    protected virtual void RechargeAP()
    {
        if (currentAp < maxAP)
        {
            currentAp += TimeManager.DeltaTime * recoveryAp;
        }
    }

    /// <summary>
    /// Works only in AP battles and only for dead enemy ships. It grants the constant configured
    /// for the ship's class; unlisted classes grant nothing.
    /// </summary>
    protected virtual void RechargeAPFromKill(IUnitController unit)
    {
        if (maxAP <= 0)
        {
            return;
        }

        if (unit.TeamID == 0)
            return;

        ShipController sc = unit as ShipController;

        switch (sc.Class)
        {
            case ShipType.Quzhu:
                //目前是一个定值 
                ChangeAP((int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstRechargeDD").value);
                break;
            case ShipType.Qingzhu:
                ChangeAP((int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstRechargeCL").value);
                break;
            case ShipType.Zhongzhu:
                ChangeAP((int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstRechargeCA").value);
                break;
            case ShipType.Zhanlie:
                ChangeAP((int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstRechargeBB").value);
                break;
            case ShipType.Qinghang:
                ChangeAP((int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstRechargeCVL").value);
                break;
            case ShipType.Zhanghang:
                ChangeAP((int)DataCenter.Instance.GetConfigData<ConstConfig>("ConstRechargeCV").value);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// For each whole second of battle time, decrements the limit, sends BattleTime, and calls
    /// OnTimeEnd at 0. The tick is reset to 0, so any remainder over the second is dropped.
    /// </summary>
    protected void UpdateBattleTime()
    {
        tick += TimeManager.DeltaTime;
        if (tick >= 1.0f)
        {
            tick = 0;
            --_timeLimit;

            Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.BattleTime);
            if (_timeLimit == 0)
            {
                OnTimeEnd();
            }
        }
    }

    /// <summary>
    /// Gives no result when no player ship is left. GuardBuilding levels are won on timeout; all
    /// other levels, and a missing config, are lost.
    /// </summary>
    protected virtual void OnTimeEnd()
    {
        if (playerNum == 0)
        {
            return;
        }
        if (_levelConfig == null)
        {
            BattleEnd(false);
        }
        else if (_levelConfig.BattleType == EnumPointBattleType.GuardBuilding)
        {
            BattleEnd(true);
        }
        else
        {
            BattleEnd(false);
        }
    }
    /// <summary>
    /// _spawnPoint gets a new list instead of Clear, because InitData made it the level config's
    /// own list and clearing would empty that config. BattleTool formations are cleared and set to
    /// null, so the next battle builds fresh ones.
    /// </summary>
    protected void ClearContainer()
    {
        _spawnPoint = new List<Vector2>();
        _assemblyPoint.Clear();
        allUnitsList.Clear();
        unitsTransformDic.Clear();
        unitsIndexDic.Clear();

        buildingList.Clear();
        trapList.Clear();

        foreach (Dictionary<byte, List<IUnitController>> dic in teamTypeLists)
        {
            foreach (List<IUnitController> list in dic.Values)
            {
                list.Clear();
            }
        }
        teamTypeLists.Clear();

        for (int i = 0; i < teamSeaLists.Count; i++)
        {
            teamSeaLists[i].Clear();
        }

        for (int i = 0; i < teamAirLists.Count; i++)
        {
            teamAirLists[i].Clear();
        }

        intersectDetector.Clear();
        tempEnemyList.Clear();
        for (int i = 0; i < BattleTool.Formation.Length; ++i)
        {
            if (BattleTool.Formation[i] != null)
            {
                BattleTool.Formation[i].Clear();
                BattleTool.Formation[i] = null;
            }
        }
    }

    protected virtual void OnControllerExit()
    {
    }

    /// <summary>
    /// Sends a retreat order for the selected ship through the frame order queue rather than acting
    /// immediately.
    /// </summary>
    public void RetreatShip()
    {
        if (SelectedShip == null)
            return;
        ShipController selectedShip = SelectedShip as ShipController;

        RetreatOrder order = new RetreatOrder();
        order.TargetId = (long)selectedShip.InstanceID;
        FrameEventCenter.Instance.AddOrder(order);
    }

    /// <summary>
    /// Resolves one weapon hit; a dead victim is ignored. An immune victim or a miss reports 0
    /// damage, and a miss also fires MissSuc on the victim. For a hit, damage is computed, adjusted
    /// by CauseOrGetDamage, and taken from the shield first. Example: 30 damage against a 50 shield
    /// leaves shield 20 and HP unchanged; 80 damage leaves shield 0 and costs 30 HP. Triggers see
    /// the HP after the hit, so a lethal hit fires Kill.
    /// </summary>
    public void UnitAttack(IUnitController attacker, IUnitController victim, IWeaponController weapon, bool isHit)
    {
        if (victim.CurrentHp <= 0)
        {
            return;
        }

        AttackInfo info = new AttackInfo();

        info.attacker = attacker;
        info.victim = victim;
        info.isHit = isHit;

        bool isImmune = BattleTool.IsImmune(victim);

        info.isImmune = isImmune;
        if (!isImmune)
        {
            if (isHit == false)
            {//未击中，无伤害
                info.damage = 0;
                Singleton<EventCenter>.Instance.SendEvent(EnumEventType.AttackInfo, info);
                TriggerEvent(EnumSkillTrigger.MissSuc, victim, attacker);
                return;
            }

            int damage = BattleTool.CalculateDamage(attacker, victim, weapon);

            damage = BattleTool.CauseOrGetDamage(attacker, victim, damage);

            int shield = (int)victim.GetPropertyAddOn(EnumBuffType.Sheild);

            int absorb = 0;
            if (damage <= shield)
            {//指向盾
                absorb = damage;
                damage = 0;
                victim.SetPropertyAddOn(EnumBuffType.Sheild, shield - absorb);
            }
            else
            {//溢出，扣血
                damage -= shield;
                victim.SetPropertyAddOn(EnumBuffType.Sheild, 0);
            }

            victim.CurrentHp -= damage;
            info.damage = damage;
            info.absorb = absorb;

            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.AttackInfo, info);

            DoTriggerByWeaponDamage(attacker, victim, weapon, damage);
            AddDamageOfAttacker(attacker, info.damage);

            victim.CheckDeath();
        }
        else
        {
            info.damage = 0;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.AttackInfo, info);
        }
    }

    /// <summary>
    /// 包含常量计算
    /// </summary>
    private int UnitDoSkillContainSub(IUnitController attacker, IUnitController victim, ISkill skill)
    {
        // Returns a signed total: negative for damage, positive for healing, summed over the skill
        // and its sub-skills recursively. Example: a FixedRecover of 10 with a PercentDamage child
        // worth 40 gives 10 - 40 = -30. Other effect types add 0, but their children still count.
        if (victim == null || victim.CurrentHp <= 0)
        {
            return 0;
        }

        int damage = 0;

        switch (skill.SkillEffect)
        {
            case EnumSkillEffect.FixedRecover:
                damage = (int)skill.Value;
                break;
            case EnumSkillEffect.FixedDamage:
                //重新计算怪物伤害，设计过于复杂根据不同技能结果会有不同的伤害
                damage = -BattleTool.CalculateFixDamage(attacker, victim, skill);
                break;
            case EnumSkillEffect.PercentDamage:
                damage = -BattleTool.CalculateDamage(attacker, victim, skill);
                break;
            case EnumSkillEffect.PercentRecover:
                damage = BattleTool.CalculateDamage(attacker, victim, skill);
                break;
            default:
                break;
        }

        ISkill[] childSkills = skill.SubSkills;

        if (childSkills == null)
        {
            return damage;
        }
        for (int i = 0; i < childSkills.Length; ++i)
        {
            damage += UnitDoSkillContainSub(attacker, victim, childSkills[i]);
        }

        return damage;
    }

    /// <summary>
    /// SkillDone is sent before any check, even for a dead or missing victim. A negative total is
    /// damage and goes through the same shield steps as UnitAttack. A zero or positive total heals
    /// without a shield step. Totals are credited as absolute values, so healing also adds to
    /// totalDamage. Buffs are cast only if the victim survives.
    /// </summary>
    public void UnitDoSkill(IUnitController attacker, IUnitController victim, ISkill skill)
    {
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.SkillDone, skill);

        if (victim == null || victim.CurrentHp <= 0)
        {
            return;
        }

        SkillInfo info = new SkillInfo();

        info.attacker = attacker;
        info.victim = victim;

        bool isImmune = BattleTool.IsImmune(victim, skill);

        info.isImmune = isImmune;
        int value = 0;
        if (!isImmune)
        {
            value = UnitDoSkillContainSub(attacker, victim, skill);

            if (value < 0)
            {
                int damage = Mathf.Abs(value);

                damage = BattleTool.CauseOrGetDamage(attacker, victim, damage);

                int shield = (int)victim.GetPropertyAddOn(EnumBuffType.Sheild);

                int absorb = 0;
                if (damage <= shield)
                {
                    //指向护盾
                    absorb = damage;
                    damage = 0;
                    victim.SetPropertyAddOn(EnumBuffType.Sheild, shield - absorb);
                }
                else
                {//溢出，扣血
                    damage -= shield;
                    victim.SetPropertyAddOn(EnumBuffType.Sheild, 0);
                }

                victim.CurrentHp -= damage;
                info.value = -damage;
                info.absorb = absorb;

                DoTriggerBySkillDamage(attacker, victim, skill, damage);
            }
            else
            {
                victim.CurrentHp += value;
                info.value = value;
                info.absorb = 0;
            }
            AddDamageOfAttacker(attacker, info.value);
        }

        info.skill = skill;
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.SkillInfo, info);

        victim.CheckDeath();
        if (victim.CurrentHp <= 0)
        {
            return;
        }
        skill.CastBuff(victim);
    }

    /// <summary>
    /// Credits only ShipController attackers; when the attacker is also a HangarController, its
    /// owning controller gets the credit. Amounts are added as absolute values, so -30 and +12
    /// total 42.
    /// </summary>
    protected void AddDamageOfAttacker(IUnitController attacker, float damage)
    {
        if (attacker is ShipController == false)
        {
            return;
        }

        IUnitController author = attacker;
        if (attacker is HangarController)
        {
            HangarController hanger = attacker as HangarController;
            author = hanger.Controller;
        }

        if (totalDamage.ContainsKey(author.InstanceID))
        {
            totalDamage[author.InstanceID] += Mathf.Abs(damage);
        }
        else
        {
            totalDamage[author.InstanceID] = Mathf.Abs(damage);
        }
    }

    /// <summary>
    /// Returns 0 for ships that never dealt damage.
    /// </summary>
    public float GetDamageOfAttacker(ulong instanceId)
    {
        return totalDamage.ContainsKey(instanceId) ? totalDamage[instanceId] : 0;
    }

    /// <summary>
    /// Fires no triggers without an attacker. While the victim lives, fires a hit trigger chosen by
    /// animation type, then the shared DoDamage triggers.
    /// </summary>
    protected void DoTriggerBySkillDamage(IUnitController attacker, IUnitController victim, ISkill skill, int damage)
    {
        if (attacker == null)
        {
            return;
        }

        if (victim.CurrentHp > 0)
        {
            switch (skill.AnimationType)
            {
                case EnumSkillAnimType.Gun:
                case EnumSkillAnimType.Bomber:
                    TriggerEvent(EnumSkillTrigger.HitGun, attacker, victim);
                    break;
                case EnumSkillAnimType.Torpedo:
                case EnumSkillAnimType.TorpedoPlane:
                    TriggerEvent(EnumSkillTrigger.HitTorpedo, attacker, victim);
                    break;
                case EnumSkillAnimType.AA:
                    TriggerEvent(EnumSkillTrigger.HitAA, attacker, victim);
                    break;
            }
        }

        DoDamage(attacker, victim, damage);
    }

    /// <summary>
    /// While the victim lives, maps weapon types into gun, torpedo and anti-air hit triggers, then
    /// runs the shared DoDamage triggers.
    /// </summary>
    protected void DoTriggerByWeaponDamage(IUnitController attacker, IUnitController victim, IWeaponController weapon, int damage)
    {
        if (victim.CurrentHp > 0)
        {
            switch (weapon.WeaponType)
            {
                case EnumWeaponType.Gun:
                case EnumWeaponType.Bomber:
                case EnumWeaponType.LineGun:
                    TriggerEvent(EnumSkillTrigger.HitGun, attacker, victim);
                    break;
                case EnumWeaponType.Torpedo:
                case EnumWeaponType.TorpedoPlane:
                    TriggerEvent(EnumSkillTrigger.HitTorpedo, attacker, victim);
                    break;
                case EnumWeaponType.AA:
                case EnumWeaponType.Fighter:
                    TriggerEvent(EnumSkillTrigger.HitAA, attacker, victim);
                    break;
            }
        }

        DoDamage(attacker, victim, damage);
    }

    /// <summary>
    /// For a living victim it fires, in order: Hit on the attacker, then Hp when HP was lost, then
    /// HitNum on the victim with value 1. Ship-on-ship hits add two class triggers: one on the
    /// attacker naming the victim's class, and one on the victim naming the attacker's. For a dead
    /// victim only Kill fires, on the attacker with no parameter.
    /// </summary>
    protected void DoDamage(IUnitController attacker, IUnitController victim, int damage)
    {
        if (victim.CurrentHp > 0)
        {
            TriggerEvent(EnumSkillTrigger.Hit, attacker, victim);
            if (damage > 0)
            {
                TriggerEvent(EnumSkillTrigger.Hp, attacker, victim);
            }
            TriggerEvent(EnumSkillTrigger.HitNum, victim, null, 1);

            if (attacker is ShipController && victim is ShipController)
            {
                ShipController sc = victim as ShipController;
                switch (sc.Class)
                {
                    case ShipType.Qingzhu:
                        TriggerEvent(EnumSkillTrigger.ATTQingXun, attacker, victim);
                        break;
                    case ShipType.Zhongzhu:
                        TriggerEvent(EnumSkillTrigger.ATTZhongXun, attacker, victim);
                        break;
                    case ShipType.Quzhu:
                        TriggerEvent(EnumSkillTrigger.ATTQuZhu, attacker, victim);
                        break;
                    case ShipType.Zhanlie:
                        TriggerEvent(EnumSkillTrigger.ATTZhanlie, attacker, victim);
                        break;
                    case ShipType.Qinghang:
                        TriggerEvent(EnumSkillTrigger.ATTQingHang, attacker, victim);
                        break;
                    case ShipType.Zhanghang:
                        TriggerEvent(EnumSkillTrigger.ATTZhengHang, attacker, victim);
                        break;
                    default:
                        break;
                }
                
                sc = attacker as ShipController;

                switch (sc.Class)
                {
                    case ShipType.Qingzhu:
                        TriggerEvent(EnumSkillTrigger.HitQingXun, victim, attacker);
                        break;
                    case ShipType.Zhongzhu:
                        TriggerEvent(EnumSkillTrigger.HitZhongXun, victim, attacker);
                        break;
                    case ShipType.Quzhu:
                        TriggerEvent(EnumSkillTrigger.HitQuZhu, victim, attacker);
                        break;
                    case ShipType.Zhanlie:
                        TriggerEvent(EnumSkillTrigger.HitZhanLie, victim, attacker);
                        break;
                    case ShipType.Qinghang:
                        TriggerEvent(EnumSkillTrigger.HitQingHang, victim, attacker);
                        break;
                    case ShipType.Zhanghang:
                        TriggerEvent(EnumSkillTrigger.HitZhengHang, victim, attacker);
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            TriggerEvent(EnumSkillTrigger.Kill, attacker, null);
        }
    }

    /// <summary>
    /// Builds the trigger struct and hands it to the user unit. A null user is ignored.
    /// </summary>
    protected void TriggerEvent(EnumSkillTrigger triggerType, IUnitController user, IUnitController param, int value = 0)
    {
        if (user == null)
        {
            return;
        }

        TriggerEvent mEvent = default(TriggerEvent);
        mEvent.triggerType = triggerType;
        mEvent.param = param;
        mEvent.value = value;
        user.TriggerEvent(mEvent);
    }

    /// <summary>
    /// Fires SpecShip on every sea unit of both teams, with the unit itself as parameter.
    /// </summary>
    protected void CheckSpecShipTriggerEvent()
    {
        
        foreach (List<IUnitController> ictList in teamSeaLists)
        {
            foreach(IUnitController ict in ictList)
            {
                TriggerEvent(EnumSkillTrigger.SpecShip, ict, ict);
            }
        }
    }

    /// <summary>
    /// Applies buff damage straight to HP, with no immunity, shield or trigger step. The event
    /// reports the attacker's active skill, so attacker must not be null.
    /// </summary>
    public void BuffDoDamage(IUnitController attacker, IUnitController victim, IBuff buff, int damage)
    {
        if (victim.CurrentHp <= 0)
        {
            return;
        }
        victim.CurrentHp -= damage;

        SkillInfo info = new SkillInfo();

        info.attacker = attacker;
        info.victim = victim;
        info.value = -damage;
        info.skill = attacker.ActiveSkill;
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.ConstantDamage, info);

        victim.CheckDeath();
    }

    /// <summary>
    /// Pre-increments, so ids start at 1 after Prepare and 0 stays free as the unassigned marker.
    /// </summary>
    protected uint GetUnitIndex()
    {
        ++unitIndex;
        return unitIndex;
    }

    /// <summary>
    /// Bullets and traps take part in collision tests without being registered as units.
    /// </summary>
    public void AddBullet(IShape2DObj bullet)
    {
        intersectDetector.AddObj(bullet);
    }

    public void RemoveBullet(IShape2DObj bullet)
    {
        intersectDetector.RemoveObj(bullet);
    }

    /// <summary>
    /// Returns null when no unit is registered for the transform; aircraft are not registered.
    /// </summary>
    public IUnitController GetUnitByTransform(Transform trans)
    {
        IUnitController controller = null;
        unitsTransformDic.TryGetValue(trans, out controller);
        return controller;
    }

    public IUnitController GetUnitByIndex(long id)
    {
        IUnitController controller = null;
        unitsIndexDic.TryGetValue(id, out controller);
        return controller;
    }

    /// <summary>
    /// Turns the caller's team into the opposite one: 1 gives 0, any other value gives 1. Type 1
    /// returns the sea list and any other type the air list. The live list is returned, not a copy.
    /// </summary>
    public List<IUnitController> GetEnemyList(int teamId = 0, byte type = 1)
    {
        if (teamId == 1)
        {
            teamId = 0;
        }
        else
        {
            teamId = 1;
        }
        List<IUnitController> list = null;
        if (type == 1)
            list = teamSeaLists[teamId];
        else
            list = teamAirLists[teamId];
        return list;
    }

    /// <summary>
    /// Same lookup as GetEnemyList but for the given team itself; it also returns the live list.
    /// </summary>
    public List<IUnitController> GetAllyList(int teamId, byte type = 1)
    {
        List<IUnitController> list = null;
        if (type == 1)
            list = teamSeaLists[teamId];
        else
            list = teamAirLists[teamId];

        return list;
    }

    /// <summary>
    /// Returns null if the opposite team's type dictionary does not exist yet. Buildings are kept
    /// only if they cover currentArea; other units always pass. The result is the shared
    /// tempEnemyList.
    /// </summary>
    public List<IUnitController> GetTypeEnemyList(int teamId, byte type)
    {
        if (teamId == 1)
        {
            teamId = 0;
        }
        else
        {
            teamId = 1;
        }

        if (teamId > teamTypeLists.Count-1)
            return null;

        Dictionary<byte, List<IUnitController>> dic = teamTypeLists[teamId];
        tempEnemyList.Clear();
        List<IUnitController> list = null;
        dic.TryGetValue(type, out list);
        //有可能还没有建筑
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                IUnitController unit = list[i];
                if (IsAreaAvailable(unit))
                {
                    tempEnemyList.Add(unit);
                }
            }
        }

        return tempEnemyList;
    }

    private bool IsAreaAvailable(IUnitController unit)
    {
        if (unit is BuildingUnitController)
        {
            BuildingUnitController building = unit as BuildingUnitController;
            if (building.Area.Contains(currentArea))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Empties the grid cells and the area map, clears building and trap models, and resets
    /// currentArea to 0 for the next battle.
    /// </summary>
    protected void ClearBuilding()
    {
        CampGridsManager.Instance.ClearAllCellContent();
        foreach (List<IUnitController> list in buildingAreaDic.Values)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                list[i] = null;
            }
            list.Clear();
        }
        buildingAreaDic.Clear();
        constructionBuilder.ClearAllBuildingModel(buildingList);
        constructionBuilder.ClearAllBuildingModel(trapList);
        currentArea = 0;
    }

    /// <summary>
    /// Returns Vector3.zero when the team has no formation.
    /// </summary>
    public Vector3 GetFormationCenter(int team)
    {
        if (BattleTool.Formation[team] == null)
        {
            return Vector3.zero;
        }

        return BattleTool.Formation[team].GetFormationCenter();
    }

    /// <summary>
    /// Returns the squared distance between both formation centres, or 0 if either formation is
    /// missing. Example: centres 3 and 4 apart on two axes give 25.
    /// </summary>
    public float GetFormationDis()
    {
        if (BattleTool.Formation[0] == null || BattleTool.Formation[1] == null)
        {
            return 0;
        }
        return Vector3.SqrMagnitude(BattleTool.Formation[0].GetFormationCenter() - BattleTool.Formation[1].GetFormationCenter());
    }

    public void RemoveFromFormation(ShipController ship)
    {
        if (BattleTool.Formation[ship.TeamID] == null)
        {
            return;
        }

        BattleTool.Formation[ship.TeamID].RemoveFromFormation(ship);
    }

    public ShipController GetLeader(int team)
    {
        if (BattleTool.Formation[team] == null)
        {
            return null;
        }

        return BattleTool.Formation[team].GetLeader();
    }

    public void AddToFormation(ShipController ship, byte formType)
    {
        if (BattleTool.Formation[ship.TeamID] == null)
        {
            return;
        }
        BattleTool.Formation[ship.TeamID].AddToFormation(ship, formType);
    }

    public void AddToFormationReset(ShipController ship, byte formType = 0)
    {
        if (BattleTool.Formation[ship.TeamID] == null)
        {
            return;
        }

        BattleTool.Formation[ship.TeamID].AddToFormationReset(ship, formType);
    }

    public float GetFormationSpeed(int team)
    {
        if (BattleTool.Formation[team] == null)
        {
            return 0;
        }

        return BattleTool.Formation[team].GetFormationSpeed();
    }

    public float GetFormationVision(int team)
    {
        if (BattleTool.Formation[team] == null)
        {
            return 0;
        }

        return BattleTool.Formation[team].GetFormationVision();
    }

    public bool DoesPlayerHaveShips()
    {
        return teamSeaLists[0].Count > 0;
    }

    /// <summary>
    /// Checks the opposite team's formation, using the same team flip as GetEnemyList.
    /// </summary>
    public bool IsEnemyFormationExist(int team)
    {
        if (team == 1)
        {
            team = 0;
        }
        else
        {
            team = 1;
        }
        if (BattleTool.Formation[team] == null)
        {
            return false;
        }
        return BattleTool.Formation[team].IsExist();
    }

    /// <summary>
    /// Returns the ship's slot offset relative to the leader's slot in the leader's team formation.
    /// </summary>
    public Vector3 GetRelativeVector(ShipController leader, ShipController ship)
    {
        if (BattleTool.Formation[leader.TeamID] == null)
        {
            return Vector3.zero;
        }

        return BattleTool.Formation[leader.TeamID].GetRelativeVector(leader.PositionID, ship.PositionID);
    }

    /// <summary>
    /// Assumes AddToTeamTypeLists added the unit; an unknown type key throws.
    /// </summary>
    protected void RemoveFromTypeDic(IUnitController unit)
    {
        Dictionary<byte, List<IUnitController>> dic = teamTypeLists[unit.TeamID];
        List<IUnitController> list = dic[unit.UnitType];
        list.Remove(unit);
    }

    /// <summary>
    /// Virtual entry point for ending a battle; maps the flag to a win or fail result code.
    /// </summary>
    public virtual void BattleEnd(bool isWin)
    {
        DoBattleEnd(isWin ? BattleTool.BattleResult_Win : BattleTool.BattleResult_Fail);
    }

    public void BattleEndDebug()
    {
        DoBattleEnd(BattleTool.BattleResult_DebugWin);
    }

    /// <summary>
    /// Clears the air war first, moves to Result (which hides horizons), broadcasts BattleEnd, then
    /// hands the result code to the mediator.
    /// </summary>
    private void DoBattleEnd(int resultType)
    {
        Singleton<BattleAirWarManager>.Instance.Clear();

        if (_fsm != null)
        {
            _fsm.ChangeState(BattleStatus.Result);
        }
       
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BattleEnd);

        mediator.BattleEnd(resultType);
    }

    /// <summary>
    /// Freezes input and UI, has the camera follow the given unit, and ends the battle as won at
    /// once. Waiting ConstFinishTime seconds only delays muting 3D audio and unlocking camera
    /// movement.
    /// </summary>
    protected IEnumerator DelayEndForCamera(IUnitController unit)
    {
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FreezeBattleInput, true);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BattleEndFollowCamera, unit);
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FreezeAllBattleUI, true);

        CameraController.Instance.IsAllowMove = false;
        BattleEnd(true);

        yield return StaticCoroutine.WaitForSecond(DataCenter.Instance.GetConfigData<ConstConfig>("ConstFinishTime").value);

        Singleton<AudioManager>.Instance.SetAll3DMute(true);
        //解除禁用框
        CameraController.Instance.IsAllowMove = true;
    }

    protected virtual void UpdateExtend ()
    {
        CheckSelfDrag();
    }

    /// <summary>
    /// Runs in drag battles until the player places a ship, checking once per second of battle
    /// time. Past 30 s it shows one tip. From 50 s it shows a countdown of 60 minus whole elapsed
    /// seconds, so 52.4 s shows 8. Past 61 s the battle is lost.
    /// </summary>
    protected void CheckSelfDrag()
    {
        if (selfDraged)
        {
            return;
        }

        if (!IsDragShipBattle)
        {
            return;
        }

        if (TimeManager.Instance.BattleTime - checkDragLastTime < 1.0f)
        {
            return;
        }

        checkDragLastTime = TimeManager.Instance.BattleTime;

        if (checkDragLastTime - battleStartTime > 61.0f)
        {
            BattleUI.Instance.CloseArenaTimeTips();
            BattleEnd(false);
        }
        else if (checkDragLastTime - battleStartTime >= 50.0f)
        {
            int timeLeft = 60 - (int)(checkDragLastTime - battleStartTime);
            BattleUI.Instance.ShowArenaTimeTips(1, timeLeft);
        }
        else if (!selfTiped && checkDragLastTime - battleStartTime > 30.0f)
        {
            BattleUI.Instance.ShowArenaTimeTips(1, 30, 3.0f);
            selfTiped = true;
        }
    }

    /// <summary>
    /// Forwards the event unchanged as BattleCameraMode.
    /// </summary>
    public void FirstPlayerShotMode(GameEvent mEvent)
    {
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.BattleCameraMode, mEvent);
    }

    /// <summary>
    /// Tears down in this order: listeners and net handlers, unit End calls, state machine
    /// delegates, loaded assets, then static AP and counters, containers, commands and buildings.
    /// Static fields are reset here because they would otherwise carry over to the next battle's
    /// controller. formation_position_obj is destroyed last.
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        Singleton<RefreshMonsterManager>.Instance.End();
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.AircraftDown, AircraftDown);
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.NetErrorToPauseGame, NetErrorToPauseGameHandler);
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.PauseGame, PauseGame);
        NetCore.Instance.UnRegisterHandler(NetProto.Api.ENetMsgId.warchip_lock_success_ack, GetDockLockSuccess);
        NetCore.Instance.UnRegisterHandler(NetProto.Api.ENetMsgId.warchip_lock_faild_ack, GetDockLockFailed);

        for (int i = 0; i < allUnitsList.Count; ++i)
        {
            allUnitsList[i].End();
        }


        if (_fsm != null)
        {
            _fsm[BattleStatus.Prepare].onEnterAction -= OnEnterPrepare;

            _fsm[BattleStatus.AirWar].onEnterAction -= OnEnterAirWar;
            _fsm[BattleStatus.AirWar].onUpdateAction -= OnUpdateAirWar;
            _fsm[BattleStatus.AirWar].onUpdateAction -= UpdateToBattle;
            _fsm[BattleStatus.AirWar].onExitAction -= OnExitAirWar;

            _fsm[BattleStatus.Battle].onEnterAction -= OnEnterBattle;
            _fsm[BattleStatus.Battle].onUpdateAction -= OnUpdateBattle;
            _fsm[BattleStatus.Battle].onUpdateAction -= UpdateToBattle;

            _fsm[BattleStatus.Pause].onEnterAction -= OnEnterPause;
            _fsm[BattleStatus.Pause].onUpdateAction -= OnUpdatePause;
            _fsm[BattleStatus.Pause].onUpdateAction -= UpdateToBattle;
            _fsm[BattleStatus.Pause].onExitAction -= OnExitPause;

            _fsm[BattleStatus.Result].onEnterAction -= OnEnterResult;
            _fsm.End();
        }

        if (_fx_weather != null)
        {
            AssetManager.DeleteAsset(_fx_weather);
        }

        // The water asset and its bundle are unloaded only when a water asset was configured.
        if (_waterObj != null && _portAttrConfig.watercoler != "null")
        {
            AssetManager.DeleteAsset(_waterObj);
            AssetManager.Unload(_portAttrConfig.watercoler, false);
        }
        BattleTool.RemoveAllAddionObjs();

        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
        currentAp = 0;
        maxAP = 0;
        enemyNum = 0;
        playerNum = 0;
        SkillManager.Instance.Exit();
        battleEffect.Exit();
        ClearContainer();
        CommandCenter.Instance.Clear();
        selectShip = null;
        // The setter reads _fsm's current state, so this needs _fsm still assigned.
        PauseLogic = false;
        tick = 0;
        ClearBuilding();
        _levelConfig = null;

        totalDamage.Clear();
        OnControllerExit();

        UnityEngine.Object.Destroy(formation_position_obj);
    }

    public List<IUnitController> AllUnitsList
    {
        get { return allUnitsList; }
    }

    /// <summary>
    /// Parses pre_json and preloads each asset. Entries of kind "GameObject" are loaded into the
    /// pool and "Material" entries as materials; other kinds are ignored.
    /// </summary>
    public void PreLoadGameObjects()
    {
        pre_names = JsonMapper.ToObject<Dictionary<string, string>>(pre_json);

        if (pre_names != null && pre_names.Count > 0)
        {
            foreach (KeyValuePair<string, string> name in pre_names)
            {
                switch (name.Value)
                {
                    case "GameObject": AssetManager.LoadGameObjectPooledSync(name.Key); break;
                    case "Material": AssetManager.LoadMaterialSync(name.Key); break;
                }
            }
        }
    }
}
