/*
 * Runs an arena battle in which the player and an automated enemy team each spend action points
 * (AP) to deploy ships. The team rosters and the enemy's AP pool are static, so both TeamInfo
 * values must be set before OnEnterPrepare reads them. InitData seeds enemy AP from the same
 * config values as the player's and lays out spawn and assembly points. Each RechargeAP call
 * refills both pools, then runs UpdateEnemyShipDrag, which deploys enemy ships in roster order and
 * later queues their active skills. Kills and skill use move AP through team-specific overrides.
 */
using System;
using System.Collections.Generic;
using Game.Battle;
using Game.Event;
using Game.Config;
using Game.UI;
using UnityEngine;

public class ArenaController : BattleController
{
	public static TeamInfo playerTeamInfo;
	public static TeamInfo enemyTeamInfo;

	private List<ShipController> EnemyUnits = new List<ShipController>();

	public static ushort eMaxAp;
	public static float eCurrentAp;
	public static float eRecoveryAp;

	private ShipController EnemySkillTarget = null;
	private float dragLastTime;
	private float dragUpdateInterval = 3.5f;
	private List<ShipController> tempSkillTargets = new List<ShipController> ();

	public override void Enter (IMediator m)
	{
		base.Enter (m);
		EventCenter.Instance.RegisterListener (EnumEventType.ArenaBattleStartReady, OnStartBattle);
		EventCenter.Instance.RegisterListener (EnumEventType.ArenaBattleShipInfo, OnShipInfo);
	}

	protected override void OnEnterPrepare ()
	{
		Prepare ();
		LoadBattleScene (0);

		// Robot rosters are reordered by descending cost, so the most expensive ship deploys
		// first; for example, costs 3, 5, 4 become 5, 4, 3. Other rosters keep their given order.
		if (enemyTeamInfo.isRobot) {
			enemyTeamInfo.ships.Sort (SortByShipCost);
		}
		
		EnemySkillTarget = null;
		EnemyUnits.Clear ();

		enemyNum = enemyTeamInfo.ships.Count;
		playerNum = playerTeamInfo.ships.Count;
		
		_fsm.ChangeState (BattleStatus.Battle);
	}

	/// <summary>
	/// Returns 1 when a is cheaper, which makes List.Sort order by descending cost. Equal costs
	/// return 0, and because List.Sort is not stable, tied ships may swap.
	/// </summary>
	private int SortByShipCost (WarShipProfile a, WarShipProfile b)
	{
		if (a.Cost < b.Cost) {
			return 1;
		} else if (a.Cost > b.Cost) {
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Each call moves both scene markers to the points built by SetSpawnPoint and turns each
	/// toward its assembly point. It returns the player marker for team 0 and the enemy marker for
	/// any other id.
	/// </summary>
	protected override Transform GetSpawnPoint (byte teamId = 0)
	{
		var point = SpawnPoint [teamId];
		var player = GameObject.Find ("PlayerSpawn").transform;
		var enemy = GameObject.Find ("EnemySpawn").transform;
		player.position = new Vector3 (SpawnPoint [0].x, 0, SpawnPoint [0].y);
		enemy.position = new Vector3 (SpawnPoint [1].x, 0, SpawnPoint [1].y);
		player.LookAt (new Vector3 (_assemblyPoint [0].x, 0, _assemblyPoint [0].y));
		enemy.LookAt (new Vector3 (_assemblyPoint [1].x, 0, _assemblyPoint [1].y));
		
		return teamId == 0 ? player : enemy;
	}


	#region 1 player 

	public override ShipController SpawnPlayerShip (WarShipProfile profile)
	{
		ShipController unit = base.SpawnPlayerShip (profile);
		if (unit != null) {
			unit.ResetPlaneNum ();
		}

		return unit;
	}

	/// <summary>
	/// While ships remain undeployed, it tries at most once per 3.5 seconds of battle time. The
	/// timer resets even when AP is short, so a failed try waits a full interval. A null from
	/// SpawnEnemyShip is still added, which advances past a roster entry with no HP. After
	/// deployment ends, it switches to firing skills.
	/// </summary>
	public void UpdateEnemyShipDrag ()
	{
		if (EnemyUnits.Count < enemyTeamInfo.ships.Count) {
			float currentTime = TimeManager.Instance.BattleTime;
			if (currentTime - dragLastTime > dragUpdateInterval) {
				dragLastTime = currentTime;
				WarShipProfile nextShip = enemyTeamInfo.ships [EnemyUnits.Count];
				if (eCurrentAp >= nextShip.Cost) {
					ShipController ship = SpawnEnemyShip (enemyTeamInfo.ships [EnemyUnits.Count]);
					EnemyUnits.Add (ship);
					UIBase<BattleUI>.Instance.AirState = BattleUI.BattleAirState.Battle;
					GetAllAircraftNumber ();
					EventCenter.Instance.SendEvent (EnumEventType.RefreshPlanesNumber);
				}
			}
		} else {
			// It picks a random living enemy when there is no target or the target has died. The
			// skill is queued only once AP covers the target's Cost, and clearing the target makes
			// the next call pick again.
			if (EnemySkillTarget == null || EnemySkillTarget.CurrentHp <= 0) {
				tempSkillTargets.Clear ();
				foreach (var ship in EnemyUnits) {
					if (ship == null || ship.CurrentHp <= 0) {
						continue;
					}
					tempSkillTargets.Add (ship);
				}
				if (tempSkillTargets.Count > 0) {
					EnemySkillTarget = tempSkillTargets [UnityEngine.Random.Range (0, tempSkillTargets.Count)];
				}
			}

			if (EnemySkillTarget != null && eCurrentAp >= EnemySkillTarget.Cost) {
				SkillManager.Instance.AddAutoSkill (EnemySkillTarget.ActiveSkill);
				EnemySkillTarget = null;
			}
		}
	}

	#endregion


	#region 2 player action

	/// <summary>
	/// It returns null without spending AP when the profile has no HP or the cost exceeds enemy AP.
	/// Otherwise it builds a team-1 ship, places it on the enemy marker, and deducts the cost
	/// before announcing ShipBorn and starting the ship.
	/// </summary>
	public ShipController SpawnEnemyShip (WarShipProfile profile)
	{
		if (profile.CurrentHp <= 0) {
			return null;
		}
		if (eCurrentAp < profile.Cost) {
			return null;
		}
		
		ShipController unit = ShipBuilder.Build (profile, this, false);
		unit.TeamID = 1;
		unit.FormationID = -1;
		unit.UnitTransform.Find ("Trigger").gameObject.SetActive (true);
		
		AddUnitToContainer (unit);
		unit.ResetPlaneNum ();

		intersectDetector.AddObj (unit);
		var position = GetSpawnPoint (1);
		unit.UnitTransform.position = position.position;
		unit.UnitTransform.rotation = position.rotation;

		ChangeEAP (-profile.Cost);
		EventCenter.Instance.SendEvent (EnumEventType.ShipBorn, unit);
		unit.onDeath += OnUnitDeath;
		unit.Start ();
		TriggerEvent (EnumSkillTrigger.SpecShip, unit, unit, 0);
		return unit;
	}

	/// <summary>
	/// Team 0 goes to the player's pool through the base class; any other team changes the enemy
	/// pool.
	/// </summary>
	public override void ChangeApOnUserSkill (IUnitController controller, int value)
	{
		if (controller.TeamID == 0) {
			base.ChangeApOnUserSkill (controller, value);
		} else {
			ChangeEAP (value);
		}
	}

	/// <summary>
	/// A unit with TeamID 1 goes to the base class. Any other unit grants enemy AP according to its
	/// ship class, read from config. Classes not listed grant nothing.
	/// </summary>
	protected override void RechargeAPFromKill (IUnitController unit)
	{
		if (unit.TeamID == 1) {
			base.RechargeAPFromKill(unit);
		} else {
			if (eMaxAp <= 0) {
				return;
			}
			ShipController sc = unit as ShipController;
			switch (sc.Class) {
			case ShipType.Quzhu:
				ChangeEAP ((int)DataCenter.Instance.GetConfigData<ConstConfig> ("ConstRechargeDD").value);
				break;
			case ShipType.Qingzhu:
				ChangeEAP ((int)DataCenter.Instance.GetConfigData<ConstConfig> ("ConstRechargeCL").value);
				break;
			case ShipType.Zhongzhu:
				ChangeEAP ((int)DataCenter.Instance.GetConfigData<ConstConfig> ("ConstRechargeCA").value);
				break;
			case ShipType.Zhanlie:
				ChangeEAP ((int)DataCenter.Instance.GetConfigData<ConstConfig> ("ConstRechargeBB").value);
				break;
			case ShipType.Qinghang:
				ChangeEAP ((int)DataCenter.Instance.GetConfigData<ConstConfig> ("ConstRechargeCVL").value);
				break;
			case ShipType.Zhanghang:
				ChangeEAP ((int)DataCenter.Instance.GetConfigData<ConstConfig> ("ConstRechargeCV").value);
				break;
			}
		}
	}

	/// <summary>
	/// Clamps to the range [0, eMaxAp]. For example, with a max of 10 and 8 current, adding 5 gives
	/// 10, and adding -20 gives 0.
	/// </summary>
	public static void ChangeEAP (int value)
	{
		eCurrentAp += value;
		eCurrentAp = Mathf.Clamp (eCurrentAp, 0f, eMaxAp);
	}

	#endregion


	#region 3 need interface custom

	public override List<WarShipProfile> GetWarShipBattleList ()
	{
		return playerTeamInfo.ships;
	}

	public void OnStartBattle (GameEvent ev)
	{
		
	}
	
	public void OnShipInfo (GameEvent ev)
	{
		
	}
	
	public void SendPvpEnemySpawnCommand ()
	{
		
	}

	#endregion


	#region 4 common init

	/// <summary>
	/// Because i is 0, team 1 spawns on the 225° heading and team 0 on 405° (that is, 45°), on
	/// opposite sides of the origin at 3 × areaSize. Both assembly points lie on the 225° ray, at 3
	/// × and 1 × footholdSize. The points are appended, and GetSpawnPoint reads only indices 0 and
	/// 1.
	/// </summary>
	private void SetSpawnPoint ()
	{
		byte i = 0;
		float areaSize = DataCenter.Instance.GetConfigData<ConstConfig> ("ConstBuildStart").value;
		float footholdSize = DataCenter.Instance.GetConfigData<ConstConfig> ("ConstBuildFoothold").value;

		Vector3 teamAP1 = Quaternion.Euler (0, 90 * i + 225, 0) * Vector3.forward * areaSize * 3;
		Vector3 teamAP2 = Quaternion.Euler (0, 90 * (2 - i) + 225, 0) * Vector3.forward * areaSize * 3;
		Vector3 assemblyAP1 = Quaternion.Euler (0, 90 * i + 225, 0) * Vector3.forward * footholdSize * 3;
		Vector3 assemblyAP2 = Quaternion.Euler (0, 90 * i + 225, 0) * Vector3.forward * footholdSize;
		
		_spawnPoint.Add (new Vector2 (teamAP2.x, teamAP2.z)); //_spawnPoint[0] for teamId-0
		_assemblyPoint.Add (new Vector2 (assemblyAP2.x, assemblyAP2.z));//_assemblyPoint[0] for teamId-0
		
		_spawnPoint.Add (new Vector2 (teamAP1.x, teamAP1.z)); //_spawnPoint[1] for teamId-1
		_assemblyPoint.Add (new Vector2 (assemblyAP1.x, assemblyAP1.z));//_assemblyPoint[1] for teamId-1
	}

	/// <summary>
	/// The enemy copies the player's max, initial and recovery AP, so both sides start even.
	/// Resetting dragLastTime holds back the first enemy deployment until battle time passes 3.5.
	/// </summary>
	protected override void InitData ()
	{
		maxAP = (ushort)(DataCenter.Instance.GetConfigData<ConstConfig> ("ConstMaxAp").value);
		currentAp = (ushort)DataCenter.Instance.GetConfigData<ConstConfig> ("ConstInitialAp").value;
		recoveryAp = DataCenter.Instance.GetConfigData<ConstConfig> ("ConstRecoveryAp").value;
		
		eMaxAp = maxAP;
		eCurrentAp = currentAp;
		eRecoveryAp = recoveryAp;

		dragLastTime = 0f;

		_timeLimit = (uint)DataCenter.Instance.GetConfigData<ConstConfig> ("ConstArenaBattleTime").value;
		float range = DataCenter.Instance.GetConfigData<ConstConfig> ("ConstBuildMapSize").value * 3;
		_fieldLimit = new Vector2 (range, range);
		
		SetSpawnPoint ();
	}

	public override bool UseAirWar {
		get {
			return false;
		}
	}

	/// <summary>
	/// A team other than 0 counts as loaded only after its whole roster has deployed and its AP
	/// covers the cost.
	/// </summary>
	public override bool IsDragShipSkillLoaded (int teamId, int cost)
	{
		if (teamId == 0) {
			return CurrentAP >= cost;
		} else {
			if (EnemyUnits.Count >= enemyTeamInfo.ships.Count && eCurrentAp >= cost) {
				return true;
			}
		}
		return false;
	}

	public override bool IsDragShipBattle {
		get {
			return true;
		}
	}

	public override bool IsRealConsumeAir {
		get {
			return false;
		}
	}

	/// <summary>
	/// AP grows by DeltaTime × rate only while below max, and there is no clamp. A pool can
	/// therefore overshoot: 9.9 + 0.5 gives 10.4 against a max of 10, until ChangeEAP clamps it.
	/// Enemy deployment runs after the refill.
	/// </summary>
	protected override void RechargeAP ()
	{
		if (currentAp < maxAP) {
			currentAp += TimeManager.DeltaTime * recoveryAp;
		}
		
		if (eCurrentAp < eMaxAp) {
			eCurrentAp += TimeManager.DeltaTime * eRecoveryAp;
		}

		UpdateEnemyShipDrag ();
	}

	/// <summary>
	/// Removes the two listeners that Enter registered.
	/// </summary>
	protected override void OnControllerExit ()
	{
		EventCenter.Instance.UnRegisterListener (EnumEventType.ArenaBattleStartReady, OnStartBattle);
		EventCenter.Instance.UnRegisterListener (EnumEventType.ArenaBattleShipInfo, OnShipInfo);
	}

	#endregion


	public struct TeamInfo
	{
		public bool isRobot;
		public List<WarShipProfile> ships;
	}
}
