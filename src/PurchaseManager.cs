/*
 * Facade that picks a store implementation by purchase type and forwards product setup, callback
 * registration, id checks and purchases to it. InitPurchas must run first, because every other
 * method dereferences _mPurchase.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 购买管理器 !!
/// </summary>
public class PurchaseManager
{

    public PurchaseManager()
    {
    }

    public static PurchaseManager _intance = new PurchaseManager();
    public static PurchaseManager Intance
    {
        get
        {
            if (_intance == null)
            {
                _intance = new PurchaseManager();
            }
            return _intance;
        }
    }

    private PurchaseBase _mPurchase = null;
    //初始化 购买平台
    public void InitPurchas(PurchaseType purchaseType, List<Commodity> products, Action<ProductInfo> buyCallBackSuccess, Action<ProductInfo, int> buyCallBackFail)
    {
        switch (purchaseType)
        {
            case PurchaseType.GooglePay:
                _mPurchase = GooglePurchase.Intance;
                break;
            // ApplePay leaves _mPurchase unchanged; on a first call it is still null when
            // InitCommodity runs.
            case PurchaseType.ApplePay:
                break;
        }
        // Products are registered before callbacks are attached; both happen right away, while
        // store initialization itself finishes later through Unity IAP.
        InitCommodity(products);
        AddCallBack(buyCallBackSuccess, buyCallBackFail);
    }


    //是否已经初始化商品表
    public  bool IsInitProductBuyId(string productID)
    {
        return _mPurchase.IsInitProductBuyId( productID);
    }

    public  void BuyProduct(string productID)
    {
        _mPurchase.BuyProduct(productID);
    }

    private void InitCommodity(List<Commodity> products)
    {
        _mPurchase.InitCommodity( products);
    }

    private void AddCallBack(Action<ProductInfo> buyCallBackSuccess, Action<ProductInfo, int> buyCallBackFail)
    {
        _mPurchase.AddCallBack( buyCallBackSuccess, buyCallBackFail);
    }

    private bool IsInitialized()
    {
        return _mPurchase.IsInitialized();
    }
}
