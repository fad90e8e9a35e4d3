/*
 * Holds one login event row; ItemList parses the award column into LoginItem entries on first read
 * and caches them.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Game.Config
{
    public class EventLoginConfig : IConfig
    {
        public int id;

        public string name;

        /// <summary>
        /// server自行解析
        /// </summary>
        public string award;
        private List<LoginItem> itemList;
        public List<LoginItem> ItemList
        {
            get
            {
                if (itemList == null)
                {
                    itemList = new List<LoginItem>();
                    // The literal text null means no award and yields an empty list rather than
                    // null.
                    if (award != "null")
                    {
                        itemList = JsonMapper.ToObject<List<LoginItem>>(award.Replace("\"", string.Empty));
                    }
                }
                return itemList;
            }
        }

        public int Key { get { return id; } }
    }
}
