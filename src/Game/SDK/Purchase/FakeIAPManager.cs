/*
 * Simulates in-app purchases without any payment, using ShopConfig entries as the product list.
 * Init rebuilds the product table, and PurchaseProduct then reports through EventCenter. A known
 * product id raises PurchaseSucceed at once with its IAPProduct; an unknown id raises
 * PurchaseFailed with a PurchaseFailedInfo.
 */
using System.Collections.Generic;
using Game.Event;
using UnityEngine;
using Game.Config;


namespace Game.SDK.Purchase
{
    //假的应用内支付管理器
    public class FakeIAPManager : IPurchaseManager
    {
        /// <summary>
        /// Keyed by iapId; HasProducts is true once Init has added at least one entry.
        /// </summary>
        private Dictionary<string, IAPProduct> productDic = new Dictionary<string, IAPProduct>();
        private PurchaseFailedInfo failedInfo;

        public FakeIAPManager()
        {
        }
        #region 应用内支付组件初始化
        public bool HasProducts
        {
            get
            {
                return productDic.Count > 0;
            }
        }
        public void Init()
        {
            // Clearing first lets Init run again without duplicate keys from an earlier call.
            productDic.Clear();
            List<IConfig> shopConfigList = Singleton<DataCenter>.Instance.GetConfigList<ShopConfig>();
            for (int i = 0; i < shopConfigList.Count; i++)
            {
                ShopConfig itemConfig = shopConfigList[i] as ShopConfig;
                // Entries whose iapId is empty or the literal text null are skipped;
                // Dictionary.Add throws if two configs share an iapId.
                if (!string.IsNullOrEmpty(itemConfig.iapId) && itemConfig.iapId != "null")
                {
                    // The price is the config price in USD, and USD also fills the price-string
                    // slot.
                    IAPProduct fProduct = new IAPProduct(null, itemConfig.iapId, "USD", "USD",(decimal)itemConfig.price,null,null);
                    productDic.Add(fProduct.ProductID, fProduct);
                }

            }

        }
        #endregion
 

        #region 商品信息

        /// <summary>
        /// 获取商品信息
        /// </summary>
        public IAPProduct GetProduct(string productID)
        {
            IAPProduct iapProduct = null;
            productDic.TryGetValue(productID, out iapProduct);
            return iapProduct;
        }

        /// <summary>
        /// 购买商品
        /// </summary>
        /// <param name="productId"></param>
        public void PurchaseProduct(string productId)
        {
            IAPProduct iapProduct = null;
            productDic.TryGetValue(productId, out iapProduct);
            if (iapProduct != null)
            {
                OnPurchaseSucceed(iapProduct);
            }
            else
            {
                // iapProduct is null here, so listeners get a PurchaseFailedInfo with a null
                // product and ProductUnavailable.
                OnPurchaseFailed(iapProduct, PurchaseFailureReason.ProductUnavailable);
            }
        }

        #endregion

        #region 购买回调

        /// <summary>
        /// 购买失败
        /// </summary>
        public void OnPurchaseFailed(IAPProduct product, PurchaseFailureReason reason)
        {
            GameEvent gameEvent = new GameEvent();
            // One PurchaseFailedInfo is reused and overwritten on every failure, so a listener
            // that keeps it sees the latest failure's values.
            if (failedInfo == null)
            {
                failedInfo = new PurchaseFailedInfo();
            }
            failedInfo.product = product;
            failedInfo.reason = reason;
            gameEvent.Param = failedInfo;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PurchaseFailed, gameEvent);
        }


        /// <summary>
        /// 购买成功
        /// </summary>
        public void OnPurchaseSucceed(IAPProduct product)
        {
            ConfirmPendingPurchase(product);
        }

        //模拟没有付费的假支付
        public void ConfirmPendingPurchase(IAPProduct product) {
            GameEvent gameEvent = new GameEvent();
            gameEvent.Param = product;
            Singleton<EventCenter>.Instance.SendEvent(EnumEventType.PurchaseSucceed, gameEvent);
        }


        #endregion
    }

}
