/*
 * Holds one item row and defines the Item id/count struct shared by other configs. The translated
 * name and description come from TranslationConfig by NameTrans and DesTrans and are cached once
 * non-empty. BoxInfoList, GetWayList and UseType parse their text columns on first read and cache
 * the result. UseType is the most lenient, skipping tokens that are not integers.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Game.Config 
{
    public class ItemConfig : IConfig
    {
        /// <summary>
        /// 物品ID
        /// </summary>
        public UInt32 id;

        /// <summary>
        /// 物品名称
        /// </summary>
        public string itemNamestr;

        /// <summary>
        /// 物品名称
        /// </summary>
        public int NameTrans;

        /// <summary>
        /// 物品类型
        /// </summary>
        public string itemType;

        /// <summary>
        /// 描述
        /// </summary>
        public string itemDesstr;

        /// <summary>
        /// 描述
        /// </summary>
        public int DesTrans;

        /// <summary>
        /// icon
        /// </summary>
        public string icon;

        /// <summary>
        /// 品质
        /// </summary>
        public byte quality;

        /// <summary>
        /// 礼包内容
        /// </summary>
        public string box;

        /// <summary>
        /// 可选礼包
        /// </summary>
        private List<QItem> boxInfoList;

        /// <summary>
        /// 页面类型 背包列表页类型 1道具2舰队3宿舍
        /// </summary>
        public int pageType;

        /// <summary>
        /// 排序
        /// </summary>
        public int sort;

        /// <summary>
        /// 是否展示
        /// </summary>
        public int showType;

        /// <summary>
        /// 获取方式
        /// 1建造
        /// 2改造
        /// 3掉落
        /// 4生产
        /// 5建造上限
        /// 6商店
        /// 7签到
        /// 8登录礼包
        /// 9任务
        /// 10抽卡
        /// 11奖励预览
        /// 
        /// </summary>
        public string getWay;
        private List<int> getWayList;

        /// <summary>
        /// 使用类型 0不可点击 1礼包 2 点击使用 3可直接使用 4更换头像 5更换立绘 6仅限一键使用 7刷新条件筛选
        /// </summary>
        public string useType;

        private List<EnumItemUseType> useTypes;

        /// <summary>
        /// 使用上限
        /// </summary>
        public int useNumLimit;

        #region Property

        string _itemName = string.Empty;

        public string itemName
        {
            get
            {
                if (string.IsNullOrEmpty(_itemName))
                {
                    // Reads .text directly on the lookup result, so the translation entry must
                    // exist; an empty text is looked up again on the next read.
                    _itemName = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(NameTrans).text;
                }
                return _itemName;
            }
        }

        string _itemDes = string.Empty;

        public string itemDes
        {
            get
            {
                if (string.IsNullOrEmpty(_itemDes))
                {
                    _itemDes = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(DesTrans).text;
                }
                return _itemDes;
            }
        }

        public int Key { get { return (int)id; } }

        public List<QItem> BoxInfoList
        {
            get
            {
                if (boxInfoList == null)
                {
                    // box has its outer characters removed and doubled quotes collapsed, so the
                    // escaped JSON array maps onto QItem.
                    boxInfoList = JsonMapper.ToObject<List<QItem>>(box.Substring(1, box.Length - 2).Replace("\"\"", "\""));
                }
                return boxInfoList;
            }
        }

        public List<int> GetWayList
        {
            get
            {
                if (getWayList == null)
                {
                    // Every quote is removed first, so a quoted [1,6] parses to the ints 1 and 6.
                    getWayList = JsonMapper.ToObject<List<int>>(getWay.Replace("\"", string.Empty));
                }
                return getWayList;
            }
        }

        public List<EnumItemUseType> UseType
        {
            get
            {
                if (useTypes == null)
                {
                    useTypes = new List<EnumItemUseType>();
                    // Quotes and brackets are all removed before splitting, so nested and quoted
                    // forms flatten alike: a quoted [1,3] gives the tokens 1 and 3.
                    string[] list = useType.Replace("\"", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty).Split(',');
                    foreach (var item in list)
                    {
                        int type;
                        // Tokens that fail to parse, such as the empty string from an empty
                        // column, are skipped. An empty column therefore yields an empty list
                        // rather than an error.
                        if (int.TryParse(item, out type))
                        {
                            useTypes.Add((EnumItemUseType)type);
                        }
                    }
                }
                return useTypes;
            }
        }

        #endregion
    }

    /// <summary>
    /// Plain value pair of item id and count. EventKeepOnlineConfig and FittingConfig fill lists of
    /// it, the latter through JsonMapper matching field names.
    /// </summary>
    public struct Item
    {
        public int itemid;
        public int itemcnt;

        public Item(int id, int cnt)
        {
            itemid = id;
            itemcnt = cnt;
        }
    }
}
