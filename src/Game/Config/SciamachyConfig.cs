/*
 * Holds a Sciamachy stage row whose award, exp and win condition cells are stored as quoted JSON
 * int lists. Each list property strips quote characters and parses its cell once, caching the
 * result. AfterInit reads all three, so malformed cells fail when it runs rather than on first
 * use.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Game.Config
{
    /// <summary>
    /// 据点战副本配置
    /// </summary>
    public class SciamachyConfig : IConfig, IConfigAfterInit
    {
        public int id;
        public int type;
        public int level;//副本等级
        public int showPower;//推荐战力
        public int rewardType;
        public string award;//胜利奖励物品ID
		List<int> itemList = null;
        public string exp;//胜利奖励经验值参数
		List<int> expList = null;
        public int levelPoint;//进入僚机战
        public string winCondition;//胜利条件
		List<int> winConditionList = null;
        public int openCondition;//开启要求
        public int refreshInterval;//据点战副本入口的刷新的时间间隔（分钟）

        public int Key { get { return id; } }

		public List<int> WinConditionList
		{
			get
			{
				if (null == winConditionList)
				{
					// There is no empty or "null" check, so the cell goes to LitJson whenever the
					// cache is null.
					winConditionList = JsonMapper.ToObject<List<int>>(winCondition.Replace("\"", string.Empty));
				}
				return winConditionList;
			}
		}

        public List<int> ExpList
        {
            get
            {
                if (null == expList)
                {
                    expList = JsonMapper.ToObject<List<int>>(exp.Replace("\"", string.Empty));
                }
                return expList;
            }
        }

        public List<int> ItemList
        {
            get
            {
                if (null == itemList)
                {
                    itemList = JsonMapper.ToObject<List<int>>(award.Replace("\"", string.Empty));
                }
                return itemList;
            }
        }

        /// <summary>
        /// Nested id and count pair, reachable as SciamachyConfig.Item.
        /// </summary>
        public struct Item
        {
            public int itemid;
            public int itemcnt;
        }

        public void AfterInit()
        {
            // The values are discarded; each read only forces parsing.
            var i = ItemList;
            i= ExpList;
            i = WinConditionList;
        }
    }
}
