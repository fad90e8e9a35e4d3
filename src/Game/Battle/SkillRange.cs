/*
 * Shows and hides range indicators for team 0 skills. Init subscribes to SkillLaunch and
 * SkillClose, which both call SetRangeVisible. One indicator object per skill is built on first
 * show, cached in rangeObjDic, and reused by switching it on and off. Locking skills are also
 * tracked in visibleRangeSkill, so Update can turn their indicator toward the aimed target each
 * frame and hide it once that target or the caster dies. One shared range-limit ring marks the
 * reach of Single and free-placed skills.
 */
using Game.Event;
using Game.Shape;
using Game.UI;
using Summoner;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Battle
{
    public class SkillRange
    {
        /// <summary>
        /// One ring shared by every skill. Showing it for a skill moves it under that skill's unit.
        /// </summary>
        private GameObject rangeLimitFx;
        /// <summary>
        /// Indicator objects cached per skill. Hiding an indicator keeps its entry; only Clear
        /// removes entries.
        /// </summary>
        private Dictionary<ISkill, GameObject> rangeObjDic = new Dictionary<ISkill, GameObject>();
        // 需要定位的技能
        private Dictionary<ISkill, ISkill> visibleRangeSkill = new Dictionary<ISkill, ISkill>();
        // 需要禁止定位的技能
        private List<ISkill> disabledSkills = new List<ISkill>();

        public SkillRange()
        {

        }

        public void Init()
        {
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.SkillLaunch, OnSkillLaunch);
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.SkillClose, OnSkillCancel);
        }

        private void OnSkillLaunch(GameEvent mEvent)
        {
            ISkill skill = mEvent.Param as ISkill;
            // Only team 0 launches get an indicator; launches from other teams are ignored.
            if (skill.Controller.TeamID == 0) {
                SetRangeVisible(skill, true);
            }
        }

        private void OnSkillCancel(GameEvent mEvent)
        {
            ISkill skill = mEvent.Param as ISkill;
            // Unlike launch, this accepts a null Controller and then does nothing.
            if (skill.Controller != null && skill.Controller.TeamID == 0) {
                SetRangeVisible(skill, false);
            }
        }

        public void SetRangeVisible(ISkill skill, bool isShow)
        {
            GameObject rangeObj = GetRangeObj(skill);
            if (isShow) {
                // Single and All use ready-made pooled effects. Every other type builds its
                // indicator from the skill's shapes under a new "Skill Range" object.
                if (skill.RangeType == EnumSkillRangeType.Single) {
                    if (rangeObj == null) {
                        rangeObj = AssetManager.LoadGameObjectPooledSync("FX_Range_Target");
                        rangeObjDic.Add(skill, rangeObj);
                    }
                } else if (skill.RangeType == EnumSkillRangeType.All) {
                    if (rangeObj == null) {
                        rangeObj = AssetManager.LoadGameObjectPooledSync("FX_buff_common_02");
                        rangeObjDic.Add(skill, rangeObj);
                    }
                } else {
                    // 自定义进行规划
                    if (rangeObj == null) {
                        rangeObj = new GameObject("Skill Range");
                        List<IShape2D> list = skill.Shapes;
                        for (int i = 0; i < list.Count; i++) {
                            IShape2D shape = list[i];
                            GameObject mObj = null;
                            if (skill.RangeType == EnumSkillRangeType.FreeCircle) {
                                // FreeCircle shapes use the fx_round_attack_02 look. Other types
                                // use MeshGenerator's default for the team.
                                mObj = MeshGenerator.DrawMesh(shape, skill.Controller.TeamID, "fx_round_attack_02");
                            } else {
                                mObj = MeshGenerator.DrawMesh(shape, skill.Controller.TeamID, null);
                            }
                            mObj.transform.SetParent(rangeObj.transform);
                            if (shape is Rect2D) {
                                Rect2D rect = (Rect2D)shape;
                                // Rectangles are pushed forward so their near edge sits offSet
                                // from the caster. Length 10 and offSet 2 give a center at z 7, so
                                // the rectangle spans z 2 to 12.
                                mObj.transform.localPosition = new Vector3(0, 0, rect.length / 2 + rect.offSet);
                            } else {
                                mObj.transform.localPosition = new Vector3(shape.center.x, 0, shape.center.y);
                            }
                        }
                        rangeObjDic.Add(skill, rangeObj);
                    }
                }
                rangeObj.SetActive(true);
                // Types that are aimed or placed within a limit also show the range-limit ring.
                if (skill.RangeType == EnumSkillRangeType.Single || skill.RangeType == EnumSkillRangeType.FreeCircle || skill.RangeType == EnumSkillRangeType.FreeRect) {
                    SetRangLimitVisible(true, skill);
                }

                // Every type except the free ones follows the caster, starting at its origin with
                // no local rotation. Free indicators stay in world space.
                if (skill.RangeType != EnumSkillRangeType.FreeCircle && skill.RangeType != EnumSkillRangeType.FreeRect) {
                    rangeObj.transform.SetParent(skill.Controller.UnitTransform);
                    rangeObj.transform.localPosition = Vector3.zero;
                    rangeObj.transform.localEulerAngles = Vector3.zero;
                }
                // Bosses keep the caster's orientation. For other units, SkillDir sets placement
                // and rotation.
                if (!skill.Controller.IsBoss) {
                    if (skill.RangeType == EnumSkillRangeType.FreeCircle) {
                        // For free types SkillDir holds a world point, the value SetSkillPos
                        // stores.
                        rangeObj.transform.position = skill.SkillDir;
                    }

                    // 自定义矩形调整范围
                    if (skill.RangeType == EnumSkillRangeType.FreeRect) {
                        rangeObj.transform.position = skill.SkillDir;
                        // FreeRect turns to face from the caster toward the chosen point.
                        Quaternion rot = Quaternion.LookRotation((skill.SkillDir - skill.Controller.Position));
                        rangeObj.transform.rotation = rot;
                    } else {
                        // Every other type, FreeCircle included, uses SkillDir as a look
                        // direction.
                        Quaternion rot = Quaternion.LookRotation(skill.SkillDir);
                        rangeObj.transform.rotation = rot;
                    }
                }
                if (skill.RangeType == EnumSkillRangeType.Single) {
                    AdjustSingleRangeDir(skill);
                }
                if (skill.IsLock()) {
                    // Only locking skills are tracked for per-frame aiming in Update.
                    visibleRangeSkill[skill] = skill;
                }
            } else {
                if (skill.IsLock()) {
                    visibleRangeSkill.Remove(skill);
                }
                // The shared ring is hidden whichever skill is being hidden.
                SetRangLimitVisible(false, skill);
                if (rangeObj != null) {
                    rangeObj.SetActive(false);
                }

            }
        }

        // 调整单体攻击方向
        private void AdjustSingleRangeDir(ISkill skill)
        {
            // With no targets, the Single indicator keeps the rotation set earlier.
            if (skill.TargetList.Count > 0) {
                GameObject rangeObj = GetRangeObj(skill);
                Quaternion rot = Quaternion.LookRotation((skill.TargetList[0].Position - skill.Controller.Position));
                rangeObj.transform.rotation = rot;
                Transform line = rangeObj.transform.Find("Line");
                float distance = Vector2.Distance(skill.TargetList[0].Position2D, skill.Controller.Position2D);
                // Line length scales with the caster-to-target ground distance. At 20 units the y
                // scale is (20 - 4.9) * 0.145, about 2.19.
                line.localScale = new Vector3(line.localScale.x, (distance - 4.9f) * 0.145f, line.localScale.z);
            }
        }

        public GameObject GetRangeObj(ISkill skill)
        {
            GameObject rangeObj = null;
            rangeObjDic.TryGetValue(skill, out rangeObj);
            return rangeObj;
        }
        public void RotateSkillRange(ISkill skill, Vector3 dir)
        {
            GameObject rangeObj = GetRangeObj(skill);
            if (rangeObj == null) {
                return;
            }
            Quaternion rot = Quaternion.LookRotation(dir);
            rangeObj.transform.rotation = rot;
        }

        public void SetSkillRangePos(ISkill skill, Vector3 pos)
        {
            GameObject rangeObj = GetRangeObj(skill);
            if (rangeObj == null) {
                return;
            }
            rangeObj.transform.position = pos;
            // Outside first-person view, the camera follows the placed indicator.
            if (!BattleUI.Instance.firstPerson) {
                CameraController.Instance.FocusTarget = rangeObj.transform;
            }
        }

        public void Update()
        {
            if (visibleRangeSkill.Count == 0) {
                return;
            }
            disabledSkills.Clear();
            foreach (var skill in visibleRangeSkill.Keys) {
                // Only Single and Rect indicators turn to follow a target.
                if (skill.RangeType != EnumSkillRangeType.Single && skill.RangeType != EnumSkillRangeType.Rect) {
                    continue;
                }
                GameObject rangeObj = GetRangeObj(skill);
                if (rangeObj == null || !rangeObj.activeInHierarchy) {
                    continue;
                }
                IUnitController target = skill.AimTarget;
                // A dead aim target (hp of zero or less), or a caster that is null or below zero
                // hp, queues the skill for hiding.
                if ((target != null && target.CurrentHp <= 0) || skill.Controller == null || skill.Controller.CurrentHp < 0) {
                    disabledSkills.Add(skill);
                    continue;
                }
                if (target == null) {
                    continue;
                }
                SkillManager.Instance.RotateSkillRangeOnly(skill, target.Position - skill.Controller.Position);
            }
            // Hiding waits until after the first loop because SetRangeVisible removes from
            // visibleRangeSkill, and changing a Dictionary while enumerating its keys throws.
            foreach (var skill in disabledSkills) {
                GameObject rangeObj = GetRangeObj(skill);
                if (rangeObj == null || !rangeObj.activeInHierarchy) {
                    continue;
                }
                // 不需要定位技能，直接隐藏范围
                SetRangeVisible(skill, false);
            }
        }

        public void Clear()
        {
            // Empties the caches and tracking and stops listening, which undoes Init. After
            // another Init, indicators are built again on first show.
            rangeObjDic.Clear();
            visibleRangeSkill.Clear();
            disabledSkills.Clear();
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SkillLaunch, OnSkillLaunch);
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.SkillClose, OnSkillCancel);
        }

        private void SetRangLimitVisible(bool isVisible, ISkill skill)
        {
            if (isVisible) {
                if (rangeLimitFx == null) {
                    rangeLimitFx = AssetManager.LoadGameObjectSync("FX_Range01");
                }
                rangeLimitFx.SetActive(true);
                var trans = rangeLimitFx.transform;
                trans.SetParent(skill.Controller.UnitTransform);
                // Uniform scale of twice RangeLimit: a RangeLimit of 8 gives a scale of 16.
                trans.localScale = Vector3.one * skill.RangeLimit * 2;
                trans.localPosition = Vector3.zero;
            } else {
                if (rangeLimitFx != null) {
                    // Unparented on hide so the ring stays detached from the last caster's
                    // transform.
                    rangeLimitFx.transform.SetParent(null);
                    rangeLimitFx.SetActive(false);
                }
            }
        }
    }
}
