/*
 * Ship state that runs at MaxSpeed for 3 seconds toward the target's position as recorded on
 * entry.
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
    public class TrackTarget : ShipUnitState
    {
        public TrackTarget()
        {

        }

        protected override void OnEnter()
        {
            durationTime = 3;
            mUnit.CurrentSpeed = mUnit.MaxSpeed;

            if (mUnit.Target != null)
            {
                Vector3 target = mUnit.Target.Position;
                mUnit.SetDestination(target);
            }
        }

        protected override void OnExit()
        {
            
        }

        protected override void OnRun()
        {
            
        }

        protected override bool IsUnderPreCondition()
        {
            //1.检查是否具备追踪目标，不具备则搜索目标
            //不具备目标
            if (null == mUnit.Target || mUnit.Target.CurrentHp <= 0)
            {
                //开始搜索
                mUnit.GetTarget();
                // Returns true right after asking for a new target, even if GetTarget finds none;
                // OnEnter then skips SetDestination.
                return true;
            }

            //2.判断目标是否在范围内
            float dis = Vector3.SqrMagnitude(mUnit.Target.Position - mUnit.Position);
            // 6 times Horizon squared means beyond about 2.45 times Horizon; e.g. Horizon 30 gives
            // about 73.5 units.
            if (dis > mUnit.Horizon * mUnit.Horizon * 6f)
            {
                return true;
            }
            return false;
        }
    }
}
