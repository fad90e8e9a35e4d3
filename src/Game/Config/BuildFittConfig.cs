/*
 * Holds one fleet-building table row whose bounds, weights and reward lists arrive as JSON text
 * and are parsed on first read into cached values. Each bound string is a two-element array:
 * element 0 gives the Up value and element 1 the Down value. The item and award columns arrive
 * wrapped in outer quotes with their inner quotes doubled.
 */
using System;
using System.Collections.Generic;
namespace Game.Config
{
    #region 建筑舰队
    public class BuildFittConfig : IConfig
    {
        public int id;

        public string name;

        public string goodsBound;

        public string fuelBound;

        public string steelBound;

        public string baseValue;

        public string baseregIncrease;

        public string weight;

        List<int> weightList = null;

        public string itemId;

        List<PropWeight> pweightList = null;

        public int cdTime;

        public string awardType;

        List<SlotWeight> slotWeightList = null;

        /// <summary>
        /// Pairs an item id from the itemId column with its weight.
        /// </summary>
        public struct PropWeight
        {
            public int ItemId;
            public int ItemWeight;
        }

        /// <summary>
        /// Pairs a lottery id from the awardType column with its weight.
        /// </summary>
        public struct SlotWeight
        {
            public int LotteryId;
            public int LotteryWeight;
        }
        /// <summary>
        /// -1 marks "not parsed yet", so a stored bound of -1 is parsed again on every read and
        /// gives the same result each time.
        /// </summary>
        int goodsUp = -1;
        public int GoodsUp
        {
            get
            {
                if (goodsUp == -1)
                {
                    // Quotes are stripped first, so a quoted "[10,20]" becomes [10,20], which
                    // makes GoodsUp 10 and GoodsDown 20.
                    goodsUp = LitJson.JsonMapper.ToObject<List<int>>(goodsBound.Replace("\"", string.Empty))[0];
                }
                return goodsUp;
            }
        }
        int goodsDown = -1;
        public int GoodsDown
        {
            get
            {
                if (goodsDown == -1)
                {
                    goodsDown = LitJson.JsonMapper.ToObject<List<int>>(goodsBound.Replace("\"", string.Empty))[1];
                }
                return goodsDown;
            }
        }

        int fuelUp = -1;
        public int FuelUp
        {
            get
            {
                if (fuelUp == -1)
                {
                    fuelUp = LitJson.JsonMapper.ToObject<List<int>>(fuelBound.Replace("\"", string.Empty))[0];
                }
                return fuelUp;
            }
        }

        int fuelDown = -1;
        public int FuelDown
        {
            get
            {
                if (fuelDown == -1)
                {
                    fuelDown = LitJson.JsonMapper.ToObject<List<int>>(fuelBound.Replace("\"", string.Empty))[1];
                }
                return fuelDown;
            }
        }

        int steelUp = -1;
        public int SteelUp
        {
            get
            {
                if (steelUp == -1)
                {
                    steelUp = LitJson.JsonMapper.ToObject<List<int>>(steelBound.Replace("\"", string.Empty))[0];
                }
                return steelUp;
            }
        }

        int steelDown = -1;
        public int SteelDown
        {
            get
            {
                if (steelDown == -1)
                {
                    steelDown = LitJson.JsonMapper.ToObject<List<int>>(steelBound.Replace("\"", string.Empty))[1];
                }
                return steelDown;
            }
        }

        public List<int> WeightList
        {
            get
            {
                if (weightList == null)
                {
                    // Weights are parsed the same way but keep the whole array; the list is built
                    // once and the same instance is returned to every caller.
                    weightList = LitJson.JsonMapper.ToObject<List<int>>(weight.Replace("\"", string.Empty));
                }

                return weightList;
            }
        }

        public List<PropWeight> PropweightList
        {
            get {

                if (pweightList == null)
                {
                    // Example: "[{""ItemId"":5,""ItemWeight"":10}]" loses its outer quotes and has
                    // its doubled quotes collapsed to [{"ItemId":5,"ItemWeight":10}], which maps
                    // onto PropWeight by member name.
                    pweightList = LitJson.JsonMapper.ToObject<List<PropWeight>>(itemId.Substring(1, itemId.Length - 2).Replace("\"\"", "\""));
                }
                return pweightList;
            }
        }

        public List<SlotWeight> SlotWeightList
        {
            get {

                if (slotWeightList == null)
                {
                    // This uses the same unwrapping as PropweightList; the JSON objects need
                    // LotteryId and LotteryWeight members to fill SlotWeight.
                    slotWeightList = LitJson.JsonMapper.ToObject<List<SlotWeight>>(awardType.Substring(1, awardType.Length - 2).Replace("\"\"", "\""));
                }
                return slotWeightList;
            }
        }


        public int Key
        {
            get { return id; }
        }
    }

    #endregion
}
