/*
 * Tutorial version of battle input. The static forbidSkill flag can block skills, and selecting a
 * ship moves the camera to it. Move orders are broadcast as AssignMovePoint events instead of
 * being applied here.
 */
using UnityEngine;
using Game.Event;
using Game.Config;
using Game.UI;

namespace Game.Battle {
    public class TutorialInputController : BattleInputController {
        MoveInfo info = new MoveInfo();

        public static bool forbidSkill = false;

        public TutorialInputController()
            : base() {

        }

        public override void UseSkill(ISkill skill) {
            // forbidSkill is static, so it blocks skills for every instance until it is set back
            // to false.
            if (forbidSkill == true) {
                return;
            }
            IsUseSkill = true;
            this.selectSkill = skill;
            if (skill != null) {
                skill.AimTarget = null;
            }

            //当使用技能的时候，测重回滚
            CameraController.Instance.SetOrigPos();

            if (skill != null && skill.RangeType != EnumSkillRangeType.All) {
                // Skills whose range is not All raise the camera to height 55 after its position
                // reset.
                CameraController.Instance.SetHeight(55f);
            }

            if (this.selectSkill != null) {
                this.selectSkill.LaunchSkill(false);
            }
        }

        public override void OnSelectShip(IUnitController unit) {
            // ShipPick is sent on every call, even when the same ship is picked again; the rest
            // runs only when the selection changes.
            EventCenter.Instance.SendEvent(EnumEventType.ShipPick, unit);

            if (this.selectShip == unit)
                return;

            this.selectShip = unit;

            CameraController.Instance.FocusTarget = selectShip.UnitTransform;
            mediator.SetSelectShip(unit);
            EventCenter.Instance.SendEvent(EnumEventType.ShipSelect, selectShip);
            this.ShowSelelctEffect(this.selectShip as ShipController);
        }

        /// <summary>
        /// 移动战舰
        /// </summary>
        protected void OnMoveShip(Vector3 point) {
            // A single MoveInfo is reused, so listeners receive the same object, overwritten on
            // the next move.
            info.selectShip = this.selectShip;
            info.point = point;
            EventCenter.Instance.SendEvent(EnumEventType.AssignMovePoint, info);
        }
    }

    public class MoveInfo
    {
        public IUnitController selectShip;
        public Vector3 point;

        public MoveInfo()
        { }
    }
}
