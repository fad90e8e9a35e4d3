using UnityEngine;
using LitJson;

namespace Game.Config
{
    /// <summary>
    /// 单位属性配置
    /// </summary>
    public class MonsterAttrConfig : WarshipAttrConfig
    {

    }
}
