/*
 * Tutorial battle step that keeps team 1 ships from losing health until the camera is pointed at a
 * boss wave. OnEnter hides the guide and listens for EnemySpawn and GuideFollowBoss. The first
 * EnemySpawn caches the unit list and calls LockHp(true) on team 1 ships. GuideFollowBoss focuses
 * the camera on the wave's first unit and completes the node. OnComplete unlocks the same ships
 * and drops both listeners, so it relies on EnemySpawn having arrived first.
 */
using Game.Battle;
using Game.Event;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Guide
{
    public class FollowBossNode : NodeBase
    {
        /// <summary>
        /// Units from the first EnemySpawn event; OnComplete walks this same list to undo the HP
        /// lock.
        /// </summary>
        List<IUnitController> allUnits;
        List<IUnitController> curWaveUnits;
        private List<Vector3> fanList = new List<Vector3>();

        protected override void OnEnter()
        {
            UI.UIBase<GuideUI>.Instance.SetVisible(false);
            EventCenter.Instance.RegisterListener(EnumEventType.GuideFollowBoss, OnMoveCamera);
            EventCenter.Instance.RegisterListener(EnumEventType.EnemySpawn, OnEnemySpawn);
        }

        private void OnEnemySpawn(GameEvent mEvent)
        {
            // Only the first spawn is cached and locked; later spawns are not.
            EventCenter.Instance.UnRegisterListener(EnumEventType.EnemySpawn, OnEnemySpawn);
            allUnits = mEvent.Param as List<IUnitController>;
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i] is ShipController)
                {
                    ShipController sc = allUnits[i] as ShipController;
                    if (sc.TeamID == 1)
                    {
                        sc.LockHp(true);
                    }
                }
            }
        }

        private void OnMoveCamera(GameEvent mEvent)
        {
            TutorialInputController.forbidSkill = true;       //禁止使用技能
            EventCenter.Instance.SendEvent(EnumEventType.FreezeMove, false);
            curWaveUnits = mEvent.Param as List<IUnitController>;

            // The first entry of the wave list becomes the camera target, so the list must hold at
            // least one unit.
            CameraController.Instance.FocusTarget = curWaveUnits[0].UnitTransform;
            Complete();
        }

        protected override void OnComplete()
        {
            TutorialInputController.forbidSkill = false;
            for (int i = 0; i < allUnits.Count; i++)
            {
                if (allUnits[i] is ShipController)
                {
                    ShipController sc = allUnits[i] as ShipController;
                    if (sc.TeamID == 1)
                    {
                        sc.LockHp(false);
                    }
                }
            }

            EventCenter.Instance.UnRegisterListener(EnumEventType.GuideFollowBoss, OnMoveCamera);
            EventCenter.Instance.UnRegisterListener(EnumEventType.EnemySpawn, OnEnemySpawn);
            TutorialInputController.forbidSkill = false;
        }
    }
}
