/*
 * Battle tutorial step in which the player moves one chosen ship to a marked point, once. A
 * GuideCacheShip event supplies the unit list, then GuideMoveShip names the ship. At that point
 * logic is paused, camera movement and battlefield dragging are blocked, a hand tip points at the
 * ship, and the other team 0 ships lose touch collision. Picking that ship spawns a target marker
 * at a random visible point, and an AssignMovePoint within 3 units of the marker completes the
 * node. OnComplete restores the pause, camera and drag settings and destroys the marker; OnClear
 * drops every listener.
 */
using Game.Battle;
using Game.Config;
using Game.Event;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Guide
{
    /// <summary>
    /// 玩家移动风行者（只移动一次）
    /// </summary>
    public class MoveShipNode : NodeBase
    {
        /// <summary>
        /// The ship the player must move, taken from the GuideMoveShip event; picks and move orders
        /// for other ships are ignored.
        /// </summary>
        private Transform player;
        /// <summary>
        /// Marker spawned on selection; the move point is checked against its position, and
        /// OnComplete destroys it.
        /// </summary>
        private Transform target;
        /// <summary>
        /// Unit list from GuideCacheShip; both touch helpers walk it, so that event must arrive
        /// before GuideMoveShip.
        /// </summary>
        private List<IUnitController> allUnits;
        private List<Vector3> fanList = new List<Vector3>();
        private float unitRadius = 1;
        private float skillRadius = 2;

        protected override void OnEnter()
        {
            UI.UIBase<GuideUI>.Instance.SetVisible(false);
            EventCenter.Instance.RegisterListener(EnumEventType.GuideMoveShip, GuideMoveShipEvent);
            EventCenter.Instance.RegisterListener(EnumEventType.GuideCacheShip, OnCacheShip);
        }

        private void OnCacheShip(GameEvent mEvent)
        {
           
            allUnits = mEvent.Param as List<IUnitController>;
            // Only the first cached list is kept.
            EventCenter.Instance.UnRegisterListener(EnumEventType.GuideCacheShip, OnCacheShip);
        }

        private void GuideMoveShipEvent(GameEvent mEvent)
        {
            TutorialInputController.forbidSkill = true;       //禁止使用技能
            EventCenter.Instance.SendEvent(EnumEventType.FreezeMove, false);
            player = (mEvent.Param as IUnitController).UnitTransform;

            BattleTool.Controller.PauseLogic = true;
            UI.UIBase<GuideUI>.Instance.SetVisible();
            CameraController.Instance.IsAllowMove = false;          //禁止手动移动摄像机
            EventCenter.Instance.SendEvent(EnumEventType.BattleFreezeDrag, true);   //禁止出现战场内技能区域
            CameraController.Instance.FocusTarget = player;
            UI.UIBase<GuideUI>.Instance.SetHandTipVisible(true, player);      //设置一个气泡提示
            EventCenter.Instance.RegisterListener(EnumEventType.ShipPick, OnSelectShip);
            // Leaves the guided ship as the only touchable team 0 ship.
            SetAllyTouchable(false);
        }

        private void OnSelectShip(GameEvent mEvent)
        {
            Battle.IUnitController unit = mEvent.Param as Battle.IUnitController;
            // Picks of any other ship are ignored, and the listener stays registered.
            if (unit.UnitTransform != player)
            {
                return;
            }

            ShipController sc = unit as ShipController;
            // Touch on the guided ship is turned off once it is picked, and the node then listens
            // for AssignMovePoint to get the chosen destination.
            sc.SetTouchCollisionEnable(false);
            SpawnTargetObject(GetMovePosition(player.position));          //选中后再生成目标点
            CameraController.Instance.FocusTarget = target;
            UI.UIBase<GuideUI>.Instance.SetHandTipVisible(true, target);      //设置一个气泡提示
            EventCenter.Instance.UnRegisterListener(EnumEventType.ShipPick, OnSelectShip);
            EventCenter.Instance.RegisterListener(EnumEventType.AssignMovePoint, OnMoveShip);

        }

        private void OnMoveShip(GameEvent mEvent)
        {
            MoveInfo mi = mEvent.Param as MoveInfo;
            Transform ship = mi.selectShip.UnitTransform;
            if (ship != player)
            {
                return;
            }
            // Every team 0 ship, the guided one included, becomes touchable again as soon as the
            // guided ship gets any move order, even one that misses the target.
            SetAllTouchable(true);
            // Squared distance avoids a square root. A target at (10,0,5) and a point at (12,0,7)
            // give 4+4=8, within 9, so the move is accepted; (14,0,5) gives 16, so it is ignored
            // and the listener stays.
            if (Vector3.SqrMagnitude(target.position - mi.point) > 9)      //允许3左右误差
            {
                UDebug.Log(Vector3.SqrMagnitude(target.position - mi.point));
                return;
            }

            UI.UIBase<GuideUI>.Instance.SetHandTipVisible(false);
            EventCenter.Instance.UnRegisterListener(EnumEventType.AssignMovePoint, OnMoveShip);
            Complete();
        }

        protected override void OnComplete()
        {
            TutorialInputController.forbidSkill = false;       //允许使用技能
            CameraController.Instance.FocusTarget = null;
            GameObject.Destroy(target.gameObject);
            BattleTool.Controller.PauseLogic = false;
            UI.UIBase<GuideUI>.Instance.SetDescriptionVisible(false);
            CameraController.Instance.IsAllowMove = true;
            EventCenter.Instance.SendEvent(EnumEventType.BattleFreezeDrag, false);
            EventCenter.Instance.UnRegisterListener(EnumEventType.GuideMoveShip, GuideMoveShipEvent);
        }

        protected override void OnClear()
        {
            EventCenter.Instance.UnRegisterListener(EnumEventType.GuideMoveShip, GuideMoveShipEvent);
            EventCenter.Instance.UnRegisterListener(EnumEventType.AssignMovePoint, OnMoveShip);
            EventCenter.Instance.UnRegisterListener(EnumEventType.GuideCacheShip, OnCacheShip);
            EventCenter.Instance.UnRegisterListener(EnumEventType.ShipPick, OnSelectShip);
            player = null;
            target = null;
            TutorialInputController.forbidSkill = false;
        }

        private Vector3[] GetInsertPoint(float k, float b, float c, float d, float r)
        {
            float x1 = (2 * c - 2 * k * (b - d) + Mathf.Sqrt(Mathf.Pow(2 * k * (b - d) - 2 * c, 2) - 4 * ((k * k) + 1) * ((b - d) * (b - d) + c * c - (r * r)))) / (2 * k * k + 2);
            float x0 = (2 * c - 2 * k * (b - d) - Mathf.Sqrt(Mathf.Pow(2 * k * (b - d) - 2 * c, 2) - 4 * ((k * k) + 1) * ((b - d) * (b - d) + c * c - (r * r)))) / (2 * k * k + 2);

            float z1 = k * x1 + b;
            float z0 = k * x0 + b;

            Vector3[] point = new Vector3[2];
            point[0] = new Vector3(x1, 0, z1);
            point[1] = new Vector3(x0, 0, z0);
            return point;
        }

        private Vector3 GetMovePosition(Vector3 center)
        {
            // The map bounds come from the level point config stored under 100001.
            LevelPointConfig LevelConfigData = DataCenter.Instance.GetConfigData<LevelPointConfig>(100001);
            Vector3 point = Vector3.zero;
            while (true)
            {
                // Random.Range with int arguments excludes its maximum, so the offsets are whole
                // numbers with x in -15..-6 and z in -16..4, always on the ship's negative x side.
                // Draws repeat until one is more than 10 away, inside the camera viewport and
                // within ±MapSize on both axes. For example, offsets (-6,-4) give a distance of
                // about 7.2 and are redrawn, while (-8,-7) give about 10.6 and pass the distance
                // test.
                point = new Vector3(center.x + UnityEngine.Random.Range(-15, -5), 0, center.z + UnityEngine.Random.Range(-16, 5));
                float  distance = Vector3.Distance(center, point);
                if (distance > 10 && WarShipShowView(point))
                {
                    if (Mathf.Abs(point.x) < LevelConfigData.MapSize.x)
                    {
                        if (Mathf.Abs(point.z) < LevelConfigData.MapSize.y)
                        {
                            break;
                        }
                    }
                }
            }
            return point;
        }

        private void SetAllyTouchable(bool isEnable)
        {
            // Affects only team 0 ships other than the guided one.
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i] is ShipController)
                {
                    ShipController sc = allUnits[i] as ShipController;
                    if (sc.TeamID == 0)
                    {
                        if (sc.UnitTransform != player)
                        {
                            sc.SetTouchCollisionEnable(isEnable);
                        }
                    }
                }
            }
        }

        private void SetAllTouchable(bool isEnable)
        {
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i] is ShipController)
                {
                    ShipController sc = allUnits[i] as ShipController;
                    if (sc.TeamID == 0)
                    {
                        sc.SetTouchCollisionEnable(isEnable);
                       
                    }
                }
            }
        }

        private void SpawnTargetObject(Vector3 pos)
        {
            // The marker is loaded from the "fx_ship_move" asset and placed flat at y = 0.
            target = Summoner.AssetManager.LoadGameObjectSync("fx_ship_move").transform;
            target.localScale = Vector3.one;
            target.position = new Vector3(pos.x, 0, pos.z);
        }

        private bool WarShipShowView(Vector3 position)
        {
         
            // A point counts as visible when its viewport x and y both fall within 0..1.
            Vector3 viewPos = CameraController.Instance.MainCamera.WorldToViewportPoint(position);
            if (viewPos.x >= 0 && viewPos.x <= 1 && viewPos.y >= 0 && viewPos.y <= 1)
            {
                return true;
            }
            return false;
        }
    }
}
