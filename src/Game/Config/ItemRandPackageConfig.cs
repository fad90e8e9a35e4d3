/*
 * Holds one random package row whose itemId column parses into weighted ItemPackage entries.
 * AfterInit reads ItemIdList so the parse runs at load.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Game.Config
{
    public class ItemRandPackageConfig : IConfig, IConfigAfterInit
    {
        /// <summary>
        /// 道具ID
        /// </summary>
        public int id;

        /// <summary>
        /// JsonMapper matches these field names against the keys of each entry.
        /// </summary>
        public struct ItemPackage
        {
            public int ItemId;
            public int ItemNum;
            public int Weight;
        }

        /// <summary>
        /// 随机物品描述
        /// </summary>
        public string dec;

        /// <summary>
        /// 随机的物品
        /// </summary>
        public string itemId;

        private List<ItemPackage> itemIdList;

        public ItemRandPackageConfig()
        {
        }

        public int Key { get { return id; } }

        public void AfterInit()
        {
            // The value is discarded; the read exists only to fill the cache.
            var isRequreNewLineMessage = ItemIdList;
        }

        public List<ItemPackage> ItemIdList
        {
            get
            {
                if (itemIdList == null)
                {
                    // Outer characters are dropped and doubled quotes collapsed before parsing.
                    itemIdList = JsonMapper.ToObject<List<ItemPackage>>(itemId.Substring(1, itemId.Length - 2).Replace("\"\"", "\""));
                }
                return itemIdList;
            }
        }
    }
}
