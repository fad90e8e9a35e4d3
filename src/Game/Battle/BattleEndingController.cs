/*
 * Collects kill and damage statistics during a battle, reports the result to the server, and
 * applies the server's replies for the result screens. Enter resets the per-battle state, takes
 * over the network handlers and starts listening for attack and skill events, which feed
 * statisticsDictionary. BattleEnd then snapshots player and ship levels and experience before
 * sending the battle report and task summary. The matching reply waits for a configured delay,
 * unpacks the result, updates mission progress and opens BattleEndingUI. Experience, favorability
 * and discipline pushes update the stored values that the result screens read through the getters.
 * Exit removes the event listeners.
 */
using Game.Config;
using Game.Event;
using Game.SDK.Analyse;
using Game.UI;
using Manager;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Battle
{
    public class BattleEndingController : Controller
    {
        public bool isZilv;
        /// <summary>
        /// Loaded in Enter; GetPlayerExpRate and GetPlayerNextExp index it by level, so Enter must
        /// run before they are called.
        /// </summary>
        List<IConfig> playerRiseConfigList; // 战船等级配置
        protected item_change_info item_change_info; // 物品更改
        ship_favorability ship_favorability; // 战船好感度
        /// <summary>
        /// Built by SendBattleReport in battle-list order and holding each ship's hp at report
        /// time; it stays null until then, and Analyse walks it on a loss, so the report must be
        /// sent before the reply is handled.
        /// </summary>
        protected warship_durability_info[] durabilityArray; // 战船损耗
        protected bool isWin; // 是否胜利
        /// <summary>
        /// Sent as the report's debug flag; BattleEnd sets it only for the debug result type.
        /// </summary>
        protected bool isWinDebug;// 是否通过特殊作弊方式胜利，与正常的赢一致
        /// <summary>
        /// Zero means no MVP chosen yet; MvpID fills it lazily and keeps it, and Enter resets it.
        /// </summary>
        ulong mvpID; // MVPid
        /// <summary>
        /// Zero means not graded yet; Grade computes 1, 3 or 4 once and keeps it until Enter resets
        /// it.
        /// </summary>
        byte grade; // 结算等级
        /// <summary>
        /// Keyed by the attacking ship's InstanceID; entries are created on that ship's first hit
        /// or kill.
        /// </summary>
        public Dictionary<ulong, BattleStatisticsData> statisticsDictionary = new Dictionary<ulong, BattleStatisticsData>(); // 战斗统计
        protected uint increasePlayerExp = 0; // 玩家增加的经验
        private uint origPlayerLevel = 0; // 原始战船等级
        private uint origPlayerExp = 0; // 原始战船

        /// <summary>
        /// Filled only by GetWarshipExpIncrease, which clears it first, so it holds the gains from
        /// the latest push alone.
        /// </summary>
        protected Dictionary<ulong, uint> increaseExp = new Dictionary<ulong, uint>(); // 每艘战船增加的经验
        /// <summary>
        /// Snapshot taken by BattleEnd for every ship in the battle list; GetWarshipExpIncrease
        /// overwrites entries with the values just before the gain.
        /// </summary>
        Dictionary<ulong, uint> origLevel = new Dictionary<ulong, uint>(); // 原始等级
        Dictionary<ulong, uint> origExp = new Dictionary<ulong, uint>(); // 原始经验
        /// <summary>
        /// Counts enemy aircraft shot down by any attacker and is sent as the task report's
        /// airplane count.
        /// </summary>
        int destroyAirPlaneCount = 0;
        /// <summary>
        /// Set by DelayEndForCamera1 and read by CheckCanDiscipline for the new clear time, so the
        /// discipline check has to follow the unpack.
        /// </summary>
        public war_report dataInfo;

        public bool IsWin { get { return isWin; } }

        /// <summary>
        /// Chosen only on a win while no MVP is set: the ship with the most kills wins, and the
        /// strict comparison keeps the first one met on a tie and skips ships with zero kills.
        /// Example: A has 2 kills and B has 3, so B. With no kills at all, the first ship of the
        /// battle list is used. On a loss it returns whatever is stored, which is 0 unless
        /// GetWarshipExpIncrease set it.
        /// </summary>
        public ulong MvpID {
            get
            {
                if (isWin && mvpID == 0)
                {// 如果有击杀统计
                    if (statisticsDictionary.Count > 0)
                    {
                        uint killCount = 0;
                        foreach (KeyValuePair<ulong, BattleStatisticsData> item in statisticsDictionary)
                        {
                            if (item.Value.killCount > killCount)
                            {
                                mvpID = item.Key;
                                killCount = item.Value.killCount;
                            }
                        }
                    }

                    if (mvpID == 0)
                    {// 无击杀统计默认第一个
                        List<WarShipProfile> list = GetWarShipBattleList();
                        mvpID = list[0].InstanceId;
                    }
                }
                return mvpID;
            }
        }
        /// <summary>
        /// Grades on first read and caches the result: a loss gives 1, a win with no ship at hp 0
        /// or below gives 4, and a win with any destroyed ship gives 3. Example: a win in which one
        /// of four ships sank gives 3. Because it is cached, hp changes after the first read do not
        /// regrade.
        /// </summary>
        public byte Grade
        {
            get
            {
                if (grade == 0)
                {
                    int destroyNumber = 0; // 被摧毁的数量
                    List<WarShipProfile> list = GetWarShipBattleList();
                    foreach (var warship in list)
                    {
                        if (warship.CurrentHp <= 0)
                            destroyNumber++;
                    }
                    if (!isWin)
                        grade = 1;
                    else if (destroyNumber == 0)
                        grade = 4;
                    else
                        grade = 3;
                }
                return grade;
            }
        }

        public uint IncreasePlayerExp { get { return increasePlayerExp; } }
        public uint OrigPlayerLevel { get { return origPlayerLevel; } }
        public uint OrigPlayerExp { get { return origPlayerExp; } }
        public item_change_info ItemChangeInfo { get { return item_change_info; } }

        // The ending controller entered last, which answers the ending's messages.
        private static BattleEndingController answering;

        public override void Enter(IMediator m) {
            base.Enter(m);
            // The hub's and the battle scenes' ending controllers answer the same messages: the one
            // entered last takes them over from the one before, as it takes the two result screens.
            if (answering != null && answering != this)
            {
                answering.SetNetHandlers(NetCore.Instance.UnRegisterHandler);
            }
            answering = this;
            // Registers through SetNetHandlers, so the set this controller later unregisters
            // matches the set it registered.
            OnRegisterNetHandler();
            BattleEndingUI.Instance.SetController(this);
            ZilvEndingUI.Instance.SetController(this);

            EventCenter.Instance.RegisterListener(EnumEventType.AttackInfo, ReciveStatistics); // 监听战舰击杀统计
            EventCenter.Instance.RegisterListener(EnumEventType.SkillInfo, ReciveStatistics); // 监听技能击杀统计

            // The lazy MvpID and Grade caches go back to unset here, so values from the previous
            // battle are not reused. The experience snapshots are not cleared here; BattleEnd and
            // GetWarshipExpIncrease refresh them.
            mvpID = 0;
            grade = 0;
            destroyAirPlaneCount = 0;
            statisticsDictionary.Clear();
            item_change_info = null;
            ship_favorability = null;

            playerRiseConfigList = DataCenter.Instance.GetConfigList<PlayerRiseConfig>();
        }

        // 根据节点类型设置战役状态
        public virtual void SetBattleResult() {
            int pointId = UserManager.Instance.CurrentSelectPointId;
            LevelPointConfig pointConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(pointId);
            List<WarShipProfile> list = GetWarShipBattleList();
            int pointType = pointConfig.pointType;
            UDebug.Log("pointType:::" + pointType);
            EnumLevelPointType type = pointConfig.PointType;
            // On ordinary point types a win gives PointWin, while a loss refills the battle
            // group's hp and gives PointLose. The two end point types refill hp whether won or
            // lost. Any other type sets None.
            if (type == EnumLevelPointType.Start || type == EnumLevelPointType.Battle || type == EnumLevelPointType.Random
                || type == EnumLevelPointType.Resources || type == EnumLevelPointType.Supply)
            {
                UDebug.Log("普通节点");
                if (IsWin)
                {
                    CampMediator.CampaignState = EnumCampaignState.PointWin;
                }
                else
                {
                    UserManager.Instance.RechargeBattleGroupHp();
                    CampMediator.CampaignState = EnumCampaignState.PointLose;
                }
            }
            else if (type == EnumLevelPointType.FakeEnd || type == EnumLevelPointType.RealEnd)
            {
                UDebug.Log("最后节点");
                UserManager.Instance.RechargeBattleGroupHp();
                if (IsWin)
                {
                    CampMediator.CampaignState = EnumCampaignState.DestinationWin;
                }
                else
                {
                    CampMediator.CampaignState = EnumCampaignState.DestinationLose;
                }
            }
            else
            {
                CampMediator.CampaignState = EnumCampaignState.None;
            }
        }

        public override void Exit() {
            // Removes the two listeners added in Enter; the statistics stay until the next Enter
            // clears them.
            base.Exit();
            EventCenter.Instance.UnRegisterListener(EnumEventType.AttackInfo, ReciveStatistics); // 监听战舰击杀统计
            EventCenter.Instance.UnRegisterListener(EnumEventType.SkillInfo, ReciveStatistics); // 监听技能击杀统计
            destroyAirPlaneCount = 0;
        }

        protected override void OnRegisterNetHandler() {
            // Enter passes UnRegisterHandler to SetNetHandlers to release the previous controller,
            // so both calls cover the same message list.
            SetNetHandlers(NetCore.Instance.RegisterHandler);
        }

        // Registers (or unregisters) the ending's handlers with set.
        private void SetNetHandlers(Action<ENetMsgId, MsgHandler> set) {
            set(ENetMsgId.battle_report_succeed_ack, GetBattleReportSucceed);
            set(ENetMsgId.battle_report_faild_ack, GetBattleReportFailed);

            set(ENetMsgId.cycle_mission_report_success_ack, EXReportSucceed);
            set(ENetMsgId.cycle_mission_report_failed_ack, EXReportFailed);

            set(ENetMsgId.role_exp_increase, GetRoleExpIncrease);
            set(ENetMsgId.warship_exp_increase, GetWarshipExpIncrease);
            set(ENetMsgId.push_warship_info, GetWarshipInfoChange);
            set(ENetMsgId.update_ship_favorability_notify, GetWarshipFavorableChange);
            set(ENetMsgId.replace_discipline_data_Success_ack, Get_replace_discipline_data_Success);
        }

        public void ReciveStatistics(GameEvent mEvent) {
            // Matches exact runtime types, so a subclass of AttackInfo or SkillInfo is not
            // counted.
            Type t = mEvent.Param.GetType();
            if (t == typeof(AttackInfo))
            {
                AttackInfo attackinfo = (AttackInfo)mEvent.Param;
                StatisticsKillCount(attackinfo.attacker, attackinfo.victim, attackinfo.damage);
            }
            else if (t == typeof(SkillInfo))
            {
                SkillInfo skillinfo = (SkillInfo)mEvent.Param;
                // A skill's value is negative for damage: -120 counts as 120 damage, while a heal
                // or zero counts as 0 but can still record a kill if the victim's hp is at or
                // below zero.
                StatisticsKillCount(skillinfo.attacker, skillinfo.victim, skillinfo.value >= 0 ? 0 : Mathf.Abs(skillinfo.value));
            }
        }

        // 统计击杀数量
        public void StatisticsKillCount(IUnitController attacker, IUnitController victim, int damage) {
            // Only hits from a ship controller on team 0 against team 1 go into the per-ship
            // statistics. The victim's hp is read after the hit, so a hit that leaves it at or
            // below zero counts as a kill.
            if (attacker is ShipController && attacker.TeamID == 0 && victim.TeamID == 1)
            {
                if (victim.CurrentHp <= 0)
                {// 击杀
                    BattleStatisticsData data;
                    if (!statisticsDictionary.TryGetValue(attacker.InstanceID, out data))
                    {
                        data = new BattleStatisticsData(attacker.InstanceID);
                        statisticsDictionary.Add(attacker.InstanceID, data);
                    }
                    if (data != null)
                    {
                        // Each kill counts as either boss or common and also adds to killCount, so
                        // killCount equals the sum of the two for every entry.
                        if (victim.IsBoss)
                        {
                            data.killBossCount++;
                        }
                        else
                        {
                            data.killCommonCount++;
                        }
                        data.killCount++;
                        if (victim is AircraftController && victim.TeamID == 1)
                        {
                            data.killAirCount++;
                        }
                        data.allHurtNumber += damage;
                    }
                }
                else
                {// 未击杀只统计伤害
                    BattleStatisticsData data;
                    if (!statisticsDictionary.TryGetValue(attacker.InstanceID, out data))
                    {
                        data = new BattleStatisticsData(attacker.InstanceID);
                        statisticsDictionary.Add(attacker.InstanceID, data);
                    }
                    if (data != null)
                    {
                        // A hit that does not kill adds only its damage; the kill branch above
                        // adds the killing blow's damage too.
                        data.allHurtNumber += damage;
                    }
                }
            }
            // Outside the ship-only check: an enemy aircraft counts when it is shot down, whatever
            // the attacker.
            if (victim is AircraftController && victim.TeamID == 1 && victim.CurrentHp <= 0)
            {
                destroyAirPlaneCount++;
            }
        }

        /// <summary>
        /// MvpID, Grade, the reports and the snapshots all read the ships through this method, so
        /// an override changes which ships they cover.
        /// </summary>
        public virtual List<WarShipProfile> GetWarShipBattleList() {
            return UserManager.Instance.GetWarShipBattleList();
        }

        /// <summary>
		/// 获取战船经验加成(注意：配置表存的是累计经验)
		/// </summary>
		/// <returns>返回战船经验加成</returns>
		/// <param name="level">当前战船等级</param>
		/// <param name="exp">当前战船经验</param>
		public float GetPlayerExpRate(uint level, ulong exp) {
            UDebug.Log("level:::" + level + "exp:::" + exp);
            float rate = 0;
            uint maxLevel = (uint)playerRiseConfigList.Count;
            if (level >= 1 && level < maxLevel)
            {
                PlayerRiseConfig config = playerRiseConfigList[(int)level] as PlayerRiseConfig;
                ulong nextExp = config.exp;
                rate = exp / (float)config.exp;
            }
            return rate;
        }

        /// <summary>
        /// Gives the experience needed for the next level as the difference of two cumulative
        /// entries. Example: level 3 with entries 2 and 3 holding 1200 and 2000 gives 800. Levels
        /// outside 1 to size minus 1 return 0.
        /// </summary>
        public ulong GetPlayerNextExp(uint level) {
            ulong origPlayerNextExp = 0;
            uint maxLevel = (uint)playerRiseConfigList.Count;
            if (level >= 1 && level < maxLevel)
            {
                PlayerRiseConfig currentConfig = playerRiseConfigList[(int)level - 1] as PlayerRiseConfig;
                PlayerRiseConfig nextConfig = playerRiseConfigList[(int)level] as PlayerRiseConfig;
                origPlayerNextExp = nextConfig.exp - currentConfig.exp;
            }
            return origPlayerNextExp;
        }

        /// <summary>
        /// 获取战船经验加成(注意：配置表存的是累计经验)
        /// </summary>
        /// <returns>返回战船经验加成</returns>
        /// <param name="level">当前战船等级</param>
        /// <param name="exp">当前战船经验</param>
        public float GetWarshipExpRate(uint level, uint exp, byte expId) {
            float rate = 0;
            List<uint> list = DataCenter.Instance.GetWarshipExpListByType(expId);
            UDebug.Log("expId:::" + expId);
            int maxLevel = list.Count;
            if (level >= 1 && level < maxLevel)
            {
                ulong currentExp = list[(int)level - 1];
                ulong nextExp = list[(int)level];
                rate = exp / (float)currentExp;
                UDebug.Log("exp:::" + exp + "currentTotalExp:::" + currentExp + "nextTotalExp:::" + nextExp);
            }
            return rate;
        }

        /// <summary>
        /// Example: level 2 with entries 1 and 2 holding 300 and 700 gives 400 to the next level.
        /// Out-of-range levels return 0.
        /// </summary>
        public uint GetWarshipNextExp(uint level, byte expId) {
            uint nextExp = 0;
            List<uint> list = DataCenter.Instance.GetWarshipExpListByType(expId);
            int maxLevel = list.Count;
            if (level >= 1 && level < maxLevel)
            {
                uint currentTotalExp = list[(int)level - 1];
                uint nextTotalExp = list[(int)level];
                nextExp = nextTotalExp - currentTotalExp;
            }
            return nextExp;
        }

        public uint GetWarshipIncreaseExp(ulong warshipId) {
            uint exp = 0;
            // TryGetValue leaves 0 for an unknown ship, so a ship without a gain in the last push
            // reads 0. The two getters below work the same way.
            increaseExp.TryGetValue(warshipId, out exp);
            return exp;
        }

        public uint GetWarshipOrigLevel(ulong warshipId) {
            uint level = 0;
            origLevel.TryGetValue(warshipId, out level);
            return level;
        }

        public uint GetWarshipOrigExp(ulong warshipId) {
            uint exp = 0;
            origExp.TryGetValue(warshipId, out exp);
            return exp;
        }

        /// <summary>
        /// Takes the first entry whose tid matches and returns 0 before the favorability push
        /// arrives or when the tid is absent.
        /// </summary>
        public float GetFavorableValue(ulong tid) {
            float favorableValue = 0;
            if (ship_favorability != null)
            {
                foreach (favorability_info favorableInfo in ship_favorability.item)
                {
                    if (favorableInfo.tid == tid)
                    {
                        favorableValue = favorableInfo.favorability;
                        break;
                    }
                }
            }
            return favorableValue;
        }

        /// <summary>
        /// Returns the hp stored for the ship at report time, clamped at 0: a ship reported at -15
        /// reads 0, and an unknown id or an unsent report also reads 0.
        /// </summary>
        public int GetLoseCurHpById(ulong id) {
            int durability = 0;
            if (durabilityArray != null)
            {
                foreach (var item in durabilityArray)
                {
                    if (item.warshipId == id)
                    {
                        durability = item.durability;
                        break;
                    }
                }
            }
            return durability < 0 ? 0 : durability;
        }

        /// <summary>
        /// A win is logged as completed. A loss is logged as a retreat when any reported ship still
        /// had hp above 0, and otherwise as all ships lost.
        /// </summary>
        protected void Analyse() {
            int pointID = UserManager.Instance.CurrentSelectPointId;
            if (isWin)
            {
                AnalyseManager.OnMissionCompleted(pointID.ToString());
            }
            else
            {
                bool isPlayerRetreat = false; // 是否是玩家撤退
                foreach (warship_durability_info durabilityInfo in durabilityArray)
                {
                    if (durabilityInfo.durability > 0)
                    {
                        isPlayerRetreat = true;
                        break;
                    }
                }

                if (isPlayerRetreat)// 未战败就算玩家撤退
                {
                    AnalyseManager.OnMissionFailed(pointID.ToString(), "玩家撤退");
                }
                else
                {
                    AnalyseManager.OnMissionFailed(pointID.ToString(), "全部阵亡");
                }
            }
        }


        #region net
        /// <summary>
        /// The debug result counts as a win and also sets the debug flag; every result type other
        /// than the two win codes is a loss.
        /// </summary>
        public virtual void BattleEnd(int resultType) {
            if (resultType == BattleTool.BattleResult_DebugWin)
            {
                isWin = true;
				isWinDebug = true;
            }
            else
            {
                if (resultType == BattleTool.BattleResult_Win)
                {
                    isWin = true;
                }
                else
                {
                    isWin = false;
                }
				isWinDebug = false;
            }
            // The player and ship values are snapshotted before the report goes out, so the result
            // screen can compare them with the values after the server's gains.
            origPlayerExp = UserManager.Instance.PlayerExp;
            origPlayerLevel = UserManager.Instance.PlayerLevel;

            Debug.Log(origPlayerExp + "___" + origPlayerLevel);
            origLevel.Clear();
            origExp.Clear();

            List<WarShipProfile> list = GetWarShipBattleList();
            for (int i = 0, count = list.Count; i < count; i++)
            {
                WarShipProfile warship = list[i];
                // Dictionary.Add throws on a duplicate key, so the battle list must not hold the
                // same InstanceId twice; both maps were cleared just above.
                origLevel.Add(warship.InstanceId, warship.Level);
                origExp.Add(warship.InstanceId, (uint)warship.CurrentExp);
            }
            // The battle report goes out before the task summary, and both use the win flag set
            // above.
            SendBattleReport();
            SendBattleTaskInfo();
        }

        public virtual void SendBattleReport() {
            // Reading MvpID and Grade here fixes both values for the rest of the battle.
            List<WarShipProfile> list = GetWarShipBattleList();
            int size = list.Count;
            durabilityArray = new warship_durability_info[size];
            battle_report_info reportInfo = new battle_report_info();
            reportInfo.result = isWin;
            reportInfo.mvp = MvpID;
            reportInfo.judgment = Grade;
            reportInfo.debug = isWinDebug;
            List<shipweaponair> shipWeaponList = new List<shipweaponair>();
            for (int i = 0; i < size; i++)
            {
                WarShipProfile warship = list[i];
                durabilityArray[i] = new warship_durability_info();
                durabilityArray[i].warshipId = warship.InstanceId;
                durabilityArray[i].durability = warship.CurrentHp;
                // Only the two carrier classes report aircraft, with one count per weapon slot.
                if (warship.Class == ShipType.Qinghang || warship.Class == ShipType.Zhanghang)
                {
                    shipweaponair weaponair = new shipweaponair();
                    weaponair.ship = warship.InstanceId;
                    weaponair.weaponair = new int[warship.WeaponSlots.Count];
                    for (int j = 0; j < warship.WeaponSlots.Count; j++)
                    {
						// 未消耗弹药时返回的是额定数量用于计算战力
						if(!BattleTool.Controller.IsRealConsumeAir)
						{
							weaponair.weaponair[j] = warship.WeaponSlots[j].CurrentPlaneNumEx;
						}
						else
						{
                        	weaponair.weaponair[j] = warship.WeaponSlots[j].CurrentPlaneNum;
						}
                    }
                    shipWeaponList.Add(weaponair);
                }
            }
            reportInfo.durability = durabilityArray;
            reportInfo.shipsWeapon = shipWeaponList.ToArray();
            reportInfo.qiangdu = CommonFunction.GetFightCapacity(list);
            LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(UserManager.Instance.CurrentSelectLevelId);
            // Scene 1 sends the cycle-mission request, whose replies are EXReportSucceed and
            // EXReportFailed; every other scene sends the battle report, whose replies are
            // GetBattleReportSucceed and GetBattleReportFailed.
            if (levelConfig.sceneId == 1)
            {
                NetCore.Instance.Send(ENetMsgId.cycle_mission_report_req, reportInfo);
            }
            else
            {
                NetCore.Instance.Send(ENetMsgId.battle_report_req, reportInfo);
            }
        }

        protected virtual void SendBattleTaskInfo() {
            // Totals common and boss kills over all ships. Example: A with 2 common and 1 boss
            // plus B with 1 common gives 3 and 1. The aircraft count comes from
            // destroyAirPlaneCount, not from the per-ship killAirCount.
            int killShip = 0, killBossShip = 0;
            foreach (var item in statisticsDictionary)
            {
                killShip += item.Value.killCommonCount;
                killBossShip += item.Value.killBossCount;
            }
            battle_task_info reportInfo = new battle_task_info();
            reportInfo.result = isWin;
            reportInfo.common_ship = killShip;
            reportInfo.boss_ship = killBossShip;
            reportInfo.airplane = destroyAirPlaneCount;
            NetCore.Instance.Send(ENetMsgId.battle_task_req, reportInfo);
        }

        protected IEnumerator DelayEndForCamera1(byte[] data) {
            // Waits the ConstFinishTime seconds before unpacking and showing the results.
            yield return StaticCoroutine.WaitForSecond(DataCenter.Instance.GetConfigData<ConstConfig>("ConstFinishTime").value);
            ByteArray ba = new ByteArray(data);
            dataInfo = war_report.UnPack(ba);
            item_change_info = dataInfo.itemchange;
            Analyse();
            if (isWin)
            {
                UserManager.Instance.UpdateMissionInfo(UserManager.Instance.CurrentSelectPointId);
                UserManager.Instance.UpdateLevelProgress();
            }
            UserManager.Instance.ChangeItemInfo(ItemChangeInfo);
            // Goes back to BattleEndingUI if it is already on the UI stack, and otherwise opens
            // it.
            if (UIManager.Instance.HasUI(BattleEndingUI.Instance))
                UIManager.Instance.Backward(true, BattleEndingUI.Instance);
            else
                UIManager.Instance.Forward(BattleEndingUI.Instance);
            EventCenter.Instance.SendEvent(EnumEventType.LevelPointEndGuide);
            // Runs after dataInfo is set, because the discipline check reads its clear time.
            Send_replace_discipline_data_req();
        }

        public void Send_replace_discipline_data_req() {
            CheckCanDiscipline(UserManager.Instance.CurrentSelectLevelId);
        }

        /// <summary>
        /// Returns false for scene 1 levels and for points that are not RealEnd; otherwise it
        /// returns true, whether or not the replace screen is shown. The screen opens only when a
        /// stored record for this level has a larger time than the new clear time: stored 120
        /// against a new 95 shows it. A level with no stored record shows nothing.
        /// </summary>
        bool CheckCanDiscipline(int levelId) {
            LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(levelId);
            if (levelConfig.sceneId == 1)
            {
                Debug.Log("EX关卡不替换自律");
                return false;
            }
            int pointId = UserManager.Instance.CurrentSelectPointId;
            LevelPointConfig pointConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(pointId);
            if (pointConfig.PointType != EnumLevelPointType.RealEnd)
                return false;
            
            all_discipline_info all_Discipline_Info = UserManager.Instance.Get_all_discipline_info;
            if (all_Discipline_Info != null && all_Discipline_Info.disciplineinfos.Length > 0)
            {
                NetProto.Proto.disciplineData_info[] originalDisciplineInfos = all_Discipline_Info.disciplineinfos;
                for (int i = 0; i < originalDisciplineInfos.Length; i++)
                {
                    if (originalDisciplineInfos[i].DisciplineLevelid == levelId)
                    {
                        if (originalDisciplineInfos[i].DisciplineTime > dataInfo.currentData.TongGuanTime)
                        {
                            ZiLvReplaceUI.Instance.ShowUI(dataInfo);
                        }
                        break;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Scene 1 path: the payload is an item_change_info on its own, and this path applies no
        /// item change, runs no discipline check and always opens BattleEndingUI forward.
        /// </summary>
        protected IEnumerator DelayEndForCamera2(byte[] data) {
            yield return StaticCoroutine.WaitForSecond(DataCenter.Instance.GetConfigData<ConstConfig>("ConstFinishTime").value);
            ByteArray ba = new ByteArray(data);
            // The name resolves to the type's static UnPack, as C# allows when a field and its
            // type share a name.
            item_change_info = item_change_info.UnPack(ba);
            Analyse();
            if (isWin)
            {
                UserManager.Instance.UpdateMissionInfo(UserManager.Instance.CurrentSelectPointId);
                UserManager.Instance.UpdateLevelProgress();
            }
            UIManager.Instance.Forward(BattleEndingUI.Instance);
            EventCenter.Instance.SendEvent(EnumEventType.LevelPointEndGuide);
        }

        object GetBattleReportSucceed(byte[] data) {
            Debug.Log("普通战斗结算成功");
            // Returns at once; the result handling runs later in the coroutine.
            CoroutineManager.Instance.StartCoroutine(DelayEndForCamera1(data));
            return null;
        }

        object GetBattleReportFailed(byte[] data) {
            // A rejected report resets the campaign state and returns to the camp scene without
            // reading the payload.
            CampMediator.CampaignState = EnumCampaignState.None;
            GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene);
            return null;
        }
        object EXReportSucceed(byte[] data) {
            CoroutineManager.Instance.StartCoroutine(DelayEndForCamera2(data));
            return null;
        }

        object EXReportFailed(byte[] data) {
            ByteArray ba = new ByteArray(data);
            error_index errorIndex = error_index.UnPack(ba);
            // Shows a tip only when the error code has a translation entry; the return to the camp
            // scene happens either way.
            TranslationConfig tranConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(errorIndex.code);
            if (tranConfig != null)
            {
                ShowTipsUI.Instance.ShowTips(tranConfig.text);
            }
            CampMediator.CampaignState = EnumCampaignState.None;
            GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene);
            return null;
        }

        protected object GetRoleExpIncrease(byte[] data) {
            ByteArray ba = new ByteArray(data);
            player playerInfo = player.UnPack(ba);
            // The stored gain is the roleExp field, while the level and experience are replaced by
            // the pushed values.
            increasePlayerExp = (uint)playerInfo.roleExp;//成长经验
            UserManager.Instance.PlayerExp = (uint)playerInfo.playExp;
            UserManager.Instance.PlayerLevel = (uint)playerInfo.playerLv;
            // This replaces BattleEnd's snapshot, so OrigPlayerExp and OrigPlayerLevel then hold
            // the pushed values.
            origPlayerExp = UserManager.Instance.PlayerExp;
            origPlayerLevel = UserManager.Instance.PlayerLevel;
            return null;
        }
        protected object GetWarshipExpIncrease(byte[] data) {
            ByteArray ba = new ByteArray(data);
            warship_exp_increase expIncInfo = warship_exp_increase.UnPack(ba);
            increaseExp.Clear();
            // Experience comes only with a won fight. One without kill statistics, as an auto-sortie
            // reported in the hub (ZilvEndingUI), has its first ship as MVP, as MvpID picks one.
            isWin = true;
            if (statisticsDictionary.Count == 0 && expIncInfo.item.Length > 0)
            {
                mvpID = expIncInfo.item[0].warship_id;
            }
            exp_increase expInc = null;
            for (int i = 0; i < expIncInfo.item.Length; i++)
            {
                expInc = expIncInfo.item[i];
                WarShipProfile warshipData = UserManager.Instance.GetShipData(expInc.warship_id);
                // The level and experience before the gain, as BattleEnd keeps them before a fight.
                origLevel[expInc.warship_id] = warshipData.Level;
                origExp[expInc.warship_id] = (uint)warshipData.CurrentExp;
                warshipData.CurrentExp += (int)expInc.expinc; // 更新战船经验
                // increaseExp is cleared only at the start, so the same warship twice in one push
                // makes Add throw.
                increaseExp.Add(expInc.warship_id, expInc.expinc);
            }
            return null;
        }

        protected object GetWarshipInfoChange(byte[] data) {
            ByteArray ba = new ByteArray(data);
            warship_info warshipInfo = warship_info.UnPack(ba);
            return null;
        }

        object GetWarshipFavorableChange(byte[] data) {
            UDebug.Log("好感度回调");
            ByteArray ba = new ByteArray(data);
            // Replaces the previous favorability data and re-adds each listed warship to
            // UserManager before the screen refreshes.
            ship_favorability = ship_favorability.UnPack(ba);
            for (int i = 0; i < ship_favorability.warships.Length; i++)
            {
                UserManager.Instance.AddWarShip(ship_favorability.warships[i], true, false);
            }
            if (BattleEndingUI.Instance.IsVisible)
            {
                BattleEndingUI.Instance.SetFavorable();
            }
            return null;
        }

        object Get_replace_discipline_data_Success(byte[] data) {
            ByteArray ba = new ByteArray(data);
            discipline_return discipline = discipline_return.UnPack(ba);
            disciplineData_info[] originalDisciplineInfos = UserManager.Instance.Get_all_discipline_info.disciplineinfos;
            int size = originalDisciplineInfos.Length;
            bool isHave = false;
            // A record with the same level id is replaced in place; otherwise the new record is
            // appended to the list.
            for (int i = 0; i < size; i++)
            {
                if (originalDisciplineInfos[i].DisciplineLevelid == discipline.dinfo.DisciplineLevelid)
                {
                    isHave = true;
                    originalDisciplineInfos[i] = discipline.dinfo;
                    UserManager.Instance.Get_all_discipline_info.disciplineinfos = originalDisciplineInfos;
                    break;
                }
            }
            if (!isHave)
            {
                List<disciplineData_info> disciplines = UserManager.Instance.Get_all_discipline_info.disciplineinfos.ToList();
                disciplines.Add(discipline.dinfo);
                UserManager.Instance.Get_all_discipline_info.disciplineinfos = disciplines.ToArray();
            }
            ShowTipsUI.Instance.ShowTips("等ID：已登录新纪录");
            Debug.Log("此处显示临时文字 等待后续翻译ID");
            return null;
        }
        #endregion
    }

    /// <summary>
    /// 战斗统计数据
    /// </summary>
    public class BattleStatisticsData
    {
        /// <summary>
        /// killCount is the total kills, which is always killBossCount plus killCommonCount.
        /// </summary>
        public ulong warShipID;
        public uint killCount;
        /// <summary>
        /// 击杀boss船数量
        /// </summary>
        public int killBossCount;
        /// <summary>
        /// 击杀普通船数量
        /// </summary>
        public int killCommonCount;
        /// <summary>
        /// The kills among enemy aircraft, counted only for hits by this team's ships.
        /// </summary>
        public int killAirCount;
        /// <summary>
        /// The sum of the damage from all of this ship's hits, the killing blows included.
        /// </summary>
        public int allHurtNumber;

        public BattleStatisticsData(ulong warShipID) {
            this.warShipID = warShipID;
        }
    }
}
