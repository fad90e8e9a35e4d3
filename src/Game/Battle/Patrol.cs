/*
 * Ship state that sends the unit to the world origin when it has nothing to fight. A free unit
 * qualifies when it lacks a living target and is more than 10 units from the origin in 2D; a
 * formation unit qualifies whenever the enemy formation no longer exists.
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
    public class Patrol : ShipUnitState
    {
        public Patrol()
        {

        }

        protected override void OnEnter()
        {
            Vector3 targetPos;
            targetPos = Vector3.zero;
            mUnit.SetDestination(targetPos);
        }

        protected override void OnExit()
        {

        }

        protected override void OnRun()
        {
            
        }

        protected override bool IsUnderPreCondition()
        {
            if (mUnit.IsFreeAction())
            {
                if (null == mUnit.Target || mUnit.Target.CurrentHp <= 0)
                {
                    // Squared comparison: 100 equals a radius of 10 units.
                    if((mUnit.Position2D  - Vector2.zero).sqrMagnitude > 100f)
                    {
                        return true;
                    }
                }
            }
            else
            {
                //编队作战单位，确定敌军编队是否存在
                if (!BattleTool.Controller.IsEnemyFormationExist(mUnit.TeamID))
                {
                    return true;
                }
            }
            
            return false;
        }
    }
}
