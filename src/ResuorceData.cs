/*
 * Keeps a count of each resource or item the player holds, keyed by item ID, and answers amount
 * queries. AddResDic and RemoveResourceAmount change the counts. The warehouse and gift queries
 * filter those IDs through each item's ItemConfig type from DataCenter. Clear empties all counts.
 */
using System;
using System.Collections.Generic;
using Game.Config;
using NetProto;
using UnityEngine;

public class ResuorceData
{
    /// <summary>
    /// An ID is removed when its count reaches zero through RemoveResourceAmount, so a missing key
    /// and a count of 0 read the same.
    /// </summary>
    private Dictionary<uint, int> resourceDic = new Dictionary<uint, int>();
    public ResuorceData()
    { }

    /// <summary>
    /// 获取物品类型数量
    /// </summary>
    /// <returns></returns>
    public int GetResouceAmount(uint itemID)
    {
        // Returns 0 for IDs that were never added, because TryGetValue leaves value at its
        // default.
        int value = 0;
        resourceDic.TryGetValue(itemID, out value);
        return value;
    }

    /// <summary>
    /// 移除资源，如货币，基建资源,道具等
    /// </summary>
    /// <param name="itemID">ID</param>
    /// <param name="num">移除的num数量，-1代表清空该类物品</param>
    public void RemoveResourceAmount(uint itemID, int num)
    {
        // Unknown IDs only log a warning; the dictionary is left unchanged.
        if (!resourceDic.ContainsKey(itemID))
        {
            UDebug.LogWarning(string.Format("数据错误,{0}物品不存在与背包中！", itemID));
            return;
        }
        int count = GetResouceAmount(itemID);
        count -= num;
        // Traced with a stored count of 5: num 3 leaves 2, num 5 removes the entry, num 7 gives -2
        // so only a warning is logged and 5 stays, and num -1 removes the entry whatever its
        // count.
        if (num == -1)
        {
            resourceDic.Remove(itemID);
        }
        else if (count < 0)
        {
            UDebug.LogWarning(string.Format("数据错误{0}数量不能为负数{1}", itemID, num));
        }
        else if (count == 0)
        {
            resourceDic.Remove(itemID);
        }
        else
        {
            resourceDic[itemID] = count;
        }
    }
    public List<uint> GetItemWarehouse()
    {
        // The keys are copied into an array first, so the loop reads from a fixed snapshot. IDs
        // are cast to int for the config lookup, and IDs with no ItemConfig are skipped.
        int total = resourceDic.Count;
        uint[] ids = new uint[total];
        resourceDic.Keys.CopyTo(ids, 0);
        List<uint> ret = new List<uint>();
        for (int i = 0; i < total; i++)
        {
            ItemConfig item = DataCenter.Instance.GetConfigData<ItemConfig>((int)ids[i]);
            if (item != null)
            {
                // Only "Res" and "Item" types with a positive count are listed, so a negative
                // stored count never appears.
                if (item.itemType == "Res" || item.itemType == "Item")
                {
                    if (resourceDic[ids[i]] > 0)
                    {
                        ret.Add(ids[i]);
                    }
                }
            }
        }
        return ret;
    }
    //获取宿舍礼物配置ID
    public List<uint> GetItemGift()
    {
        var binlist = new List<uint>(resourceDic.Keys);
        List<uint> belist = new List<uint>();
        for (int i = 0; i < binlist.Count; i++)
        {
            ItemConfig item = DataCenter.Instance.GetConfigData<ItemConfig>((int)binlist[i]);
            // As in GetItemWarehouse, IDs without an ItemConfig are skipped.
            if (item != null && item.itemType == "DormGift")
            {
                if (resourceDic[binlist[i]] > 0)
                    belist.Add(binlist[i]);
            }
        }
        return belist;
    }

    /// <summary>
    /// For a known ID the stored count is increased by iItemNum, so a negative iItemNum lowers it.
    /// A new ID is inserted with iItemNum as its count.
    /// </summary>
    public void AddResDic(uint iItemID, int iItemNum)
    {
        int maxValue = -1;
        bool key = resourceDic.ContainsKey(iItemID);
        if (key)
        {
            int old = resourceDic[iItemID];
            old += iItemNum;
            if (maxValue == -1 || old < maxValue)
            {
                resourceDic[iItemID] = old;
            }
            else
            {
                iItemNum = maxValue - resourceDic[iItemID];
                resourceDic[iItemID] = maxValue;

            }
        }
        else
        {
            if (maxValue != -1 && iItemNum > maxValue)
            {
                iItemNum = maxValue;
            }
            resourceDic.Add(iItemID, iItemNum);
        }
    }

    public void Clear()
    {
        resourceDic.Clear();
    }
}
