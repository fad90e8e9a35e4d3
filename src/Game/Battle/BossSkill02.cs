/*
 * Fires two lasers from the caster's child mounts "skill1" and "skill2". OnDo freezes the ship,
 * attaches a charging effect to each mount with ShootLaser as its animation callback, and marks
 * every target with a hit effect. Each ShootLaser call removes the oldest charging effect and
 * fires from the matching mount, aiming at an end point rect.length ahead along the mount's
 * forward. The laser and its end point are recycled after 3 seconds.
 */
using Game.Command;
using Game.Event;
using System.Collections.Generic;
using Game.Pool;


using UnityEngine;

namespace Game.Battle
{
    //发射激光 方向为旋转炮台转向相对于主体forward的方向
    public class BossSkill02 : BossSkill
    {
        /// <summary>
        /// Shapes[0], cast in OnDo. ShootLaser reads its length as the laser's reach.
        /// </summary>
        private Game.Shape.Rect2D rect;
        /// <summary>
        /// Paired FIFO lists: index 0 of each belongs to the mount that fires next, whichever
        /// effect's callback triggered the call.
        /// </summary>
        private List<GameObject> gatherList = new List<GameObject>();
        private List<Transform> posList = new List<Transform>();

        protected override void OnDo()
        {
            Game.Shape.IShape2D shape = Shapes[0];
            rect = (Game.Shape.Rect2D)shape;

            ShipController ship = Controller as ShipController;
            ship.ForbidMove(true);
            posList.Clear();
            for (int i = 1; i < 3; i++) {
                Transform pos = Controller.UnitTransform.Find("skill" + i);
                posList.Add(pos);
                var gatherFx = Summoner.AssetManager.LoadGameObjectPooledSync("fx_battle_laserbig_gathering_01");
                gatherFx.transform.SetParent(pos);
                gatherFx.transform.localPosition = Vector3.zero;
                gatherFx.transform.localEulerAngles = Vector3.zero;
                gatherList.Add(gatherFx);
                gatherFx.GetComponent<AnimationCallBack>().RegisterListener(ShootLaser);
                // Only the first mount plays the charging sound.
                if (i == 1) {
                    EffectPortVoiceInfo info = EffectPortVoiceInfo.Instance.GetEffectPortVoiceInfo(EnumUIVoice.PVELaser_Energy_StorageVoice, gatherFx.transform);
                    Singleton<EventCenter>.Instance.SendEvent(EnumEventType.EffectPortVoice, info);
                }
            }

            for (int i = 0; i < targetList.Count; i++) {
                BattleEffect.SpawnHitEffect(2f, true, targetList[i].Position, bulletConfig, null, default(Quaternion));
            }
        }

        public void ShootLaser()
        {
            IManagedObj pooled = ObjectPool.Instance.Get(typeof(UnitMoveCommand));
            UnitMoveCommand cmd = pooled as UnitMoveCommand;
            cmd.SetParam(3f, Controller);
            CommandCenter.Instance.AddCommand(cmd);

            Summoner.AssetManager.DeleteAsset(gatherList[0]);
            gatherList.RemoveAt(0);
            var o = GenerateBullet();
            o.transform.SetParent(posList[0]);
            o.transform.localEulerAngles = Vector3.zero;
            o.transform.localPosition = Vector3.zero;
            o.transform.localScale = Vector3.one;
            LaserEndBehaviour comp = o.GetComponent<LaserEndBehaviour>();
            var pos = Summoner.AssetManager.LoadGameObjectPooledSync("EmptyObj");
            // Example: a mount at (0, 2, 0) facing +z with length 40 puts the end point at (0, 2,
            // 40).
            pos.transform.position = posList[0].forward * rect.length + posList[0].position;
            posList.RemoveAt(0);
            comp.SetTarget(pos.transform);

            BattleTool.DelayRecycleObj(o, o.name, 3f);
            BattleTool.DelayRecycleObj(pos, "EmptyObj", 3f);
        }
    }
}
