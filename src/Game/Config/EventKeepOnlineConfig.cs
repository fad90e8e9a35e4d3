/*
 * Holds one event row with a time value and an award column, which is parsed on first use into
 * Item id/count pairs.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Game.Config
{
    public class EventKeepOnlineConfig : IConfig
    {
        public int id;

        public string name;

        public string award;

        private List<Item> itemList;

        public int time;

        public List<Item> items
        {
            get
            {
                if (itemList == null)
                {
                    ReadText(award);
                }
                return itemList;
            }
        }

        // 读取字段解析
        private void ReadText(string strText)
        {
            itemList = new List<Item>();
            itemList.Clear();
            // Drops the first and last characters and turns each doubled quote into one, giving a
            // JSON array of objects. Each object must have ItemId and ItemQuantity, which are read
            // as text and parsed as ints.
            string itemsData = strText.Substring(1, strText.Length - 2).Replace("\"\"", "\"");

            JsonData jsonData = JsonMapper.ToObject(itemsData);
            for (int i = 0; i < jsonData.Count; i++)
            {
                // Item is a struct declared without new, so both fields are assigned before it is
                // added.
                Item itemeve;
                itemeve.itemid = int.Parse(jsonData[i]["ItemId"].ToString());
                itemeve.itemcnt = int.Parse(jsonData[i]["ItemQuantity"].ToString());
                itemList.Add(itemeve);
            }
        }

        public int Key { get { return id; } }
    }
}
