/*
 * Ship state that closes on an enemy until it is within about 1.41 times its vision. For a freely
 * acting unit the precondition runs SearchTarget when no living target exists, then fires beyond
 * twice Horizon squared; for a formation member it uses formation distance and vision instead.
 * OnEnter and every second of OnRun call ToCutPoint, which aims at the tangent spot on a circle of
 * vision radius around the target or around the enemy formation center.
 */
using System;
using System.Collections.Generic;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.StateMachine;
using UnityEngine;
using UnityEngine.AI;
using Object = UnityEngine.Object;

namespace Game.Battle
{
    public class MoveToTarget : ShipUnitState
    {
        private float currentTime = 0f;
        private float checkInter = 1f;
        public MoveToTarget()
        {
        }

        protected override void OnEnter()
        {
            // currentTime is reset so the first recompute in OnRun comes a full second after
            // entering.
            durationTime = 0.5f;
            currentTime = 0f;
            ToCutPoint();
        }

        private void ToTarget()
        {
            mUnit.CurrentSpeed = mUnit.SpeedLimit;
            if (mUnit.IsFreeAction())
            {
                if (mUnit.Target != null)
                {
                    Vector3 target = BattleTool.GetPointOnNavMesh(mUnit.Target.Position);
                    mUnit.SetDestination(target);
                }
            }
            else
            {
                int enemyTeamId = 1;
                if(mUnit.TeamID == 1)
                {
                    enemyTeamId = 0;
                }
                Vector3 assignPos = BattleTool.GetPointOnNavMesh(BattleTool.Controller.GetFormationCenter(enemyTeamId));
                mUnit.SetDestination(assignPos);
            }
        }

        private void ToCutPoint()
        {
            mUnit.CurrentSpeed = mUnit.SpeedLimit;
            Vector3 landPos = Vector3.zero;
            if (mUnit.IsFreeAction())
            {
                if (mUnit.Target == null || mUnit.Target.UnitTransform == null)
                {
                    return;
                }
                // Free units overwrite the SpeedLimit set above with MaxSpeed; formation units
                // take the formation speed instead.
                mUnit.CurrentSpeed = mUnit.MaxSpeed;
                float dis = Vector3.Distance(mUnit.Position, mUnit.Target.Position);
                float angle = Mathf.Acos(mUnit.Horizon / dis) * Mathf.Rad2Deg;
                Vector3 dir = (mUnit.Target.Position - mUnit.Position).normalized;
                float forwardDis = Vector3.Dot(dir, mUnit.UnitTransform.right);
                int symbol = 1;
                if (forwardDis < 0)
                {
                    symbol = -1;
                }

                landPos = Quaternion.Euler(0f, angle * symbol, 0f) * (-dir) * mUnit.Horizon + mUnit.Target.Position;
            }
            else
            {
                float vision = BattleTool.Controller.GetFormationVision(mUnit.TeamID);
                mUnit.CurrentSpeed = BattleTool.Controller.GetFormationSpeed(mUnit.TeamID);
                // GetFormationDis is a squared distance, hence the square root before dividing
                // vision by it.
                float dis = Mathf.Sqrt(BattleTool.Controller.GetFormationDis());
                float angle = Mathf.Acos(vision / dis) * Mathf.Rad2Deg;
                // Team 1 treats team 0 as the enemy; any other team treats team 1 as the enemy.
                int enemyTeamId = 1;
                if (mUnit.TeamID == 1)
                {
                    enemyTeamId = 0;
                }
                Vector3 dir = (BattleTool.Controller.GetFormationCenter(enemyTeamId) - mUnit.Position).normalized;
                float forwardDis = Vector3.Dot(dir, mUnit.UnitTransform.right);
                int symbol = 1;
                if (forwardDis < 0)
                {
                    symbol = -1;
                }
                // Same tangent construction as the free branch, centered on the enemy formation
                // center with radius vision; e.g. vision 20 and dis 40 turn the center-to-unit
                // direction by 60 degrees.
                landPos = Quaternion.Euler(0f, angle * symbol, 0f) * (-dir) * vision + BattleTool.Controller.GetFormationCenter(enemyTeamId);
            }
            // Both branches snap the spot to the navmesh; a free unit with no target returned
            // earlier and keeps its old destination.
            mUnit.SetDestination(BattleTool.GetPointOnNavMesh(landPos));
        }

        protected override void OnExit()
        {

        }

        protected override void OnRun()
        {
            currentTime += TimeManager.DeltaTime;
            if (currentTime > checkInter)
            {
                currentTime = 0;
                ToCutPoint();
            }
        }

        /// <summary>
        /// Walks TargetList in order and, for the first aim type with any ship or building enemy,
        /// picks the closest by squared 2D distance; later types are checked only when earlier ones
        /// yield nothing. Target is cleared first, so it stays null when nothing qualifies.
        /// </summary>
        private void SearchTarget()
        {
            List<byte> weaponTypeAimList = mUnit.TargetList;
            mUnit.Target = null;
            //进行目标检索
            for (int i = 0; i < weaponTypeAimList.Count; i++)
            {
                byte weaponTypeAim = weaponTypeAimList[i];
                List<IUnitController> enemyTypeList = BattleTool.Controller.GetTypeEnemyList(mUnit.TeamID, weaponTypeAim);
                // A type with no enemy list is skipped without ending the search.
                if (enemyTypeList == null)
                {
                    continue;
                }
                //寻找最近单位
                float minDis = float.PositiveInfinity;
                for (int j = 0; j < enemyTypeList.Count; j++)
                {
                    IUnitController unit = enemyTypeList[j];
                    if (unit is ShipController || unit is BuildingUnitController)
                    {
                        float sqrMagnitude = Vector2.SqrMagnitude(unit.Position2D - mUnit.Position2D);
                        if (sqrMagnitude < minDis)
                        {
                            mUnit.Target = unit;
                            minDis = sqrMagnitude;
                        }
                    }
                }
                if (mUnit.Target != null)
                {
                    break;
                }
            }
        }

        protected override bool IsUnderPreCondition()
        {
            float dis;
            if (mUnit.IsFreeAction())
            {
                //1.检查是否具备追踪目标，不具备则搜索目标
                //不具备目标
                if (null == mUnit.Target || mUnit.Target.CurrentHp <= 0)
                {
                    //开始搜索
                    SearchTarget();
                    //搜索失败继续待机
                    if (mUnit.Target == null)
                    {
                        return false;
                    }
                }

                //2.判断目标是否在范围内
                dis = Vector3.SqrMagnitude(mUnit.Target.Position - mUnit.Position);
                // e.g. Horizon 30: fires beyond a squared distance of 1800, about 42.4 units, just
                // past the upper bound of the fire-point state's window.
                if (dis > mUnit.Horizon * mUnit.Horizon * 2f)
                {
                    return true;
                }
            }
            else
            {
                dis = BattleTool.Controller.GetFormationDis();
                float vision = BattleTool.Controller.GetFormationVision(mUnit.TeamID);
                // The formation branch applies the same doubled threshold to GetFormationDis and
                // team vision.
                if (dis > vision * vision * 2f)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
