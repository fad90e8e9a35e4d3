/*
 * Extends WarshipConfig for monsters: Attribute resolves its MonsterAttrConfig by attrId through
 * DataCenter and caches it, and AfterInit reads several list properties so they parse when it
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
namespace Game.Config
{
    public class MonsterInfoConfig : WarshipConfig
    {
        public string skillLV;
        List<int> skillLvs;

        public override WarshipAttrConfig Attribute
        {
            get
            {
                if (attribute == null)
                {
                    attribute = Singleton<DataCenter>.Instance.GetConfigData<MonsterAttrConfig>((int)attrId);
                }
                return attribute;
            }
        }

        public override void AfterInit()
        {
            // The values are discarded; these reads only force each getter's parsing.
            var target = TargetList;
            var skill = SkillList;
            var buff = BindDataArray;
            var skLvs = SkillLvs;
        }

        public List<int> SkillLvs
        {
            get
            {
                if (skillLvs == null)
                {
                    try
                    {
                        // On a parse error the exception is logged, skillLvs stays null and null
                        // is returned, so the next read tries again.
                        var tmpSkillLvs = JsonMapper.ToObject<List<int>>(skillLV.Replace("\"", string.Empty));
                        skillLvs = tmpSkillLvs;
                    }
                    catch (System.Exception e)
                    {
                        UDebug.LogError(e);
                        UDebug.Log("SkillLvs list read Error:" + skillLV.Replace("\"", string.Empty));
                    }
                }
                return skillLvs;
            }
        }
    }
}
