/*
 * Skill coordinator created lazily through Instance. PushQueue drains skillQueue, the queue for
 * manual skills. Update releases skills from autoSkillQueue with at least 1.5 seconds between
 * successful launches. The manager passes range-indicator calls to its SkillRange and owns the
 * SkillEffect used when skills fire. Init must run first so SkillRange listens for launch and
 * close events; Exit empties both queues and removes those listeners.
 */
using Game.Command;
using Game.Config;
using Game.Event;
using Game.Pool;
using Game.Shape;
using Game.UI;
using Summoner;
using System;
using System.Collections.Generic;
namespace Game.Battle
{
    /// <summary>
    /// 技能管理器
    /// </summary>
    public class SkillManager
    {
        private Queue<ISkill> skillQueue = new Queue<ISkill>();
        private SkillEffect skillEffect = new SkillEffect();
        private SkillRange skillRange = new SkillRange();
        private Queue<ISkill> autoSkillQueue = new Queue<ISkill>();
        /// <summary>
        /// Minimum number of seconds between successful auto launches.
        /// </summary>
        private float autoSkillGlobalTime = 1.5f;
        private float autoSkillLastTime = 0;

        private static SkillManager instance;
        public static SkillManager Instance
        {
            get {
                if (instance == null) {
                    instance = new SkillManager();
                }
                return instance;
            }
        }

        public SkillManager()
        {

        }

        public void Init()
        {
            this.skillEffect.Init();
            this.skillRange.Init();
        }

        public void Update()
        {
            UpdateAutoSkill();
            this.skillRange.Update();
        }

        public void UpdateAutoSkill()
        {
            this.autoSkillLastTime += TimeManager.DeltaTime;
            // Once the gap has passed, one queued skill is tried per frame. The timer resets only
            // when a launch succeeds, so after a failed attempt the next skill tries on the
            // following frame.
            if (this.autoSkillLastTime < this.autoSkillGlobalTime) {
                return;
            }
            if (this.autoSkillQueue.Count == 0) {
                return;
            }
            ISkill skill = this.autoSkillQueue.Dequeue();
            if (skill == null) {
                return;
            }
            // Cleared before the launch attempt, whether or not the launch succeeds.
            skill.InAutoStack = false;
            bool canLaunch = skill.DoAutoSkillLaunch();
            if (canLaunch) {
                this.autoSkillLastTime = 0;
            }
        }

        public void AddAutoSkill(ISkill skill)
        {
            this.autoSkillQueue.Enqueue(skill);
        }

        public void AddSkill(ISkill skill)
        {
            this.skillQueue.Enqueue(skill);
            // A count of 1 after enqueueing means the queue was idle, so processing starts now.
            // Otherwise the skill waits for a later PushQueue call, such as the one in DoSkill.
            if (this.skillQueue.Count == 1) {
                PushQueue();
            }
        }

        public void DoSkill(ISkill selectSkill)
        {
            if (selectSkill != null) {
                selectSkill.DoSkill();
                skillEffect.DoSkillEffect(selectSkill);
            }
            PushQueue();
        }

        public void PushQueue()
        {
            if (this.skillQueue.Count > 0) {
                ISkill skill = this.skillQueue.Dequeue();
                // Skipped skills are dropped and the next one is taken. A locking skill with no
                // targets fires at once, and the drain stops there. Any other skill gets its
                // effect and a SkillUse event, and the drain continues. Recursion depth grows with
                // the queue length.
                if (skill.IsSkip) {
                    PushQueue();
                } else if (skill.IsLock() && skill.TargetList.Count <= 0) {
                    skill.DoSkill();
                    skillEffect.DoSkillEffect(skill);
                    Singleton<EventCenter>.Instance.SendEvent(EnumEventType.SkillClose, skill);
                } else {
                    skillEffect.doSkillHuanEffect(skill);
                    Singleton<EventCenter>.Instance.SendEvent(EnumEventType.SkillUse, skill);
                    PushQueue();
                }
            }
        }

        public void RotateSkillRange(ISkill skill, UnityEngine.Vector3 dir)
        {
            skillRange.RotateSkillRange(skill, dir);
            skill.SkillDir = dir;
        }

        /// <summary>
        /// Unlike RotateSkillRange, this leaves SkillDir unchanged. SkillRange.Update uses it to
        /// turn an indicator toward a target.
        /// </summary>
        public void RotateSkillRangeOnly(ISkill skill, UnityEngine.Vector3 dir)
        {
            skillRange.RotateSkillRange(skill, dir);
        }

        public void SetSkillPos(ISkill skill, UnityEngine.Vector3 pos)
        {
            skillRange.SetSkillRangePos(skill, pos);
            // Here SkillDir holds the chosen point, not a direction.
            skill.SkillDir = pos;
        }

        public UnityEngine.GameObject GetSkillRangeObj(ISkill skill)
        {
            return skillRange.GetRangeObj(skill);
        }

        public void Exit()
        {
            skillQueue.Clear();
            skillRange.Clear();
            skillEffect.Clear();
            autoSkillQueue.Clear();
        }
    }
}
