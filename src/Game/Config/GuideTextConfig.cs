/*
 * Holds one guide text row: an id used as Key and its word text, with no parsing.
 */
using System;
using UnityEngine;

namespace Game.Config
{
    public class GuideTextConfig : IConfig
    {
        /// <summary>
        /// id
        /// </summary>
        public Int32 id;

        /// <summary>
        /// 文本内容
        /// </summary>
        public string word;

        public GuideTextConfig()
        {
        }

        public int Key { get { return id; } }
    }
}
