/*
 * Holds one ship-girl skin row with resource names and layout values, plus lazily resolved text
 * and a spine resource list. Name and Des look up TranslationConfig by skinNameId and skinInfoId
 * and cache only text that was found. SpineResList splits skillCartoon into bare resource names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Game.Config
{
    public class GirlSkinConfig : IConfig
    {
        public enum EnumHideRes
        {
            ShipRole,
            Paint,
            Spine
        }

        public int id;
        public int skinNameId;
        public int shipId;
        public int shipSkinId;
        public string shipIcon;
        public string iconMin;
        public string iconMax;
        public string paintEffect;
        public string roleName;
        public string qversionName;
        public string qversionHeadName;
        public string mvpFigure;
        public string skillFigure;
        public float spineX;
        public float spineY;
        public float scaleX;
        public float scaleY;
        public string skillCartoon;
        public string plotPic;
        public int skinInfoId;

        /// <summary>
        /// Cache for SpineResList; null until first read.
        /// </summary>
        private List<string> spineResList;

        private string name = string.Empty;
        public string Name
        {
            get
            {
                // string.Empty means the lookup has not happened; if no translation is found, it
                // repeats on each read. The setter can store any value, and a non-empty one stops
                // the lookup.
                if (name == string.Empty)
                {
                    TranslationConfig tlc = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(skinNameId);
                    if (tlc != null)
                    {
                        name = tlc.text;
                    }
                }
                return name;
            }
            set { name = value; }
        }

        private string des = string.Empty;
        public string Des
        {
            get
            {
                // Same rule as Name, keyed by skinInfoId, without a setter.
                if (des == string.Empty)
                {
                    TranslationConfig tlc = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(skinInfoId);
                    if (tlc != null)
                    {
                        des = tlc.text;
                    }
                }
                return des;
            }
        }

        public int Key { get { return id; } }

        public List<string> SpineResList
        {
            get
            {
                if (spineResList == null)
                {
                    spineResList = new List<string>();
                    // The literal text null gives an empty list.
                    if (skillCartoon != "null")
                    {
                        // Each comma-separated entry loses its quotes and keeps only what follows
                        // its last slash. An entry x/y/name becomes name, and one without a slash
                        // is kept whole.
                        string[] strArray =  skillCartoon.Split(',');
                        for (int i = 0; i < strArray.Length; ++i)
                        {
                            strArray[i] = strArray[i].Replace("\"", string.Empty);
                            if (strArray[i].Contains("/"))
                            {
                                spineResList.Add(strArray[i].Substring(strArray[i].LastIndexOf("/") + 1));
                            }
                            else
                            {
                                spineResList.Add(strArray[i]);
                            }
                        }
                    }
                }
                return spineResList;
            }
        }
    }
}
