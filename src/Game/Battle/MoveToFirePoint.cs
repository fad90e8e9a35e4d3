/*
 * Ship state that moves toward a firing spot on a circle of Horizon radius around the target,
 * recomputed every second while running. The spot is where a tangent from the unit touches that
 * circle, on the side where the target lies relative to the unit's right axis. It qualifies while
 * the squared distance is above one and up to two times Horizon squared, using formation distance
 * and vision when the unit does not act freely.
 */
using System;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.StateMachine;
using UnityEngine;
using UnityEngine.AI;
using Object = UnityEngine.Object;

namespace Game.Battle
{
    public class MoveToFirePoint : ShipUnitState
    {
        private float currentTime = 0f;
        private float checkInter = 1f;
        public MoveToFirePoint()
        {
        }

        protected override void OnEnter()
        {
            durationTime = 2f;
            currentTime = 0f;
            ToCutPoint();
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

        private void ToCutPoint()
        {
            // SpeedLimit is set before the target check, so without a target the unit keeps its
            // old destination at that speed.
            mUnit.CurrentSpeed = mUnit.SpeedLimit;
            Vector3 landPos = Vector3.zero;
            if (mUnit.Target == null || mUnit.Target.UnitTransform == null)
            {
                return;
            }
            mUnit.CurrentSpeed = mUnit.MaxSpeed;
            float dis = Vector3.Distance(mUnit.Position, mUnit.Target.Position);
            // acos(Horizon/dis) is the angle at the target between the unit and the tangent spot;
            // e.g. Horizon 30 and dis 60 give 60 degrees.
            float angle = Mathf.Acos(mUnit.Horizon / dis) * Mathf.Rad2Deg;
            Vector3 dir = (mUnit.Target.Position - mUnit.Position).normalized;
            // A positive dot with the unit's right axis rotates by +angle, a negative one by
            // -angle.
            float forwardDis = Vector3.Dot(dir, mUnit.UnitTransform.right);
            int symbol = 1;
            if (forwardDis < 0)
            {
                symbol = -1;
            }

            landPos = Quaternion.Euler(0f, angle * symbol, 0f) * (-dir) * mUnit.Horizon + mUnit.Target.Position;
            mUnit.SetDestination(BattleTool.GetPointOnNavMesh(landPos));
        }

        protected override bool IsUnderPreCondition()
        {
            float dis = 0f;
            float vision = 0f;
            if (mUnit.IsFreeAction())
            {
                if (null == mUnit.Target || mUnit.Target.CurrentHp <= 0)
                {
                    return false;
                }
                dis = Vector3.SqrMagnitude(mUnit.Target.Position - mUnit.Position);
                vision = mUnit.Horizon;
            }
            else
            {
                dis = BattleTool.Controller.GetFormationDis();
                vision = BattleTool.Controller.GetFormationVision(mUnit.TeamID);
            }
            // e.g. Horizon 30: true for squared distances above 900 and up to 1800, about 30 to
            // 42.4 units away.
            if (dis <= vision * vision * 2 && dis > vision * vision * 1)
            {
                return true;
            }

            return false;
        }
    }
}
