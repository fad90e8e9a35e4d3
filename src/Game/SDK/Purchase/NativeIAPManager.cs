/*
 * Has the same Init, HasProducts, GetProduct and PurchaseProduct members as FakeIAPManager but
 * does not declare IPurchaseManager. HasProducts reports whether productDic holds any entry.
 */
using Game.Config;
using Game.Event;
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Game.SDK.Purchase
{
    //原生的应用内支付（IOS内置支付）
    public class NativeIAPManager
    {
        /// <summary>
        /// Keyed by product id, like FakeIAPManager's table.
        /// </summary>
        private Dictionary<string, IAPProduct> productDic = new Dictionary<string, IAPProduct>();
        private PurchaseFailedInfo failedInfo;

       
        #region 应用内支付组件初始化
        public void Init()
        {
        }
        #endregion

        public bool HasProducts
        {
            get
            {
                return productDic.Count > 0;
            }
        }

        #region 商品信息

        /// <summary>
        /// 获取商品信息
        /// </summary>
        public IAPProduct GetProduct(string productID)
        {
            IAPProduct iapProduct = null;
            
            return iapProduct;
        }
   
        /// <summary>
        /// 购买商品
        /// </summary>
        /// <param name="productId"></param>
        public void PurchaseProduct(string productId)
        {
        }

        #endregion
    }
}
