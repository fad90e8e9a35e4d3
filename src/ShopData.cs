/*
 * Records how many times each shop entry has been bought, keyed by shop ID, and returns 0 for
 * entries never seen.
 */
using System.Collections.Generic;
using NetProto;
using UnityEngine;

public class ShopData
{
    private Dictionary<uint, int> shopDataDic = new Dictionary<uint, int>();

    public ShopData()
    { }

    /// <summary>
    /// 记录购买次数
    /// </summary>
    /// <param name="info"></param>
    public void AddShopData(NetProto.Proto.shop_info info)
    {
        // The count from the server replaces the stored value rather than being added to it.
        if (shopDataDic.ContainsKey(info.id))
        {
            shopDataDic[info.id] = info.num;
        }
        else
        {
            shopDataDic.Add(info.id, info.num);
        }
    }

    /// <summary>
    /// 已购买次数
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public int GetHasBuyTime(uint id)
    {
        int time = 0;
        shopDataDic.TryGetValue(id, out time);
        return time;
    }

    /// <summary>
    ///  清空购买信息
    /// </summary>
    public void Clear()
    {
        shopDataDic.Clear();
    }
}
