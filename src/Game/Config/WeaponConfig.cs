/*
 * Holds one weapon row. Its numeric stats are stored as table fields, and its raw type, size and
 * quality codes also have enum views. It also has a name translation looked up by id, plus
 * equip-cost and dismantle-return item arrays parsed lazily from quoted JSON text. AfterInit reads
 * both item arrays so they are parsed and cached once after loading.
 */
using LitJson;
namespace Game.Config
{
    public class WeaponConfig : IConfig, IConfigAfterInit
    {
        /// <summary>
        /// ID:id
        /// </summary>
        public int id;
        /// <summary>
        /// 名称:name
        /// </summary>
        public int nameTrans;
        /// <summary>
        /// Cache for Name. It is filled from DataCenter on first read and looked up again while it
        /// stays null.
        /// </summary>
        private TranslationConfig name;
        /// <summary>
        /// 装备类型:type
        /// </summary>
        public byte type;
        /// <summary>
        /// 装备尺寸:size
        /// </summary>
        public byte size;
        /// <summary>
        /// 炮身:figureId
        /// </summary>
        public ushort figureId;
        /// <summary>
        /// 子弹:bulletId
        /// </summary>
        public ushort bulletId;
        /// <summary>
        /// 实际攻击范围:atkTarget
        /// </summary>
        public byte atkTarget;
        /// <summary>
        /// 机载机数量:planeNum
        /// </summary>
        public byte planeNum;
        /// <summary>
        /// 射击频率:firing
        /// </summary>
        public float firing;
        /// <summary>
        /// 挂载数量:bombNum
        /// </summary>
        public byte bombNum;
        /// <summary>
        /// 武器有效射程:weaponEff
        /// </summary>
        public float weaponEff;
        /// <summary>
        /// 目标半径有效性:rangeEff
        /// </summary>
        public float rangeEff;
        /// <summary>
        /// 弹药填充时间:fillEff
        /// </summary>
        public float fillEff;
        /// <summary>
        /// 命中效率参数:hitEff
        /// </summary>
        public float hitEff;
        /// <summary>
        /// 品阶:quality
        /// </summary>
        public int quality;
        /// <summary>
        /// 装填视图:load
        /// </summary>
        public uint load;
        /// <summary>
        /// 配装消耗:consumption
        /// </summary>
        public string consumption;
        /// <summary>
        /// Cache for EquipConsumption. It also stays null when consumption is the text null.
        /// </summary>
        private Item[] equipCons;
        /// <summary>
        /// 拆解返还:dismantle
        /// </summary>
        public string dismantle;
        private Item[] disCons;
        public int classTag;

        public WeaponConfig() { }

        public TranslationConfig Name
        {
            get
            {
                if (name == null)
                {
                    name = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(nameTrans);
                }
                return name;
            }
        }

        public int Key { get { return id; } }

        /// <summary>
        /// The stored number is cast without a range check, as with Type and Size. A code with no
        /// named enum member still comes through as that number.
        /// </summary>
        public EnumWeaponQuality Quality
        {
            get { return (EnumWeaponQuality)quality; }
        }

        public EnumWeaponType Type
        {
            get { return (EnumWeaponType)type; }
        }

        public EnumWeaponSize Size
        {
            get { return (EnumWeaponSize)size; }
        }

        public Item[] EquipConsumption
        {
            get
            {
                // The literal text null marks a row with no items, and the property then returns
                // null. Otherwise the wrapping quotes are cut off and doubled quotes collapsed
                // before LitJson builds the array.
                if (equipCons == null && consumption != "null")
                {
                    var t = consumption.Substring(1, consumption.Length - 2).Replace("\"\"", "\"");
                    equipCons = JsonMapper.ToObject<Item[]>(t);
                }
                return equipCons;
            }
        }

        public Item[] DismantleItem
        {
            get
            {
                // Uses the same null marker and unwrapping as EquipConsumption, applied to
                // dismantle.
                if (disCons == null && dismantle != "null")
                {
                    var t = dismantle.Substring(1, dismantle.Length - 2).Replace("\"\"", "\"");
                    disCons = JsonMapper.ToObject<Item[]>(t);
                }
                return disCons;
            }
        }

        public float gunPower;
        public float torpedoPower;
        public float aaPower;
        public float aircraftPower;
        public float hit;
        public float reload;

        /// <summary>
        /// Reading both properties parses and caches the item arrays now. The locals are then
        /// discarded.
        /// </summary>
        public void AfterInit()
        {
            var t1 = DismantleItem;
            var t2 = EquipConsumption;
        }
    }
}
