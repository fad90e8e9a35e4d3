/*
 * Ship state that steers away from the nearest enemy aircraft within the unit's Horizon.
 * IsUnderPreCondition scans at most once per checkInterval of battle time and stores the chosen
 * aircraft in evadeUnit. OnRun then reads evadeUnit and sets a destination 40 units ahead along
 * that aircraft's forward direction, refreshing it about every 2 seconds.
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
    public class Evade : ShipUnitState
    {
        IUnitController evadeUnit;
        /// <summary>
        /// lastCheckTime and checkInterval limit the enemy scan to one every 5 seconds of battle
        /// time.
        /// </summary>
        private float lastCheckTime = 0f;
        private float checkInterval = 5f;
        private float evadeTime;
        public Evade()
        {
        }

        protected override void OnEnter()
        {
            durationTime = 10;
            // Starting at 2 makes the first OnRun set a destination at once.
            evadeTime = 2;
        }

        protected override void OnExit()
        {
        }

        protected override void OnRun()
        {
            if (evadeUnit == null || mUnit == null || mUnit.UnitTransform == null)
            {
                return;
            }
            if (evadeTime >= 2f)
            {
                mUnit.CurrentSpeed = mUnit.MaxSpeed;
                Vector3 planForward = evadeUnit.UnitTransform.forward;
                Vector3 evadePoint = mUnit.Position + planForward * 40f;
                mUnit.SetDestination(evadePoint);
            }

            // evadeTime counts down from 2 and is reset to 2 once it reaches zero, so the
            // destination is recomputed on the tick after each reset.
            evadeTime -= TimeManager.DeltaTime;
            if (evadeTime <= 0)
            {
                evadeTime = 2f;
            }
        }

        protected override bool IsUnderPreCondition()
        {
            // Between scans this returns false, even when evadeUnit is still set from the previous
            // scan.
            if (TimeManager.Instance.BattleTime - lastCheckTime <= checkInterval)
            {
                return false;
            }

            lastCheckTime = TimeManager.Instance.BattleTime;
            float minDis = float.PositiveInfinity;
            evadeUnit = null;

            List<IUnitController> enemyList = BattleTool.Controller.GetEnemyList(mUnit.TeamID, UnitController.UnitType.Aircraft);
            for (int i = 0; i < enemyList.Count; i++)
            {
                IUnitController unit = enemyList[i];
                float sqrMagnitude = Vector2.SqrMagnitude(unit.Position2D - mUnit.Position2D);
                // Compares squared 2D distances; e.g. Horizon 30 admits aircraft closer than 900
                // squared units, and the closest of those wins.
                if (sqrMagnitude < (mUnit.Horizon * mUnit.Horizon) && sqrMagnitude < minDis)
                {
                    evadeUnit = unit;
                    minDis = sqrMagnitude;
                }
            }

            if (evadeUnit != null)
            {
                return true;
            }

            return false;
        }
    }  
}
