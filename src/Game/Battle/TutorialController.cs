/*
 * Runs the scripted tutorial battle. InitData fixes the level to config 100001 with a 3600 time
 * limit and auto battle off, and IsCanOperator denies player orders. The player fleet is built
 * from the user's warships in a fixed slot order with HP locked. SpwanAllyFleet can later add
 * monster-based ships to the player's team, then freezes input, camera movement and battle UI.
 * Spawned enemies are broadcast as an EnemySpawn event.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Event;
using Game.Config;
using Game.UI;
using NetProto.Proto;

namespace Game.Battle
{
    public class TutorialController : BattleController
    {
        public TutorialController()
            : base()
        {

        }

        public override bool UseAirWar
        {
            get { return false; }
        }

        protected override void InitData()
        {
            BattleController.AutoBattle = false;
            _levelConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(100001);
            _timeLimit = 3600;
            _fieldLimit = _levelConfig.MapSize;
            _spawnPoint = _levelConfig.SpawnPoint;
            // Only the first two assembly points are read; their x is halved and y kept, so (40,
            // 12) becomes (20, 12).
            _assemblyPoint.Add(new Vector2(_levelConfig.AssemblyPoint[0].x * 0.5f, _levelConfig.AssemblyPoint[0].y));
            _assemblyPoint.Add(new Vector2(_levelConfig.AssemblyPoint[1].x * 0.5f, _levelConfig.AssemblyPoint[1].y));
        }

        protected override void OnEnemySpawn(List<IUnitController> allUnits)
        {
            EventCenter.Instance.SendEvent(EnumEventType.EnemySpawn, allUnits);
        }

        public override bool IsCanOperator
        {
            get { return false; }
        }

        protected override void SpwanPlayerFleet()
        {
            List<WarShipProfile> list = UserManager.Instance.GetAllWarShipList();
            // Three fixed slots: config 1011 goes first, 1032 second, and any other ship takes the
            // third slot, where a later one replaces an earlier one.
            WarShipProfile[] sortArray = new WarShipProfile[3];
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].WarshipConfigID == 1011)
                {
                    sortArray[0] = list[i];
                } else if (list[i].WarshipConfigID == 1032)
                {
                    sortArray[1] = list[i];
                } else
                {
                    sortArray[2] = list[i];
                }
            }

            List<IUnitController> playerUnits = new List<IUnitController>();
            BattleFormation formation = new BattleFormation();
            formation.SetFormation(0);
            // The formation built with SetFormation(0) is stored in slot 0 of BattleTool.Formation
            // before the ships are added to formation 0.
            BattleTool.Formation[0] = formation;
            for (int i = 0; i < sortArray.Length; i++)
            {
                // Ships with no HP left are not built and do not count toward playerNum.
                if (sortArray[i].CurrentHp <= 0)
                {
                    continue;
                }

                ShipController ship = ShipBuilder.Build(sortArray[i], this);
                this.playerNum++;
                ship.TeamID = 0;
                // Every tutorial ship has its HP locked, and its "Trigger" child object is
                // activated before Start runs.
                ship.LockHp(true);
                ship.UnitTransform.Find("Trigger").gameObject.SetActive(true);
                ship.Start();
                this.AddUnitToContainer(ship);
                this.intersectDetector.AddObj(ship);
                this.AddToFormation(ship, 0);
                playerUnits.Add(ship);
            }

            SetTeamPosition(playerUnits, 0, true);
            // The camera focuses on the last spawned ship; ships with zero HP are skipped.
            if (playerUnits.Count > 0)
            {
                CameraController.Instance.FocusTarget = playerUnits[playerUnits.Count - 1].UnitTransform;
            }
            playerUnits.Clear();
        }

        public void SpwanAllyFleet(MonsterFormationConfig config)
        {
            // Each monster id in the config becomes a MonsterProfile wrapped around a warship_info
            // that sets only warshipTid.
            List<WarShipProfile> list = new List<WarShipProfile>();
            for (int i = 0; i < config.MonsterList.Count; i++)
            {
                warship_info n = new warship_info();
                n.warshipTid = config.MonsterList[i];
                MonsterProfile monsterProfile = new MonsterProfile(n);
                list.Add(monsterProfile);
            }

            List<IUnitController> playerUnits = new List<IUnitController>();
            for (int i = 0; i < list.Count; i++)
            {
                // Unlike the player fleet, these ships are not started or added to a formation
                // here; they join team 0 with locked HP at full health.
                ShipController ship = ShipBuilder.Build(list[i], this);
                if (i == 0)
                {
                    CameraController.Instance.FocusTarget = ship.UnitTransform;
                }
                ship.TeamID = 0;
                ship.LockHp(true);
                ship.CurrentHp = ship.MaxHp;
                this.AddUnitToContainer(ship);
                this.intersectDetector.AddObj(ship);
                playerUnits.Add(ship);
            }

            CameraController.Instance.FocusTarget = playerUnits[0].UnitTransform;
            SetTeamPosition(playerUnits, 0, true);
            playerUnits.Clear();

            EventCenter.Instance.SendEvent(EnumEventType.FreezeBattleInput, true);
            CameraController.Instance.IsAllowMove = false;
            EventCenter.Instance.SendEvent(EnumEventType.FreezeAllBattleUI, true);
        }
    }
}
