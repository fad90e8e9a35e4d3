/*
 * Describes a ship skin. Its name and description are translation ids resolved lazily through
 * DataCenter, and the remaining fields give the owning ship id and model image names.
 */
using Game.Config;
using LitJson;
using UnityEngine;

namespace Game.Config
{
    public class ShipSkinConfig : IConfig
    {
        public int id;
        /// <summary>
        /// 皮肤名称
        /// </summary>
        public int skinNameId;

        /// <summary>
        /// 皮肤描述
        /// </summary>
        public int skinInfoId;

        /// <summary>
        /// An empty string marks the name as not yet resolved. If no translation row exists, the
        /// field stays empty and the lookup repeats on the next read.
        /// </summary>
        private string name = string.Empty;
        public string Name
        {
            get
            {
                if (name == string.Empty)
                {
                    TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(skinNameId);
                    if(null != config)
                    {
                        name = config.text;
                    }
                }
                return name;
            }
            // Overrides the translated name. Assigning string.Empty makes the next read look the
            // name up again.
            set {
                name = value;
            }
        }

        private string des = string.Empty;
        public string Des
        {
            get
            {
                if(des==string.Empty)
                {
                    TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(skinInfoId);
                    if (null != config)
                    {
                        des = config.text;
                    }
                }
                return des;
            }
        }
        
        public int Key
        {
            get
            {
                return this.id;
            }
        }
        public int shipId;
        
        public string modelMinIcon;     //造船界面模型小图矩阵
        public string modelMin;     //造船界面模型小图矩阵
        public string modelMax;     //造船界面模型大图矩阵

        public string skinIconId;
    }
}
