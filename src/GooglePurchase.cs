/*
 * Google Play purchase class built on Unity IAP. InitCommodity registers each commodity with a
 * configuration builder and starts UnityPurchasing initialization with this object as the store
 * listener. Unity IAP then calls OnInitialized, which stores the controller and extensions that
 * IsInitialized and BuyProduct depend on. Purchase results arrive through ProcessPurchase and
 * OnPurchaseFailed, which copy the product into a ProductInfo and hand it to the callbacks set
 * through AddCallBack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;


//谷歌支付
internal class GooglePurchase : PurchaseBase, IStoreListener
{
    private IStoreController mStoreController; //提供用户接收检索产品
    private IExtensionProvider mExtensionProvider;
    /// <summary>
    /// Created lazily on first access to Intance and shared after that.
    /// </summary>
    static GooglePurchase _intance;//单利

    public IGooglePlayStoreExtensions IGoogleExtensions;

    /// <summary>
    /// 单例对象
    /// </summary>
    public static GooglePurchase Intance
    {
        get
        {
            if (_intance == null)
            {
                _intance = new GooglePurchase();//构造对象
            }
            return _intance;
        }
    }


    /// <summary>
    /// 初始化商品
    /// </summary>
    /// <param name="commoditys"></param>
    public override void InitCommodity(List<Commodity> commoditys)
    {
        // Skipped once the controller exists, so later calls after a successful initialization add
        // no products.
        if (mStoreController == null)
        {
            if (IsInitialized())
                return;
            //构造  派发生成器对象
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            //遍历添加商品
            for (int i = 0; i < commoditys.Count; i++)
            {
                // The commodity's numeric productType is cast straight to Unity's ProductType, so
                // its values must follow that enum's numbering; productName goes into the
                // store-name position of the IDs entry.
                builder.AddProduct(commoditys[i].productId, (ProductType)commoditys[i].productType, new IDs { { commoditys[i].productId, commoditys[i].productName } });
                // The list grows on every call that reaches this loop, including repeated calls
                // made before OnInitialized arrives.
                _buidCommodity.Add(commoditys[i]);//将 所有需要购买的 商品 信息 添加到 _buidCommodity
            }
            //初始化
            UnityPurchasing.Initialize(this, builder);
        }
    }

    /// <summary>
    /// 购买商品
    /// </summary>
    /// <param name="productID"></param>
    public override void BuyProduct(string productID)
    {
        if (IsInitialized())
        {
            // When the id is unknown or the product is not available to purchase, nothing happens
            // and no callback is raised.
            Product product = mStoreController.products.WithID(productID);
            if (product != null && product.availableToPurchase)
            {
                mStoreController.InitiatePurchase(productID);
            }
        }
        else
        {
            ProductInfo info = new ProductInfo();
            // This path reports code 9 both in info.error and as the callback's code argument.
            info.error = 9;
            _buyCallBackFail(info, 9);
        }
    }


    /// <summary>
    /// 查询支付系统是否初始化成功！！
    /// </summary>
    /// <returns></returns>
    public override bool IsInitialized()
    {
        return (mStoreController != null && mExtensionProvider != null);
    }

    /// <summary>
    /// 支付系统初始化成功回调
    /// </summary>
    /// <param name="controller"></param>
    /// <param name="extensions"></param>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        mStoreController = controller;
        mExtensionProvider = extensions;
        // The Google Play extension is fetched here, so IGoogleExtensions stays null until
        // initialization succeeds.
        IGoogleExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();
    }


    /// <summary>
    /// 支付系统初始化失败
    /// </summary>
    /// <param name="error"></param>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    /// <summary>
    /// 购买失败回调
    /// </summary>
    /// <param name="i"></param>
    /// <param name="p"></param>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (_buyCallBackFail != null)
        {
            ProductInfo info = new ProductInfo();
            info.SetInfo(i);
            // The failure reason enum is cast to int and used both as info.error and as the
            // callback's code.
            info.error = (int)p;
            _buyCallBackFail(info, (int)p);
        }
    }

    /// <summary>
    /// 购买成功回调
    /// </summary>
    /// <param name="arg"></param>
    /// <returns></returns>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs arg)
    {

        ProductInfo info = new ProductInfo();
        info.SetInfo(arg.purchasedProduct);

        // Success is reported only if a callback was registered; the purchase is completed either
        // way.
        if (_buyCallBackSuccess != null)
        {
            _buyCallBackSuccess(info);
        }
        // Returning Complete tells Unity IAP the transaction is finished at once, so it is not
        // delivered again as pending.
        return PurchaseProcessingResult.Complete;
    }
}
