/*
 * Ship state that sets speed to zero for a 5 second duration and points the destination 10 units
 * ahead of the bow. Only the first entry of each instance raises a CVStop event carrying the unit.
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
    public class Stop : ShipUnitState
    {
        private Vector3 targetPos;
        private bool isFirst;
        public Stop()
        {

        }

        protected override void OnEnter()
        {
            if (!isFirst)
            {
                isFirst = true;
                EventCenter.Instance.SendEvent(EnumEventType.CVStop, mUnit, 0f);
            }
                
            durationTime = 5;
            // Speed is zeroed before Move; since the precondition needs speed above zero, the unit
            // cannot qualify again until something else raises its speed.
            mUnit.CurrentSpeed = 0;
            Move();
        }

        protected void Move()
        {
            Vector3 distance = mUnit.UnitTransform.forward * 10f;
            Vector3 target = mUnit.Position + distance;
            mUnit.SetDestination(target);
        }

        protected override void OnExit()
        {
        }

        protected override void OnRun()
        {
            
        }

        protected override bool IsUnderPreCondition()
        {
            if (mUnit.CurrentSpeed > 0)
            {
                return true;
            }

            return false;
        }
    }
}
