/*
 * Scripts a staged retreat battle. When the first enemies spawn, their ships' HP is locked and the
 * boss is remembered, and a story command is queued. After the story, the battle UI is replaced by
 * a black screen and the node completes through a queued callback command. On completion every
 * battle warship's HP is recharged and the camp scene is loaded. While the node runs, a
 * FreezeBattleInput event with false points the camera at the boss.
 */
using System.Collections.Generic;
using Game.Battle;
using Game.Command;
using Game.Event;
using Game.Pool;
using Game.UI;
using Manager;
using UnityEngine;

namespace Game.Guide
{
    public class RetreatStoryNode : NodeBase
    {
        /// <summary>
        /// Set by OnEnemySpawn from the spawned ship flagged IsBoss; it stays null until then.
        /// </summary>
        private Transform boss;

        protected override void OnEnter()
        {
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.EnemySpawn, OnEnemySpawn);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.FreezeBattleInput, OnBossSpawn);
        }

        protected override void OnClear()
        {
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.EnemySpawn, OnEnemySpawn);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.FreezeBattleInput, OnBossSpawn);
            // Both listeners are removed and camera movement is allowed again.
            CameraController.Instance.IsAllowMove = true;
        }

        protected override void OnComplete()
        {
            List<WarShipProfile> profiles = Singleton<UserManager>.Instance.GetWarShipBattleList();
            // The user's battle list is tried first; the battle controller's list is used only
            // when that one is null.
            if (profiles == null)
            {
                if (BattleTool.Controller != null)
                    profiles = BattleTool.Controller.GetWarShipBattleList();
            }
            for (var i = 0; i < profiles.Count; i++)
            {
                profiles[i].RechargeHp();
            }

            GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene);
        }

        protected void OnBossSpawn(GameEvent ev)
        {
            bool val = (bool)ev.Param;
            // Only a false payload refocuses the camera.
            if (!val)
            {
                CameraController.Instance.FocusTarget = boss;
            }
        }

        private void OnEnemySpawn(GameEvent mEvent)
        {
            var list = mEvent.Param as List<IUnitController>;
            // Only ShipController units are handled; other unit types are passed over.
            for (int i = 0; i < list.Count; i++)
            {
                IUnitController unit = list[i];

                if (unit is ShipController)
                {
                    var controller = unit as ShipController;

                    UDebug.Log("假战斗出战！" + controller.WarshipName);

                    //锁血
                    controller.LockHp();

                    if (controller.IsBoss)
                    {
                        boss = controller.UnitTransform;
                    }
                }
            }
            // One-shot: only the first spawn event locks HP and starts the story.
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.EnemySpawn, OnEnemySpawn);
            IManagedObj pooled = ObjectPool.Instance.Get(typeof(PlayStoryCommand));
            PlayStoryCommand cmd = pooled as PlayStoryCommand;
            // OnRetreatComplete is passed in as this command's callback.
            cmd.SetParam(15, 804, OnRetreatComplete);
            CommandCenter.Instance.AddCommand(cmd);
        }

        private void OnRetreatComplete()
        {
            CameraController.Instance.SetHeight(65);
            UIBase<BattleUI>.Instance.SetVisible(false);
            UIBase<GuideUI>.Instance.SetVisible(true);
            UIBase<GuideUI>.Instance.OpenBlackScreen(5.1f);
            IManagedObj pooled = ObjectPool.Instance.Get(typeof(CallBackCommand));
            CallBackCommand cmd = pooled as CallBackCommand;
            // Complete is handed to the queued CallBackCommand rather than called directly, so the
            // node finishes through the command queue.
            cmd.SetParam(5, Complete);
            CommandCenter.Instance.AddCommand(cmd);
        }
    }
}
