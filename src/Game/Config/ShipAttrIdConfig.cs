/*
 * Describes a ship attribute row whose display name and slot name are stored as translation ids.
 * The name and slotName properties resolve those ids through DataCenter on first read and cache
 * the text. The TranslationConfig property caches the looked-up row itself instead.
 */
using Game.Config;
using LitJson;
using UnityEngine;

namespace Game.Config
{
    public class ShipAttrIdConfig : IConfig
    {
        public int id;
        public int name1;
        /// <summary>
        /// Cache for name. While the lookup finds no row it stays null, so each read of name
        /// repeats the lookup.
        /// </summary>
        private string Name;
        
        public int slotName1;
        private string slotname;

        public string icon;

        public int Key
        {
            get
            {
                return this.id;
            }
        }

        public string name
        {
            get
            {
                if (string.IsNullOrEmpty(Name))
                {
                    TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(name1);
                    if (null != config)
                    {
                        Name = config.text;
                    }
                }
                return Name;
            }
        }

        /// <summary>
        /// Cached row for name1. Unlike name it keeps the whole TranslationConfig, and a null
        /// result is looked up again on the next read.
        /// </summary>
        private TranslationConfig translation_config;
        public TranslationConfig TranslationConfig
        {
            get {
                if (null == translation_config)
                {
                    translation_config = DataCenter.Instance.GetConfigData<TranslationConfig>(name1);
                }
                return translation_config;
            }
        }
        public string slotName
        {
            get
            {
                if (string.IsNullOrEmpty(slotname))
                {
                    TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(slotName1);
                    if (null != config)
                    {
                        slotname = config.text;
                    }
                }
                return slotname;
            }
        }
    }
}
