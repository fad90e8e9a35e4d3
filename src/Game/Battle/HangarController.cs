/*
 * Acts as a carrier's weapon that launches aircraft instead of bullets: each launch builds a
 * fighter, bomber or torpedo-plane controller with the matching state machine and starts it.
 * Firing is allowed only while the carrier reports CanTakeOff and the slot still has planes on
 * board. Each launch clears CanTakeOff and counts one more plane as taken off. Targets are
 * searched per type in TargetList order, nearest first; fighters pick aircraft, while other planes
 * pick ships or buildings.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;

namespace Game.Battle
{
	public class HangarController : WeaponControllerBase
	{
		private AircraftController aircraftController;

		private bool isFirst = false;

		private ShipController carrier;

		public HangarController(WeaponProfile weapon) : base (weapon) { }

		public AircraftController PlaneController { get { return aircraftController; } }

		protected override byte GetMaxBoomNum { get { return 1; } }

		public void AirWarFire()
		{
			// Fire writes carrier.CanTakeOff, so the carrier must be resolved first; if Controller
			// is not a ShipController, it stays null.
			if (carrier == null) {
				carrier = Controller as ShipController;
			}
			Fire ();
		}

		protected override bool IsInAngle()
		{
			if (carrier == null) {
				carrier = Controller as ShipController;
			}
			// Takeoff readiness replaces the firing-angle test, so the hangar fires only when the
			// carrier allows a launch.
			return carrier.CanTakeOff;
		}

		protected override bool IsInRange () {
			return true;
		}

		public override int Damage {
			get {
				return 0;
			}
		}

		protected override void SpawnFireEffect()
		{
		}

		protected override void FindTarget()
		{
			target = null;
			var targetList = Controller.TargetList;
			for (int j = 0; j < targetList.Count; j++) {
				var type = targetList [j];
				var list = BattleTool.Controller.GetTypeEnemyList (Controller.TeamID, type);
				if (list == null)
					continue;
				// minDis resets for each type, but once one type yields a candidate the loop
				// stops, so later types are skipped even if a unit of that type is closer.
				float minDis = float.PositiveInfinity;
				for (int i = 0; i < list.Count; i++) {
					var controller = list [i];
					var dis = Vector2.SqrMagnitude (controller.Position2D - Controller.Position2D);
					if (dis < minDis &&
					   (((mProfile.Type == EnumWeaponType.Fighter && controller is AircraftController)) ||
					   (mProfile.Type != EnumWeaponType.Fighter &&
					   (controller is ShipController || controller is BuildingUnitController)))) {
						target = controller;
						minDis = dis;
					}
				}

				if (target != null)
					break;
			}
		}

		protected override bool IsCanFire()
		{ 
			if (base.IsCanFire()) {
				if (!BattleTool.Controller.IsRealConsumeAir) {
					// Planes left equal the current count minus those airborne, so 3 - 3 = 0
					// blocks firing; IsRealConsumeAir decides which current count is used.
					if (mProfile.Slot != null && mProfile.Slot.CurrentPlaneNumEx - mProfile.Slot.TakeOffPlaneNum > 0)
						return true;
				} else {
					if (mProfile.Slot != null && mProfile.Slot.CurrentPlaneNum - mProfile.Slot.TakeOffPlaneNum > 0)
						return true;
				}
			}
			return false;
		}

		protected override void Fire()
		{
			fireProgress = 0;
			isLoaded = false;
			startFire = true;
			if (!isFirst) {
				isFirst = true;
				// CVFire is sent only once per hangar, on its first launch.
				Singleton<EventCenter>.Instance.SendEvent (EnumEventType.CVFire,Controller, 0);
			}
			if (WeaponType == EnumWeaponType.Fighter) {
				aircraftController = new FighterController(mProfile);
			} else if (WeaponType == EnumWeaponType.Bomber) {
				aircraftController = new BomberController (mProfile);
			} else if (WeaponType == EnumWeaponType.TorpedoPlane) {
				aircraftController = new TorpedoPlaneController (mProfile);
			}
			LineVoiceInfo voiceInfo;
			// The aircraft voice line plays for the first launch shown in the battle UI, and then
			// the shared flag is cleared.
			if (UIBase<BattleUI>.Instance.FirstOnFire)
			{
				var figureConfig = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(Controller.FigureID);
				voiceInfo = LineVoiceInfo.Instance.GetLineVoiceInfo(figureConfig.aircraftText,Controller.UnitTransform.gameObject);
				Singleton<EventCenter>.Instance.SendEvent (EnumEventType.PlayVoiceLines, voiceInfo);
				UIBase<BattleUI>.Instance.FirstOnFire = false;
			}

			aircraftController.Controller = Controller;
			GameObject go = new GameObject ("airplaneRoot");
			aircraftController.SetModel (go);
			if (WeaponType == EnumWeaponType.Fighter) {
				aircraftController.SetStateMachine (new FighterStateMachine (aircraftController));
			} else if (WeaponType == EnumWeaponType.Bomber) {
				aircraftController.SetStateMachine (new BomberStateMachine (aircraftController));
			} else if (WeaponType == EnumWeaponType.TorpedoPlane) {
				aircraftController.SetStateMachine (new TorpedoPlaneStateMachine (aircraftController));
			}
			aircraftController.SetAxis (Controller.UnitTransform.Find("aircraft_up"));
			aircraftController.Target = target;
			aircraftController.Start ();
			// Further takeoffs stay blocked until CanTakeOff becomes true again, and the higher
			// TakeOffPlaneNum lowers the count that IsCanFire checks.
			carrier.CanTakeOff = false;
			mProfile.Slot.TakeOffPlaneNum += 1;
		}

		protected override void ShootBullet(Vector3 hitPos, bool isHit = false)
		{
		}
	}
}
