/*
 * Turns server item-change messages into a merged list of PropData entries, then fills Unity UI
 * prefabs with the icon, name, count and tag images for one entry. GetItemDataList walks each
 * category of the message, looks up each id's ItemConfig and merges entries that share an id and
 * type. It then rebuilds NewItemList so that position i flags whether entry i is new to the
 * player. SetPropIcon renders one entry: warships whose class is not DogShip get the ship-card
 * layout, and every other entry gets the generic layout through IconItem, which caches the
 * prefab's child components. The handler is a lazily created singleton, so the returned list and
 * the flag list are shared and get overwritten by the next GetItemDataList call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Summoner;
using Game.Config;
using UnityEngine.UI;
using NetProto.Proto;

/// <summary>
/// One shared instance whose two lists are reused across calls, so a caller holding an earlier
/// result sees it cleared and refilled.
/// </summary>
public class PropIconHandle
{
    private static PropIconHandle instance;
    /// <summary>
    /// Translation entries used by SetOtherItem to fill text: font_Name for the item name label and
    /// font_Num for the count label. Both are loaded once, in the constructor.
    /// </summary>
    private TranslationConfig font_Name;
    private TranslationConfig font_Num;
    /// <summary>
    /// Result buffer returned by GetItemDataList; cleared at the start of each call.
    /// </summary>
    private List<PropData> itemDataList = new List<PropData>();
    /// <summary>
    /// Parallel to itemDataList: 1 at index i when that entry counts as new, 0 otherwise.
    /// </summary>
    private List<int> newItemList = new List<int>();

    public PropIconHandle()
    {
        font_Name = DataCenter.Instance.GetConfigData<TranslationConfig>(11012227);
        font_Num = DataCenter.Instance.GetConfigData<TranslationConfig>(11012228);
    }

    /// <summary>
    /// Created on first access, so the constructor's config lookups run at that moment rather than
    /// at startup.
    /// </summary>
    public static PropIconHandle Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PropIconHandle();
            }
            return instance;
        }
    }

    public List<int> NewItemList
    {
        get { return newItemList; }
    }

    /// <summary>
    /// Picks the layout by item type. A Warship whose config class is DogShip still goes through
    /// SetOtherItem and keeps its isNew badge. Any other warship gets the ship-card layout, which
    /// ignores isNew.
    /// </summary>
    public void SetPropIcon(PropData propData, GameObject item, bool isNew = false)
    {
        if (propData.itemType == ItemType.Warship.ToString())
        {
            WarshipConfig warshipData = DataCenter.Instance.GetConfigData<WarshipConfig>(propData.itemId);
            if (warshipData.Class == ShipType.DogShip)
            {
                SetOtherItem(propData, item, isNew);
            }
            else
            {
                setWarshItem(propData, item);
            }
        }
        else
        {
            SetOtherItem(propData, item, isNew);
        }
    }

    /// <summary>
    /// Fills a ship-card prefab. The name comes from the ship figure's translation entry rather
    /// than the item name, and the icon and background are both taken from the figure's iconMax
    /// sprite.
    /// </summary>
    private void setWarshItem(PropData propData, GameObject item)
    {
        WarshipConfig waship = DataCenter.Instance.GetConfigData<WarshipConfig>(propData.itemId);
        // The figure config is looked up with the warship config's id, not with a separate figure
        // id.
        ShipFigureConfig wafig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(waship.id);
        TranslationConfig warshipName = DataCenter.Instance.GetConfigData<TranslationConfig>(wafig.shipName);

        int starnum = waship.star;
        string text_type = warshipName.text;
        string img_bg = wafig.iconMax;
        string img_icon = wafig.iconMax;
        CommonFunction.GetShipTypeIconNameByType(item.transform.Find("spr_type").GetComponent<UnityEngine.UI.Image>(), waship.Class);
        item.transform.Find("text_name").GetComponent<UnityEngine.UI.Text>().text = text_type;
        item.transform.Find("spr_icon").GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(img_icon);
        item.transform.Find("spr_icon_bg").GetComponent<Image>().sprite = AssetManager.LoadSpriteSync(img_bg);
        // The quality frame sprite is named after the star count, e.g. 5 stars loads "colour5".
        item.transform.Find("spr_quality").GetComponent<Image>().sprite = AssetManager.LoadSpriteSync("colour" + starnum);
        // Star objects star1 to star6 are shown up to the star count, e.g. star 4 shows star1 to
        // star4 and hides star5 and star6.
        for (int i = 1; i <= 6; i++)
        {
            item.transform.Find("starArr/star" + i).gameObject.SetActive(i <= starnum);
        }
    }

    /// <summary>
    /// Fills the generic item prefab. Items whose UseType includes Use show a box image from the
    /// ShopBox atlas in place of the regular icon. Other items show the big icon, and its size
    /// depends on whether GetItemBigIcon reported it as fitted through isFit.
    /// </summary>
    private void SetOtherItem(PropData propData, GameObject item, bool isNew = false)
    {
        #region 新道具框架写法
        int itemId = propData.itemId;
        int itemNum = propData.itemNum;
        IconItem icons = new IconItem(item);
        ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(itemId);
        // The card background follows the item's quality value.
        CommonFunction.GetShipBGSpriteNameByStarts(icons.card_di, itemConfig.quality);

        bool isFit = false;

        var sprite = CommonFunction.GetItemBigIcon(itemId, out isFit);
        if (itemConfig.UseType.Count > 0 && itemConfig.UseType.Contains(EnumItemUseType.Use))
        {
            // The box background is chosen by quality, e.g. quality 3 loads "box_colour3" from the
            // ShopBox atlas.
            icons.boxBgImg.sprite = AssetManager.FetchSpriteSync("ShopBox", "box_colour" + itemConfig.quality);
            icons.boxImg.sprite = AssetManager.FetchSpriteSync("ShopBox", itemConfig.icon);
            icons.boxBgImg.gameObject.SetActive(true);
            icons.icon.gameObject.SetActive(false);
        }
        else
        {
            icons.icon.sprite = sprite;
            icons.boxBgImg.gameObject.SetActive(false);
            icons.icon.gameObject.SetActive(true);
            // A fitted image is scaled to 0.65 inside a 214x280 box. A DogShip sits lower (y 12)
            // than other ships (y 42). A non-fitted icon is scaled up to 1.7 inside an 80x80 box
            // at y 17.
            if (isFit)
            {
                WarshipConfig warshipData = DataCenter.Instance.GetConfigData<WarshipConfig>(itemId);
                if (warshipData.Class == ShipType.DogShip)
                {
                    icons.icon.transform.localScale = new Vector3(0.65f, 0.65f, 0f);
                    icons.icon.transform.localPosition = new Vector3(0f, 12f, 0f);
                    icons.icon.GetComponent<RectTransform>().sizeDelta = new Vector2(214, 280);
                }
                else
                {
                    icons.icon.transform.localScale = new Vector3(0.65f, 0.65f, 0f);
                    icons.icon.transform.localPosition = new Vector3(0f, 42f, 0f);
                    icons.icon.GetComponent<RectTransform>().sizeDelta = new Vector2(214, 280);
                }
            }
            else
            {
                icons.icon.transform.localScale = new Vector3(1.7f, 1.7f, 0f);
                icons.icon.transform.localPosition = new Vector3(0f, 17f, 0f);
                icons.icon.GetComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            }
        }

        // Shared tail for both branches: count label, shortened name (see SetSubString with 7),
        // the New badge taken from isNew, and the icon's parent made visible.
        icons.icon_di.raycastTarget = true;           
        font_Num.SetText(icons.text_num, itemNum);
        icons.text_num_name.gameObject.SetActive(true);
        font_Name.SetText(icons.text_num_name, SetSubString(itemConfig.itemName,7));
        icons.New.gameObject.SetActive(isNew);
        icons.icon.transform.parent.gameObject.SetActive(true);

        // Each tag is shown only when a sprite came back for this id. The sprite is assigned
        // either way, null included.
        Sprite airTypeSprite = CommonFunction.GetAirTypeSprite(itemId);
        Sprite weaponSprite = CommonFunction.GetWeaponTagSprite(itemId);

        icons.typeGO.SetActive(weaponSprite != null);
        icons.typeImage.sprite = weaponSprite;
        icons.airTypeImage.gameObject.SetActive(airTypeSprite != null);
        icons.airTypeImage.sprite = airTypeSprite; 
        #endregion
    }

    /// <summary>
    /// When msg is longer than index, keeps the first index-1 characters and appends "...". For
    /// example, a 10-character name with index 7 becomes 6 characters plus "...". Names of index
    /// characters or fewer are returned unchanged, and a null msg throws on Length.
    /// </summary>
    public string SetSubString(string msg, int index)
    {
        string rst = msg;
        int all = msg.Length;
        if (all > index)
        {
            rst = msg.Substring(0, index - 1) + "...";
        }
        return rst;
    }

    /// <summary>
    /// Builds the display list from one item_change_info. Resource, item, equipment, gift and
    /// dormGift entries carry their own quantity, while weapon and accessory entries count as 1
    /// each. Those seven categories are skipped when null, but the skin and warship arrays are read
    /// directly, so the message has to supply them. With isDismantleShip set, the resource id
    /// checked below and all warships are left out.
    /// </summary>
    public List<PropData> GetItemDataList(item_change_info itemChange, bool isDismantleShip = false)
    {
        itemDataList.Clear();
        if (itemChange.res != null)
        {
            for (int i = 0; i < itemChange.res.Length; i++)
            {
                if (isDismantleShip && (itemChange.res[i].tid == 18)) //如果是拆解废标， 则不显示拆解资源
                {
                    continue;
                }
                PropData data = new PropData();
                data.itemId = (int)itemChange.res[i].tid;
                // Ids in these loops have to have an ItemConfig entry, since itemType is read
                // without a check. The skin and warship loops below instead skip ids that have
                // none.
                ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
                data.itemType = itemConfig.itemType;
                data.itemNum = itemChange.res[i].quanity;
                AddItemData(itemDataList, data);
            }
        }
        if (itemChange.item != null)
        {
            for (int i = 0; i < itemChange.item.Length; i++)
            {
                PropData data = new PropData();
                data.itemId = (int)itemChange.item[i].tid;
                ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
                data.itemType = itemConfig.itemType;
                data.itemNum = itemChange.item[i].quanity;
                AddItemData(itemDataList, data);
            }
        }
        if (itemChange.weapon != null)
        {
            for (int i = 0; i < itemChange.weapon.Length; i++)
            {
                PropData data = new PropData();
                data.itemId = (int)itemChange.weapon[i].weapontid;
                ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
                data.itemType = itemConfig.itemType;
                data.itemNum = 1;
                AddItemData(itemDataList, data);
            }
        }
        if (itemChange.equipment != null)
        {
            for (int i = 0; i < itemChange.equipment.Length; i++)
            {
                PropData data = new PropData();
                data.itemId = itemChange.equipment[i].tid;
                ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
                data.itemType = itemConfig.itemType;
                data.itemNum = itemChange.equipment[i].quanity;
                AddItemData(itemDataList, data);
            }
        }
        if (itemChange.accessories != null)
        {
            for (int i = 0; i < itemChange.accessories.Length; i++)
            {
                PropData data = new PropData();
                data.itemId = (int)itemChange.accessories[i].acs_tid;
                ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
                data.itemType = itemConfig.itemType;
                data.itemNum = 1;
                AddItemData(itemDataList, data);
            }
        }
        if (itemChange.gift != null)
        {
            for (int i = 0; i < itemChange.gift.Length; i++)
            {
                PropData data = new PropData();
                data.itemId = (int)itemChange.gift[i].tid;
                ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
                data.itemType = itemConfig.itemType;
                data.itemNum = itemChange.gift[i].quanity;
                AddItemData(itemDataList, data);
            }
        }
        if (itemChange.dormGift != null)
        {
            for (int i = 0; i < itemChange.dormGift.Length; i++)
            {
                PropData data = new PropData();
                data.itemId = (int)itemChange.dormGift[i].tid;
                ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
                data.itemType = itemConfig.itemType;
                data.itemNum = itemChange.dormGift[i].quanity;
                AddItemData(itemDataList, data);
            }
        }

        for (int i = 0; i < itemChange.girlskin.Length; i++)
        {
            PropData data = new PropData();
            data.itemId = (int)itemChange.girlskin[i].id;
            ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
            // Skin ids without an ItemConfig are dropped from the list rather than shown.
            if (itemConfig != null)
            {
                data.itemType = itemConfig.itemType;
                data.itemNum = itemChange.girlskin[i].num;
                AddItemData(itemDataList, data);
            }
        }

        for (int i = 0; i < itemChange.shipskin.Length; i++)
        {
            PropData data = new PropData();
            data.itemId = (int)itemChange.shipskin[i].id;
            ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
            if (itemConfig != null)
            {
                data.itemType = itemConfig.itemType;
                data.itemNum = itemChange.shipskin[i].num;
                AddItemData(itemDataList, data);
            }
        }

        for (int i = 0; i < itemChange.weaponskin.Length; i++)
        {
            PropData data = new PropData();
            data.itemId = (int)itemChange.weaponskin[i].id;
            ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
            if (itemConfig != null)
            {
                data.itemType = itemConfig.itemType;
                data.itemNum = itemChange.weaponskin[i].num;
                AddItemData(itemDataList, data);
            }
        }

        // Warships arrive as one record per ship, so repeated tids are first counted in a
        // dictionary. For example, three records with the same tid become one entry with itemNum
        // 3. An id with no ItemConfig is never added, so each later record with that id is looked
        // up again and dropped.
        if (itemChange.warship.Length > 0 && !isDismantleShip)
        {
            Dictionary<int, PropData> changeWarshipList = new Dictionary<int, PropData>();
            for (int i = 0; i < itemChange.warship.Length; i++)
            {
                if (changeWarshipList.ContainsKey((int)itemChange.warship[i].tid))
                {
                    changeWarshipList[(int)itemChange.warship[i].tid].itemNum++;
                }
                else
                {
                    PropData data = new PropData();
                    data.itemId = (int)itemChange.warship[i].tid;
                    ItemConfig itemConfig = DataCenter.Instance.GetConfigData<ItemConfig>(data.itemId);
                    if (itemConfig != null)
                    {
                        data.itemType = itemConfig.itemType;
                        data.itemNum = 1;
                        changeWarshipList.Add((int)itemChange.warship[i].tid, data);
                    }
                }
            }
            // The counted warships are appended after every other category. They pass through
            // AddItemData, so they also merge with any earlier entry that has the same id and
            // type.
            Dictionary<int, PropData>.Enumerator enumerator = changeWarshipList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                AddItemData(itemDataList, enumerator.Current.Value);
            }
        }

        // Runs after the list is complete, so NewItemList lines up index for index with the
        // returned list.
        CacheAndCheckItemIsNew(itemDataList);
        return itemDataList;
    }

    /// <summary>
    /// Merges on both itemId and itemType. A match adds the quantity to the existing entry, so 50
    /// and then 30 of the same resource give one entry of 80. Without a match, the entry is
    /// appended to itemDataList.
    /// </summary>
    private void AddItemData(List<PropData> dataList, PropData data)
    {
        bool isExist = false;
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].itemId == data.itemId && dataList[i].itemType == data.itemType)
            {
                isExist = true;
                dataList[i].itemNum = dataList[i].itemNum + data.itemNum;
                break;
            }
        }
        if (!isExist)
        {
            itemDataList.Add(data);
        }
    }

    /// <summary>
    /// Ids found in the player's dog collection count as not new (0). Any other id is new (1) when
    /// the player's resource amount for it is zero or less.
    /// </summary>
    private void CacheAndCheckItemIsNew(List<PropData> dataList)
    {
        newItemList.Clear();
        for (int i = 0; i < dataList.Count; i++)
        {
            if (UserManager.Instance.GetDogs.ContainsKey(dataList[i].itemId))
            {
                newItemList.Add(0);
            }
            else
            {
                int amount = UserManager.Instance.GetResouceAmount((uint)dataList[i].itemId);
                if (amount <= 0)
                {
                    newItemList.Add(1);
                }
                else
                {
                    newItemList.Add(0);
                }
            }
        }
    }
}

/// <summary>
/// Looks up the generic item prefab's fixed child paths once so SetOtherItem can reach them by
/// field. A missing path makes Transform.Find return null, and the following GetComponent call then
/// throws.
/// </summary>
public class IconItem
{
    public Image card_di;
    public Image icon_di;
    public Image icon;
    public Image boxBgImg;
    public Image boxImg;
    public Image icon_mianban_faguang;
    public Text text_num_name;
    public Text text_num;
    public Image New;
    public GameObject typeGO;
    public Image typeImage;
    public Image airTypeImage;

    public IconItem(GameObject item)
    {
        card_di = item.transform.Find("card_di").GetComponent<Image>();
        icon_di = item.transform.Find("icon_di").GetComponent<Image>();
        icon = item.transform.Find("icon").GetComponent<Image>();
        boxBgImg = item.transform.Find("ICONBag").GetComponent<Image>();
        boxImg = item.transform.Find("ICONBag/img").GetComponent<Image>();
        icon_mianban_faguang = item.transform.Find("icon_mianban_faguang").GetComponent<Image>();
        text_num_name = item.transform.Find("text_num_name").GetComponent<Text>();
        text_num = item.transform.Find("text_num").GetComponent<Text>();
        New = item.transform.Find("New").GetComponent<Image>();
        typeGO = item.transform.Find("T").gameObject;
        typeImage = item.transform.Find("T/num").GetComponent<Image>();
        airTypeImage = item.transform.Find("airtypeBg/airtype").GetComponent<Image>();
    }
}

/// <summary>
/// One display entry: config id, quantity after merging, and the item type string from ItemConfig,
/// which SetPropIcon compares with the ItemType name Warship.
/// </summary>
public class PropData
{
    public int itemId;
    public int itemNum;
    public string itemType;
}
