/*
 * Boss skill base that adds three things to Skill: hit-point thresholds that refill the cooldown,
 * a wind-up before use, and target checks against shapes placed at the unit's facing.
 * SetHpCondition hooks OnHpChange into the ship's hp callback, and OnLaunch and OnUse together set
 * and clear the in-use flag that IsLoaded checks first. GenerateBullet gives subclasses a pooled
 * bullet placed at the unit's origin.
 */
using Game.Command;
using Game.Config;
using Game.Event;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle
{
    public class BossSkill : Skill
    {
        //血量触发条件（触发lv，效果此处默认均为cd降低）
        public List<double> hpCondition;
        /// <summary>
        /// Wind-up passed to DelayUse. It is read from config the first time, while it is still
        /// zero, and reused after that.
        /// </summary>
        private float delayTime;
        /// <summary>
        /// True from OnLaunch until OnUse. While it is set, IsLoaded reports false.
        /// </summary>
        bool isUsing = false;

        public BossSkill()
        {

        }

        public void SetHpCondition(List<double> condition)
        {
            if (condition == null) {
                return;
            }
            hpCondition = condition;
            ShipController ship = Controller as ShipController;
            // Assigns rather than adds, so this replaces any hp callback the ship already had.
            ship.onHpChange = OnHpChange;
        }
        private void OnHpChange()
        {
            int removeIndex = -1;
            if (hpCondition == null) {
                return;
            }
            // Takes the first threshold in list order that is at or above the current hp fraction.
            // Example: thresholds [0.3, 0.5, 0.7] with hp 60 of 100 (0.6) match at index 2.
            for (int i = 0; i < hpCondition.Count; i++) {
                if (Controller.CurrentHp / (float)Controller.MaxHp <= hpCondition[i]) {
                    // Setting cd to the full profile CD satisfies IsLoaded's cooldown test at
                    // once.
                    this.cd = mProfile.CD;
                    removeIndex = i;
                    break;
                }
            }
            if (removeIndex < 0) {
                return;
            }
            // Removes the matched entry and every entry after it. In the example the list becomes
            // [0.3, 0.5]. With [0.7, 0.5, 0.3] the same hp matches index 0 and empties the list.
            while (hpCondition.Count > removeIndex) {
                hpCondition.RemoveAt(removeIndex);
            }
        }

        public override bool IsLoaded {
            get
            {
                if (this.isUsing) {
                    return false;
                }
                if (this.preCd < mProfile.PreCD) {
                    return false;
                }
                if (this.cd < mProfile.CD) {
                    return false;
                }
                return true;
            }
        }

        protected override void OnUse()
        {
            this.isUsing = false;
        }

        protected override void OnLaunch(bool isImmediate)
        {
            this.isUsing = true;
            ShipController ship = Controller as ShipController;
            ship.ForbidMove(true);
            if (delayTime == 0) {
                delayTime = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstBossSkillAlert").value;
            }
            DelayUse(delayTime);
        }

        protected override bool HasTargetInShapes(List<IUnitController> list)
        {
            for (int i = 0; i < Shapes.Count; i++) {
                Game.Shape.IShape2D shape = Shapes[i];
                Transform transform = Controller.UnitTransform;
                // Each shape is re-anchored at the unit's ground position (x, z) and facing before
                // the test, so the check follows the unit.
                shape.SetParam(new Vector2(transform.position.x, transform.position.z), new Vector2(transform.forward.x, transform.forward.z).normalized);
                for (int k = 0; k < list.Count; k++) {
                    IUnitController target = list[k];
                    // The caster is skipped. The first other unit whose rect intersects any shape
                    // becomes AimTarget.
                    if (target == Controller) {
                        continue;
                    }
                    if (IntersectDetector.IsIntersect(target.GetRect(), shape)) {
                        AimTarget = target;
                        return true;
                    }
                }
            }
            return false;
        }

        public override void GetSkillDir(bool isAutoAim)
        {
            SkillDir = Controller.UnitTransform.forward;
        }

        protected GameObject GenerateBullet()
        {
            List<string> paths = bulletConfig.ResourcePathList;
            string finalPath = paths[0];
            var bullet = Summoner.AssetManager.LoadGameObjectPooledSync(finalPath);
            // The resource path becomes the name, and callers such as BossSkill02 pass that name
            // to BattleTool.DelayRecycleObj.
            bullet.name = paths[0];
            bullet.transform.SetParent(Controller.UnitTransform);
            bullet.transform.localScale = Vector3.one;
            bullet.transform.localPosition = Vector3.zero;
            // The bullet is parented at the unit's origin and its trails are cleared, so a reused
            // pooled bullet starts at the caster with no old trail.
            CommonFunction.ClearTrail(bullet.transform);

            //发射子弹音效信息
            BattleBulletVoiceInfo info = BattleBulletVoiceInfo.Instance.GetBattleBulletVoiceInfo(bullet, bulletConfig, false);
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.FireVoice, info);
            return bullet;
        }

        public override bool SpecialEffect {
            get
            {
                return true;
            }
        }
    }
}
