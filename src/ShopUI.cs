/*
 * Runs a shop screen with two families of tabs: diamond-store tabs with ids 1–4 and exchange-store
 * tabs with ids 101–104. A tab click or EnterUI sets curLeftBtnIndex, fetches showList from the
 * ShopController and passes its count to one of two UIWarpContent lists, whose callbacks call
 * RefreshCardInfo to fill pooled cards by index. Clicking a card stores curProductData and fills
 * one of two purchase popups through SetInfo; the quantity controls, IsMax and UpdateBuyNum adjust
 * the amount, and ConfirmBuy checks level and funds before the controller sends a request.
 * BuySuccess then rebuilds the active list and puts back its scroll position. The shared flags
 * isShop, canClose and bPlayShipAni link these steps, and isShop, set in ChangeBuyIocn, decides
 * which popup and which purchase path are used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Game.Config;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;
using Manager;
using NetProto.Proto;
using Game.Event;
using Game.SDK.Analyse;
using Game.SDK.Login;

/// <summary>
/// Screen component registered under the name and path "Shop_UI". The UI base calls its lifecycle
/// overrides: OnLoad once for setup, OnVisible on each show and OnUnLoad on teardown.
/// </summary>
public class ShopUI : Game.UI.UIBase<ShopUI>
{
    /// <summary>
    /// Set in SetController. Every list fetch, icon sprite, translation string and purchase request
    /// in this class goes through it.
    /// </summary>
    ShopController controller;

    /// <summary>
    /// Parent under "Res/CloneRes" that OnVisible passes to ResourceItemUI, so the shared resource
    /// bar is drawn inside this screen.
    /// </summary>
    Transform cloneResParent;

    /// <summary>
    /// Content object of the diamond-store list. Its children are pooled cards named "0", "1", …
    /// after their slot index. Its position is saved in ConfirmBuy and restored in BuySuccess.
    /// </summary>
    GameObject itemParent;

    /// <summary>
    /// Content object of the exchange-store list. It is used in the same way as itemParent, but by
    /// the exchange branches.
    /// </summary>
    GameObject itemParent2;

    /// <summary>
    /// Scroll list for diamond tabs, built from the "ShopItem" prefab. It is shown only while
    /// curLeftBtnIndex is at most shopNum.
    /// </summary>
    UIWarpContent warpContent;

    /// <summary>
    /// Scroll list for exchange tabs, built from the "ExchangeShopItem" prefab. ShowLeftBtn shows
    /// it and hides warpContent when curLeftBtnIndex is above shopNum.
    /// </summary>
    UIWarpContent warpContent2;

    int maxNum;

    int maxNum2;

    /// <summary>
    /// Header amount text under "Res/Diamond/Text". It shows the total diamonds in diamond mode, or
    /// the balance of the current exchange shop's price currency, and is rewritten by InitBaseRes
    /// and ChangeBuyIocn.
    /// </summary>
    Text diamondText;

    /// <summary>
    /// Keyed by tab id (1–4 and 101–104) and built once in AddLeft. Indexing with any other id,
    /// including 0, throws, which is why callers check curLeftBtnIndex against 0 first.
    /// </summary>
    Dictionary<int, LeftBtnObj> leftBtnObjList;

    /// <summary>
    /// The product whose card was last clicked. SetInfo, OnValueChanged, UpdateBuyNum, IsMax and
    /// ConfirmBuy all read it, so they only give meaningful results after OnClickItemInfo has set
    /// it.
    /// </summary>
    public ShopController.ProductItemData curProductData;

    public ShopController.ProductItemData CurProductData
    {
        get { return curProductData; }
    }

    /// <summary>
    /// Id of the selected tab, or 0 before one is chosen. Values up to shopNum select the diamond
    /// store and larger values select an exchange store. Most branching in this class depends on
    /// it.
    /// </summary>
    public int curLeftBtnIndex = 0;

    /// <summary>
    /// Lock shared by the close button, the change-shop buttons and the tab buttons. It is false
    /// while a tab switch or a shop change is in progress and true again once that finishes.
    /// </summary>
    bool canClose = false;

    /// <summary>
    /// When true, the diamond list fills through the staggered animation in ShowItemInfoPlayAnim.
    /// BuySuccess sets it to false so a rebuilt list appears at once, and tab clicks and OnVisible
    /// set it back to true.
    /// </summary>
    bool bPlayShipAni = false;

    /// <summary>
    /// Diamond-store purchase popup. Its Frame holds four layouts named "1"–"4", and ShowPopObj
    /// picks one of them.
    /// </summary>
    GameObject popPanel;

    /// <summary>
    /// Exchange-store purchase popup. SetInfo always fills its "Frame/4" layout.
    /// </summary>
    GameObject popPanel2;

    /// <summary>
    /// Products of the current tab. A card's list index equals its slot index, and RefreshCardInfo,
    /// OnClickItemInfo and OnClickShowTips rely on this to turn a card object's name back into an
    /// entry.
    /// </summary>
    List<ShopController.ProductItemData> showList = new List<ShopController.ProductItemData>();

    /// <summary>
    /// Coupon toggle in popPanel. SetInfo hides it unless the player owns a listed coupon. Its
    /// listener keeps isCoupon in step with its state.
    /// </summary>
    Toggle toggle;   //用于在可以使用折扣券的时候选中

    /// <summary>
    /// Quantity for the diamond popup. SetInfo resets it to 1, and OnInput, IsMax and UpdateBuyNum
    /// read or change it; ConfirmBuy sends it.
    /// </summary>
    int buyNum = 1;

    /// <summary>
    /// Quantity for the exchange popup. It follows the same rules as buyNum and is driven by the
    /// minus, plus and max buttons of popPanel2.
    /// </summary>
    int buyNum2 = 1;

    /// <summary>
    /// Maps the first ship-skin id of each warship to its config. A uiType 6 card uses the matching
    /// config id as a translation id to name the skin.
    /// </summary>
    Dictionary<int, Game.Config.WarshipConfig> dictSkin = new Dictionary<int, Game.Config.WarshipConfig>();
    /// <summary>
    /// Maps the first girl-skin id of each warship to its config. It is looked up only when the
    /// ship-skin map has no entry for the offer's first item.
    /// </summary>
    Dictionary<int, Game.Config.WarshipConfig> dictGirl = new Dictionary<int, Game.Config.WarshipConfig>();

    /// <summary>
    /// Quantity input fields of the two popups. Only numInput gets an OnInput listener, added in
    /// SetInfo.
    /// </summary>
    InputField numInput;
    InputField numInput2;
    /// <summary>
    /// Total-cost texts of the two popups, written by UpdateBuyNum and UpdateBuyNum2.
    /// </summary>
    Text costNum;
    Text costNum2;
    /// <summary>
    /// Local position of the active list's content, saved at the end of ConfirmBuy and read in
    /// BuySuccess when the list is rebuilt.
    /// </summary>
    Vector3 currentContentPos;

    /// <summary>
    /// Boundary between the two tab families. Ids 1–4 fall at or below 100 and ids 101–104 above
    /// it; the code tests this with both "&lt;= shopNum" and "&gt;= shopNum + 1".
    /// </summary>
    int shopNum = 100;

    //是否是兑换商店
    public bool isShop = true;

    /// <summary>
    /// 得到兑换信息
    /// </summary>
    public bool haveGet = false;

    //钻石数量的文字
    Text Diamond;

    /// <summary>
    /// Together with Diamond, a text in popup layout "2" that SetInfo fills from GetFreeDiamond and
    /// GetNormalDiamond.
    /// </summary>
    Text Diamondtoken;

    /// <summary>
    /// Overlay inside popPanel, shown by SetBuyMask while a platform purchase request is running.
    /// </summary>
    GameObject buyMask;

    /// <summary>
    /// Set at the end of OnLoad so that the first CheckLeft after loading skips the re-check;
    /// CheckLeft then clears it.
    /// </summary>
    bool isFirst = false;

    /// <summary>
    /// Copy of the coupon toggle state. UpdateBuyNum and ConfirmBuy read it, and they apply a
    /// coupon only when the config has no discount below 1.
    /// </summary>
    bool isCoupon = false;

    /// <summary>
    /// The cast uses "as", so a controller of another type leaves this field null.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as ShopController;
    }

    public override string ComponentName
    {
        get { return "Shop_UI"; }
    }

    protected override string ComponentPath
    {
        get { return "Shop_UI"; }
    }

    public override Game.UI.EnumUIType ComponentType
    {
        get { return Game.UI.EnumUIType.Camp; }
    }

    /// <summary>
    /// One-time setup: it builds the skin maps, creates the tab buttons, looks up the popup
    /// widgets, wires every button and sets the prefab and callbacks of both scroll lists. Every
    /// later method depends on the references stored here.
    /// </summary>
    protected override void OnLoad()
    {
        Debug.Log("shopOnLoad");
        // Clearing first lets a reload after OnUnLoad rebuild the maps without duplicate-key
        // errors left over from the earlier load.
        dictSkin.Clear();
        dictGirl.Clear();
        Game.Config.WarshipConfig warshipConfig = null;
        List<IConfig> warship = DataCenter.Instance.GetConfigList<WarshipConfig>();
        for (int i = 0; i < warship.Count; i++)
        {
            warshipConfig = warship[i] as Game.Config.WarshipConfig;
            if (warshipConfig.ShipSkinList.Count > 0)
            {
                // Only the first skin id of each warship is indexed. Two warships sharing a first
                // skin id would make Add throw and stop loading.
                dictSkin.Add(warshipConfig.ShipSkinList[0], warshipConfig);
            }

            if (warshipConfig.GirlSkinList.Count > 0)
            {
                dictGirl.Add(warshipConfig.GirlSkinList[0], warshipConfig);
            }
        }
        AddLeft();
        popPanel = GetUIObject("PopPanel");
        popPanel2 = GetUIObject("PopPanel2");
        // The toggle listener is registered only once, here. SetInfo later switches the toggle on
        // and also calls OnValueChanged directly.
        toggle = GetUIObject(popPanel.transform, "Frame/price/Toggle").GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnValueChanged);
        numInput = GetUIObject(popPanel.transform, "Frame/3/buy/InputField").GetComponent<InputField>();
        numInput2 = GetUIObject(popPanel2.transform, "Frame/buy/InputField").GetComponent<InputField>();
        costNum = GetUIObject(popPanel.transform, "Frame/price/ChargeNum").GetComponent<Text>();
        costNum2 = GetUIObject(popPanel2.transform, "Frame/Button/price/ChargeNum").GetComponent<Text>();
        buyMask = GetUIObject(popPanel.transform, "buyMask");

        Transform res = GetUIObject("Res").transform;

        cloneResParent = GetUIObject(res.transform, "CloneRes").transform;

        diamondText = GetUIObject(res, "Diamond/Text").GetComponent<Text>();

        // Pressing the header currency shows its tip, and releasing it hides the tip again.
        PointerEventTrigger.Get(GetUIObject(res, "Diamond")).onDown = ShowDiamondTips;
        PointerEventTrigger.Get(GetUIObject(res, "Diamond")).onUp = HideDiamondTips;

        // Both change-shop buttons share OnClickChangeShop. Both popups' Cancel and Confirm
        // buttons share one handler each, and those handlers pick the popup by isShop.
        EventTriggerListener.Get(GetUIObject("Title_noclose/But_back")).onClick = OnClickClose;
        EventTriggerListener.Get(GetUIObject("ChangeShop/But_back")).onClick = OnClickChangeShop;
        EventTriggerListener.Get(GetUIObject("ChangeShop2/But_back")).onClick = OnClickChangeShop;

        EventTriggerListener.Get(GetUIObject(popPanel.transform, "Frame/Button/Cancel")).onClick = CancelBuy;
        EventTriggerListener.Get(GetUIObject(popPanel.transform, "Frame/Button/Confirm")).onClick = ConfirmBuy;
        EventTriggerListener.Get(GetUIObject(popPanel2.transform, "Frame/Button/Cancel")).onClick = CancelBuy;
        EventTriggerListener.Get(GetUIObject(popPanel2.transform, "Frame/Button/Confirm")).onClick = ConfirmBuy;
        // Only popPanel2 gets minus, plus and max buttons here. In popPanel the amount is changed
        // through numInput and OnInput.
        EventTriggerListener.Get(GetUIObject(popPanel2.transform, "Frame/buy/minus")).onClick = ClickDecNum2;
        EventTriggerListener.Get(GetUIObject(popPanel2.transform, "Frame/buy/plus")).onClick = ClickAddNum2;
        EventTriggerListener.Get(GetUIObject(popPanel2.transform, "Frame/buy/max")).onClick = ClickMaxBtn2;

        PointerEventTrigger.Get(GetUIObject("ScrollView/law1/click")).onClick = OnClickNotice1;
        PointerEventTrigger.Get(GetUIObject("ScrollView/law2/click")).onClick = OnClickNotice2;

        Text law1 = GetUIObject("ScrollView/law1").GetComponent<Text>();
        Text law2 = GetUIObject("ScrollView/law2").GetComponent<Text>();
        // Translation 66506 is the format for both legal-notice lines, filled with the texts of
        // 66504 and 66502. The same two ids open the full notices in OnClickNotice1 and
        // OnClickNotice2.
        Game.Config.TranslationConfig time1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(66506);
        Game.Config.TranslationConfig lawStr1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(66504);
        Game.Config.TranslationConfig time2 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(66502);
        time1.SetText(law1, lawStr1.text);
        time1.SetText(law2, time2.text);

        // Both lists share OnFirstInitItem and RefreshCardInfo. Those methods tell the lists apart
        // by curLeftBtnIndex, not by which list called them.
        warpContent = GetUIObject("ScrollView").GetComponent<UIWarpContent>();
        itemParent = GetUIObject("ScrollView/Viewport/ItemContent");
        warpContent.goItemPrefab = "ShopItem";
        warpContent.onFirstInitializeItem = OnFirstInitItem;
        warpContent.onInitializeItem = RefreshCardInfo;

        warpContent2 = GetUIObject("ScrollView2").GetComponent<UIWarpContent>();
        itemParent2 = GetUIObject("ScrollView2/Viewport/ItemContent");
        warpContent2.goItemPrefab = "ExchangeShopItem";
        warpContent2.onFirstInitializeItem = OnFirstInitItem;
        warpContent2.onInitializeItem = RefreshCardInfo;

        // Found by full path from the screen root. They are the same objects that SetInfo reaches
        // as "mianfei" and "shoufei" under popup layout "2".
        Diamond = GetUIObject("PopPanel/Frame/2/mianfei").GetComponent<Text>();
        Diamondtoken = GetUIObject("PopPanel/Frame/2/shoufei").GetComponent<Text>();

        isFirst = true;
    }

    /// <summary>
    /// Runs on every show: it re-checks the exchange tabs, opens the close lock, turns the list
    /// animation back on, locks the camera, refreshes the resource bar and header, and may show the
    /// public notice.
    /// </summary>
    protected override void OnVisible()
    {
        CheckLeft();
        AnalyseManager.OnEvent("DiamondShop");
        base.OnVisible();
        canClose = true;

        bPlayShipAni = true;
        // Camera movement stays off while the shop is open. OnClickClose turns it back on before
        // going back.
        CameraController.Instance.IsAllowMove = false;

        // Stops the highlight animation left on the previous tab before the view is shown again;
        // index 0 means no tab has been picked yet.
        if (curLeftBtnIndex != 0)
        {
            Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex].ani, "Label_item", true);
        }

        // Number of pooled item objects that can be visible at once; the first-fill loops stop
        // there.
        maxNum = warpContent.viewCount * warpContent.maxPerLine;
        maxNum2 = warpContent2.viewCount * warpContent2.maxPerLine;

        // The shared resource bar is shown under this screen's CloneRes parent. OnUnLoad hides and
        // unloads it again.
        ResourceItemUI.Instance.ShowUI(cloneResParent, false);
        InitBaseRes();
        Debug.Log(UserManager.Instance.NickName);
        string noticeString = UserManager.Instance.NickName + "PublicNotice";
        // The public notice appears once per nickname; the flag is stored in PlayerPrefs under the
        // nickname followed by "PublicNotice".
        if (!PlayerPrefs.HasKey(noticeString) || PlayerPrefs.GetInt(noticeString) == 0)
        {
            PublicNoticeUI.Instance.ShowUI(66500,66501);
            PlayerPrefs.SetInt(noticeString, 1);
        }
    }

    /// <summary>
    /// Opens a given tab from outside. Unlike OnClickLeftBtn it ignores canClose, works even when
    /// the tab is already selected, and runs ChangeShop first, so isShop, the title texts and the
    /// tab layout match the new tab before the list is filled.
    /// </summary>
    public void EnterUI(int btnIndex)
    {
        if (curLeftBtnIndex != 0)
        {
            Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex].ani, "Label_item", true);
        }
        curLeftBtnIndex = btnIndex;
        ChangeShop();
        Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex].ani, "Label_item", false);
        // Same split as in OnClickLeftBtn: diamond tabs load at once, while exchange tabs send the
        // request only until haveGet is set.
        if (curLeftBtnIndex <= shopNum)
        {
            // The tab id is cast to byte for the controller; ids up to 104 fit without loss.
            showList = controller.GetShowList((byte)curLeftBtnIndex);
            Debug.Log("ShowListCount:" + showList.Count);
            ShowLeftBtn(curLeftBtnIndex);
        }
        else
        {
            if (!haveGet)
            {
                controller.SendExShopReq();
            }
            else
            {
                Huidiao();
            }
        }
    }

    /// <summary>
    /// Called after the exchange-shop data is ready; setting haveGet means later visits to exchange
    /// tabs use the cached controller list instead of asking the server again.
    /// </summary>
    public void Huidiao()
    {
        haveGet = true;
        showList.Clear();
        showList = controller.GetShowList((byte)curLeftBtnIndex);
        ShowLeftBtn(curLeftBtnIndex);
    }

    /// <summary>
    /// The resource bar is hidden and unloaded only if it is currently loaded, before the base
    /// teardown runs.
    /// </summary>
    protected override void OnUnLoad()
    {
        if (ResourceItemUI.Instance.IsLoad)
        {
            ResourceItemUI.Instance.SetVisible(false, 0);
            ResourceItemUI.Instance.UnLoad();
        }
        base.OnUnLoad();
    }

    /// <summary>
    /// Refreshes the resource bar and the header amount for the current mode. Translation 11019044
    /// or 11019045 is the format, and the amount is passed as text. OnVisible and BuySuccess call
    /// it.
    /// </summary>
    void InitBaseRes()
    {
        ResourceItemUI.Instance.UpdateResource();

        if (isShop)
        {
            if (diamondText != null)
            {
                Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019044);
                configTranslation.SetText(diamondText, UserManager.Instance.GetAllDiamond().ToString());
            }
            else
            {
                diamondText.text = UserManager.Instance.GetAllDiamond().ToString();
            }
        }
        else
        {
            // Picks the first ShopConfig whose sortType equals the current tab. If none matches,
            // shop is left at the last entry of the list, not null, so that entry's currency is
            // shown.
            ShopConfig shop = null;
            List<IConfig> shopConfig = DataCenter.Instance.GetConfigList<ShopConfig>();
            for (int i = 0; i < shopConfig.Count; i++)
            {
                shop = shopConfig[i] as ShopConfig;
                if (shop.sortType == curLeftBtnIndex)
                {
                    break;
                }
            }
            if (shop != null)
            {
                if (diamondText != null)
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019045);
                    configTranslation.SetText(diamondText, UserManager.Instance.GetResouceAmount(shop.priceType).ToString());
                }
                else
                {
                    diamondText.text = UserManager.Instance.GetResouceAmount(shop.priceType).ToString();
                }
            }
        }
    }

    /// <summary>
    /// Creates one LeftBtnObj per tab id, sets each tab's visibility from its time window and
    /// routes each tab's Button_group clicks to OnClickLeftBtn.
    /// </summary>
    void AddLeft()
    {
        leftBtnObjList = new Dictionary<int, LeftBtnObj>();
        // Tab ids are fixed: 1–4 for the diamond store and 101–104 for the exchange stores; these
        // must match the "Label_item" object names in the prefab.
        for (int i = 1; i <= 4; i++)
        {
            LeftBtnObj leftObj = new LeftBtnObj();
            GameObject leftBtnObj = GetUIObject("Label_group/Label_item" + i);
            // A tab is hidden when its ShopTypeConfig is out of time. Tabs with no config keep the
            // state they had in the prefab.
            CheckLeftBtnShow(leftBtnObj, i);
            leftObj.ani = leftBtnObj.GetComponent<Animation>();
            leftObj.animCallUI = leftBtnObj.GetComponent<AnimationCallUI>();
            leftBtnObjList.Add(i, leftObj);
            // OnClickLeftBtn reads the tab id back from the name of this Button_group's parent, so
            // the object name and the dictionary key must stay the same.
            EventTriggerListener.Get(GetUIObject(leftBtnObj.transform, "Button_group")).onClick = OnClickLeftBtn;
        }

        for (int i = 101; i <= 104; i++)
        {
            LeftBtnObj leftObj = new LeftBtnObj();
            GameObject leftBtnObj = GetUIObject("Label_group/Label_item" + i);
            CheckLeftBtnShow(leftBtnObj, i);
            leftObj.ani = leftBtnObj.GetComponent<Animation>();
            leftObj.animCallUI = leftBtnObj.GetComponent<AnimationCallUI>();
            leftBtnObjList.Add(i, leftObj);
            EventTriggerListener.Get(GetUIObject(leftBtnObj.transform, "Button_group")).onClick = OnClickLeftBtn;
        }
    }
    /// <summary>
    /// Sets a tab active exactly when its ShopTypeConfig is inside its time window. It logs the
    /// result either way.
    /// </summary>
    void CheckLeftBtnShow(GameObject gb, int id)
    {
        ShopTypeConfig scc = DataCenter.Instance.GetConfigData<ShopTypeConfig>(id);
        if (scc != null)
        {
            if (scc.IsInTime())
            {
                Debug.Log(scc.id + "开");
            }
            else
            {
                Debug.Log(scc.id + "关");
            }
            gb.SetActive(scc.IsInTime());
        }
    }
    /// <summary>
    /// Only logs. It is attached as the completion callback of the last visible card and is called
    /// directly when the list fills without animation.
    /// </summary>
    void PlayAnimationFinish(GameObject obj)
    {
        Debug.Log("PlayAnimationFinish");
    }

    /// <summary>
    /// Completion callback of a tab's animation, attached in OnClickLeftBtn. It reopens the
    /// canClose lock.
    /// </summary>
    void BtnAnimFinish(GameObject obj)
    {
        Debug.Log("BtnAnimFinish");
        canClose = true;
    }

    /// <summary>
    /// First-fill callback of both scroll lists. It fills only the visible slots, up to maxNum or
    /// maxNum2. Cards beyond that are left to RefreshCardInfo as the list scrolls.
    /// </summary>
    void OnFirstInitItem()
    {
        // Exchange tabs fill their visible items at once; diamond tabs use the staggered
        // coroutine.
        if (curLeftBtnIndex >= shopNum + 1)
        {
            // The completion callback goes on the last visible item: with 10 entries and 8 slots
            // that is item "7". An empty list skips it.
            int count2 = Mathf.Min(showList.Count - 1, maxNum2 - 1);
            if (showList.Count >= 1)
            {
                AnimationCallUI temp0 = GetUIObject(itemParent2.transform, count2 + "/items").GetComponent<AnimationCallUI>();
                temp0.onItemPlayAnimationComplete = PlayAnimationFinish;
            }
            for (int i = 0; i < showList.Count; i++)
            {
                if (i >= maxNum2)
                {
                    break;
                }
                // dataIndex and realIndex are both i, because on the first fill slot i shows list
                // entry i.
                GameObject itemObj = GetUIObject(itemParent2.transform, i.ToString());
                RefreshCardInfo(itemObj, i, i);
            }
        }
        else
        {
            int count1 = Mathf.Min(showList.Count - 1, maxNum - 1);
            if (showList.Count >= 1)
            {
                AnimationCallUI temp20 = GetUIObject(itemParent.transform, count1 + "/items").GetComponent<AnimationCallUI>();
                temp20.onItemPlayAnimationComplete = PlayAnimationFinish;
            }
            CoroutineManager.Instance.StartCoroutine(ShowItemInfoPlayAnim());
        }
    }

    /// <summary>
    /// Maps a warship type to its type-icon sprite name. Any type without a case returns an empty
    /// string.
    /// </summary>
    string GetWarshipTypeImage(byte warshipType)
    {
        string typeImage = string.Empty;
        switch ((ShipType)warshipType)
        {
            case ShipType.Quzhu:
                typeImage = "zd_tix_icon_quzhu";
                break;
            case ShipType.Qingzhu:
                typeImage = "zd_tix_icon_qingxun";
                break;
            case ShipType.Zhongzhu:
                typeImage = "zd_tix_icon_zhongxun";
                break;
            case ShipType.Zhanlie:
                typeImage = "zd_tix_icon_zhanlie";
                break;
            case ShipType.Qinghang:
                typeImage = "zd_tix_icon_qinghang";
                break;
            case ShipType.Zhanghang:
                typeImage = "zd_tix_icon_zhenghang";
                break;
            case ShipType.DogShip:
                typeImage = "zd_tix_icon_exp";
                break;
        }

        return typeImage;
    }

    /// <summary>
    /// 刷新商品信息
    /// </summary>
    void RefreshCardInfo(GameObject go, int dataIndex, int realIndex)
    {
        // Exchange-store cards: only uiType 6 and 7 are filled in; other types keep the content
        // left by the pooled object's previous use.
        if (curLeftBtnIndex >= shopNum + 1)
        {
            Debug.Log("刷新显示");
            // dataIndex must be a valid index into showList; the scroll list passes indexes within
            // the count given to Init.
            ShopController.ProductItemData data = showList[dataIndex];

            GameObject gb = GetUIObject(go.transform, "items");

            // The click handler is assigned on every refresh. Assignment replaces the previous
            // one, so reused cards never collect duplicate handlers.
            PointerEventTrigger.Get(gb).onClick = OnClickItemInfo;

            int uiType = data.config.uiType;
            switch (uiType)
            {
                case 6:
                case 7:
                    DataCenter center = DataCenter.Instance;
                    // Only the first commodity decides the card's quality background, icon, stars
                    // and quantity.
                    ShopConfig.CommodityItem com = data.config.CommodityList[0];
						ItemConfig item = center.GetConfigData<ItemConfig>(com.ItemId);
                    Debug.Log(item.itemType);
                    // Exactly one quality background of 1–6 is shown; a quality outside that range
                    // leaves all of them hidden.
                    for (int j = 1; j < 7; j++)
                    {
                        GetUIObject(go.transform, "items/show/colourBg" + j).SetActive(item.quality == j);
                    }
                    GameObject gbName = GetUIObject(go.transform, "items/show/name/Text_name");
                    Text text = gbName.GetComponent<Text>();
                    if (text != null)
                    {
                        Game.Config.TranslationConfig configTranslation2 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019047);
                        configTranslation2.SetText(text, controller.GetTranslationString(data.config.nameId));
                    }
                    else
                    {
                        text.text = controller.GetTranslationString(data.config.nameId);
                    }
                    if (GetUIObject(go.transform, "items/show/num").GetComponent<Text>() != null)
                    {
                        Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019048);
                        // The quantity shown is that of the first commodity, passed as text into
                        // translation 11019048.
                        configTranslation1.SetText(GetUIObject(go.transform, "items/show/num").GetComponent<Text>(), data.config.CommodityList[0].ItemQuantity + string.Empty);
                    }
                    else
                    {
                        GetUIObject(go.transform, "items/show/num").GetComponent<Text>().text = data.config.CommodityList[0].ItemQuantity + string.Empty; 
                    }
					Image gbImage = GetUIObject(go.transform, "items/show/ICON").GetComponent<Image>();
					Image bagIcon = GetUIObject(go.transform, "items/show/ICONBag").GetComponent<Image>();
					Image bagImgIcon = GetUIObject(go.transform, "items/show/ICONBag/img").GetComponent<Image>();

                    Debug.Log(data.config.id + "A" + data.config.atlasString + "B" + data.config.icon);
					// Items that can be used show the box icon built from quality plus the item
					// icon, instead of the product icon.
					if (item.UseType.Count>0&&item.UseType.Contains (EnumItemUseType.Use)) {
						bagIcon.sprite = Summoner.AssetManager.FetchSpriteSync ("ShopBox", "box_colour"+item.quality);
						bagImgIcon.sprite = Summoner.AssetManager.FetchSpriteSync ("ShopBox", item.icon);
                        bagIcon.gameObject.SetActive(true);
                        gbImage.gameObject.SetActive(false);
					} else {
						gbImage.sprite = controller.GetProductIcon(data.config.icon);
						gbImage.SetNativeSize ();
						// Product icons are set to native size and then scaled to 85%.
						gbImage.transform.localScale = new Vector3 (0.85f, 0.85f, 1f);
                        bagIcon.gameObject.SetActive(false);
                        gbImage.gameObject.SetActive(true);
                    }

                    Text priceNum = GetUIObject(go.transform, "items/show/price/num/ChargeNum").GetComponent<Text>();
                    Image costIcon = GetUIObject(go.transform, "items/show/price/num/icon").GetComponent<Image>();
                    costIcon.sprite = controller.GetCostIcon(data.config.priceType);
                    if (uiType != 5)
                    {
                        if (priceNum != null)
                        {
                            Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019049);
                            configTranslation1.SetText(priceNum, data.config.price.ToString());
                        }
                        else
                        {
                            priceNum.text = data.config.price.ToString();
                        }
                    }

                    GameObject soldout = GetUIObject(go.transform, "items/show/soldout");
                    soldout.SetActive(false);

                    GameObject stars = GetUIObject(go.transform, "items/show/StarGroup");
                    stars.SetActive(false);

                    // Stars are shown only for warships, one per quality level: quality 4 lights
                    // star1 to star4 and hides star5 and star6.
                    if (item.itemType == "Warship")
                    {
                        WarshipConfig ship = DataCenter.Instance.GetConfigData<WarshipConfig>((int)item.id);
                        stars.SetActive(true);
                        for (int k = 1; k < 7; k++)
                        {
                            GetUIObject(stars.transform, "star" + k).SetActive(k <= item.quality);
                        }
                    }

                    GameObject buyObj = GetUIObject(go.transform, "items/show/limitBuy");
                    // The purchase count comes from the user's record for this product id. It
                    // feeds both the limit row and the sold-out check.
                    int hasBuyNum = UserManager.Instance.GetHasBuyTime((uint)data.id);
                    Text limitBuyName = GetUIObject(buyObj.transform, "buyname").GetComponent<Text>();
                    // The limit row is shown for any nonzero limitType. Only types 1 and 2 set a
                    // label here, so other types keep the label the pooled card had before.
                    buyObj.SetActive(data.config.limitType != 0);

                    if (data.config.limitType == 1)
                    {
                        if (limitBuyName != null)
                        {
                            Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019050);
                            configTranslation1.SetText(limitBuyName, "限购次数:");
                        }
                        else
                        {
                            limitBuyName.text = "限购次数:";
                        }
                    }
                    else if (data.config.limitType == 2)
                    {
                        if (limitBuyName != null)
                        {
                            Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019051);
                            configTranslation1.SetText(limitBuyName, "每日限购次数:");
                        }
                        else
                        {
                            limitBuyName.text = "每日限购次数:";
                        }
                    }

                    if (GetUIObject(buyObj.transform, "num").GetComponent<Text>() != null)
                    {
                        Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019052);
                        // Shows purchases against the limit, for example "2/5" after two of five
                        // allowed purchases.
                        configTranslation1.SetText(GetUIObject(buyObj.transform, "num").GetComponent<Text>(), hasBuyNum + "/" + data.config.limitNum);
                    }
                    else
                    {
                        GetUIObject(buyObj.transform, "num").GetComponent<Text>().text = hasBuyNum + "/" + data.config.limitNum;
                    }

                    // A limitNum of 0 means no limit, so the card is never marked sold out.
                    if (data.config.limitNum == 0)
                    {
                        soldout.SetActive(false);
                    }
                    else
                    {
                        soldout.SetActive(hasBuyNum >= data.config.limitNum);
                    }

                    break;
            }
        }
        else
        {
            // Diamond-store card: price texts, layout child by uiType, corner badge, overlay,
            // limit row and then content specific to the uiType.
            Text num1 = GetUIObject(go.transform, "items/price/num/num1/ChargeNum").GetComponent<Text>();
            Text num2 = GetUIObject(go.transform, "items/price/num/num2/ChargeNum2").GetComponent<Text>();
            // Resets the price layout each time, because pooled cards may still carry the
            // two-price discount layout from an earlier uiType 6 item.
            num1.transform.parent.localPosition = new Vector3(0, -4f, 0);
            num2.transform.parent.gameObject.SetActive(false);

            ShopController.ProductItemData data = showList[dataIndex];

            GameObject gb = GetUIObject(go.transform, "items");
            PointerEventTrigger.Get(gb).onClick = OnClickItemInfo;
            int uiType = data.config.uiType;
            // Only the child of "items" named after uiType (1–6) is left active and returned. The
            // buy row is then found next to it under the same parent.
            GameObject typeObj = ShowTypeObj(gb, uiType);

            GameObject buyObj = GetUIObject(typeObj.transform.parent, "buy");
            buyObj.SetActive(true);

            // Sets the corner badge for this product before the overlay and limit rows are filled.
            SetCornerIcon(gb, data);

            int hasBuyNum = UserManager.Instance.GetHasBuyTime((uint)data.id);
            GameObject soldout = GetUIObject(gb.transform, "soldout");
            Image soldoutBg = soldout.transform.Find("Image").GetComponent<Image>();

            // Tab 4 uses the overlay to mean "owned": it shows if the player has a positive count
            // of any girl or ship skin in the offer.
            if (curLeftBtnIndex == 4)
            {
                soldoutBg.sprite = Summoner.AssetManager.FetchSpriteSync("shopUI", "icon_yongyou_di");
                bool isHave = false;
                int times = data.config.CommodityList.Count;
                Dictionary<uint, skin_info> dicMan = UserManager.Instance.GetGirlSkinDic;
                Dictionary<uint, skin_info> dicShip = UserManager.Instance.GetShipSkinDic;
                for (int i = 0; i < times; i++)
                {
                    ShopConfig.CommodityItem com = data.config.CommodityList[i];
                    uint id = (uint)com.ItemId;
                    if (dicMan.ContainsKey(id) && dicMan[id].num > 0 || dicShip.ContainsKey(id) && dicShip[id].num > 0)
                    {
                        isHave = true;
                        break;
                    }
                }
                soldout.SetActive(isHave);
            }
            else
            {
                soldoutBg.sprite = Summoner.AssetManager.FetchSpriteSync("shopUI", "icon_jiaobiao_di");
                // On tabs other than 4 the overlay uses the corner-badge background and appears
                // whenever the product's TimeLimit() is true; OnClickItemInfo refuses those
                // products too.
                soldout.SetActive(data.TimeLimit());
            }
            GameObject limitBuy = GetUIObject(gb.transform, "buy");
            Text limitBuyName = GetUIObject(limitBuy.transform, "buyname").GetComponent<Text>();
            // The label of the limit row is hidden on diamond cards, so only the count text is
            // visible.
            limitBuyName.gameObject.SetActive(false);
            limitBuy.SetActive(data.config.limitType != 0);

            // limitType 2–5 looks up a translation format at 13064000 + limitType, for example
            // 13064003 for type 3, and shows the remaining count with it.
            if (data.config.limitType > 1 && data.config.limitType <= 5)
            {
                string strContent = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(data.config.limitType + 13064000).text;
                int remaining = data.config.limitNum - hasBuyNum;
                if (GetUIObject(limitBuy.transform, "num").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019055);
                    configTranslation1.SetText(GetUIObject(limitBuy.transform, "num").GetComponent<Text>(), string.Format(strContent, remaining));
                }
                else
                {
                    GetUIObject(limitBuy.transform, "num").GetComponent<Text>().text = string.Format(strContent, remaining);
                }
            }
            else
            {
                // All other limitTypes use format 76021 with the remaining count, limitNum minus
                // purchases. For limitType 0 the row itself is hidden above.
                Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(76021);
                configTranslation1.SetText(GetUIObject(limitBuy.transform, "num").GetComponent<Text>(), data.config.limitNum - hasBuyNum);
            }

            Text priceNum = GetUIObject(gb.transform, "price/num/num1/ChargeNum").GetComponent<Text>();
            // Tab 1 shows its price through translation 13071200, and the currency icon next to it
            // is hidden below.
            if (curLeftBtnIndex == 1)
            {
                Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(13071200);
                configTranslation1.SetText(priceNum, data.config.price.ToString());
            }
            else
            {
                if (uiType != 5)
                {
                    if (priceNum != null)
                    {
                        Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019056);
                        configTranslation1.SetText(priceNum, data.config.price.ToString());
                    }
                    else
                    {
                        priceNum.text = data.config.price.ToString();
                    }
                }
            }

            Image icon1 = GetUIObject(gb.transform, "price/num/num1/icon").GetComponent<Image>();
            icon1.sprite = controller.GetCostIcon(data.config.priceType);
            icon1.gameObject.SetActive(!(curLeftBtnIndex == 1));

            Image icon = GetUIObject(typeObj.transform, "ICON").GetComponent<Image>();
            Sprite shopSprite = controller.GetProductIcon(data.config.icon);
            if (shopSprite != null)
            {
                icon.sprite = shopSprite;
                if (uiType != 6)
                {
                    icon.SetNativeSize();
                }
            }

            // Month card: the first commodity's quantity is shown, and the days-left line appears
            // only while MonthcardTime lies after the current server time.
            if (uiType == 1)
            {
                Debug.Log("月卡");
                Text giftNum = GetUIObject(typeObj.transform, "message/num").GetComponent<Text>();
                giftNum.text = data.config.CommodityList[0].ItemQuantity.ToString();

                Text timeText = GetUIObject(typeObj.transform, "text_time").GetComponent<Text>();
                if (TimeManager.Instance.GetCurServerTimeStamp() < UserManager.Instance.MonthcardTime)
                {
                    timeText.gameObject.SetActive(true);
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(60003);
                    // Whole days left on the month card, truncated. 200000 s left shows 2.
                    int leftDay = (UserManager.Instance.MonthcardTime - (int)TimeManager.Instance.GetCurServerTimeStamp()) / 86400;
                    configTranslation1.SetText(timeText, leftDay);
                }
                else
                {
                    timeText.gameObject.SetActive(false);
                }
            }
            else if (uiType == 2)
            {
                // Diamond pack: the same quantity fills both the bonus info and the name line, as
                // text in two different translation formats.
                int diamondNum = data.config.CommodityList[0].ItemQuantity;
                GameObject bgDia = GetUIObject(typeObj.transform, "message/bg");

                GameObject infoDia = GetUIObject(typeObj.transform, "message/info");

                if (GetUIObject(infoDia.transform, "num").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019057);
                    configTranslation1.SetText(GetUIObject(infoDia.transform, "num").GetComponent<Text>(), diamondNum.ToString());
                }
                else
                {
                    GetUIObject(infoDia.transform, "num").GetComponent<Text>().text = diamondNum.ToString();
                }

                Text diamondText = GetUIObject(typeObj.transform, "name/info/num").GetComponent<Text>();
                if (diamondText != null)
                {
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019058);
                    configTranslation1.SetText(diamondText, diamondNum.ToString());
                }
                else
                {
                    diamondText.text = diamondNum.ToString();
                }

                // The first-purchase bonus shows only for unlimited offers that have never been
                // bought.
                bool active = data.config.limitType == 0 && hasBuyNum == 0 ? true : false;
                bgDia.SetActive(active);
                infoDia.SetActive(active);

            }
            else if (uiType == 4)
            {
                Text text = GetUIObject(typeObj.transform, "name/Text_name").GetComponent<Text>();
                if (text != null)
                {
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019059);
                    configTranslation1.SetText(text, controller.GetTranslationString(data.config.nameId));
                }
                else
                {
                    text.text = controller.GetTranslationString(data.config.nameId);
                }

                int times = data.config.CommodityList.Count;
                for (int i = 0; i < times; i++)
                {
                    // The card has three item slots, so entries past the third are not shown.
                    if (i >= 3)
                    {
                        break;
                    }
                    DataCenter center = DataCenter.Instance;
                    ShopConfig.CommodityItem com = data.config.CommodityList[i];
                    ItemConfig item = center.GetConfigData<ItemConfig>(com.ItemId);

                    GameObject messageObj = GetUIObject(typeObj.transform, "message/" + (i + 1));

                    bool isAtlas = false;
                    // The big icon is looked up by the item's Key and used only when the item is
                    // not a usable box.
                    Sprite console1 = CommonFunction.GetItemBigIcon(item.Key, out isAtlas);

                    GameObject bagIcon = GetUIObject(messageObj.transform, "ICONBag");
                    GameObject iconObj = GetUIObject(messageObj.transform, "icon");
                    // Press and release on a slot show and hide the item tip. OnClickShowTips
                    // relies on this slot's hierarchy to find the list index.
                    PointerEventTrigger.Get(messageObj).onDown = OnClickShowTips;
                    PointerEventTrigger.Get(messageObj).onUp = OnClickCloseTips;
                    if (item.UseType.Count>0&&item.UseType.Contains (EnumItemUseType.Use)) {
						if (bagIcon) {
							bagIcon.GetComponent<Image>().sprite = Summoner.AssetManager.FetchSpriteSync("material", "box_colour"+item.quality);
							GetUIObject (messageObj.transform, "ICONBag/img").GetComponent<Image>().sprite = Summoner.AssetManager.FetchSpriteSync("material", item.icon);
							bagIcon.SetActive (true);
							iconObj.SetActive (false);
						}

					} else {
                        iconObj.GetComponent<Image>().sprite = console1;
						if (bagIcon) {
							bagIcon.SetActive (false);
						}
						iconObj.SetActive(true);
					}

                    if (GetUIObject(messageObj.transform, "num").GetComponent<Text>() != null)
                    {
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019060);
                    configTranslation1.SetText(GetUIObject(messageObj.transform, "num").GetComponent<Text>(), data.config.CommodityList[i].ItemQuantity.ToString());
                }
                    else
                    {
                        GetUIObject(messageObj.transform, "num").GetComponent<Text>().text = data.config.CommodityList[i].ItemQuantity.ToString();
                    }
                    messageObj.SetActive(true);
                }
                // Slots after the last commodity are hidden, so a bundle with fewer items shows no
                // content left from a reused card.
                if (times < 3)
                {
                    for (int i = times; i < 3; i++)
                    {
                        GameObject messageObj = GetUIObject(typeObj.transform, "message/" + (i + 1));
                        messageObj.SetActive(false);
                    }
                }
            }
            else if (uiType == 5)
            {
                if (GetUIObject(typeObj.transform, "message/info/Text").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019061);
                    configTranslation1.SetText(GetUIObject(typeObj.transform, "message/info/Text").GetComponent<Text>(), controller.GetTranslationString(data.config.desId));
                }
                else
                {
                    GetUIObject(typeObj.transform, "message/info/Text").GetComponent<Text>().text = controller.GetTranslationString(data.config.desId);
                }
                if (GetUIObject(typeObj.transform, "name/Text_name").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019062);
                    configTranslation1.SetText(GetUIObject(typeObj.transform, "name/Text_name").GetComponent<Text>(), controller.GetTranslationString(data.config.nameId));
                }
                else
                {
                    GetUIObject(typeObj.transform, "name/Text_name").GetComponent<Text>().text = controller.GetTranslationString(data.config.nameId);
                }
                // The computed price is stored on the product data, and SetInfo and ConfirmBuy
                // read it later for function items 1003–1008.
                data.funcItemCostPrice = data.GetSinglePrice();
                if (priceNum != null)
                {
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019063);
                    configTranslation1.SetText(priceNum, data.funcItemCostPrice.ToString());
                }
                else
                {
                    priceNum.text = data.funcItemCostPrice.ToString();
                }
            }
            else if (uiType == 6)
            {
                buyObj.SetActive(false);
                Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(data.config.nameId);
                GetUIObject(typeObj.transform, "Text/text_type").GetComponent<Text>().text = configTranslation1.text;
                GetUIObject(typeObj.transform, "Text/text_time").SetActive(false);
                if (dictSkin.ContainsKey(data.config.CommodityList[0].ItemId))
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(dictSkin[data.config.CommodityList[0].ItemId].id);
                    GetUIObject(typeObj.transform, "Text/text_name").GetComponent<Text>().text = configTranslation.text;
                }
                else
                {
                    if (dictGirl.ContainsKey(data.config.CommodityList[0].ItemId))
                    {
                        Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(dictGirl[data.config.CommodityList[0].ItemId].id);
                        GetUIObject(typeObj.transform, "Text/text_name").GetComponent<Text>().text = configTranslation.text;
                    }
                    else
                    {
                        GetUIObject(typeObj.transform, "Text/text_name").GetComponent<Text>().text = string.Empty;
                    }
                }
                Image img_Coupon = GetUIObject(typeObj.transform, "Img/img_coupon").GetComponent<Image>();
                Text text_Coupon = GetUIObject(typeObj.transform, "Text/text_coupon").GetComponent<Text>();
                // A priceoff of 0.8 shows "-20%", a price of 80 (100 × 0.8, not rounded) and the
                // struck-out original 100.
                if (data.config.priceoff < 1f)
                {
                    img_Coupon.gameObject.SetActive(true);
                    text_Coupon.gameObject.SetActive(true);
                    text_Coupon.text = "-" + (100f - data.config.priceoff * 100f) + "%";
                    // The discounted price is written straight to the text without a translation
                    // format. Its row moves 100 units left to make room for the original price in
                    // num2.
                    priceNum.text = ((float)data.config.price * data.config.priceoff).ToString();
                    priceNum.transform.parent.localPosition = new Vector3(-100, -4f, 0);
                    num2.transform.parent.gameObject.SetActive(true);
                    num2.text = data.config.price.ToString();
                }
                else
                {
                    img_Coupon.gameObject.SetActive(false);
                    text_Coupon.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Fills the popup's scroll view with the items of one shop config. It reuses children named
    /// "0", "1", … and clones the "Temp" template for missing ones. With a null or empty list it
    /// returns without hiding anything.
    /// </summary>
    void ShowItems(int shopId, GameObject scroll)
    {
        ShopConfig shop = DataCenter.Instance.GetConfigData<ShopConfig>(shopId);
        if (shop.CommodityList != null && shop.CommodityList.Count > 0)
        {
            Transform temp = scroll.transform.Find("Viewport/Content/Temp");
            Transform item = null;
            for (int i = 0; i < temp.parent.childCount; i++)
            {
                // Hides every child, including Temp, so only the entries set active in the next
                // loop stay visible.
                temp.parent.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < shop.CommodityList.Count; i++)
            {
                item = temp.parent.Find(i.ToString());
                if (item == null)
                {
                    item = UnityEngine.Object.Instantiate(temp);
                    item.name = i.ToString();
                    item.SetParent(temp.parent);
                    // SetParent keeps the world transform by default, so the local scale is reset
                    // to one after cloning.
                    item.transform.localScale = Vector3.one;
                    
                }
                item.gameObject.SetActive(true);

                bool isAtlas = false;
                ShopConfig.CommodityItem com = shop.CommodityList[i];
                Sprite sprite = CommonFunction.GetItemBigIcon(com.ItemId, out isAtlas);
                if (sprite != null)
                {
                    Debug.Log("有图");
                }
                else
                {
                    Debug.Log("没图");
                }
                // The sprite is assigned even when it is null; the two log lines above only report
                // which case happened.
                item.Find("img_icon").GetComponent<Image>().sprite = sprite;

                DataCenter cd = DataCenter.Instance;
                ItemConfig i1 = cd.GetConfigData<ItemConfig>(shop.CommodityList[i].ItemId);
                // The name comes from the item's NameTrans translation and the count from the
                // commodity's quantity.
                Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(i1.NameTrans);
                item.Find("text_name").GetComponent<Text>().text = configTranslation1.text;
                Text number = item.Find("text_number").GetComponent<Text>();
                ShopConfig.CommodityItem com1 = shop.CommodityList[i];
                number.text = com1.ItemQuantity.ToString();
            }
        }
    }

    /// <summary>
    /// Shows the item tip for a bundle slot, 200 units to its left and 50 above. It plays the click
    /// sound first.
    /// </summary>
    public void OnClickShowTips(PointerEventData data)
    {
        OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo);
        GameObject gb = data.selectedObject;
        Vector3 pos;
        pos = new Vector3(gb.transform.localPosition.x - 200, gb.transform.localPosition.y + 50, 0);
        int itemCfgId;
        // The slot's parent four levels up is named after the list index, and the slot names start
        // at 1, so slot "2" maps to CommodityList[1].
        ShopConfig.CommodityItem com = showList[int.Parse(gb.transform.parent.parent.parent.parent.name)].config.CommodityList[int.Parse(gb.name) - 1];
        itemCfgId = com.ItemId;

        // GetItemSmallIcon is called only for its isAtlas output. Atlas icons get the tip variant
        // with a star count, and the others get the variant with false.
        int number = CommonFunction.GetItemStars(itemCfgId);
        bool isAtlas = false;
        CommonFunction.GetItemSmallIcon(itemCfgId, out isAtlas);
        if (isAtlas)
        {
            AccessoriesTipsUI.Instance.ShowTipsInfo(itemCfgId, gb.transform.parent, pos, number);
        }
        else
        {
            AccessoriesTipsUI.Instance.ShowTipsInfo(itemCfgId, gb.transform.parent, pos, false);
        }
    }

    /// <summary>
    /// Hides the item tip when the slot is released.
    /// </summary>
    public void OnClickCloseTips(PointerEventData data)
    {
        AccessoriesTipsUI.Instance.HideTipsInfo();
    }

    /// <summary>
    /// Activates only the child named after type among "1"–"6" and returns it. For a type outside
    /// that range every child is hidden and null is returned.
    /// </summary>
    GameObject ShowTypeObj(GameObject parent, int type)
    {
        GameObject shown = null;
        for (int i = 1; i <= 6; i++)
        {
            GameObject temp = GetUIObject(parent.transform, i.ToString());
            temp.SetActive(type == i);
            if (type == i)
            {
                shown = temp;
            }
        }
        return shown;
    }

    /// <summary>
    /// 逐个展示刷新结果
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowItemInfoPlayAnim()
    {
        // All visible cards are hidden first so that none shows its stale pooled content before
        // the staggered fill reaches it.
        for (int i = 0; i < showList.Count; i++)
        {
            if (i >= maxNum)
            {
                break;
            }
            GameObject itemObj = GetUIObject(itemParent.transform, i.ToString());
            GetUIObject(itemObj.transform, "items").GetComponent<CanvasGroup>().alpha = 0f;
        }

        for (int i = 0; i < showList.Count; i++)
        {
            if (i >= maxNum)
            {
                break;
            }
            GameObject itemObj = GetUIObject(itemParent.transform, i.ToString());
            RefreshCardInfo(itemObj, i, i);
            if (bPlayShipAni)
            {
                // Cards appear one after another, 0.02 s apart.
                yield return StaticCoroutine.WaitForSecond(0.02f);
                GetUIObject(itemObj.transform, "items").GetComponent<CanvasGroup>().alpha = 0f;
                // Each card is placed at its grid slot for index i before its entry animation
                // starts.
                itemObj.transform.localPosition = warpContent.getLocalPositionByIndex(i);
                Animation anim = GetUIObject(itemObj.transform, "items").GetComponent<Animation>();
                anim.Play("shop_item");
                itemObj.SetActive(true);
            }
            else
            {
                // Without animation the card is switched off and on around setting alpha to 1, so
                // it appears at once with its new content.
                itemObj.SetActive(false);
                GetUIObject(itemObj.transform, "items").GetComponent<CanvasGroup>().alpha = 1f;
                itemObj.SetActive(true);
            }
        }
        // No card animation will finish in this path, so the completion callback is called
        // directly.
        if (!bPlayShipAni)
        {
            PlayAnimationFinish(null);
        }
        yield return null;
    }

    /// <summary>
    /// Switches between the two shop families and keeps canClose closed for the short wait.
    /// OnClickChangeShop starts it only while canClose is true.
    /// </summary>
    IEnumerator WaitChangeShop()
    {
        canClose = false;
        // Plays the back animation on the current tab before EnterUI selects the other family's
        // tab.
        Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex].ani, "Label_item", true);
        Debug.Log("WaitChangeShop");
        if (isShop)
        {
            // Switches between the two store families: from the diamond store to the first
            // exchange tab (101), and from the exchange stores back to tab 1.
            EnterUI(101);
        }
        else
        {
            EnterUI(1);
        }
        // Clicks on the change-shop and tab buttons stay blocked for 0.1 s after the switch.
        yield return StaticCoroutine.WaitForSecond(0.1f);
        canClose = true;
        yield return null;
    }

    /// <summary>
    /// Handles a tab click. It ignores the already selected tab and any click while locked, plays
    /// the back and forward animations, loads or requests the list and updates the header.
    /// </summary>
    void OnClickLeftBtn(PointerEventData data)
    {
        string objName = data.pointerPress.transform.parent.name;
        // Tab objects are named "Label_item" + id; "Label_item" is 10 characters, so Substring(10)
        // gives the id, e.g. "Label_item102" gives 102.
        int number = int.Parse(objName.Substring(10));
        if (curLeftBtnIndex == number)
        {
            return;
        }

        // canClose acts as a lock while switching tabs; BtnAnimFinish clears it when the new tab's
        // animation finishes.
        if (!canClose)
        {
            return;
        }
        canClose = false;
        Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex].ani, "Label_item", true);
        curLeftBtnIndex = number;
        OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship", null, null, null, false, false, 1);
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo);
        // The completion callback is attached before the forward animation plays, so the lock
        // reopens when that animation ends.
        leftBtnObjList[curLeftBtnIndex].animCallUI.onItemPlayAnimationComplete = BtnAnimFinish;
        Util.PlayStartOrBackAnimation(leftBtnObjList[curLeftBtnIndex].ani, "Label_item", false);
        bPlayShipAni = true;
        // Ids up to shopNum (100) are diamond-store tabs and read their list straight away. Higher
        // ids are exchange stores, which first need server data: SendExShopReq is sent once, and
        // its reply is expected to call Huidiao.
        if (curLeftBtnIndex <= shopNum)
        {
            showList = controller.GetShowList((byte)curLeftBtnIndex);
            ShowLeftBtn(curLeftBtnIndex);
        }
        else
        {
            if (!haveGet)
            {
                controller.SendExShopReq();
            }
            else
            {
                Huidiao();
            }
        }
        // Run last so that isShop and the currency shown in the header match the newly chosen tab.
        ChangeBuyIocn();
    }

    /// <summary>
    /// Returns the remaining time of the current exchange shop from the controller's exshops, and
    /// writes the matching day or hour label to "num2". It returns an empty string when exshops is
    /// null or no entry matches the tab.
    /// </summary>
    string GetTime()
    {
        string leftTime = string.Empty;
        if (controller.exshops != null)
        {
            Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(74087);
            Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(50262);
            Text text_time = GetUIObject("ScrollView2/limitTime/num2").GetComponent<Text>();
            Game.Config.TranslationConfig configTranslation2 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019064);
            for (int i = 0; i < controller.exshops.Length; i++)
            {
                // Entries are matched by shoptype against the selected tab id, and only the first
                // match is used.
                if (controller.exshops[i].shoptype == curLeftBtnIndex)
                {
                    int day = (int)controller.exshops[i].shoptime;
                    // More than a day left is shown in whole days rounded up, otherwise in hours
                    // rounded up: 90000 s shows 2 days, 5000 s shows 2 hours.
                    if (day > 86400)
                    {
                        leftTime = Mathf.CeilToInt(day / 86400f) + string.Empty;
                        if (text_time != null && configTranslation2 != null && configTranslation != null)
                        {
                            configTranslation2.SetText(text_time, configTranslation.text);
                        }
                    }
                    else
                    {
                        leftTime = Mathf.CeilToInt(day / 3600f) + string.Empty;
                        if (text_time != null && configTranslation2 != null && configTranslation1 != null)
                        {
                            configTranslation2.SetText(text_time, configTranslation1.text);
                        }
                    }
                    break;
                }
            }
        }

        return leftTime;
    }

    /// <summary>
    /// Shows the list for the current tab. The mode is chosen by curLeftBtnIndex, and type is used
    /// only to find the ShopTypeConfig for the date range.
    /// </summary>
    public void ShowLeftBtn(int type)
    {
        if (curLeftBtnIndex > shopNum)
        {
            warpContent.gameObject.SetActive(false);
            warpContent2.gameObject.SetActive(true);
            // Recycle clears the pooled cards before Init lays out showList.Count entries for the
            // new list.
            warpContent2.Recycle();
            warpContent2.Init(showList.Count);
            GameObject limitTimeObj = GetUIObject("ScrollView2/limitTime");
            int len = limitTimeObj.transform.childCount;
            string desTime = string.Empty;
            ShopTypeConfig temp1 = DataCenter.Instance.GetConfigData<ShopTypeConfig>(type);
            if (temp1 != null && temp1.List_timevalue.Count > 0)
            {
                DateTime start = TimeManager.Instance.ToLocalTime(temp1.List_timevalue[0].start);
                DateTime end = TimeManager.Instance.ToLocalTime(temp1.List_timevalue[0].end);
                // Only the first time window is used, shown as Y.M.D-Y.M.D with no zero padding.
                desTime = start.Year + "." + start.Month + "." + start.Day + "-" + end.Year + "." + end.Month + "." + end.Day;
            }

            bool timeLimitBool = false;
            // Without a configured time window, the remaining-time text from GetTime is shown
            // instead of a date range.
            if (desTime == string.Empty)
            {
                timeLimitBool = true;
            }
            // The first child of limitTime is always shown. "text_time" shows the date range, and
            // the other children show the remaining-time text instead.
            for (int i = 0; i < len; i++)
            {
                if (i == 0)
                {
                    limitTimeObj.transform.GetChild(i).gameObject.SetActive(true);
                }
                else if (limitTimeObj.transform.GetChild(i).name == "text_time")
                {
                    limitTimeObj.transform.GetChild(i).gameObject.SetActive(!timeLimitBool);
                }
                else
                {
                    limitTimeObj.transform.GetChild(i).gameObject.SetActive(timeLimitBool);
                }
            }
            if (!timeLimitBool)
            {
                if (GetUIObject("ScrollView2/limitTime/text_time").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019066);
                    configTranslation1.SetText(GetUIObject("ScrollView2/limitTime/text_time").GetComponent<Text>(), desTime);
                }
                else
                {
                    GetUIObject("ScrollView2/limitTime/text_time").GetComponent<Text>().text = desTime;
                }
                
            }
            else
            {
                if (GetUIObject("ScrollView2/limitTime/num").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019066);
                    configTranslation1.SetText(GetUIObject("ScrollView2/limitTime/num").GetComponent<Text>(), GetTime());
                }
                else
                {
                    GetUIObject("ScrollView2/limitTime/num").GetComponent<Text>().text = GetTime();
                }
            }
        }
        else
        {
            warpContent.gameObject.SetActive(true);
            warpContent2.gameObject.SetActive(false);
            warpContent.Recycle();
            warpContent.Init(showList.Count);
        }
    }

    /// <summary>
    /// Ignores the click while canClose is false; otherwise WaitChangeShop does the switch.
    /// </summary>
    void OnClickChangeShop(PointerEventData data)
    {
        if (!canClose)
        {
            return;
        }
        CoroutineManager.Instance.StartCoroutine(WaitChangeShop());
    }

    /// <summary>
    /// Sets isShop from the tab id, then shows that mode's balance and currency icon in the header.
    /// It must run before anything that branches on isShop.
    /// </summary>
    void ChangeBuyIocn()
    {
        // priceType 5 is the diamond currency used by the diamond store; exchange tabs use their
        // shop's priceType.
        int priceType = 5;
        if (curLeftBtnIndex > shopNum)
        {
            isShop = false;
            // Uses the same lookup as InitBaseRes, so a tab with no matching ShopConfig also ends
            // on the last entry of the list.
            ShopConfig shop = null;
            List<IConfig> shopConfig = DataCenter.Instance.GetConfigList<ShopConfig>();
            for (int i = 0; i < shopConfig.Count; i++)
            {
                shop = shopConfig[i] as ShopConfig;
                if (shop.sortType == curLeftBtnIndex)
                {
                    break;
                }
            }
            if (shop != null)
            {
                priceType = shop.priceType;
                if (diamondText != null)
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019067);
                    configTranslation.SetText(diamondText, UserManager.Instance.GetResouceAmount(shop.priceType).ToString());
                }
                else
                {
                    diamondText.text = UserManager.Instance.GetResouceAmount(shop.priceType).ToString();
                }
            }
        }
        else
        {
            isShop = true;
            if (diamondText != null)
            {
                Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019069);
                configTranslation.SetText(diamondText, UserManager.Instance.GetAllDiamond().ToString());
            }
            else
            {
                diamondText.text = UserManager.Instance.GetAllDiamond().ToString();
            }
        }
        // The header icon follows priceType, which stays 5 in diamond mode and becomes the shop's
        // priceType in exchange mode.
        GetUIObject("Res/Diamond/icon_resource").GetComponent<Image>().sprite = controller.GetCostIcon(priceType);
    }

    /// <summary>
    /// Applies the current mode to the frame: it shows one of the two change-shop buttons, sets the
    /// two title texts, and scales and positions tabs 1–4 and 101–104.
    /// </summary>
    void ChangeShop()
    {
        // Tab 1 is the anchor: every other tab is placed at a fixed offset below its local
        // position.
        GameObject target0 = GetUIObject("Label_group/Label_item1");

        ChangeBuyIocn();

        Game.Config.TranslationConfig configTranslation0 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019072);
        Game.Config.TranslationConfig configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019073);
        
			Text text0 = GetUIObject("Title_noclose/name").GetComponent<Text>();
			Text text1 = GetUIObject("Title_noclose/name(1)").GetComponent<Text>();
        // Diamond mode fills the titles from 74460 and 74461, and exchange mode from 74540 and
        // 74541, each through formats 11019072 and 11019073.
        if (isShop)
        {
            Game.Config.TranslationConfig configTranslation2 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(74460);
            Game.Config.TranslationConfig configTranslation3 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(74461);
            GetUIObject("ChangeShop").SetActive(true);
            GetUIObject("ChangeShop2").SetActive(false);
            if (configTranslation0 != null && text0 != null && configTranslation2 != null)
            {
                    configTranslation0.SetText(text0, configTranslation2.text);
            }
            if (configTranslation1 != null && text1 != null && configTranslation3 != null)
            {
                    configTranslation1.SetText(text1, configTranslation3.text);
            }
            target0.transform.localScale = Vector3.one;
        }
        else
        {
            GetUIObject("ChangeShop").SetActive(false);
            GetUIObject("ChangeShop2").SetActive(true);
            Game.Config.TranslationConfig configTranslation2 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(74540);
            Game.Config.TranslationConfig configTranslation3 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(74541);
            if (configTranslation0 != null && text0 != null && configTranslation2 != null)
            {
                    configTranslation0.SetText(text0, configTranslation2.text);
            }
            if (configTranslation1 != null && text1 != null && configTranslation3 != null)
            {
                   
                    configTranslation1.SetText(text1, configTranslation3.text);
            }
            // In exchange mode tab 1 is hidden by scale, not deactivated, so its position still
            // anchors the layout of the other tabs.
            target0.transform.localScale = Vector3.zero;
        }

        // visible goes up before each placement, so tab 2 sits 180 below tab 1, tab 3 360 and tab
        // 4 540. In exchange mode visible stays 0 and all three move onto tab 1's position.
        int visible = 0;
        for (int i = 2; i <= 4; i++)
        {
            GameObject target = GetUIObject("Label_group/Label_item" + i);
            if (curLeftBtnIndex > 4)
            {
                target.transform.localScale = Vector3.zero;
            }
            else
            {
                target.transform.localScale = Vector3.one;
                visible++;
            }
            
            // Visible tabs 2–4 are stacked 180 units apart below tab 1. Once an exchange tab is
            // selected they are scaled to zero but still moved.
            target.transform.localPosition = target0.transform.localPosition - new Vector3(0, 180 * visible, 0);
        }
        int hidden = 0;
        for (int i = 101; i <= 104; i++)
        {
            GameObject target = GetUIObject("Label_group/Label_item" + i);
            if (curLeftBtnIndex > shopNum)
            {
                target.transform.localScale = Vector3.one;
                // Exchange tabs are stacked below tab 1's position. hidden counts inactive tabs seen
                // so far, so hidden ones leave no gap; if 102 is inactive, 103 moves up to 102's
                // slot. A tab's own inactivity is counted after it is placed, so it only shifts
                // the tabs after it.
                target.transform.localPosition = target0.transform.localPosition - new Vector3(0, 180 * (i - 101 - hidden), 0);
            }
            else
            {
                target.transform.localScale = Vector3.zero;
            }
            if (!target.activeSelf)
            {
                hidden++;
            }
        }
    }

    /// <summary>
    /// On shows after the first one it re-checks the time window of each exchange tab and stacks
    /// the visible ones again, using the same spacing as ChangeShop.
    /// </summary>
    void CheckLeft()
    {
        Debug.Log("PPPPPPPPPPPPPPPPPPPPPPPPPP");
        // Skipped on the first show right after OnLoad, because AddLeft already set visibility. On
        // later shows the exchange tabs are checked again against their time window and stacked
        // again.
        if (!isFirst)
        {
            Debug.Log("KKKKKKKKKKKKKKKKKKKKKKKK");
            GameObject target0 = GetUIObject("Label_group/Label_item1");
            int hidden = 0;
            // Only keys above 100 are handled; diamond tabs keep the visibility AddLeft gave them.
            foreach (KeyValuePair<int, LeftBtnObj> kvp in leftBtnObjList)
            {
                int temp1 = kvp.Key;
                if (temp1 > 100)
                {
                    GameObject gb = GetUIObject("Label_group/Label_item" + temp1);
                    gb.transform.localScale = Vector3.one;
                    gb.transform.localPosition = target0.transform.localPosition - new Vector3(0, 180 * (temp1 - 101 - hidden), 0);
                    CheckLeftBtnShow(gb, temp1);
                    if (!gb.activeSelf)
                    {
                     hidden++;
                    }

                }
            }
        }
        isFirst = false;
    }

    /// <summary>
    /// 点击商品信息
    /// </summary>
    /// <param name="eventData"></param>
    void OnClickItemInfo(PointerEventData eventData)
    {
        OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship", null, null, null, false, false, 1);
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo);
        // The card's parent object is named after its list index, so the name is used directly to
        // look up the entry in showList.
        int index = int.Parse(eventData.pointerPress.transform.parent.name);
        curProductData = showList[index];
        // Offers that TimeLimit() reports are ignored without any feedback; the card shows them
        // with the sold-out overlay.
        if (curProductData.TimeLimit())
        {
            return;
        }
        // Function items (sortType 3) that are already at their limit show tip 70213, and the
        // popup is not opened.
        if (curProductData.config.sortType == 3)     //判断功能道具是否已经满级了
        {
            // The function item's current level from CurLimitNum is compared with its cap from
            // GetFuntionItemLimitNum, both by the product's itemId.
            if (curProductData.CurLimitNum(curProductData.itemId) >= curProductData.GetFuntionItemLimitNum(curProductData.itemId))
            {
                string text = controller.GetTranslationString(70213);
                ShowTipsUI.Instance.ShowTips(text, 1);
                return;
            }
        }
        // The popup is filled before it is opened, so it never shows the previous product's
        // content.
        SetInfo(curProductData);
        if (isShop)
        {
            // In tab 4 the soldout object means the skin is already owned, so the popup stays
            // closed for owned skins.
            if (curLeftBtnIndex == 4)
            {
                GameObject gameObject = eventData.pointerPress.transform.Find("soldout").gameObject;
                if (!gameObject.activeSelf)
                {
                    popPanel.SetActive(true);
                }
            }
            else
            {
                popPanel.SetActive(true);
            }
        }
        else
        {
            popPanel2.SetActive(true);
            // Called after opening so that the total, the owned balance and the quantity row match
            // buyNum2, which SetInfo reset to 1.
            UpdateBuyNum2();
        }
    }

    /// <summary>
    /// Only works while canClose is true. It plays the switch sound, lets the camera move again and
    /// asks the UI manager to go back.
    /// </summary>
    void OnClickClose(PointerEventData data)
    {
        if (canClose)
        {
            OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Switch", "Ingame_Ship", null, null, null, false, false, 1);
            EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo);
             CameraController.Instance.IsAllowMove = true;
            Game.UI.UIManager.Instance.Backward(true, null);
        }
    }

    /// <summary>
    /// Toggle handler, also called directly from SetInfo. On, it shows the original price and a
    /// coupon price; off, it hides the original price and shows the config price.
    /// </summary>
    void OnValueChanged(bool check)
    {
        Debug.Log(check + "碘酒");
        isCoupon = check;
        Text priceText = GetUIObject(popPanel.transform, "Frame/price/ChargeNum").GetComponent<Text>();
        Text originalPriceText = GetUIObject(popPanel.transform, "Frame/price/ChargeNum2").GetComponent<Text>();
        if (isCoupon == true)
        {
            originalPriceText.transform.parent.gameObject.SetActive(true);
            originalPriceText.text = CurProductData.config.price.ToString();
            int a = CurProductData.config.CouponList.Count;
            if (a > 0)
            {
                for (int j = 0; j < a; j++)
                {
                    Debug.Log("数量:::" + UserManager.Instance.GetResouceAmount((uint)CurProductData.config.CouponList[j].ItemId));
                    if (UserManager.Instance.GetResouceAmount((uint)CurProductData.config.CouponList[j].ItemId) > 0)
                    {
                        // The first owned coupon sets the shown price (price × rate, not rounded).
                        // If the coupon list is empty or none is owned, the old text stays while
                        // the original price is still shown struck out.
                        priceText.text = ((float)CurProductData.config.price * CurProductData.config.CouponList[j].coupon).ToString();
                        break;
                    }
                }
            }
        }
        else
        {
            originalPriceText.transform.parent.gameObject.SetActive(false);
            priceText.text = CurProductData.config.price.ToString();
        }
    }

    //显示购买界面
    void SetInfo(ShopController.ProductItemData data)
    {
        if (isShop)
        {
            Debug.Log(data.config.id + "折扣:::" + data.config.priceoff);
            GameObject itemContext = popPanel.transform.Find("Frame/ScrollView").gameObject;
            itemContext.SetActive(false);
            // The diamond quantity starts at 1 each time a popup opens.
            buyNum = 1;

            int type = data.config.sortType;

            // sortType 7 uses the layout of popup 4; any other type picks the frame child with its
            // own number, and ShowPopObj returns null when no child 1–4 matches.
            GameObject popObj = ShowPopObj(type == 7 ? 4 : type);
            // The product icon is set first; layout 4 may replace it below with the contained
            // items' icons.
            Image icon = GetUIObject(popObj.transform, "ICON").GetComponent<Image>();
            Sprite shopSprite = controller.GetProductIcon(data.config.icon);
            if (shopSprite != null)
            {
                icon.sprite = shopSprite;

                icon.SetNativeSize();
            }
            // Layout 1 shows the first commodity's quantity in two places and a bonus info panel.
            if (type == 1)
            {
                ShopConfig.CommodityItem com0 = data.config.CommodityList[0];

                GameObject infoObj = GetUIObject(popObj.transform, "info");

                if (GetUIObject(infoObj.transform, "num").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019074);
                    configTranslation.SetText(GetUIObject(infoObj.transform, "num").GetComponent<Text>(), com0.ItemQuantity.ToString());
                }
                else
                {
                    GetUIObject(infoObj.transform, "num").GetComponent<Text>().text = com0.ItemQuantity.ToString();
                }

                Text name = GetUIObject(popObj.transform, "name/num").GetComponent<Text>();
                if (name != null)
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019075);
                    configTranslation.SetText(name, com0.ItemQuantity.ToString());
                }
                else
                {
                    name.text = com0.ItemQuantity.ToString();
                }

                int hasBuyNum = UserManager.Instance.GetHasBuyTime((uint)data.id);
                // Config 17 never shows the bonus info; other offers show it only when unlimited
                // and never bought.
                infoObj.SetActive(data.config.id == 17 ? false : data.config.limitType == 0 && hasBuyNum == 0);
            }
            else
            if (type == 2)
            {
                itemContext.SetActive(true);
                ShowItems(data.config.id, itemContext);
                Text diamondText = GetUIObject(popObj.transform, "mianfei").GetComponent<Text>();
                Text powerText = GetUIObject(popObj.transform, "shoufei").GetComponent<Text>();
                // For layout 2, popObj is Frame/2, so these two texts are the same objects as the
                // Diamond and Diamondtoken fields, and the SetText calls below overwrite these
                // values.
                diamondText.text = UserManager.Instance.GetResouceAmount(5).ToString();
                powerText.text = UserManager.Instance.GetResouceAmount(6).ToString();
                if (GetUIObject(popObj.transform, "name/Text_name").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019076);
                    configTranslation.SetText(GetUIObject(popObj.transform, "name/Text_name").GetComponent<Text>(), controller.GetTranslationString(data.config.nameId));
                }
                else
                {
                    GetUIObject(popObj.transform, "name/Text_name").GetComponent<Text>().text = controller.GetTranslationString(data.config.nameId);
                }

                int times = data.config.CommodityList.Count;
                Game.Config.TranslationConfig configTranslation3 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11020062);
                configTranslation3.SetText(Diamond,UserManager.Instance.GetFreeDiamond());
                Game.Config.TranslationConfig configTranslation4 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11020063);
                configTranslation4.SetText(Diamondtoken, UserManager.Instance.GetNormalDiamond());
                // At most four contained items are shown, and unused slots are hidden below, so
                // fewer entries never leave old content visible.
                for (int i = 0; i < times; i++)
                {
                    if (i >= 4)
                    {
                        break;
                    }
                    DataCenter center = DataCenter.Instance;
                    ShopConfig.CommodityItem com = data.config.CommodityList[i];
                    ItemConfig item = center.GetConfigData<ItemConfig>(com.ItemId);

                    bool isAtlas = false;
                    Sprite console1 = CommonFunction.GetItemBigIcon(item.Key, out isAtlas);

                    GameObject infoObj = GetUIObject(popObj.transform, "info/" + (i + 1));

                    GameObject bagIcon = GetUIObject(infoObj.transform, "ICONBag");
                    GameObject iconObj = GetUIObject(infoObj.transform, "icon");
                    if (item.UseType.Count>0&&item.UseType.Contains (EnumItemUseType.Use)) {
						if (bagIcon) {
							bagIcon.GetComponent<Image>().sprite = Summoner.AssetManager.FetchSpriteSync("material", "box_colour"+item.quality);
							GetUIObject (infoObj.transform, "ICONBag/img").GetComponent<Image>().sprite = Summoner.AssetManager.FetchSpriteSync("material", item.icon);
							bagIcon.SetActive (true);
							iconObj.SetActive (false);
						}

					} 
					else {
						iconObj.GetComponent<Image>().sprite = console1;
						if (bagIcon) {
							bagIcon.SetActive (false);
						}
						iconObj.SetActive(true);
					}

                    if (GetUIObject(infoObj.transform, "num").GetComponent<Text>() != null)
                    {
                        Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019077);
                        configTranslation.SetText(GetUIObject(infoObj.transform, "num").GetComponent<Text>(), data.config.CommodityList[i].ItemQuantity.ToString());
                    }
                    else
                    {
                        GetUIObject(infoObj.transform, "num").GetComponent<Text>().text = data.config.CommodityList[i].ItemQuantity.ToString();
                    }

                if (GetUIObject(infoObj.transform, "name").GetComponent<Text>() != null)
                    {
                        Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019078);
                        configTranslation.SetText(GetUIObject(infoObj.transform, "name").GetComponent<Text>(),item.itemName);
                    }
                    else
                    {
                        GetUIObject(infoObj.transform, "name").GetComponent<Text>().text = item.itemName;
                    }
                    infoObj.SetActive(true);
                }
                if (times < 4)
                {
                    for (int i = times; i < 4; i++)
                    {
                        GameObject infoObj = GetUIObject(popObj.transform, "info/" + (i + 1));
                        infoObj.SetActive(false);
                    }
                }
            }
            else
            if (type == 3 || type == 4)
            {
                
                Text diamondText = GetUIObject(popObj.transform, "mianfei").GetComponent<Text>();
                Text powerText = GetUIObject(popObj.transform, "shoufei").GetComponent<Text>();
                diamondText.text = UserManager.Instance.GetResouceAmount(5).ToString();
                powerText.text = UserManager.Instance.GetResouceAmount(6).ToString();

                if (GetUIObject(popObj.transform, "name/Text_name").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019079);
                    configTranslation.SetText(GetUIObject(popObj.transform, "name/Text_name").GetComponent<Text>(), controller.GetTranslationString(data.config.nameId));
                }
                else
                {
                    GetUIObject(popObj.transform, "name/Text_name").GetComponent<Text>().text = controller.GetTranslationString(data.config.nameId);
                }
                if (GetUIObject(popObj.transform, "info").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019080);
                    configTranslation.SetText(GetUIObject(popObj.transform, "info").GetComponent<Text>(), controller.GetTranslationString(data.config.desId));
                }
                else
                {
                    GetUIObject(popObj.transform, "info").GetComponent<Text>().text = controller.GetTranslationString(data.config.desId);
                }
                numInput.text = buyNum.ToString();

                // A listener is added each time a type 3 or 4 popup opens and is never removed
                // here, so OnInput can run several times for one edit.
                numInput.onValueChanged.AddListener(OnInput);
            }

            // Layout 4 with two or more commodities shows the first item's icon and the second
            // item's icon in "ICONship" at 75% scale, placed side by side. With one commodity,
            // ICONship is hidden and the icon is centred.
            if (type == 4)
            {
                if (data.config.CommodityList.Count > 1)
                {
                    DataCenter center = DataCenter.Instance;
                    ShopConfig.CommodityItem com = data.config.CommodityList[0];
                    ItemConfig item = center.GetConfigData<ItemConfig>(com.ItemId);
                    DataCenter center1 = DataCenter.Instance;
                    ShopConfig.CommodityItem com1 = data.config.CommodityList[1];
                    ItemConfig item1 = center1.GetConfigData<ItemConfig>(com1.ItemId);

                    Sprite console1 = controller.GetProductIcon(item.icon);
                    if (console1 != null)
                    {
                        icon.sprite = console1;
                        icon.SetNativeSize();
                    }

                    Image icon1 = GetUIObject(popObj.transform, "ICONship").GetComponent<Image>();
                    icon1.gameObject.SetActive(true);
                    Sprite console = controller.GetProductIcon(item1.icon);
                    if (console != null)
                    {
                        icon1.sprite = console;
                        icon1.SetNativeSize();
                    }

                    icon.transform.localPosition = new Vector3(-73, 93);
                    icon1.transform.localPosition = new Vector3(113, -5);
                    icon1.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                }
                else
                {
                    DataCenter center = DataCenter.Instance;
                    ShopConfig.CommodityItem com = data.config.CommodityList[0];
                    ItemConfig item = center.GetConfigData<ItemConfig>(com.ItemId);

                    Sprite console1 = controller.GetProductIcon(item.icon);
                    if (console1 != null)
                    {
                        icon.sprite = console1;
                        icon.SetNativeSize();
                    }

                    Image icon1 = GetUIObject(popObj.transform, "ICONship").GetComponent<Image>();
                    icon1.gameObject.SetActive(false);
                    icon.transform.localPosition = new Vector3(0, 93);
                }
            }



            // The price area is shared by every layout: the corner badge goes on the frame, and
            // the original-price text and coupon toggle start hidden.
            GameObject frame = GetUIObject(popPanel.transform, "Frame");
            SetCornerIcon(frame, data);
            Text text = GetUIObject(popPanel.transform, "Frame/price/ChargeNum").GetComponent<Text>();
            Text originalPriceText = GetUIObject(popPanel.transform, "Frame/price/ChargeNum2").GetComponent<Text>();
            originalPriceText.gameObject.SetActive(false);
            toggle.gameObject.SetActive(false);
            // This loop only logs the configured coupons.
            for (int i = 0; i < data.config.CouponList.Count; i++)
            {
                ShopConfig.CouponItem temp1 = data.config.CouponList[i];
                Debug.Log(temp1.ItemId + "___" + data.config.CouponList[i].coupon);
            }
            // These function-item ids show funcItemCostPrice instead of the config price, and no
            // discount or coupon is applied; ConfirmBuy charges them the same way.
            if (type == 3 && (data.config.id == 1003 || data.config.id == 1004 || data.config.id == 1005 || data.config.id == 1006 || data.config.id == 1007 || data.config.id == 1008))
            {
                if (text != null)
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019083);
                    configTranslation.SetText(text, data.funcItemCostPrice.ToString());
                }
                else
                {
                    text.text = data.funcItemCostPrice.ToString();
                }
            }
            else
            {
                if (data.config.priceoff < 1f)
                {
                    // The shown discounted price rounds up (99 × 0.85 shows 85), while ConfirmBuy
                    // truncates the same product to 84.
                    text.text = Mathf.CeilToInt((data.config.price * data.config.priceoff)).ToString();
                    originalPriceText.gameObject.SetActive(true);
                    originalPriceText.text = data.config.price.ToString();
                }
                else
                {
                    if (text != null)
                    {
                        Game.Config.TranslationConfig configTranslation = null;
                        if (curLeftBtnIndex == 1)
                        {
                            configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(13071201);
                        }
                        else
                        {
                            configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019082);
                        }
                        configTranslation.SetText(text, data.config.price.ToString());
                    }
                    else
                    {
                        text.text = data.config.price.ToString();
                    }
                    // When the player owns any listed coupon, the toggle is shown and switched on,
                    // and OnValueChanged is called directly so the discounted price shows at once.
                    int a = data.config.CouponList.Count;
                    if (a > 0)
                    {
                        for (int j = 0; j < a; j++)
                        {
                            Debug.Log("数量:::" + UserManager.Instance.GetResouceAmount((uint)data.config.CouponList[j].ItemId));
                            if (UserManager.Instance.GetResouceAmount((uint)data.config.CouponList[j].ItemId) > 0)
                            {
                                // Setting isOn can raise onValueChanged on its own before the
                                // explicit call, so OnValueChanged may run twice; both runs give
                                // the same text.
                                toggle.isOn = true;
                                toggle.gameObject.SetActive(true);
                                OnValueChanged(true);
                                break;

                            }
                        }
                    }
                }
            }

            // The popup's currency icon follows the product's priceType and is hidden on tab 1, as
            // it is on the cards.
            Image img = GetUIObject(popPanel.transform, "Frame/price/icon").GetComponent<Image>();
            img.sprite = controller.GetCostIcon(data.config.priceType);
            img.gameObject.SetActive(!(curLeftBtnIndex == 1));
        }
        else
        {
            buyNum2 = 1;
            int type = data.config.sortType;
            Game.Config.TranslationConfig configTranslation2 = null;
            if (GetUIObject(popPanel2.transform, "Frame/name").GetComponent<Text>() != null)
            {
                configTranslation2 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019084);
                configTranslation2.SetText(GetUIObject(popPanel2.transform, "Frame/name").GetComponent<Text>(), DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(data.config.nameId).text);
            }
            else
            {
                GetUIObject(popPanel2.transform, "Frame/name").GetComponent<Text>().text = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(data.config.nameId).text;
            }

            GameObject popObj = GetUIObject(popPanel2.transform, "Frame/4");
            popObj.SetActive(true);
            // Only sortType above 100 fills the icon, description and stars; other types leave the
            // "Frame/4" content as it was last set.
            if (type > 100)
            {
                // The cost icon is set both on the buy button and next to the owned amount, from
                // the product's priceType.
                Image costIcon = GetUIObject(popPanel2.transform, "Frame/Button/price/icon").GetComponent<Image>();
                costIcon.sprite = controller.GetCostIcon(data.config.priceType);
                Image costIcon1 = GetUIObject(popPanel2.transform, "Frame/Have/Exchange/Image (2)").GetComponent<Image>();
                costIcon1.sprite = controller.GetCostIcon(data.config.priceType);
                if (GetUIObject(popObj.transform, "info").GetComponent<Text>() != null)
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019085);
                    configTranslation.SetText(GetUIObject(popObj.transform, "info").GetComponent<Text>(), DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(data.config.desId).text);
                }
                else
                {
                    GetUIObject(popObj.transform, "info").GetComponent<Text>().text = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(data.config.desId).text;
                }

                DataCenter center = DataCenter.Instance;
                ShopConfig.CommodityItem com = data.config.CommodityList[0];
                ItemConfig item = center.GetConfigData<ItemConfig>(com.ItemId);
                Debug.Log(item.itemType);

                Image icon = GetUIObject(popObj.transform, "ICON").GetComponent<Image>();
                GameObject bagIcon = GetUIObject(popObj.transform, "ICONBag");
                if (item.UseType.Count>0&&item.UseType.Contains (EnumItemUseType.Use)) {
					if (bagIcon) {
						bagIcon.GetComponent<Image>().sprite = Summoner.AssetManager.FetchSpriteSync("ShopBox", "box_colour"+item.quality);
						GetUIObject (popObj.transform, "ICONBag/img").GetComponent<Image>().sprite = Summoner.AssetManager.FetchSpriteSync("ShopBox", item.icon);
						bagIcon.SetActive (true);
                        icon.gameObject.SetActive(false);

					}
				} else {
					icon.sprite = controller.GetProductIcon(data.config.icon);
					icon.SetNativeSize ();
					if (bagIcon) {
						bagIcon.SetActive (false);
					}
                    icon.gameObject.SetActive(true);
                }

                Image bg = GetUIObject(popObj.transform, "BG").GetComponent<Image>();
                // The background sprite name is built from the item quality, e.g. quality 3 gives
                // "colour3".
                bg.sprite = controller.GetProductIcon("colour"+item.quality);

                GameObject stars = GetUIObject(popObj.transform, "StarGroup");
                stars.SetActive(false);
                GetUIObject(popObj.transform, "type").SetActive(false);
                if (item.itemType == "Warship")
                {
                    WarshipConfig ship = DataCenter.Instance.GetConfigData<WarshipConfig>((int)item.id);
                    stars.SetActive(true);
                    for (int i = 1; i < 7; i++)
                    {
                        GetUIObject(stars.transform, "star" + i).SetActive(i <= item.quality);
                    }
					// The ship's Class is passed to a helper that sets the type icon on the "type"
					// image, which is then shown.
					Image shipType = GetUIObject (popObj.transform, "type").GetComponent<Image> ();
					CommonFunction.GetShipTypeIconNameByType (shipType,ship.Class);
                    GetUIObject(popObj.transform, "type").SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Sets the two corner badges of a card or popup frame: "Active" for a corner sprite, and
    /// "limitTime" for time-limited offers.
    /// </summary>
    void SetCornerIcon(GameObject parent, ShopController.ProductItemData data)
    {
        GameObject ActiveObj = GetUIObject(parent.transform, "Active");
        GameObject ActiveObj2 = GetUIObject(parent.transform, "limitTime");
        // sortType 1 shows the corner sprite only before the first purchase of the product.
        if (data.config.sortType == 1)
        {
            int hasBuyNum = UserManager.Instance.GetHasBuyTime((uint)data.id);
            ActiveObj.SetActive(hasBuyNum == 0);
            ActiveObj2.SetActive(false);
            // The literal string "null" in the config means the offer has no corner badge.
            if (data.config.corner == "null")
            {
                ActiveObj.SetActive(false);
            }
            else
            {
                ActiveObj.GetComponent<Image>().sprite = controller.GetCornerIcon(data.config.corner);
            }
        }
        else
        {
            // For other sortTypes the badge needs a corner other than "null". timeLimitType 0
            // picks "Active"; any other value picks "limitTime", which shows the remaining days.
            ActiveObj.SetActive(data.config.corner != "null" && data.config.timeLimitType == 0);
            ActiveObj2.SetActive(data.config.corner != "null" && data.config.timeLimitType != 0);
            if (data.config.timeLimitType == 0)
            {
                if (data.config.corner != "null")
                {
                    ActiveObj.GetComponent<Image>().sprite = controller.GetCornerIcon(data.config.corner);
                }
            }
            else
            {
                Text time = GetUIObject(ActiveObj2.transform, "time").GetComponent<Text>();
                // Remaining days are shown truncated; if none are left the badge is hidden, and a
                // fraction of a day shows the under-one-day text.
                double day = data.RemainDay();
                ActiveObj2.SetActive(day > 0);
                if (day >= 1)
                {
                    if (time != null)
                    {
                        Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019086);
                        configTranslation.SetText(time, (int)day + "天");
                    }
                    else
                    {
                        time.text = (int)day + "天";
                    }
                }
                else
                {
                    if (time != null)
                    {
                        Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019087);
                        configTranslation.SetText(time, "不足1天");
                    }
                    else
                    {
                        time.text = "不足1天";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Activates only popup layout "Frame/" plus type among 1–4 and returns it; every other layout
    /// is hidden.
    /// </summary>
    GameObject ShowPopObj(int type)
    {
        GameObject popObj = null;
        for (int i = 1; i <= 4; i++)
        {
            GameObject temp = GetUIObject(popPanel.transform, "Frame/" + i);
            temp.SetActive(type == i);
            if (type == i)
            {
                popObj = temp;
            }
        }
        return popObj;
    }

    /// <summary>
    /// Called after a purchase succeeds. It updates the month card locally, closes the popup for
    /// the current mode, refreshes the header and rebuilds the active list without animation at the
    /// saved scroll position.
    /// </summary>
    public void BuySuccess(int id = 0, int num = 0, int cost = 0)
    {
        if (isShop)
        {
            ShopConfig shop= DataCenter.Instance.GetConfigData<Game.Config.ShopConfig>(id);
            if (shop != null)
            {
               
					// Config 17 is handled as the month card: an expired card restarts from now,
					// an active one is extended. 2592000 seconds is 30 days, so a card ending in 5
					// days ends in 35 after the purchase.
					if (shop.id == 17) {    //购买月卡
						if (UserManager.Instance.MonthcardTime <= (int)TimeManager.Instance.GetCurServerTimeStamp()) {
							UserManager.Instance.MonthcardTime = (int)TimeManager.Instance.GetCurServerTimeStamp () + 2592000;
						} else {
							UserManager.Instance.MonthcardTime += 2592000;
						}
					}

				
            }

			// The popup closes first, and InitBaseRes then shows the balance after spending.
			popPanel.SetActive (false);
			InitBaseRes ();
			// Turning off the entry animation makes the rebuilt list show instantly instead of
			// replaying the staggered fade-in.
			bPlayShipAni = false;
			warpContent.Recycle ();

			// The list is fetched again so that purchase counts, sold-out marks and limits show
			// the state after the purchase.
			showList = controller.GetShowList ((byte)curLeftBtnIndex);
			warpContent.Init(showList.Count);
			// Restores the scroll position captured in ConfirmBuy; the +1 on x nudges the content
			// so the rebuilt list does not jump back to the top.
			itemParent.GetComponent<RectTransform>().localPosition = new Vector3(currentContentPos.x + 1,
				currentContentPos.y,
				currentContentPos.z);
			// Analytics report a purchase with the config id, quantity and cost only for diamond
			// tabs 2, 3 and 4.
			if (curLeftBtnIndex == 2 || curLeftBtnIndex == 3 || curLeftBtnIndex == 4)
			{
				AnalyseManager.OnPurchase(id.ToString(), num, (uint)cost);
			}
        }
        else
        {
            // Exchange-store branch: closes the exchange popup and rebuilds the second list,
            // restoring the scroll position saved in ConfirmBuy.
            popPanel2.SetActive(false);
            InitBaseRes();
            bPlayShipAni = false;
            warpContent2.Recycle();
            showList = controller.GetShowList((byte)curLeftBtnIndex);
            warpContent2.Init(showList.Count);
            itemParent2.GetComponent<RectTransform>().localPosition = new Vector3(currentContentPos.x + 1,
                currentContentPos.y,
                currentContentPos.z);
        }
    }

    /// <summary>
    /// 更新购买界面信息
    /// </summary>
    void UpdateBuyNum()
    {
        // Writing numInput.text also fires its onValueChanged listeners.
        numInput.text = buyNum.ToString();

        // Picks the unit price in the same priority order as ConfirmBuy: function items 1003–1008,
        // then a config discount, then the first owned coupon. Casts truncate, so price 120 with
        // coupon 0.75 and buyNum 3 gives 90 × 3 = 270.
        int unitPrice = (int)curProductData.config.price;
        int cfgId = curProductData.config.id;
        if (curProductData.config.sortType == 3 && cfgId >= 1003 && cfgId <= 1008)
        {
            unitPrice = curProductData.funcItemCostPrice;
        }
        else if (curProductData.config.priceoff < 1f)
        {
            unitPrice = (int)(curProductData.config.price * curProductData.config.priceoff);
        }
        else if (isCoupon)
        {
            for (int j = 0; j < curProductData.config.CouponList.Count; j++)
            {
                if (UserManager.Instance.GetResouceAmount((uint)curProductData.config.CouponList[j].ItemId) > 0)
                {
                    unitPrice = (int)(curProductData.config.price * curProductData.config.CouponList[j].coupon);
                    break;
                }
            }
        }
        int totalCost = unitPrice * buyNum;

        if (costNum != null)
        {
            Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019089);
            configTranslation.SetText(costNum, totalCost.ToString());
        }
        else
        {
            costNum.text = totalCost.ToString();
        }
    }

    /// <summary>
    /// 更新兑换界面信息
    /// </summary>
    void UpdateBuyNum2()
    {
        numInput2.text = buyNum2.ToString();
        // The exchange total is the config price times the quantity with no discount, for example
        // 50 × 3 = 150.
        int totalCost = (int)curProductData.config.price * buyNum2;

        Game.Config.TranslationConfig configTranslation1 = null;
        if (costNum2 != null)
        {
            configTranslation1 = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11019091);
            configTranslation1.SetText(costNum2, totalCost.ToString());
        }
        else
        {
            costNum2.text = totalCost.ToString();
        }
        
        // Three parents up from costNum2 (ChargeNum, price, Button) is "Frame", under which
        // "Have/Exchange/Text (2)" holds the owned balance.
        Text ownedText = costNum2.transform.parent.parent.parent.Find("Have/Exchange/Text (2)").GetComponent<Text>();
        // The owned amount is read for the product's own priceType, while IsMax in exchange mode
        // reads resource 16.
        int owned = UserManager.Instance.GetResouceAmount(curProductData.config.priceType);
        ownedText.text = owned.ToString();
        // The quantity controls are hidden when at most one unit can be bought.
        if (curProductData.MaxNum <= 1)
        {
            GetUIObject(popPanel2.transform, "Frame/buy").SetActive(false);
        }
        else
        {
            GetUIObject(popPanel2.transform, "Frame/buy").SetActive(true);
        }
    }

    /// <summary>
    /// 取消购买
    /// </summary>
    /// <param name="data"></param>
    void CancelBuy(PointerEventData data)
    {
        if (isShop)
        {
            popPanel.SetActive(false);
        }
        else
        {
            popPanel2.SetActive(false);
        }
    }

    /// <summary>
    /// 确认购买
    /// </summary>
    /// <param name="data"></param>
    void ConfirmBuy(PointerEventData data)
    {
        // Stays 0 unless a coupon is actually used in the diamond branch; the exchange path always
        // sends 0.
        int coupon = 0;
        if (isShop)
        {
            // temp is the unit price sent with the request. It stays 0 when priceType is not 5,
            // because it is only set inside that branch.
            int temp = 0;
            if (curProductData.config.priceType == 5)
            {
                int diamond = UserManager.Instance.GetAllDiamond();
                if (curProductData.config.sortType == 3)
                {
                    // For these function items the price comes from funcItemCostPrice, which
                    // RefreshCardInfo fills from GetSinglePrice. That only happens when the card
                    // is drawn, so the value is whatever was set at that point.
                    if (curProductData.config.id == 1003 || curProductData.config.id == 1004 || curProductData.config.id == 1005 || curProductData.config.id == 1006 || curProductData.config.id == 1007 || curProductData.config.id == 1008)
                    {
                        temp = curProductData.funcItemCostPrice;
                    }
                    else
                    {
                        temp = (int)curProductData.config.price;
                        if (curProductData.config.priceoff < 1f)
                        {
                            temp = (int)(curProductData.config.price * curProductData.config.priceoff);
                        }
                        else if (isCoupon)
                        {
                            // The first coupon in CouponList that the player owns at least one of
                            // is used. Its item id goes to the request and its rate scales the
                            // price, so price 200 with rate 0.9 sends 180.
                            int a = curProductData.config.CouponList.Count;
                            if (a > 0)
                            {
                                for (int j = 0; j < a; j++)
                                {
                                    Debug.Log("数量:::" + UserManager.Instance.GetResouceAmount((uint)curProductData.config.CouponList[j].ItemId));
                                    if (UserManager.Instance.GetResouceAmount((uint)curProductData.config.CouponList[j].ItemId) > 0)
                                    {
                                        {
                                            coupon  = curProductData.config.CouponList[j].ItemId;
                                            temp = (int)(curProductData.config.price * curProductData.config.CouponList[j].coupon);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    temp = (int)curProductData.config.price;
                    // A config discount below 1 takes priority over coupons, so the two are never
                    // applied together. The cast truncates, so 99 × 0.85 = 84.15 becomes 84, while
                    // SetInfo shows the rounded-up 85.
                    if (curProductData.config.priceoff < 1f)
                    {
                        temp = (int)(curProductData.config.price * curProductData.config.priceoff);
                    }
                    else if (isCoupon)
                    {
                        int a = curProductData.config.CouponList.Count;
                        if (a > 0)
                        {
                            for (int j = 0; j < a; j++)
                            {
                                Debug.Log("数量:::" + UserManager.Instance.GetResouceAmount((uint)curProductData.config.CouponList[j].ItemId));
                                if (UserManager.Instance.GetResouceAmount((uint)curProductData.config.CouponList[j].ItemId) > 0)
                                {
                                    {
                                        coupon = curProductData.config.CouponList[j].ItemId;
                                        temp = (int)(curProductData.config.price * curProductData.config.CouponList[j].coupon);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                // The required amount is compared with free and paid diamonds together. For
                // example, price 300 with priceoff 0.8 needs 240, and 200 diamonds shows tip 70062
                // and stops.
                if (diamond < temp)
                {
                    string text = controller.GetTranslationString(70062);
                    ShowTipsUI.Instance.ShowTips(text, 1);
                    return;
                }
            }
            // The level check runs for every price type, but the funds check above runs only for
            // priceType 5, so offers in other currencies reach the request without a balance check
            // here.
            if (UserManager.Instance.PlayerLevel >= curProductData.config.levelLimit)
            {
                // Nothing is sent when IsResLimit reports a limit for this offer, and no tip is
                // shown either.
                if (!controller.IsResLimit(curProductData.id))
                {
                    string id = string.Empty;
                    bool isChineseChanngel = false;
                    bool isShowGray = false;
                    // The purchase channel comes from the login server's base info. Other channels
                    // skip every case and use the in-game currency path.
                    switch (LoginManager.Instance.baseServerInfo.purchaseType)
                    {
                        // The platform id is only used when it is not the literal string "null"
                        // and the purchase manager has initialized that product; otherwise the
                        // in-game currency path below is taken.
                        case PlatformPurchaseType.GooglePlay:
                            id = curProductData.gpId;
                            if (id != "null" && PurchaseManager.Intance.IsInitProductBuyId(id))
                            {
                                isChineseChanngel = true;
                                isShowGray = true;
                            }
                            break;

                        case PlatformPurchaseType.AppleAppStore:
                            id = curProductData.iapId;
                            if (id != "null" && PurchaseManager.Intance.IsInitProductBuyId(id))
                            {
                                isChineseChanngel = true;
                                isShowGray = true;
                            }
                            break;
                        // For this channel the offer only needs an id other than "null"; no
                        // initialized-product check is done here.
                        case PlatformPurchaseType.QuickSDK:
                            id = curProductData.gpId;
                            if (id != "null")
                            {
                                isChineseChanngel = true;
                                isShowGray = true;
                            }
                            break;
                    }
                    // Offers that have a platform product id go through the platform purchase
                    // request and show the buy mask while it runs; all other offers are bought
                    // with in-game currency through SendPurchaseReq.
                    if (isChineseChanngel)
                    {
                        // The platform request gets the product, buyNum and unit price, but no
                        // coupon id.
                        controller.SendBuyPayPurchaseReq(curProductData, buyNum, temp);
                        if (isShowGray)
                        {
                            SetBuyMask(true);
                        }
                    }
                    else
                    {
                        controller.SendPurchaseReq(curProductData.id, buyNum, temp, coupon);
                    }
                }
            }
            else
            {
                // Translation 62202 is a format that receives the required level.
                string text = controller.GetTranslationString(62202);
                string text1 = string.Format(text, curProductData.config.levelLimit);
                ShowTipsUI.Instance.ShowTips(text1, 1);
            }

            // Saves the diamond list's scroll position so BuySuccess can put the list back where
            // it was after rebuilding it.
            currentContentPos = itemParent.GetComponent<RectTransform>().localPosition;
        }
        else
        {
            int temp = 0;
            temp = (int)curProductData.config.price;
            // Only priceType 16 is checked against the balance here, and the check uses the full
            // quantity: price 50 × 3 needs 150.
            if (curProductData.config.priceType == 16)
            {
                // The balance of resource 16 is compared with the unit price times buyNum2.
                int iconNum = UserManager.Instance.GetResouceAmount(16);
                if (iconNum < temp * buyNum2)
                {
                    Game.Config.TranslationConfig configTranslation = DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(11022059);
                    if (configTranslation != null)
                    {
                        ShowTipsUI.Instance.ShowTips(configTranslation.text, 1);
                    }
                    return;
                }
            }
            if (UserManager.Instance.PlayerLevel >= curProductData.config.levelLimit)
            {
                // Exchange purchases never go through the platform store; quantity buyNum2 and the
                // unit price go straight to SendPurchaseReq.
                controller.SendPurchaseReq(curProductData.id, buyNum2, temp,coupon);
            }
            else
            {
                string text = controller.GetTranslationString(62202);
                string text1 = string.Format(text, curProductData.config.levelLimit);
                ShowTipsUI.Instance.ShowTips(text1, 1);
            }

            currentContentPos = itemParent2.GetComponent<RectTransform>().localPosition;
        }
    }

    /// <summary>
    /// Shows or hides the buy mask. It is public, so code outside this class can hide it again when
    /// a platform purchase ends.
    /// </summary>
    public void SetBuyMask(bool open)
    {
        buyMask.SetActive(open);
    }

    /// <summary>
    /// Listener on numInput added in SetInfo. It reads numInput.text rather than its argument,
    /// clamps buyNum and refreshes the total.
    /// </summary>
    void OnInput(string str)
    {
        if (!string.IsNullOrEmpty(numInput.text))
        {
            // Text that does not parse, or an empty field, falls back to 1. Values at or above the
            // cap are set to MaxNum and values below 1 become 1.
            if (!int.TryParse(numInput.text, out buyNum))
            {
                buyNum = 1;
            }
        }
        else
        {
            buyNum = 1;
        }

        bool isMax = IsMax(buyNum);
        if (isMax)
        {
            // MaxNum is the cap itself: it already takes affordability and the remaining limit
            // into account.
            buyNum = curProductData.MaxNum;
        }
        else if (buyNum < 1)
        {
            buyNum = 1;
        }
        UpdateBuyNum();
    }

    /// <summary>
    /// Raises buyNum by one unless IsMax already reports the cap.
    /// </summary>
    void ClickAddNum(PointerEventData data)
    {
        if (IsMax(buyNum))
        {
            return;
        }
        buyNum++;
        UpdateBuyNum();
    }

    /// <summary>
    /// Same as ClickAddNum, for the exchange quantity.
    /// </summary>
    void ClickAddNum2(PointerEventData data)
    {
        if (IsMax(buyNum2))
        {
            return;
        }
        buyNum2++;
        UpdateBuyNum2();
    }

    /// <summary>
    /// Lowers buyNum by one but never below 1.
    /// </summary>
    void ClickDecNum(PointerEventData data)
    {
        if (buyNum > 1)
        {
            buyNum--;
            UpdateBuyNum();
        }
    }

    /// <summary>
    /// Lowers buyNum2 by one but never below 1.
    /// </summary>
    void ClickDecNum2(PointerEventData data)
    {
        if (buyNum2 > 1)
        {
            buyNum2--;
            UpdateBuyNum2();
        }
    }

    /// <summary>
    /// Jumps straight to MaxNum without calling IsMax, then refreshes the total.
    /// </summary>
    void ClickMaxBtn(PointerEventData data)
    {
        buyNum = curProductData.MaxNum;
        UpdateBuyNum();
    }

    /// <summary>
    /// Jumps buyNum2 straight to MaxNum and refreshes the exchange popup.
    /// </summary>
    void ClickMaxBtn2(PointerEventData data)
    {
        buyNum2 = curProductData.MaxNum;
        UpdateBuyNum2();
    }

    /// <summary>
    /// Opens the first legal notice, the one whose text the law1 line shows.
    /// </summary>
    void OnClickNotice1(PointerEventData data)
    {
        PublicNoticeUI.Instance.ShowUI(66504, 66505);
    }

    /// <summary>
    /// Opens the second legal notice, shown by the law2 line.
    /// </summary>
    void OnClickNotice2(PointerEventData data)
    {
        PublicNoticeUI.Instance.ShowUI(66502, 66503);
    }

    /// <summary>
    /// 判断玩家最多购买的数量，可以通过货币购买的数量与限购次数来判断。
    /// </summary>
    /// <returns></returns>
    public bool IsMax(int num)
    {
        bool isMax = false;

        //商品最大数量
        if (num >= curProductData.MaxNum)
        {
            return true;
        }

        int diamond =0;
        // Diamond mode uses total diamonds; exchange mode always uses resource 16, whatever the
        // product's priceType.
        if (isShop)
        {
            diamond = UserManager.Instance.GetAllDiamond();
        }
        else
        {
            diamond = UserManager.Instance.GetResouceAmount(16);
        }

        Debug.Log(diamond);
        // How many the player can afford at the unit price, then clamped to 1..99. A balance below
        // one unit still allows 1, so the limit never blocks the first unit; the funds check in
        // ConfirmBuy catches that case. A price of 0 here would throw a division by zero.
        int diamondNum = diamond / (int)curProductData.config.price;
        Debug.Log(diamondNum);
        if (diamondNum <= 0)
        {
            diamondNum = 1;
        }
        // For example, 1000 diamonds at price 300 gives 3, so num 4 counts as over the limit; a
        // balance of 50000 at price 10 is still capped at 99.
        diamondNum = Mathf.Min(diamondNum, 99);
        //一次最多买99个
        if (curProductData.config.limitType == 0)
        {
            // Unlimited offers are capped by affordability; limited offers are capped only by the
            // remaining count (limitNum minus times bought), whatever the balance.
            isMax = num > diamondNum;
        }
        else
        {
            int hasBuyNum = UserManager.Instance.GetHasBuyTime((uint)curProductData.id);
            // Remaining purchases: a limit of 5 with 2 bought leaves 3, so num 4 is over it.
            int limitNum = curProductData.config.limitNum - hasBuyNum;

            isMax = num > limitNum;
        }


        // For sortType 3 the answer comes only from the product's isLimit flag and overrides both
        // checks above.
        if (curProductData.config.sortType == 3)
        {
            isMax = curProductData.isLimit;
        }

        return isMax;
    }
    /// <summary>
    /// Shows the tip for the header currency 340 units below the pressed object. In exchange mode
    /// it finds the tab's priceType by the first ShopConfig whose sortType matches, and keeps 5 if
    /// none does.
    /// </summary>
    void ShowDiamondTips(PointerEventData data)
    {
        int priceType = 5;
        if (!isShop)
        {
            ShopConfig shop = null;
            List<IConfig> shopConfig = DataCenter.Instance.GetConfigList<ShopConfig>();
            for (int i = 0; i < shopConfig.Count; i++)
            {
                shop = shopConfig[i] as ShopConfig;
                if (shop.sortType == curLeftBtnIndex)
                {
                    priceType = shop.priceType;
                    break;
                }
            }
        }

        OldVersionVoiceInfo voiceInfo = OldVersionVoiceInfo.Instance.GetOldVersionVoiceInfo("UI_Click", "Ingame_Ship", null, null, null, false, false, 1);
        EventCenter.Instance.SendEvent(EnumEventType.OldVersionVoice, voiceInfo);
        GameObject gb = data.selectedObject;
        Vector3 pos;
        pos = new Vector3(gb.transform.localPosition.x, gb.transform.localPosition.y - 340, 0);
        string name = gb.transform.parent.name;
        // priceType 5 asks for the tips variant with the last argument true; any other currency
        // gets false.
        if (priceType == 5)
        {
            AccessoriesTipsUI.Instance.ShowTipsInfo(priceType, gb.transform.parent, pos, true);
        }
        else
        {
            AccessoriesTipsUI.Instance.ShowTipsInfo(priceType, gb.transform.parent, pos, false);
        }
    }

    /// <summary>
    /// Hides the header currency tip when the press ends, through the shared helper.
    /// </summary>
    void HideDiamondTips(PointerEventData data)
    {
        CommonFunction.OnClickCloseTips(data);
    }
    /// <summary>
    /// References of one tab button: the Animation that plays its forward and back "Label_item"
    /// clip, and the AnimationCallUI whose completion callback OnClickLeftBtn sets.
    /// </summary>
    public class LeftBtnObj
    {
        public Animation ani;

        public AnimationCallUI animCallUI;
    }
}
