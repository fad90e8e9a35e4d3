/*
 * Runs one guide step around a boss skill. On entry it hides the guide UI and waits for an
 * EnemySpawn event, which supplies the unit list and locks health on team 1 ships. It then waits
 * for a BossSkill launch, pauses battle logic, focuses the camera on the skill's aim target and
 * asks the player to pick that ship. Once the ship is picked, it spawns a marker at a spot outside
 * the skill radius and waits for a move order near that marker. Each handler unregisters itself
 * before the next is registered, so the events must arrive in this order.
 */
using System.Collections.Generic;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;

namespace Game.Guide
{
    public class BossSkillNode : NodeBase
    {
        /// <summary>
        /// Transform of the unit that launched the boss skill; its position is the center passed to
        /// GetMovePosition.
        /// </summary>
        private Transform boss;
        /// <summary>
        /// Ship the skill aims at; only picks and move orders for this ship advance the step.
        /// </summary>
        private Transform player;
        /// <summary>
        /// Move marker created by SpawnTargetObject and destroyed in OnComplete.
        /// </summary>
        private Transform target;
        /// <summary>
        /// Unit list taken from the EnemySpawn event; every later method iterates it, so they
        /// assume that event arrived first.
        /// </summary>
        private List<IUnitController> allUnits;
        protected override void OnEnter()
        {
            // The guide UI stays hidden until the boss skill is launched.
            UIBase<GuideUI>.Instance.SetVisible(false, 0);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.EnemySpawn, OnEnemySpawn);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.SkillLaunch, OnSkillWarning);
        }

        private void OnEnemySpawn(GameEvent mEvent)
        {
            // Only the first EnemySpawn event is handled.
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.EnemySpawn, OnEnemySpawn);
            allUnits = mEvent.Param as List<IUnitController>;
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i] is ShipController)
                {
                    ShipController controller = allUnits[i] as ShipController;
                    // Health stays locked for team 1 ships until OnComplete releases it.
                    if (controller.TeamID == 1)
                    {
                        controller.LockHp(true);
                    }
                }
            }
        }

        private void OnSkillWarning(GameEvent mEvent)
        {
            // Only the first boss skill launch, which starts its alert delay, is guided.
            if (!(mEvent.Param is BossSkill))
            {
                return;
            }
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SkillLaunch, OnSkillWarning);
            // Skill input is blocked and battle logic paused from here until OnComplete or
            // OnClear.
            TutorialInputController.forbidSkill = true;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FreezeMove, false);
            ISkill skill = mEvent.Param as ISkill;
            boss = skill.Controller.UnitTransform;
            BattleTool.Controller.PauseLogic = true;
            UIBase<GuideUI>.Instance.SetVisible(true, 0);

            // The aimed ship becomes both the camera focus and the target of the hand tip.
            player = skill.AimTarget.UnitTransform;
            CameraController.Instance.FocusTarget = player;
            UIBase<GuideUI>.Instance.SetHandTipVisible(true, player);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.ShipPick, OnSelectShip);
            // Other team 0 ships lose touch collision, so only the aimed ship can be picked;
            // SetAllTouchable restores them later.
            SetAllyTouchable(false);
        }

        private void OnSelectShip(GameEvent mEvent)
        {
            IUnitController controller = mEvent.Param as IUnitController;

            // Picks of any other ship are ignored and the listener stays registered.
            if (controller.UnitTransform != player)
            {
                return;
            }
            ShipController ship = controller as ShipController;
            ship.SetTouchCollisionEnable(false);
            // The marker is placed on the circle of radius skillRadius + unitRadius around the
            // boss, chosen by GetMovePosition.
            SpawnTargetObject(GetMovePosition(boss.position));
            CameraController.Instance.FocusTarget = target;
            UIBase<GuideUI>.Instance.SetHandTipVisible(true, target);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.ShipPick, OnSelectShip);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.AssignMovePoint, OnMoveShip);
        }

        private void OnMoveShip(GameEvent mEvent)
        {
            MoveInfo info = mEvent.Param as MoveInfo;
            Transform controller = info.selectShip.UnitTransform;
            
            if (controller != player)
            {
                return;
            }
            // Every team 0 ship becomes touchable again on any move order by the aimed ship, even
            // one that misses the marker.
            SetAllTouchable(true);
            // A squared distance of 9 means the move point must lie within 3 units of the marker;
            // for example, a point 4 units away gives 16, and the step keeps waiting.
            if (Vector3.SqrMagnitude(target.position - info.point) > 9f)
            {
                UDebug.Log(Vector3.SqrMagnitude(target.position - info.point));
                return;
            }
            UIBase<GuideUI>.Instance.SetHandTipVisible(false, null);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.AssignMovePoint, OnMoveShip);
            Complete();
        }

        /// <summary>
        /// Releases the team 1 health locks, clears the camera follow target, removes the marker
        /// and resumes battle logic.
        /// </summary>
        protected override void OnComplete()
        {
            TutorialInputController.forbidSkill = false;
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i] is ShipController)
                {
                    ShipController controller = allUnits[i] as ShipController;
                    // Team 1 ships have their health unlocked.
                    if (controller != null && controller.TeamID == 1)
                    {
                        controller.LockHp(false);
                    }
                }
            }

            CameraController.Instance.SetFollowTarget(null);

            Object.Destroy(target.gameObject);
            BattleTool.Controller.PauseLogic = false;
            UIBase<GuideUI>.Instance.SetDescriptionVisible(false, -1);
        }

        protected override void OnClear()
        {
            // All four handlers are unregistered whatever stage the node reached, so clearing
            // mid-step does not leave one of them listening.
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.AssignMovePoint, OnMoveShip);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.EnemySpawn, OnEnemySpawn);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.ShipPick, OnSelectShip);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SkillLaunch, OnSkillWarning);
            boss = null;
            player = null;
            target = null;
            TutorialInputController.forbidSkill = false;
        }

        /// <summary>
        /// 直线和圆的焦点
        /// </summary>
        private Vector3[] GetInsertPoint(float k, float b, float c, float d, float r)
        {
            float x1 = ((2 * c - 2 * k * (b - d)) + Mathf.Sqrt(Mathf.Pow(2 * k * (b - d) - 2 * c, 2) - 4 * (k * k + 1) * ((b - d) * (b - d) + c * c - r * r))) / (2 * k * k + 2);
            float x2 = ((2 * c - 2 * k * (b - d)) - Mathf.Sqrt(Mathf.Pow(2 * k * (b - d) - 2 * c, 2) - 4 * (k * k + 1) * ((b - d) * (b - d) + c * c - r * r))) / (2 * k * k + 2);
            float y1 = k * x1 + b;
            float y2 = k * x2 + b;
            Vector3[] points = new Vector3[2];
            points[0] = new Vector3(x1, 0, y1);
            points[1] = new Vector3(x2, 0, y2);
            return points;
        }

        /// <summary>
        /// Finds where to send the aimed ship. Each team 0 ship whose ground position lies in the
        /// ring between skillRadius - unitRadius and skillRadius + unitRadius around center (12 to
        /// 18 with the defaults) blocks an angular sector, and so does the aimed ship at any
        /// distance. fanList holds the two edge directions of that sector, widened by later ships,
        /// and the first edge whose point at skillRadius + unitRadius stays inside the map is
        /// returned.
        /// </summary>
        private Vector3 GetMovePosition(Vector3 center)
        {
            // Map bounds come from the level point config with id 100001.
            LevelPointConfig config = DataCenter.Instance.GetConfigData<LevelPointConfig>(100001);
            for (int i = 0; i < allUnits.Count; i++)
            {
                IUnitController controller = allUnits[i];
                if (!(controller is ShipController) || controller.TeamID != 0)
                {
                    continue;
                }

                Vector3 point = new Vector3(controller.Position.x, 0, controller.Position.z);
                // This is a squared distance compared with squared radii; with the defaults, the
                // ring test keeps ships where 144 < sqrt < 324.
                float sqrt = Vector3.SqrMagnitude(point - center);
                if (controller.UnitTransform != player && (sqrt <= Mathf.Pow(skillRadius - unitRadius, 2) || sqrt >= Mathf.Pow(skillRadius + unitRadius, 2)))
                {
                    continue;
                }
                // The half-angle of the blocked sector is asin(2 * unitRadius / distance); for
                // example, a ship 15 away gives asin(0.4) ≈ 23.6°. Ships closer than 6 push the
                // argument above 1, which gives NaN, so they are skipped.
                float asinX = unitRadius * 2 / Vector3.Distance(point, center);
                float angle = Mathf.Asin(asinX) * Mathf.Rad2Deg;
                if (float.IsNaN(angle))
                {
                    continue;
                }
                // Rotating the center-to-ship vector by plus and minus the angle around Y gives
                // the sector's two edges.
                Vector3 v1 = Quaternion.Euler(0f, angle, 0f) * (point - center);
                Vector3 v2 = Quaternion.Euler(0f, -angle, 0f) * (point - center);
                Vector3[] arr = new Vector3[] { v1, v2 };
                // The first qualifying ship seeds the sector pair.
                if (fanList.Count == 0)
                {
                    fanList.AddRange(arr);
                    continue;
                }
                for (int n = 0; n < fanList.Count; n += 2)
                {
                    Vector3 old1 = fanList[n];
                    Vector3 old2 = fanList[n + 1];
                    for (int j = 0; j < 2; j++)
                    {
                        // The y part of the cross product tells which side of an old edge the new
                        // edge lies on; equal signs against both old edges mean the new edge lies
                        // outside that sector.
                        float tempFlag1 = Vector3.Cross(old1, arr[j]).y;
                        float tempFlag2 = Vector3.Cross(old2, arr[j]).y;
                        if (Mathf.Sign(tempFlag1) != Mathf.Sign(tempFlag2))
                        {
                            continue;
                        }
                        // The old edge nearer in angle to the new edge is replaced by it, which
                        // widens the sector toward that side.
                        float a1 = Vector3.Angle(old1, arr[j]);
                        float a2 = Vector3.Angle(old2, arr[j]);
                        if (a1 > a2)
                        {
                            fanList[n + 1] = arr[j];
                        }
                        else
                        {
                            fanList[n] = arr[j];
                        }
                    }
                }
            }


            // If fanList is empty the result is Vector3.zero; if no candidate lies inside the map,
            // the last candidate tried is returned.
            Vector3 insertPoint = Vector3.zero;
            for (int i = 0; i < fanList.Count; i++)
            {
                insertPoint = center + fanList[i].normalized * (skillRadius + unitRadius);
                if (Mathf.Abs(insertPoint.x) < config.MapSize.x && Mathf.Abs(insertPoint.z) < config.MapSize.y)
                {
                    break;
                }
            }
            // fanList is a field reused across calls, so it is emptied before returning.
            fanList.Clear();
            return insertPoint;
        }

        /// <summary>
        /// Changes touch collision for team 0 ships other than the aimed one.
        /// </summary>
        private void SetAllyTouchable(bool isEnable)
        {
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i] is ShipController)
                {
                    ShipController control = allUnits[i] as ShipController;
                    if (control.TeamID == 0)
                    {
                        if (control.UnitTransform != player)
                        {
                            control.SetTouchCollisionEnable(isEnable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as SetAllyTouchable, but the aimed ship is included.
        /// </summary>
        private void SetAllTouchable(bool isEnable)
        {
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i] is ShipController)
                {
                    ShipController control = allUnits[i] as ShipController;
                    if (control.TeamID == 0)
                    {
                        control.SetTouchCollisionEnable(isEnable);
                    }
                }
            }
        }

        private void SpawnTargetObject(Vector3 pos)
        {
            // The marker is loaded synchronously and flattened onto y = 0.
            target = Summoner.AssetManager.LoadGameObjectSync("fx_ship_move").transform;
            target.localScale = Vector3.one;
            target.position = new Vector3(pos.x, 0, pos.z);
        }

        /// <summary>
        /// Flat list of sector edges stored in pairs: entries n and n + 1 bound one sector.
        /// </summary>
        private List<Vector3> fanList = new List<Vector3>();
        /// <summary>
        /// Radius counted for each ship; together with skillRadius it sets the ring limits, the
        /// sector angle and the marker distance.
        /// </summary>
        private float unitRadius = 3;
        private float skillRadius = 15;
    }
}
