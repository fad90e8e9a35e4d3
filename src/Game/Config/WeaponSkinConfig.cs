/*
 * Holds a weapon skin row. The skin name is resolved from a translation id on first read, and the
 * bullet and turret-figure cells are parsed from quoted JSON text into cached lists. A cell
 * holding the text null, or nothing at all, yields a null list.
 */
using LitJson;
namespace Game.Config
{
    //策划约定 字段名（可选）
    public class WeaponSkinConfig : IConfig
    {
        /// <summary>
        /// Id:Id
        /// </summary>
        public int id;
        /// <summary>
        /// 皮肤名字:skinName
        /// </summary>
        public int skinNameId;
        /// <summary>
        /// An empty string means the name is unresolved. A missing translation keeps it empty, so
        /// the lookup repeats on each read.
        /// </summary>
        private string name = string.Empty;
        /// <summary>
        /// 武器类型weaponType
        /// </summary>
        public int weaponType;
        /// <summary>
        /// 子弹效果:bulletId
        /// </summary>
        public string bulletId;    //[{"size":1,"type":1,"strength":1000},{"size":2,"type":2,"strength":1000}]
        private System.Collections.Generic.List<BulletItem> bulletItemList;
        /// <summary>
        /// 炮台模型:figureId
        /// </summary>
        public string figureId;
        private System.Collections.Generic.List<WeaponFigureItem> figureList;
        /// <summary>
        /// 拖尾效果:trailingEffect
        /// </summary>
        public string trailingEffect;

        public string Name
        {
            get
            {
                if (name == string.Empty)
                {
                    TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(skinNameId);
                    if (config != null)
                    {
                        name = config.text;
                    }

                }
                return name;
            }
            // A set value is returned as is. Setting the empty string makes the next read look up
            // the translation again.
            set { name = value; }
        }

        public System.Collections.Generic.List<BulletItem> BulletItemList
        {
            get
            {
                // The outer quotes are cut off and doubled quotes collapsed before LitJson parses
                // the bullet list. The text null and the empty string both leave the list null.
                if (bulletItemList == null && bulletId != "null" && bulletId != string.Empty)
                {
                    string json = bulletId.Substring(1, bulletId.Length - 2).Replace("\"\"", "\"");
                    bulletItemList = JsonMapper.ToObject<System.Collections.Generic.List<BulletItem>>(json);
                }
                return bulletItemList;

            }
        }

        public System.Collections.Generic.List<WeaponFigureItem> WeaponFigureList
        {
            get
            {
                // Uses the same null and empty checks and the same unwrapping as BulletItemList,
                // applied to figureId.
                if (figureList == null && figureId != "null" && figureId != string.Empty)
                {
                    figureList = JsonMapper.ToObject<System.Collections.Generic.List<WeaponFigureItem>>(figureId.Substring(1, figureId.Length - 2).Replace("\"\"", "\""));
                }
                return figureList;
            }
        }
        public int Key
        {
            get { return id; }
        }
    }
}


/// <summary>
/// 子弹模型列表
/// </summary>
public class BulletItem
{
    public int Type;
    public int Size;
    public int Strength;
    public int id;
}

public class WeaponFigureItem
{
    public int Type;
    public int Size;
    public int id;
    /// <summary>
    /// Casts the raw Type and Size codes to the shared weapon enums without range checks.
    /// </summary>
    public Game.Config.EnumWeaponType WeaponType { get { return (Game.Config.EnumWeaponType)Type; } }
    public Game.Config.EnumWeaponSize WeaponSize { get { return (Game.Config.EnumWeaponSize)Size; } }
}
