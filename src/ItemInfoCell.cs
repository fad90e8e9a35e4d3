/*
 * Fills one reusable item slot from an item id and a count. Create binds the root and finds the
 * child widgets for the slot type; for probability slots it also wires press and release on the
 * frame. SetData then chooses box art or a plain icon from the item config, shows the count or the
 * quality background, and attaches tooltip handlers to the root. ResetData hides the root and
 * clears each sprite and text found so far, and both Create and SetData call it first. Create must
 * run before SetData, because SetData uses root without a null check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

//仓库锻造信息条目
public class ItemInfoCell
{
    private EItemInfoCellType itemInfoCellType;//类型
    private Game.Config.ItemConfig itemConfig;
    private int itemId;
    private int itemCount;

    private GameObject root;

    //图片
    private Image bgImage;
    public Image boxBGImg;
    public Image boxImg;
    private Image iconImage;

    //文本
    private Text countText;
    private Text probabilityText;
    private GameObject button;

    /// <summary>
    /// Format for the count text, fetched once here and used by both SetData and ResetData.
    /// </summary>
    private Game.Config.TranslationConfig font_ResNum;

    public ItemInfoCell()
    {
        font_ResNum = Singleton<Game.Config.DataCenter>.Instance
                    .GetConfigData<Game.Config.TranslationConfig>(11012351);
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Create(GameObject root, EItemInfoCellType itemInfoCellType, Action<int> downAction = null, Action<int> upAction = null)
    {
        // On a new cell, root and the widgets are still null, so this only clears itemConfig. On a
        // reused cell it hides the old root and clears its widgets before they are replaced.
        ResetData();
        this.itemInfoCellType = itemInfoCellType;
        this.root = root;
        iconImage = root.transform.Find("iconImage").GetComponent<Image>();
        switch (itemInfoCellType)
        {
            case EItemInfoCellType.Award:
                countText = root.transform.Find("NumText").GetComponent<Text>();
                break;
            case EItemInfoCellType.ProbabilityAward:
                bgImage = root.transform.Find("BG").GetComponent<Image>();
                probabilityText = root.transform.Find("ProbabilityText").GetComponent<Text>();
                button = root.transform.Find("frame").gameObject;

                Transform box = root.transform.Find("ICONBag");
                // ICONBag is optional. Without it, boxBGImg and boxImg stay null and SetData skips
                // the box art.
                if (box)
                {
                    boxBGImg = box.GetComponent<Image>();
                    boxImg = root.transform.Find("ICONBag/img").GetComponent<Image>();
                }
                else {
                    UDebug.LogWarning(" box is null" + root.name + "  " + root.transform.name);
                }

                // The handlers read the itemId field at press time, so they report the id from the
                // latest SetData, not the id current at Create. Null actions are ignored.
                EventTriggerListener.Get(button).onDown = (go) =>
                {
                    if (downAction != null)
                    {
                        downAction(itemId);
                    }
                };
                EventTriggerListener.Get(button).onUp = (go) =>
                {
                    if (upAction != null)
                    {
                        upAction(itemId);
                    }
                };
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 设置物品信息
    /// </summary>
    public void SetData(int id, int count, CommissionController controller)
    {
        // Clearing first means a missing config leaves the images empty instead of showing the
        // previous item.
        ResetData();
        root.SetActive(true);
        itemId = id;
        itemCount = count;

        itemConfig = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<Game.Config.ItemConfig>(itemId);
        if (itemConfig != null)
        {
            Sprite iconSprite = Summoner.AssetManager.FetchSpriteSync("material", itemConfig.icon);

            if (itemConfig.UseType.Count > 0 && itemConfig.UseType.Contains(EnumItemUseType.Use)) //  bagbox
            {
                // Box art is chosen by quality; quality 3, for example, loads "box_colour3". The
                // plain icon is hidden even when the cell has no box widgets.
                if (boxBGImg && boxImg)
                {
                    boxBGImg.sprite = Summoner.AssetManager.FetchSpriteSync("ShopBox", "box_colour" + itemConfig.quality); //背景
                    boxImg.sprite = Summoner.AssetManager.FetchSpriteSync("ShopBox", itemConfig.icon); //物品图片





                    boxBGImg.gameObject.SetActive(true);
                }

                iconImage.gameObject.SetActive(false);

            }
            else
            {

                //物品图片
                iconImage.sprite = iconSprite;
                // Sizes the image to the sprite's own pixels rather than to the slot.
                iconImage.SetNativeSize();

                if (boxBGImg)
                {
                    boxBGImg.gameObject.SetActive(false); //隐藏
                }

                iconImage.gameObject.SetActive(true); //显示物品图片
            }
        }

        switch (itemInfoCellType)
        {
            case EItemInfoCellType.Award:
                countText.gameObject.SetActive(true);
                font_ResNum.SetText(countText, count);

                break;
            case EItemInfoCellType.ProbabilityAward:

                // An id of 0 hides the whole slot, overriding the SetActive(true) earlier in this
                // method.
                if (id == 0)
                {
                    root.gameObject.SetActive(false);
                }
                else
                {
                    root.gameObject.SetActive(true);
                    if (itemConfig != null)
                    {
                        // controller is used only here, so slots of other types never touch it.
                        bgImage.sprite = controller.GetShipBGIconByStarts(itemConfig.quality);//背景
                    }

                    bgImage.gameObject.SetActive(true);
                    probabilityText.gameObject.SetActive(true);
                }

                break;
            default:
                break;
        }

        #region 赋值按钮方法

        // Assigning onDown and onUp replaces the previous handlers, so repeated SetData calls do
        // not stack tooltips. Each handler captures this call's id.
        EventTriggerListener.Get(root).onDown = (data) =>
        {
            Game.UI.UIBase<AccessoriesTipsUI>.Instance.ShowTipsInfo(id, root.transform, Vector3.zero);
        };
        EventTriggerListener.Get(root).onUp = (data) =>
        {
            Game.UI.UIBase<AccessoriesTipsUI>.Instance.HideTipsInfo();
        };
        #endregion
    }

    //重置显示
    public void ResetData()
    {
        itemConfig = null;

        if (root != null)
        {
            root.SetActive(false);
        }

        if (countText != null)
        {
            font_ResNum.SetText(countText, string.Empty);
            countText.gameObject.SetActive(false);
        }

        if (bgImage != null)
        {
            bgImage.sprite = null;
            bgImage.gameObject.SetActive(false);
        }

        if (iconImage != null)
        {
            iconImage.sprite = null;
        }

        // Box images only lose their sprite here; their active state stays as it was.
        if (boxBGImg != null)
        {
            boxBGImg.sprite = null;
        }

        if (boxImg != null)
        {
            boxImg.sprite = null;
        }

        if (probabilityText != null)
        {
            probabilityText.gameObject.SetActive(false);
        }
    }

    public void Destroy()
    {
        // Unloads the shared AccessoriesTipsUI, not just this slot's tooltip. ResetData runs while
        // root is still set, so the root is hidden before the reference is dropped.
        Game.UI.UIBase<AccessoriesTipsUI>.Instance.UnLoad();
        ResetData();
        root = null;
    }
}
