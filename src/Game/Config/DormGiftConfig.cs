/*
 * Holds one dormitory gift row and turns its pos column into a list of V3 positions with
 * Newtonsoft.Json. AfterInit reads GiftPosList so that this parse runs at load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Newtonsoft.Json;
using NetProto.Proto;

namespace Game.Config
{
    public class DormGiftConfig : IConfig, IConfigAfterInit
    {
        /// <summary>
        /// ID
        /// </summary>
        public int id;

        /// <summary>
        /// 描述
        /// </summary>
        public string des;

        /// <summary>
        /// 好感度
        /// </summary>
        public int favorValue;

        /// <summary>
        /// 军官经验
        /// </summary>
        public int expValue;

        /// <summary>
        /// 礼物坐标
        /// </summary>
        public string pos;
        private List<V3> giftPosList;


        public int Key { get { return id; } }
        public List<V3> GiftPosList
        {
            get
            {
                if (giftPosList == null && !string.IsNullOrEmpty(pos))
                {
                    // Unwrapping rewrites pos itself: it drops the first and last characters and
                    // turns each doubled quote into one. After the first successful read, the
                    // field no longer holds the original text. An empty or null pos skips parsing
                    // and leaves the list null.
                    pos = pos.Substring(1, pos.Length - 2);
                    pos = pos.Replace("\"\"", "\"");
                    giftPosList = JsonConvert.DeserializeObject<List<V3>>(pos);
                }
                return giftPosList;
            }
        }

        public void AfterInit()
        {
            var gp = GiftPosList;
        }
    }
}
