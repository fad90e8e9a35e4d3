/*
 * Base for store-specific purchase classes: it holds the success and failure callbacks and the
 * list of commodities registered with the store, with virtual defaults that do nothing and report
 * not initialized. IsInitProductBuyId checks a product id against that list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;


public class PurchaseBase
{
    protected System.Action<ProductInfo, int> _buyCallBackFail;//购买失败的回调通知
    protected System.Action<ProductInfo> _buyCallBackSuccess;//购买成功的回调通知
    protected List<Commodity> _buidCommodity = new List<Commodity>();//构造过滤器的商品列表


    //添加通知
    public virtual void AddCallBack(System.Action<ProductInfo> buyCallBackSuccess, System.Action<ProductInfo, int> buyCallBackFail)
    {
        // Replaces rather than adds to earlier callbacks, so only the last pair registered is
        // notified.
        _buyCallBackFail = buyCallBackFail;
        _buyCallBackSuccess = buyCallBackSuccess;
    }


    //初始化商品列表
    public virtual void InitCommodity(List<Commodity> products)
    {
    }

    //购买商品
    public virtual void BuyProduct(string productID)
    {
    }

    //系统是否初始化成功
    public virtual bool IsInitialized()
    {
        return false;
    }


    /// <summary>
    /// 是否已经初始化商品id
    /// </summary>
    /// <param name="productID"></param>
    /// <returns></returns>
    public bool IsInitProductBuyId(string productID)
    {
        for (int i = 0; i < _buidCommodity.Count; i++)
        {
            if (_buidCommodity[i].productId == productID)
                return true;
        }
        return false;
    }

}
