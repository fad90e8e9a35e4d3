/*
 * Holds one row of a ship-group table whose list-valued cells arrive as quoted JSON text and are
 * parsed into typed lists on first access, then cached. ShipGroupList combines five parallel
 * arrays (ship ids, slot positions, scales, offsets and name heights) into one ShipGroupConfig per
 * slot. RewardList and RewardCondition parse the reward cells directly. AfterInit reads all three
 * properties so their parsing happens once, up front, and Name resolves its translation text
 * lazily through DataCenter.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Game.Config
{
    //策划约定 字段名（可选）
    public class WarshipGroupConfig : IConfig,IConfigAfterInit
    {
        /// <summary>
		/// Id:id
		/// </summary>
        public int id;
        /// <summary>
		/// 组名:name
		/// </summary>
        public string name;
        /// <summary>
		/// 船只Id列表:shipId
		/// </summary>
        public string shipId;
        private List<ShipGroupConfig> shipGroupList;
        /// <summary>
		/// 船只位置:shipPos
		/// </summary>
        public string shipPos;
        /// <summary>
		/// 船只缩放:spineScale
		/// </summary>
        public string spineScale;
        /// <summary>
		/// 船只位移:spinePos
		/// </summary>
        public string spinePos;
        /// <summary>
		/// 奖励列表:reward
		/// </summary>
        public string reward;
        private List<RewardItem> rewardList;
        /// <summary>
		/// 奖励领取条件:condition
		/// </summary>
        public string condition;
        private List<RewardConditon> rewardCondition;
        /// <summary>
		/// 纹章ID:figure
		/// </summary>
        public int figure;
        /// <summary>
		/// 舰名位置:namePos
		/// </summary>
        public string namePos;
        /// <summary>
        /// An empty string means the name has not been resolved yet. If the translation text itself
        /// is empty, the lookup runs again on every read.
        /// </summary>
        private string _name = string.Empty;

        public string Name
        {
            get
            {
                if (string.IsNullOrEmpty(_name))
                {
                    // The name field holds a numeric translation id as text, and int.Parse throws
                    // if it is not an integer.
                    _name = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(int.Parse(name)).text;
                }
                return _name;
            }
        }
        public int Key
        {
            get { return id; }
        }

        /// <summary>
        /// Reading the three lazy properties parses and caches them now. The locals are then
        /// discarded.
        /// </summary>
        public void AfterInit()
        {
            var t0 = ShipGroupList;
            var t1 = RewardList;
            var t2 = RewardCondition;
        }
        public List<RewardConditon> RewardCondition
        {
            get
            {
                if (rewardCondition == null)
                {
                    // Substring drops the first and last character, which are the cell's wrapping
                    // quotes. Doubled quotes are then collapsed to single ones, so the text is
                    // plain JSON before LitJson parses it.
                    rewardCondition = JsonMapper.ToObject<List<RewardConditon>>(condition.Substring(1, condition.Length - 2).Replace("\"\"", "\""));
                }
                return rewardCondition;
            }
        }
        public List<RewardItem> RewardList
        {
            get
            {
                if (rewardList == null)
                {
                    rewardList = JsonMapper.ToObject<List<RewardItem>>(reward.Substring(1, reward.Length - 2).Replace("\"\"", "\""));
                }
                return rewardList;
            }
        }
        public List<ShipGroupConfig> ShipGroupList
        {
            get
            {
                if (shipGroupList == null)
                {
                    shipGroupList = new List<ShipGroupConfig>();
                    // The shipId and shipPos cells are only unwrapped, not unescaped, because they
                    // hold plain integer arrays with no inner quotes.
                    List<int> sIdList = JsonMapper.ToObject<List<int>>(shipId.Substring(1, shipId.Length - 2));
                    List<int> sPos = JsonMapper.ToObject<List<int>>(shipPos.Substring(1, shipPos.Length - 2));
                    List<ScaleConfig> scaleConfigs = JsonMapper.ToObject<List<ScaleConfig>>(spineScale.Substring(1, spineScale.Length - 2).Replace("\"\"", "\""));
                    List<PosConfig> posConfigs = JsonMapper.ToObject<List<PosConfig>>(spinePos.Substring(1, spinePos.Length - 2).Replace("\"\"", "\""));
                    List<int> nmPosY = JsonMapper.ToObject<List<int>>(namePos.Substring(1, namePos.Length - 2).Replace("\"\"", "\""));
                    // The slot count comes from shipPos. The scaleConfigs, posConfigs and nmPosY
                    // lists are read with the same index, so each must have at least as many
                    // entries as shipPos or the indexer throws.
                    for (int i = 0; i < sPos.Count; i++)
                    {
                        ShipGroupConfig sgConfig = new ShipGroupConfig();
                        // Slots beyond the end of the id list get -1. For example, shipPos [1,2,3]
                        // with shipId [10,11] gives ids 10, 11 and -1.
                        if (i < sIdList.Count)
                        {
                            sgConfig.shipConfigId = sIdList[i];
                        }
                        else
                        {
                            sgConfig.shipConfigId = -1;
                        }
                        sgConfig.pos = sPos[i];
                        // The integer X, Y and Z parts are widened to float Vector3 components.
                        sgConfig.spineScale = new Vector3(scaleConfigs[i].X, scaleConfigs[i].Y, scaleConfigs[i].Z);
                        sgConfig.spinePos = new Vector3(posConfigs[i].X, posConfigs[i].Y, posConfigs[i].Z);
                        sgConfig.namePosY = nmPosY[i];
                        shipGroupList.Add(sgConfig);
                    }
                }

                return shipGroupList;
            }
        }
    }
    public class RewardConditon
    {
        /// <summary>
		/// 领取条件:condition
		/// </summary>
        public int condition;
        /// <summary>
        /// 领取条件参数:parameter
        /// </summary>
        public int parameter;
    }
    public class RewardItem
    {
        /// <summary>
		/// reward物品id:itemid
		/// </summary>
        public int itemid;
        /// <summary>
        /// reward物品数量:itemquantity
        /// </summary>
        public int itemquantity;

    }
    public class ScaleConfig
    {
        public int X;
        public int Y;
        public int Z;
    }
    public class PosConfig
    {
        public int X;
        public int Y;
        public int Z;
    }

    public class ShipGroupConfig
    {
        public int shipConfigId;
        public int pos;
        public Vector3 spineScale;
        public Vector3 spinePos;
        public Vector3 namePos;
        public int namePosY;
    }
}
