/*
 * Holds one science entry whose Skill is fetched by buffKind from DataCenter's SkillConfig table
 * on first read.
 */
using UnityEngine;

namespace Game.Config
{
    /// <summary>
    /// 坚冰破局科技表
    /// </summary>
    public class IceBreakScienceConfig : IConfig
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;

        /// <summary>
        /// 解锁题目数量要求
        /// </summary>
        public int scienceNum;

        /// <summary>
        /// 科技效果
        /// </summary>
        public int buffKind;
        private SkillConfig _skill;
        public SkillConfig Skill
        {
            get
            {
                // A lookup that returns null is not cached, so it is tried again on the next read.
                if (_skill == null)
                {
                    _skill = Singleton<DataCenter>.Instance.GetConfigData<SkillConfig>(this.buffKind);
                }
                return _skill;
            }
        }

        public int Key { get { return id; } }
    }
}
