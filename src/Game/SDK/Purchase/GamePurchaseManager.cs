/*
 * Chooses and drives the payment backend named by the current server's purchaseType. Init must run
 * first. It sets up Unity_GooglePay or Unity_AppStorePay with a commodity list built from
 * ShopConfig, or a new QuickPay with no arguments, and sets up no backend for any other type.
 * PurchaseProduct installs the caller's callback and forwards the shop and product ids.
 * LoginVerification gives the store backend the player id before it retries saved purchases.
 */
using System;
using System.Collections.Generic;
using Assets.Script.SDK.Purchase.Pay;
using Game.Config;
using NetProto.Proto;
using UnityEngine;

/// <summary>
/// 支付平台
/// </summary>
namespace Game.SDK.Purchase
{
    public class GamePurchaseManager : MonoBehaviour
    {
        private int currentBuyShipID;

        private static GamePurchaseManager _instance;
        /// <summary>
        /// Lazily creates one GameObject that survives scene loads and hosts this component; later
        /// calls return the same instance.
        /// </summary>
        public static GamePurchaseManager Instance
        {
            get
            {
                if(_instance == null)
                {
                    GameObject gameobj = new GameObject("GamePurchaseManager");
                    _instance = gameobj.AddComponent<GamePurchaseManager>() as GamePurchaseManager;
                    DontDestroyOnLoad(gameobj);
                }
                return GamePurchaseManager._instance;
            }
        }

        BaseServerInfo baseInfo;
        private IPay _purchasePay;
       public void Init()
        {
            List<Commodity> commodity = new List<Commodity>();
            baseInfo = GameInit.Instance.GetCurrentServerInfo();
            // For any type not listed, _purchasePay stays null and PurchaseProduct throws
            // NullReferenceException.
            switch (baseInfo.purchaseType)
            {
                case PlatformPurchaseType.GooglePlay:
                    _purchasePay = Unity_GooglePay.Instance;
                    commodity = GetCommodity(baseInfo.purchaseType);
                    _purchasePay.Init(commodity);
                    break;
                case PlatformPurchaseType.AppleAppStore:
                    _purchasePay = Unity_AppStorePay.Instance;
                    commodity = GetCommodity(baseInfo.purchaseType);
                    _purchasePay.Init(commodity);
                    break;
                case PlatformPurchaseType.QuickSDK:
                    _purchasePay = new QuickPay();
                    _purchasePay.Init();
                    break;
            }
        }

        private List<Commodity> GetCommodity(PlatformPurchaseType purchasetype)
        {
            List<IConfig> buyGems = Singleton<DataCenter>.Instance.GetConfigList<ShopConfig>();
            List<Commodity> commodity = new List<Commodity>();
            for (int i = 0; i < buyGems.Count; i++)
            {
                ShopConfig itemConfig = buyGems[i] as ShopConfig;
                // A config qualifies if either iapId or gpId is set and is not the literal text
                // null; productId then takes gpId on GooglePlay and iapId on the App Store.
                if ((!string.IsNullOrEmpty(itemConfig.iapId) && itemConfig.iapId != "null") || (!string.IsNullOrEmpty(itemConfig.gpId) && itemConfig.gpId != "null"))
                {
                    Commodity itemCommodity = new Commodity();
                    switch (purchasetype)
                    {
                        case PlatformPurchaseType.GooglePlay:
                            itemCommodity.productId = itemConfig.gpId;
                            itemCommodity.productName = "GooglePlay";
                            break;
                        case PlatformPurchaseType.AppleAppStore:
                            itemCommodity.productId = itemConfig.iapId;
                            itemCommodity.productName = "AppleAppStore";
                            break;
                    }
                    itemCommodity.productType = itemConfig.consumeType;
                    commodity.Add(itemCommodity);
                }
            }
            return commodity;
        }

        public void PurchaseProduct(int shipID,string productId, Action<bool, int, NetBase> buyCallBack)
        {
            currentBuyShipID = shipID;
            // The callback is replaced on each purchase, so results that arrive later go to the
            // latest caller.
            _purchasePay.buyCallBack = buyCallBack;
            _purchasePay.PurchaseProduct(shipID, productId);
        }

        public void LoginVerification(string playID)
        {
            // Init must have run first, or baseInfo is null.
            switch (baseInfo.purchaseType)
            {
                // Setting _playerId before UpdateVerification points the saved-purchase lookup at
                // this player's PlayerPrefs key; the cast needs the backend Init created for the
                // same type.
                case PlatformPurchaseType.GooglePlay:
                    ((Unity_GooglePay)_purchasePay)._playerId = playID;
                    ((Unity_GooglePay)_purchasePay).UpdateVerification();
                    break;
                case PlatformPurchaseType.AppleAppStore:
                    ((Unity_AppStorePay)_purchasePay)._playerId = playID;
                    ((Unity_AppStorePay)_purchasePay).UpdateVerification();
                    break;
            }
        }

    }
}
