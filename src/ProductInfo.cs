/*
 * Serializable purchase records. ProductInfo copies the fields of a Unity IAP Product through
 * SetInfo and holds a verification result and an error code; ProductInfos keeps a list of them and
 * finds entries by transaction id with a linear search, where -1 and null mean not found.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;


[System.Serializable]
public class ProductInfos
{
    /// <summary>
    /// AddInfo recreates the list when it is null, and RemoveInfo and the index search skip a null
    /// list.
    /// </summary>
    public List<ProductInfo> PurchaseInfoList = new List<ProductInfo>();//列表
    /// <summary>
    /// 添加购买的信息 
    /// </summary>
    /// <param name="info"></param>
    public void AddInfo(ProductInfo info)
    {
        if (PurchaseInfoList == null)
        {
            PurchaseInfoList = new List<ProductInfo>();
        }
        PurchaseInfoList.Add(info);
    }
    /// <summary>
    /// 移除购买的信息
    /// </summary>
    /// <param name="info"></param>
    public void RemoveInfo(ProductInfo info)
    {
        if (PurchaseInfoList != null)
        {
            // ProductInfo does not override Equals, so only this exact instance is removed, not
            // another entry with equal fields.
            PurchaseInfoList.Remove(info);
        }
    }

    //获取第一个商品
    public ProductInfo GetFirstProduct()
    {
        if (PurchaseInfoList.Count > 0)
        {
            return PurchaseInfoList[0];
        }
        return null;
    }

    /// <summary>
    /// 移除购买的信息
    /// </summary>
    /// <param name="TransactionID"></param>
    public void RemoveInfoByTransactionID(string TransactionID)
    {

        // Only the first entry with the matching transaction id is removed; any later duplicates
        // stay in the list.
        ProductInfo info = GetProdutByTransactionID(TransactionID);
        if (info != null)
        {
            PurchaseInfoList.Remove(info);
        }

    }


    public ProductInfo GetProdutByTransactionID(string TransactionID)
    {
        int index = GetProductInfoIndexByTransactionID(TransactionID);
        if (index != -1)
        {
            return PurchaseInfoList[index];
        }
        return null;
    }


    public int GetProductInfoIndexByTransactionID(string TransactionID)
    {

        if (PurchaseInfoList != null)
        {
            for (int i = 0; i < PurchaseInfoList.Count; i++)
            {
                // Compared with string ==, so the match is ordinal and case-sensitive.
                if (PurchaseInfoList[i].transactionID == TransactionID)
                {
                    return i;
                }
            }
        }
        return -1;
    }
}

[System.Serializable]
public class ProductInfo
{
    //可用购买标记
    [SerializeField]
    public bool availableToPurchase =false;

    //App端收据的获得标记
    [SerializeField]
    public bool hasReceipt = false;

    //商品验证标记 1成功 -1 失败
    [SerializeField]
    public int verificationNum = 0;

    // 商品的唯一ID 用来获得处理配置文件
    [SerializeField]
    public int shopID = 0;

    //定义id
    [SerializeField]
    public string definitionId = string.Empty;

    //交易ID
    [SerializeField]
    public string transactionID = string.Empty;

    //设置项目
    [SerializeField]
    public string productId = string.Empty;

    //购买令牌
    [SerializeField]
    public string purchaseToken = string.Empty;

    //获得商品的收据，用于进行购买验证
    [SerializeField]
    public string receipt = string.Empty;

    //交易票据
    [SerializeField]
    public string transactionReceipt = string.Empty;

    /// <summary>
    /// Stays -1 unless a failure path sets it; GooglePurchase stores code 9 or the cast failure
    /// reason here.
    /// </summary>
    [SerializeField]
    public int error = -1;

    /// <summary>
    /// 设置信息
    /// </summary>
    /// <param name="product"></param>
    public void SetInfo(Product product)
    {
        // Copies only these fields; shopID, productId, purchaseToken and transactionReceipt keep
        // whatever values they already held.
        definitionId = product.definition.id;
        availableToPurchase = product.availableToPurchase;
        transactionID = product.transactionID;
        hasReceipt = product.hasReceipt;
        receipt = product.receipt;
        // Each copy resets the verification mark to 0, the value that is neither the success nor
        // the failure mark.
        verificationNum = 0;
    }

    /// <summary>
    /// 设置验证结果
    /// </summary>
    /// <param name="verificationNum"></param>
    public void SetverificationNum(int verificationNum)
    {
        this.verificationNum = verificationNum;
    }
}
