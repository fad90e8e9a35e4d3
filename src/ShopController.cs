/*
 * Runs the shop screen: it sends in-game and platform-store purchase requests, applies the server
 * or store replies to UserManager, refreshes ShopUI and picks which reward or tip window to show.
 * Enter stores the CampMediator and links ShopUI back to this controller, and the reward branches
 * of the success handlers depend on that mediator. The analy_id, analy_num and analy_costDiamond
 * fields carry a request's values to its success handler, and exshops carries the last exchange
 * shop reply into GetShowList. GetShowList turns ShopConfig rows, or the exshops ids, into
 * filtered and ordered ProductItemData lists. ProductItemData works out buy limits, time windows,
 * a maximum buy count and tiered prices for one config row.
 */
using UnityEngine;
using Game.UI;
using Game.Config;
using Game.SDK.Login;
using System.Collections.Generic;
using System;
using Game.Event;
using Game.SDK.Purchase;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Game;
using System.Linq;

/// <summary>
/// Enter, Exit and OnRegisterNetHandler are overrides of Controller hooks, and each calls the base
/// version first.
/// </summary>
public class ShopController : Controller
{
    /// <summary>
    /// Set only in Enter through an "as" cast, so it is null before Enter and also null if the
    /// mediator is not a CampMediator; the reward branches of both success handlers call it.
    /// </summary>
    private CampMediator iMediator;
    /// <summary>
    /// Exchange shop lists from the last reward_shop_info reply, replaced as a whole each time. It
    /// stays null until the first GetExShopSuccess, and GetShowList reads it whenever ShopUI.isShop
    /// is false.
    /// </summary>
    public NetProto.Proto.shop[] exshops;
    /// <summary>
    /// These three fields hold a single pending request, written by SendPurchaseReq and
    /// SendBuyPayPurchaseReq. A reply therefore reports the values of whichever request was sent
    /// last.
    /// </summary>
    private int analy_id;
    private int analy_num;
    private int analy_costDiamond;

    /// <summary>
    /// Groups ProductItemData by ShopConfig.sortType. GetShowList clears and refills it on every
    /// shop-mode call, so nothing in it lasts between calls.
    /// </summary>
    private Dictionary<byte, List<ProductItemData>> shopConfigDic = new Dictionary<byte, List<ProductItemData>>();

	/// <summary>
	/// Returns null until Enter has run with a CampMediator.
	/// </summary>
	public CampMediator Mediator {
        get { return this.iMediator; }
    }

    public ShopController() {

    }

    /// <summary>
    /// Enter must run before any purchase reply arrives, because the reward branches call
    /// iMediator. Exit removes the PurchaseSucceed listener that is added here.
    /// </summary>
    public override void Enter(IMediator m) {
        base.Enter(m);
        this.iMediator = m as CampMediator;
        UIBase<ShopUI>.Instance.SetController(this);
        EventCenter.Instance.RegisterListener(EnumEventType.PurchaseSucceed, PurchaseSuccess);
    }

    /// <summary>
    /// Only the event listener is removed in this override; the net handlers from
    /// OnRegisterNetHandler are left to the base class.
    /// </summary>
    public override void Exit() {
        base.Exit();
        EventCenter.Instance.UnRegisterListener(EnumEventType.PurchaseSucceed, PurchaseSuccess);
    }

    /// <summary>
    /// Seven handlers are registered. The get_reward success and failure messages are the exchange
    /// shop replies. A shop_notify only triggers a new get_reward_req, whose answer comes back
    /// through GetExShopSuccess.
    /// </summary>
    protected override void OnRegisterNetHandler() {
        base.OnRegisterNetHandler();
        NetCore.Instance.RegisterHandler(ENetMsgId.buy_shop_success_ack, PurchaseSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.buy_shop_failed_ack, PurchaseFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.push_slot_info, UpdateSlopInfo);
        NetCore.Instance.RegisterHandler(ENetMsgId.shop_update_notify, UpdateShopData);
        NetCore.Instance.RegisterHandler(ENetMsgId.get_reward_success_ack, GetExShopSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.get_reward_failed_ack, GetExShopFailed);
        NetCore.Instance.RegisterHandler(ENetMsgId.shop_notify, Getshop_notifySuccess);
    }

    /// <summary>
    /// Any shop_notify simply asks again for the full exchange shop data.
    /// </summary>
    object Getshop_notifySuccess(Byte[] data)
    {
        // The notify payload is not read; the request is sent with no body, and GetExShopSuccess
        // handles the reply.
        NetCore.Instance.Send(ENetMsgId.get_reward_req, null);
        return null;
    }

    /// <summary>
    /// Handles the result of a platform store purchase. A verify_recharge_success_info carries the
    /// shop id as the last param string, and the local buy count for it is raised by one.
    /// </summary>
    void server_BuySuccess_CalBack(NetBase info) {
        // changeInfo is filled by one of the two type branches below.
        item_change_info changeInfo = null;
        if (info is verify_recharge_success_info) {
            changeInfo = ((verify_recharge_success_info)(info)).itemchange;
            // Item changes are applied before the buy count is recorded, so ShopUI.BuySuccess
            // below already sees the new inventory.
            Singleton<UserManager>.Instance.ChangeItemInfo(changeInfo);
            string[] strs = ((verify_recharge_success_info)(info)).paraminfo;
            if (null != strs && strs.Length > 0) {
                // uint.Parse throws if the last param is not a number.
                var shopId = uint.Parse(strs[strs.Length-1]);
                Debug.LogError("shopId="+shopId);
                shop_info shop1 = new shop_info();
                shop1.id = shopId;
                // num holds the new total, not an increment. For example, with 2 earlier buys of
                // this shop id the record is stored with num 3.
                shop1.num = Singleton<UserManager>.Instance.GetHasBuyTime(shopId) + 1;
                Singleton<UserManager>.Instance.AddShopData(shop1);
            }
        }else if(info is shop_order_info){
            // In an order reply the server sends its own shop record, which is stored as it is
            // instead of being counted up locally.
            changeInfo = ((shop_order_info)(info)).itemChange;
            Singleton<UserManager>.Instance.ChangeItemInfo(changeInfo);
            Singleton<UserManager>.Instance.AddShopData(((shop_order_info)(info)).shopinfo);
        }
        // The analy values are the ones stored by SendBuyPayPurchaseReq for this store purchase.
        UIBase<ShopUI>.Instance.BuySuccess(analy_id, analy_num, analy_costDiamond);
        // For sortType 2 the first resource with tid 5 is dropped before showing the draw reward
        // UI; changeInfo is null here if info matched neither branch.
        if (UIBase<ShopUI>.Instance.curProductData.config.sortType == 2)
        {
            List<res_change> list = changeInfo.res.ToList();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].tid == 5)
                {
                    // The break stops after the first match, so later entries with tid 5 stay in
                    // the list, and the index shift caused by RemoveAt never affects the loop.
                    list.RemoveAt(i);
                    break;
                }
            }
            // The filtered array is written back into changeInfo, so the draw reward UI gets the
            // reduced list.
            changeInfo.res = list.ToArray();
            iMediator.ShowDrawRewardUI(changeInfo, null);
        }
        else
        {
            // Every other sortType gets the same one-button tip box built from two
            // TranslationConfig texts.
            var content = DataCenter.Instance.GetConfigData<TranslationConfig>(66000).text;
			var title = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
			UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.OneBtn, content, string.Empty, title, string.Empty, null, null);
        }
    }

    object server_BuyFail_CalBack(NetBase data) {
        return null;
    }

    #region 交易所
    /// <summary>
    /// Public entry point for the same request that Getshop_notifySuccess sends; the reply lands in
    /// GetExShopSuccess.
    /// </summary>
    public void SendExShopReq()
    {
        NetCore.Instance.Send(ENetMsgId.get_reward_req, null);
    }

    /// <summary>
    /// Replaces the exchange shop list and the whole local purchase record set with the server's
    /// copy, then refreshes the shop only if it is loaded and visible.
    /// </summary>
    object GetExShopSuccess(byte[] data)
    {
        ByteArray msg = new ByteArray(data);
        reward_shop_info info = reward_shop_info.UnPack(msg);
        // The previous exshops array is dropped, not merged.
        exshops = info.shops;
        // Any local record missing from shoprecords is lost here. This differs from
        // UpdateShopData, which only adds records.
        Singleton<UserManager>.Instance.GetShopData().Clear();
        for (int i = 0, max = info.shoprecords.Length; i < max; i++)
        {
            Singleton<UserManager>.Instance.AddShopData(info.shoprecords[i]);
        }
        // When the shop is hidden or not loaded, no refresh happens here; the new exshops are used
        // the next time GetShowList runs.
        if (UIBase<ShopUI>.Instance.IsLoad && UIBase<ShopUI>.Instance.IsVisible)
        {
            UIBase<ShopUI>.Instance.Huidiao();
        }
        return null;
    }

    object GetExShopFailed(Byte[] data)
    {
        ByteArray msg = new ByteArray(data);
        error_index error = error_index.UnPack(msg);
        // The error code is used directly as a TranslationConfig id, and a code with no row shows
        // no tip at all.
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(error.code);
        if (config != null)
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        return null;
    }
    #endregion

    #region 支付
    /// <summary>
    /// Stores id, count and diamond cost so the success callback can report them to the UI, then
    /// picks the product id for the active store platform.
    /// </summary>
    public void SendBuyPayPurchaseReq(ProductItemData itemData, int num, int costDiamond = 0)
    {
        // The analy fields are set before the store call so the success callback can pass them to
        // ShopUI.BuySuccess.
        analy_id = itemData.id;
        analy_num = num;
		analy_costDiamond = costDiamond;
        string strid = string.Empty;
        // For any purchaseType not listed below, strid stays empty and PurchaseProduct is still
        // called with it.
        switch (LoginManager.Instance.baseServerInfo.purchaseType)
        {
            case PlatformPurchaseType.GooglePlay: strid = itemData.gpId; break;
            case PlatformPurchaseType.AppleAppStore: strid = itemData.iapId; break;
            // QuickSDK uses the same product id as Google Play.
            case PlatformPurchaseType.QuickSDK :
                strid = itemData.gpId; break;
        }

        // The buy mask is cleared on every callback, success or failure.
        GamePurchaseManager.Instance.PurchaseProduct(itemData.id, strid, (buysuccess, err, data) => {
                UIBase<ShopUI>.Instance.SetBuyMask(false);
                // On success the data object is handed to server_BuySuccess_CalBack, which checks
                // whether it is a verify_recharge_success_info or a shop_order_info.
                if(buysuccess) {
                    server_BuySuccess_CalBack(data);
                }
                else {
                    server_BuyFail_CalBack(data);
                    // Of all the failure reasons, only FailedPaymentInvalid shows a tip; the other
                    // cases end silently after the mask has been cleared.
                    switch(err) {
                        case PurchaseFailurReasonType.FailedUnknowReason :
                            break;
                        case PurchaseFailurReasonType.CancelByUser :
                            break;
                        case PurchaseFailurReasonType.FailedPaymentInvalid :
                            // When the translation row is missing, no tip is shown.
                            var tConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(66003);
                            if (tConfig != null)
                                UIBase<ShowTipsUI>.Instance.ShowTips(tConfig.text);
                            break;
                        case PurchaseFailurReasonType.FailedServerVerifyFailure:
                            break;
                        case PurchaseFailurReasonType.Failed:
                            break;
                    }
                }
        
            });
    }
    #endregion

    
    /// <summary>
    /// Sends a buy request for an in-game currency purchase; the analy fields are kept for the
    /// matching PurchaseSuccess reply.
    /// </summary>
    public void SendPurchaseReq(int id, int num, int costDiamond = 0, int coupons = 0)
    {
        shop_info info = new shop_info();
        info.id = (uint)id;
        info.num = num;
        // Only id, num and coupons go to the server; costDiamond is kept locally for
        // ShopUI.BuySuccess.
        buy_info buy = new buy_info();
        buy.id = (uint)id;
        buy.num = num;
        buy.coupons = coupons;
        NetCore.Instance.Send(ENetMsgId.buy_shop_req, buy);

        // The analy fields are written after Send in the same call, before this method returns to
        // its caller.
        analy_id = id;
        analy_num = num;
		analy_costDiamond = costDiamond;
    }


    /// <summary>
    /// Server reply to buy_shop_req. Items and buy counts are applied before the UI is refreshed,
    /// so BuySuccess sees the new state.
    /// </summary>
    object PurchaseSuccess(Byte[] data)
    {
        #region 解包
        ByteArray msg = new ByteArray(data);
        // buy_resp supplies both the item changes and the updated shop record for this purchase.
        buy_resp info = buy_resp.UnPack(msg);
        Singleton<UserManager>.Instance.ChangeItemInfo(info.itemChange);
        Singleton<UserManager>.Instance.AddShopData(info.shopInfo);
        #endregion

        UIBase<ShopUI>.Instance.BuySuccess(analy_id, analy_num, analy_costDiamond);
        
        // Reward filtering here drops every tid 5 and tid 6 entry, unlike the store path that
        // drops only the first tid 5.
        if (UIBase<ShopUI>.Instance.curProductData.config.sortType == 2)
        {
            // Entries are copied into a new list instead of being removed in place, so every match
            // is skipped and no index adjustment is needed.
            List<res_change> list = new List<res_change>();
            List<res_change> oldList = info.itemChange.res.ToList();
            for (int i = 0; i < oldList.Count; i++)
            {
                if (oldList[i].tid == 5 || oldList[i].tid == 6)
                {
                    continue;
                }
                list.Add(oldList[i]);
            }
              
            info.itemChange.res = list.ToArray();
            // ShowDrawRewardUI receives info.itemChange with the filtered res array.
            iMediator.ShowDrawRewardUI(info.itemChange, null);
        }
        else if (UIBase<ShopUI>.Instance.curLeftBtnIndex == 4){
            GirlSkinConfig girlskinconfig = null;
            ShipSkinConfig shipskinconfig = null;
            // Only the first girl skin and first ship skin in the reply are shown; both present
            // means a gift box.
            if (info.itemChange.girlskin.Length > 0) {
                // A missing config row leaves the value null, which changes the eST case chosen
                // below.
                girlskinconfig = DataCenter.Instance.GetConfigData<GirlSkinConfig>((int)info.itemChange.girlskin[0].id);
            }
            if (info.itemChange.shipskin.Length > 0) {
                shipskinconfig = DataCenter.Instance.GetConfigData<ShipSkinConfig>((int)info.itemChange.shipskin[0].id);
            }
            // eST starts as Girl, so if neither config is found the log line runs and ShowSkinUI
            // is still called with two nulls and Girl.
            EnumSkinType eST = EnumSkinType.Girl;
            if (girlskinconfig != null && shipskinconfig != null) {
                eST = EnumSkinType.GiftBox;
            } else if (girlskinconfig == null && shipskinconfig != null) {
                eST = EnumSkinType.Ship;
            } else if (girlskinconfig != null && shipskinconfig == null) {
                eST = EnumSkinType.Girl;
            } else {
                Debug.Log("皮肤商店购买返回数据有问题");
            }
            UIBase<RecruitShipUI>.Instance.ShowSkinUI(girlskinconfig, shipskinconfig, eST);
        }else if (UIBase<ShopUI>.Instance.curLeftBtnIndex == 5 || UIBase<ShopUI>.Instance.curLeftBtnIndex == 6 || UIBase<ShopUI>.Instance.curLeftBtnIndex == 7)
        {
            // Tabs 5, 6 and 7 pass the whole item change to CommonFunction.ShowDogShips_items
            // instead of using a tip or reward window.
            CommonFunction.ShowDogShips_items(info.itemChange);
        }
        else
        {
            // This is the fallback tip box, the same one the store success path uses for other
            // sortTypes.
            var content = DataCenter.Instance.GetConfigData<TranslationConfig>(66000).text;
			var title = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
			UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.OneBtn, content, string.Empty, title, string.Empty, null, null);
        }

        return null;
    }

    private object PurchaseFailed(byte[] data)
    {
        #region 解包
        ByteArray msg = new ByteArray(data);
        // error_index.code doubles as the TranslationConfig id for the tip text.
        error_index error = error_index.UnPack(msg);
        #endregion

        // Nothing is reset on failure; the analy fields keep their values until the next send
        // overwrites them.
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(error.code);
        if (config != null)
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);

         return null;
    }

	/// <summary>
	/// Replaces UserManager.SlotInfo as a whole. ProductItemData.CurLimitNum reads its counters, so
	/// MaxNum, CheckFuntionItem and GetSinglePrice for function items depend on this push.
	/// BuySuccess with zeros is then used only as a UI refresh.
	/// </summary>
	public object UpdateSlopInfo(Byte[] data){
		NetProto.Proto.ByteArray msg = new NetProto.Proto.ByteArray(data);
        slot_info info = slot_info.UnPack(msg);
        Singleton<UserManager>.Instance.SlotInfo = info;
		UIBase<ShopUI>.Instance.BuySuccess(0, 0, 0);
        return null;
	}

    /// <summary>
    /// Adds each pushed record without clearing existing ones and does not refresh the UI; the next
    /// GetShowList picks up the new counts.
    /// </summary>
    public object UpdateShopData(Byte[] data)
    {
        NetProto.Proto.ByteArray msg = new NetProto.Proto.ByteArray(data);
        shop_infos info = shop_infos.UnPack(msg);
        for (int i = 0; i < info.infos.Length; i++)
        {
            Singleton<UserManager>.Instance.AddShopData(info.infos[i]);
        }
        return null;
    }
    

    private void SendPurchaseReq(string id){

    }

    /// <summary>
    /// PurchaseSucceed handler: the event's contents are not read, and the shop UI is refreshed
    /// with zero values.
    /// </summary>
    private void PurchaseSuccess(Game.Event.GameEvent mEvent) {
        UIBase<ShopUI>.Instance.BuySuccess(0,0,0);
    }

    public List<ProductItemData> GetShowList(byte type)
    {
        // There are two sources. In shop mode the list comes from every ShopConfig row of this
        // sortType, then filtered, sorted and reordered; otherwise it comes from exshops entries
        // whose shoptype matches. Both paths then go through the Diamond or Skin reordering below
        // and end in removeLimitLv.
        List<ProductItemData> list = new List<ProductItemData>();

        if (UIBase<ShopUI>.Instance.isShop == true)
        {
            // The whole category map is rebuilt from config on every call, so ProductItemData
            // state such as remainDay is fresh each time.
            this.shopConfigDic.Clear();
            // Rows come back as the base config type and are cast to ShopConfig one by one.
            var configs = DataCenter.Instance.GetConfigList<ShopConfig>();
            for (int i = 0; i < configs.Count; i++)
            {
                var shopConfig = (ShopConfig)configs[i];
                List<ProductItemData> itemList = null;
                // The first row of a sortType creates its list. For example, rows with sortTypes
                // 1, 2, 1 give 1 → [first, third] and 2 → [second].
                if (shopConfigDic.TryGetValue(shopConfig.sortType, out itemList))
                {
                    var itemData = new ProductItemData(shopConfig);
                    itemList.Add(itemData);
                }
                else
                {
                    itemList = new List<ProductItemData>();
                    var itemData = new ProductItemData(shopConfig);
                    itemList.Add(itemData);
                    shopConfigDic.Add(shopConfig.sortType, itemList);
                }
            }

            // Throws KeyNotFoundException if no ShopConfig has this sortType, so every requested
            // type needs at least one config row.
            list = this.shopConfigDic[type];

        // Skin items skip purchase-limit and time-window filtering; they are instead reordered by
        // ownership further down.
        if (type != (int)EnumShopType.Skin)
        {
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                var hasBuyTimes = UserManager.Instance.GetHasBuyTime((uint)item.id);
                // This is a count limit. For example, with limitNum 3 and 3 purchases the item is
                // hidden.
                bool isLimit = item.config.limitType == (int)EnumShopLimitType.LimitNum && hasBuyTimes >= item.config.limitNum;
                // A Durative item is hidden when the current server time is outside all of its
                // TimeStringList windows.
                bool isLimit2 = item.config.timeLimitType == (int)EnumTimeLimitType.Durative && !item.IsTimeInside();
                // A Cycle item is hidden when the current weekday and hour fall outside all of its
                // TimeWeekStringList entries.
                bool isLimit3 = item.config.timeLimitType == (int)EnumTimeLimitType.Cycle && !item.IsInWeek();
                bool isPreLimit = false;

                if (item.config.id == 802)
                {
                    var xxx = "802:::";
                    var preconfig = item.config.PreCommodityIdList;
                    UnityEngine.Debug.Log(xxx + preconfig.ItemId);
                }

                // PreCommodityIdList is read as a single entry whose ItemId is 0 when the product
                // has no prerequisite.
                var preCommodity = item.config.PreCommodityIdList;
                int preId = 0;
                // A product with a prerequisite stays hidden until the prerequisite has been
                // bought at least once, or while its own count limit is reached.
                if (preCommodity.ItemId != 0)//产品存在前置商品
                {
                    var preList = item.config.PreCommodityIdList;
                    preId = preList.ItemId;
                    var isPreLimit1 = UserManager.Instance.GetHasBuyTime((uint)preId) == 0 && item.config.PreCommodityIdList.ItemId != 0;
                    var isPreLimit2 = item.config.limitType == (int)EnumShopLimitType.LimitNum && UserManager.Instance.GetHasBuyTime((uint)item.id) >= item.config.limitNum;
                    if (isPreLimit1 || isPreLimit2)
                    {
                        isPreLimit = true;
                    }

                    if (item.config.id == 802)
                    {
                        UnityEngine.Debug.Log("802:::"+isPreLimit1 +isPreLimit2);
                    }
                }

                // Meeting any one of the four conditions is enough to remove the item.
                if (isLimit || isLimit2 || isLimit3 || isPreLimit)
                {
                    // Removing while iterating forward needs the i-- so the next element, shifted
                    // into slot i, is not skipped.
                    list.Remove(item);
                    i--;
                }
            }
        } 
      
        // Stable order is not guaranteed by List.Sort, so items with equal sortIndex may swap
        // between calls.
        list.Sort(delegate(ProductItemData a, ProductItemData b){
            // Sorts in ascending sortIndex order, so smaller values come first.
            var r = a.config.sortIndex.CompareTo(b.config.sortIndex);
            return r;
        });

        // Items for which TimeLimit() is true are moved behind all others, keeping their sortIndex
        // order among themselves.
        List<ProductItemData> timeLimitList = new List<ProductItemData>();
        for (int i = 0; i < list.Count; i++)
        {
            var item = list[i];
            // TimeLimit calls IsTimeInside or IsInWeek again, which refreshes remainDay1 or
            // remainDay2 for the later RemainDay call.
            if (item.TimeLimit())
            {
                timeLimitList.Add(item);
                list.Remove(item);
                i--;
            }
        }

        // The moved items are appended in their sorted order after all the others.
        for (int i = 0; i < timeLimitList.Count; i++)
        {
            var item = timeLimitList[i];
            list.Add(item);
        }

        int nowTime = (int)TimeManager.Instance.GetCurServerTimeStamp();
        }
        else //交易所
        {
            // The exchange list comes from the server's id order with no limit filtering or
            // sorting. Ids without a ShopConfig row are skipped, and an empty list is returned
            // while exshops is null.
            List<ProductItemData> datalist = new List<ProductItemData>();
            if (exshops != null)
            {
                for (int i = 0; i < exshops.Length; i++)
                {
                    if (exshops[i].shoptype == type)
                    {
                        for (int j = 0; j < exshops[i].shopArrayList.Length; j++)
                        {
                            UnityEngine.Debug.Log("KKK" + exshops[i].shoptype + ":::" + exshops[i].shopArrayList[j]);
                            var tmp_shopConfig = DataCenter.Instance.GetConfigData<ShopConfig>((int)exshops[i].shopArrayList[j]);
                            if (tmp_shopConfig != null)
                            {
                                var temp_itemData = new ProductItemData(tmp_shopConfig);
                                datalist.Add(temp_itemData);
                            }
                        }
                    }
                }
            }
            list = datalist;
        }

        //月卡显示问题
        if (type == (int)EnumShopType.Diamond)
        {
            // When the server timestamp is below MonthcardTime, rows with uiType 1 are placed
            // after all others. Otherwise they are placed first. Both passes keep the existing
            // relative order inside each group.
            if ((int)TimeManager.Instance.GetCurServerTimeStamp() < UserManager.Instance.MonthcardTime)
            {
                List<ProductItemData> newlist = new List<ProductItemData>();
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].config.uiType != 1)
                    {
                        newlist.Add(list[i]);
                    }
                }
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].config.uiType == 1)
                    {
                        newlist.Add(list[i]);
                    }
                }
                return removeLimitLv(newlist);
            }
            else
            {
                List<ProductItemData> newlist = new List<ProductItemData>();
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].config.uiType == 1)
                    {
                        newlist.Add(list[i]);
                    }
                }
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].config.uiType != 1)
                    {
                        newlist.Add(list[i]);
                    }
                }
                return removeLimitLv(newlist);
            }
        }else if(type == (int)EnumShopType.Skin)
        {
            // Both dictionaries are keyed by skin id and are used here only for ContainsKey.
            var girlSkinDic = UserManager.Instance.GetGirlSkinDic;
            var shipSkinDic = UserManager.Instance.GetShipSkinDic;
            List<ProductItemData> newlist = new List<ProductItemData>();
            List<ProductItemData> newlist_old = new List<ProductItemData>();
            // Skins where any commodity is already owned by the player are pushed after the
            // unowned ones.
            for (int i = 0, max = list.Count; i < max; i++)
            {
                bool toBottom = false;
                // One owned commodity is enough to mark the product; the loop still checks the
                // remaining commodities.
                for (int j = 0, max1 = list[i].config.CommodityList.Count; j < max1; j++)
                {
                    var skinId = (uint)list[i].config.CommodityList[j].ItemId;
                    if (girlSkinDic.ContainsKey(skinId) || shipSkinDic.ContainsKey(skinId))
                    {
                        toBottom = true;
                    }
                }
                if (toBottom)
                {
                    newlist_old.Add(list[i]);
                }
                else
                {
                    newlist.Add(list[i]);
                }
            }

            // The list is refilled in place: unowned skins first, then owned ones, each group in
            // its earlier order.
            list.Clear();
            foreach (var item in newlist)
            {
                list.Add(item);
            }
            foreach (var item in newlist_old)
            {
                list.Add(item);
            }
            return removeLimitLv(list);
        }
        return removeLimitLv(list);
    }

    private List<ProductItemData> removeLimitLv(List<ProductItemData> list){
        // A new list is built and returned, so the list passed in is left unchanged.
        List<ProductItemData> newlist = new List<ProductItemData>();
        for (int i = 0, max = list.Count; i < max; i++)
        {
            // An item is shown when displayLvLimit is 0, or when the player level reaches
            // levelLimit; the two fields are read separately.
            if (list[i].config.displayLvLimit == 0 || UserManager.Instance.PlayerLevel >= list[i].config.levelLimit)
            {
                newlist.Add(list[i]);
            }
        }
        return newlist;
    }

    /// <summary>
    /// The icon string goes straight to Summoner.AssetManager.LoadSpriteSync, with no atlas name as
    /// the other icon getters use.
    /// </summary>
    public Sprite GetProductIcon(string icon){
        return Summoner.AssetManager.LoadSpriteSync(icon);
    }

    public Sprite GetCostIcon(int type){
        Sprite res = null;
        // Type 0 means a real-money price and uses the fixed currency icon.
        if(type == 0){//rmb
            res = Summoner.AssetManager.FetchSpriteSync("material", "icon_renmb");
        }else{
            // A cost type with no ItemConfig row returns a null sprite.
            var config = DataCenter.Instance.GetConfigData<ItemConfig>(type);
            if (config != null)
                res = Summoner.AssetManager.FetchSpriteSync("material", config.icon);
        }

        return res;
    }

    /// <summary>
    /// Corner icons are always fetched from the "shopUI" atlas.
    /// </summary>
    public Sprite GetCornerIcon(string icon){
        return Summoner.AssetManager.FetchSpriteSync("shopUI", icon);
    }

    public string GetTranslationString(int id){
        // There is no null check, so the id must exist in TranslationConfig for the text to be
        // read.
        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(id);
        return config.text;
    }

    /// <summary>
    /// True if any Food, Oil or Needle commodity of the product is at its cap; the loop stops at
    /// the first one found.
    /// </summary>
    public bool IsResLimit(int shopId)
    {
        bool r = false;
        // shopId must exist in ShopConfig, because config is used without a null check.
        ShopConfig config= DataCenter.Instance.GetConfigData<ShopConfig>(shopId);
        if (config.CommodityList != null)
        {
            for (int i = 0; i < config.CommodityList.Count; i++)
            {
                int costId = config.CommodityList[i].ItemId;
                // Only EnumItemType.Money, Oil and Steel commodity ids are checked; all others
                // leave r unchanged.
                if (costId == (int)EnumItemType.Money || costId == (int)EnumItemType.Oil || costId == (int)EnumItemType.Steel)
                {
                    // r is overwritten by each checked commodity, but the break below stops at the
                    // first true result.
                    r = CommonFunction.CheckResIsLimit(costId);
                }

                if (r)
                {
                    break;
                }
            }
        }
        return r;
    }

    /// <summary>
    /// Wraps one ShopConfig row for display. Time-window results, remaining days and the
    /// function-item capacity flag are worked out lazily by its methods from UserManager state at
    /// call time.
    /// </summary>
    public class ProductItemData{
        public int id;
        /// <summary>
        /// Only set for Function items; for all other sortTypes it stays 0.
        /// </summary>
        public int itemId;
        public ShopConfig config;
        private int maxNum;
        /// <summary>
        /// remainDay1 is written by IsTimeInside and remainDay2 by IsInWeek; both keep their last
        /// value until a later matching window overwrites them.
        /// </summary>
        private double remainDay1;
        private double remainDay2;
        /// <summary>
        /// Set by CheckFuntionItem when no further purchase fits under the capacity limit.
        /// </summary>
        public bool isLimit;
        public int funcItemCostPrice;
        public string iapId;
        public string gpId;

        public ProductItemData(ShopConfig tConfig)
        {
            config = tConfig;
            id = tConfig.id;
            iapId = tConfig.iapId;
            gpId = tConfig.gpId;
            // For Function items CommodityList must hold at least one entry; its first ItemId
            // selects the capacity counter.
            if (config.sortType == (int)EnumShopType.Function)
            {
                itemId = config.CommodityList[0].ItemId;
            }
        }

        private void FuncItemDiamondLimit()
        { 
        }

        /// <summary>
        /// Largest count the player can buy at once, capped by money, the MaxComNum constant, the
        /// remaining purchase limit and, for function items, the remaining capacity. Never below 1.
        /// </summary>
        public int MaxNum
        { 
            get {
                // Shop mode divides the total diamonds; exchange mode uses resource 16 instead.
                int diamond = 0;
                if (UIBase<ShopUI>.Instance.isShop == true)
                    diamond = UserManager.Instance.GetAllDiamond();
                else
                   diamond = UserManager.Instance.GetResouceAmount(16);
                // Integer division, e.g. 250 diamonds at price 100 gives 2. A price of 0 throws
                // DivideByZeroException.
                int tMaxNum = diamond / (int)config.price;
                // Caps are applied only when at least 2 are affordable; otherwise the result is
                // forced to 1.
                if (tMaxNum > 1)
                {
                    // Example: 40 affordable with a MaxComNum below 40 leaves MaxComNum.
                    tMaxNum = Mathf.Min(tMaxNum, (int)EnumConstant.MaxComNum);
                    if (config.limitType != (int)EnumShopLimitType.NoLimit)
                    {
                        int curBuyNum = UserManager.Instance.GetHasBuyTime((uint)id);
                        // Remaining allowance. For example, limitNum 5 with 3 bought gives 2; when
                        // the limit is already reached this goes to 0 or below and ends as 1.
                        int tempNum = config.limitNum - curBuyNum;
                        tMaxNum = Mathf.Min(tMaxNum, tempNum);
                    }
                    // The capacity check runs only while more than one unit is still possible
                    // after the earlier caps.
                    if (tMaxNum > 1 && config.sortType == (int)EnumShopType.Function)
                    {
                        int leftNum = CheckFuntionItem();
                        tMaxNum = Mathf.Min(leftNum, tMaxNum);
                    }
                }
                if (tMaxNum <= 0)
                {
                    tMaxNum = 1;
                }
                return tMaxNum;
            }
        }

        /// <summary>
        /// Number of purchases still needed to reach the capacity limit, rounded up. E.g. total 50,
        /// current 43, 5 per purchase: 7/5 = 1, remainder 2, so 2.
        /// </summary>
        public int CheckFuntionItem()
        {
            // If CommodityList is null, the result is 0 and isLimit is left unchanged.
            int max = 0;
            if (config.CommodityList != null)
            {
                 var commodity = config.CommodityList[0];
                 int itemCnt = commodity.ItemQuantity;
                 int totalValue = GetFuntionItemLimitNum(this.itemId);

                 int curValue = CurLimitNum(this.itemId);
                 // ItemQuantity must not be 0, because it is used as the divisor here and in the
                 // remainder check.
                 max = (totalValue - curValue) / itemCnt;
                 if ((totalValue - curValue) % itemCnt != 0)
                 {
                     max += 1;
                 }
                 // For example, current 50 with total 50 gives max 0 and sets isLimit to true.
                 isLimit = (max < 1);
             }
             return max;
        }

        public int GetFuntionItemLimitNum(int id)
        {
            int result = 0;
            int did = 0;
            // Each function item id selects one MiscellaneousConfig row. Any other id leaves did
            // at 0 and looks up that row instead.
            if (id == (int)EnumFuncItemId.shipSlot)
            {
                did = 35;
            }
            else if (id == (int)EnumFuncItemId.friendCard)
            {
                did = 16;
            }
            else if (id == (int)EnumFuncItemId.formation)
            {
                did = 18;
            }
            else if (id == (int)EnumFuncItemId.decoratedSlot)
            {
                did = 10;
            }
            else if (id == (int)EnumFuncItemId.repaireSlot)
            {
                did = 17;
            }
            else if (id == (int)EnumFuncItemId.dorm)
            {
                did = 39;
            }
            var maxData = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(did);
            if (maxData != null)
            {
				// The cap is read from the row's itemId field; when the row is missing the result
				// stays 0.
				result = maxData.itemId;
            }
            return result;
        }

        public int CurLimitNum(int id)
        {
            // Current counts come from UserManager.SlotInfo, which UpdateSlopInfo sets, except
            // friendCard, which reads GetFormationNum. Ids not listed here return 0.
            int curNum = 0;
            if (id == (int)EnumFuncItemId.shipSlot)
            {
                // SlotInfo must already have been pushed before this runs, since its fields are
                // read directly.
                curNum = (int)UserManager.Instance.SlotInfo.shipCap;
            }else if (id == (int)EnumFuncItemId.friendCard)
            {
                curNum = (int)UserManager.Instance.GetFormationNum();
            }
            else if (id == (int)EnumFuncItemId.formation)
            {
                curNum = (int)UserManager.Instance.SlotInfo.shipslotnum;
            }
            else if (id == (int)EnumFuncItemId.decoratedSlot)
            {
                curNum = (int)UserManager.Instance.SlotInfo.fitslotnum;
            }
            else if (id == (int)EnumFuncItemId.repaireSlot)
            {
                curNum = (int)UserManager.Instance.SlotInfo.repairslotnum;
            }
            else if (id == (int)EnumFuncItemId.dorm)
            {
                curNum = (int)UserManager.Instance.SlotInfo.dormRoomnum;
            }
            return curNum;
        }

        /// <summary>
        /// True when the item is inside its time window or has a daily or weekly limit, and the buy
        /// count is still below limitNum.
        /// </summary>
        public bool TimeLimit()
        {
            // Example: with limitType LimitDay and limitNum 1, this is true with 0 purchases and
            // false after 1. An item with no time window and no day or week limit always returns
            // false.
            bool r = false;
            int hasBuyTimes = UserManager.Instance.GetHasBuyTime((uint)this.id);
            bool isTimeIn = false;
            if (config.timeLimitType == (int)EnumTimeLimitType.Durative)
            {
                isTimeIn = IsTimeInside();
            }else if (config.timeLimitType == (int)EnumTimeLimitType.Cycle)
            {
                isTimeIn = IsInWeek();
            }
            // The window test uses IsTimeInside for Durative items and IsInWeek for Cycle items,
            // so calling this method also refreshes remainDay1 or remainDay2.
            bool isTimeLimit1 = isTimeIn && !(hasBuyTimes >= config.limitNum);
            bool isTimeLimit1_1 = config.limitType == (int)EnumShopLimitType.LimitDay && !(hasBuyTimes >= config.limitNum);
            bool isTimeLimit1_2 = config.limitType == (int)EnumShopLimitType.LimitWeek && !(hasBuyTimes >= config.limitNum);
            if (isTimeLimit1_1 || isTimeLimit1_2 || isTimeLimit1)
            {
                r = true;
            }
            return r;
        }

        /// <summary>
        /// Also records the days remaining to the end of the first matching window in remainDay1.
        /// </summary>
        public bool IsTimeInside()
        {
            // Windows are checked in list order and the first one containing now wins.
            List<ActiveDataItem> list = config.TimeStringList;
            bool isPass = false;
            
            for (int i = 0; i < list.Count; i++)
            {

                long startTime = TimeManager.Instance.GetTimeStamp(list[i].startTime);
                long endTime = TimeManager.Instance.GetTimeStamp(list[i].endTime);
                long now = TimeManager.Instance.GetCurServerTimeStamp();
                // The window is half-open: it includes startTime and excludes endTime.
                if (now >= startTime && now < endTime)
                {
                    isPass = true;
                    // Remaining days are computed from DateTime values, not the timestamps. For
                    // example, an end 36 hours after ServerTime gives 1.5.
                    TimeSpan d = list[i].endTime - TimeManager.Instance.ServerTime;
                    remainDay1 = d.TotalDays;
                    break;
                }
            }
            return isPass;
        }

        /// <summary>
        /// Weekday checks use System.DayOfWeek numbering, where Sunday is 0. A matching window also
        /// fills remainDay2.
        /// </summary>
        public bool IsInWeek()
        {
            List<ShopConfig.WeekItem> list = config.TimeWeekStringList;
            bool isPass = false;
            for (int i = 0; i < list.Count; i++)
            {
                // Only the weekday and the whole hour are used; minutes are ignored throughout.
                System.DateTime dt = TimeManager.Instance.ServerTime;
                int nowDayOfWeek = (int)dt.DayOfWeek;
                int nowHour = dt.Hour;
                //第一种情况
                bool isLeft1 = (nowDayOfWeek > list[i].week && nowDayOfWeek < list[i].endWeek);
                if (isLeft1)
                {
                    isPass = true;
                    // Remaining hours: rest of today, plus full days before the end day, plus
                    // endHour on the end day. E.g. Tuesday 20:00 to a Thursday 6:00 end is 4 + 24
                    // + 6 = 34 hours, about 1.42 days.
                    int tempHours1 = 24 - nowHour;
                    int tempHours2 = 0;
                    int tempDay = list[i].endWeek - nowDayOfWeek - 1;
                    if (tempDay > 0){

                        tempHours2 = tempDay * 24;
                    }
                    int tempHours3 = list[i].endHour;
                    remainDay2 = (tempHours1 + tempHours2 + tempHours3) / 24.0;
                    break;
                }else{
                    // On the start day the window opens at list[i].hour; on a single-day window
                    // both hour bounds are inclusive. For example, a 10 to 14 window passes at
                    // 14:xx with remainDay2 0.
                    if (nowDayOfWeek == list[i].week){
                        if (nowDayOfWeek == list[i].endWeek)
                        {
                            if (nowHour >= list[i].hour && nowHour <= list[i].endHour)
                            {
                                isPass = true;
                                remainDay2 = (list[i].endHour - nowHour) / 24.0;
                                break;
                            }

                        }else{
                            if (nowHour >= list[i].hour)
                            {
                                int tempHours1 = 24 - nowHour;
                                int tempHours2 = 0;
                                // On the day before endWeek this is 0, so only the rest of today
                                // plus endHour is counted.
                                int tempDay = list[i].endWeek - nowDayOfWeek - 1;
                                if (tempDay > 0)
                                {

                                    tempHours2 = tempDay * 24;
                                }
                                int tempHours3 = list[i].endHour;
                                remainDay2 = (tempHours1 + tempHours2 + tempHours3) / 24.0;
                                isPass = true;
                                break;
                            }
                        }
                    }else
                    {
                        // On the end day the bound is strict. For example, endHour 6 passes at
                        // 5:xx with about 0.04 days left, and fails at 6:00.
                        if (nowDayOfWeek == list[i].endWeek && nowHour < list[i].endHour)
                        {
                            isPass = true;
                            remainDay2 = (list[i].endHour - nowHour) / 24.0;
                            break;
                        }
                    }
                }
            }
            return isPass;
        }

        /// <summary>
        /// Prefers remainDay1; it falls back to remainDay2 only when remainDay1 is exactly 0.
        /// </summary>
        public double RemainDay()
        {
            double tempRemainDay = remainDay1;
            if (tempRemainDay == 0)
            {
                tempRemainDay = remainDay2;
            }
            return tempRemainDay;
        }


        /// <summary>
        /// Price of one purchase from a tiered table in which itemid is the capacity bound of a
        /// tier and itemcnt its unit price.
        /// </summary>
        public int GetSinglePrice()
        {
            // Example with tiers (itemid 10, itemcnt 5) and (20, 8), curValue 8 and itemCnt 4: 8 <
            // 10 but 12 > 10, so tempNum is 2 and the price is 5×2 + 8×2 = 26. With curValue 12
            // the first tier only sets res to 5, and the second gives 8×4 = 32.
            int res = 0;
            MiscellaneousConfig config = null;
            int curValue = CurLimitNum(this.itemId);
            int totalValue = GetFuntionItemLimitNum(this.itemId);
            int itemCnt = this.config.CommodityList[0].ItemQuantity;
            UnityEngine.Debug.Log(id);
            // Only ids 1003 to 1008 get a MiscellaneousConfig. Any other id leaves config null,
            // and config.id is then read without a check, so this must only be called for those
            // ids.
            if (id == 1003)
            {
                config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(38);
            }
            else if (id == 1004)
            {
                config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(2);
            }
            else if (id == 1005)
            {
                
                config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(1);
            }
            else if (id == 1006)
            {
                config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(14);
            }
            else if (id == 1007)
            {
                config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(15);
            }
            else if (id == 1008)
            {
                config = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(37);
            }
            UnityEngine.Debug.Log(config.id);
            int maxIndex = config.itemList.Count;
            // Tiers are expected in ascending itemid order, since the first tier with a bound
            // above curValue decides the price.
            for (int i = 0, max = maxIndex; i < max; i++)
            {
                if (curValue < config.itemList[i].itemid)
                {
                    //需要购买物品在这一条件范围内
                    if ((curValue + itemCnt <= config.itemList[i].itemid))
                    {
                        res = config.itemList[i].itemcnt * itemCnt;
                    }
                    else
                    {
                        //需要购买物品在两个条件范围内
                        int tempNum;
                        tempNum = config.itemList[i].itemid - curValue;
                        if (i == max - 1)//条件为最后一条
                        {
                            // On the last tier, units beyond its bound are not charged.
                            res = (config.itemList[i].itemcnt) * tempNum;
                        }
                        else
                        {
                            //下一条是否在范围内，对于下一条判断
                            res = (config.itemList[i].itemcnt) * tempNum + (config.itemList[i + 1].itemcnt) * (itemCnt - tempNum);
                        }

                    }
                    break;
                }
                else
                {
                    //超过第一条范围进行下一条比较
                    res = config.itemList[i].itemcnt;
                }
            }
            return res;
         }
    }

    
}
