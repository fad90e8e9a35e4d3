/*
 * Holds one function-unlock row; LevelRate turns the claimPass text into a level id and pass rate
 * on first read.
 */
using System;
using UnityEngine;
using LitJson;
using Newtonsoft.Json;

namespace Game.Config
{
    public class FunctionOpenConfig : IConfig
    {
        /// <summary>
        /// id
        /// </summary>
        public int id;

        /// <summary>
        /// 交互类型
        /// </summary>
        public string interfaceType;

        /// <summary>
        /// 界面路径
        /// </summary>
        public string interfacePath;

        /// <summary>
        /// 当前区域高开启类型
        /// </summary>
        public int claimType;

        /// <summary>
        /// 解锁等级
        /// </summary>
        public string claimLevel;

        /// <summary>
        /// 通关比例
        /// </summary>
        public string claimPass;

        /// <summary>
        /// 备注
        /// </summary>
        public string remark;

        private LevelFinishRate rate;

        public int Key { get { return id; } }

        public LevelFinishRate LevelRate
        {
            get
            {
                if (rate == null)
                {
                    rate = new LevelFinishRate();
                    // claimPass is overwritten with its trimmed form. Two characters go from each
                    // end, so a quoted [5,80] becomes 5,80, giving id 5 and rate 80.
                    claimPass = claimPass.Substring(2, claimPass.Length - 4);
                    rate.id = int.Parse(claimPass.Split(',')[0]);
                    rate.rate = int.Parse(claimPass.Split(',')[1]);
                }
                return rate;
            }
        }
    }

    /// <summary>
    /// Simple pair of a level id and its rate, filled by LevelRate.
    /// </summary>
    public class LevelFinishRate
    {
        public int id;
        public int rate;
    }
}
