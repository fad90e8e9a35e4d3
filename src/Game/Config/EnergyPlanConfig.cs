/*
 * Describes one energy stage: a colour code, a two-number range read from enStage, and a list of
 * reward buffs read from rewardBuff. Both parsed values are built lazily on first read and cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Game.Config
{
    public class EnergyPlanConfig : IConfig
    {
        /// <summary>
        /// 状态ID
        /// </summary>
        public int id;

        /// <summary>
        /// 心情对应值
        /// </summary>
        public string enStage;

        /// <summary>
        /// 特殊加持效果
        /// </summary>
        public string rewardBuff;

        public enum EnumEnergyColor
        {
            Green = 1,
            Yellow,
            Red,
        }

        public int Colour;
        /// <summary>
        /// Casts the raw Colour number: 1 is Green, 2 Yellow, 3 Red; any other number yields an
        /// unnamed enum value.
        /// </summary>
        public EnumEnergyColor Color
        {
            get { return (EnumEnergyColor)Colour; }
        }

        private Vector2 _enStage;
        public Vector2 EnStage
        {
            get
            {
                // Vector2.zero marks the unparsed state, so a stage stored as [0,0] is parsed
                // again on every read. Only the first two numbers are used, so enStage needs at
                // least two.
                if (_enStage == Vector2.zero)
                {
                    List<int> t = JsonMapper.ToObject<List<int>>(enStage.Replace("\"", string.Empty));
                    _enStage.x = t[0];
                    _enStage.y = t[1];
                }
                return _enStage;
            }
        }


        public class RewardBuff
        {
            public enum Type
            {
                None,
                /// <summary>
                /// %属性
                /// </summary>
                Plus,

                /// <summary>
                /// 固定属性,
                /// </summary>
                Minus,
            }

            public int type;
            public int id;
            public int value;

            public Type BuffType { get { return (Type)type; } }
        }

        private List<RewardBuff> _rewardBuff;
        public List<RewardBuff> RewardBuffd
        {
            get
            {
                if (_rewardBuff == null)
                {
                    // All brackets and quotes are removed, and the remaining numbers are read in
                    // groups of three: type, id, value. For [[1,5,10],[2,6,20]] the tokens
                    // 1,5,10,2,6,20 give two buffs. Tokens beyond the last full group are ignored,
                    // and an empty string gives an empty list.
                    _rewardBuff = new List<RewardBuff>();
                    string str = rewardBuff.Replace("[", string.Empty);
                    str = str.Replace("]", string.Empty);
                    str = str.Replace("\"", string.Empty);
                    string[] strs = str.Split(',');
                    for (int i = 0; i < strs.Length / 3; ++i)
                    {
                        int index = i * 3;
                        RewardBuff rb = new RewardBuff();
                        rb.type = int.Parse(strs[index]);
                        rb.id = int.Parse(strs[index + 1]);
                        rb.value = int.Parse(strs[index + 2]);
                        _rewardBuff.Add(rb);
                    }
                }
                return _rewardBuff;
            }
        }

        public int Key { get { return id; } }
    }
}
