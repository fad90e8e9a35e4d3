/*
 * Tracks handbook state on the client: which ship types are owned and by which ship instances, the
 * claim state of three reward slots per handbook entry, and which ship types are newly acquired.
 * AddOwnShipId loads owned types in bulk from server handbook records plus the local ship list,
 * while ChangeOwnShipId adds single ships as they arrive and records each type's first appearance
 * in NewShipList. Reward slots are created by InitAddHandbookRewardInfo or AddHandbookRewardInfo,
 * and only then can ChangeRewardStateInfo mark one claimed, since it ignores ids with no entry.
 * Clear empties all three collections.
 */
using System.Collections.Generic;
using NetProto.Proto;

public class IllustrateHandbookData
{
    //图鉴拥有的船坞Id
    private Dictionary<uint, OwnShipInfo> ownShipIdDic = new Dictionary<uint, OwnShipInfo>();
    /// <summary>
    /// Returns the live dictionary, so changes made by callers change this object's state.
    /// </summary>
    public Dictionary<uint, OwnShipInfo> OwnShipIdDic
    {
        get
        {
            return ownShipIdDic;
        }
    }

    /// <summary>
    /// Keyed by handbook entry id; each slot with index n sits at list position n - 1, which the
    /// reward methods rely on when they index the list.
    /// </summary>
    private Dictionary<int, RewardBtnState> rewardBtnStateDic = new Dictionary<int, RewardBtnState>();

    public Dictionary<int, RewardBtnState> RewardBtnStateDic
    {
        get
        {
            return rewardBtnStateDic;
        }
    }

    /// <summary>
    /// Filled only by ChangeOwnShipId and emptied only by Clear.
    /// </summary>
    private List<NewShipInfo> newShipList=new List<NewShipInfo>();
    public List<NewShipInfo> NewShipList {
        get { return newShipList; }
    }

    /// <summary>
    /// A type id of 0 is ignored. Only the first ship of a type creates a NewShipInfo. During
    /// login, that entry is added with empty ids.
    /// </summary>
    public void ChangeOwnShipId(ulong warshipId, uint warshipTid,bool isLogin=true)
    {
        if (warshipTid==0)
        {
            return;
        }
        if (!ownShipIdDic.ContainsKey(warshipTid))
        {
            // Level is left at its default of 0 here; only AddOwnShipId sets it.
            OwnShipInfo shipNew = new OwnShipInfo();
            shipNew.insIdList = new List<ulong>();
            shipNew.id = (int) warshipTid;
            shipNew.insIdList.Add(warshipId);
            ownShipIdDic.Add(warshipTid, shipNew);

            //添加新船信息
          
                NewShipInfo shipInfo = new NewShipInfo();
                // At login configId and insId stay 0, so the entry marks a new type without naming
                // it.
                if (!isLogin)
                {
                    shipInfo.configId = warshipTid;
                    shipInfo.insId = warshipId;
                }

                newShipList.Add(shipInfo);
          
        }
        else
        {
            OwnShipInfo shipinfo = ownShipIdDic[warshipTid];
            bool isInShip = false;
            // Linear scan of the type's instance ids, so a ship reported twice is stored once.
            for (int i = 0; i < shipinfo.insIdList.Count; i++)
            {
                if (shipinfo.insIdList[i] == warshipId)
                {
                    isInShip = true;
                    break;
                }
            }

            // Instance ids within a type are kept unique.
            if (!isInShip)
            {
                shipinfo.insIdList.Add(warshipId);
            }
        }
    }

    /// <summary>
    /// index is 1-based (1 to 3), matching rewardBtnList. Any other value throws.
    /// </summary>
    public void ChangeRewardStateInfo(int id,int index)
    {
        // An unknown id is ignored rather than creating an entry.
        if (rewardBtnStateDic.ContainsKey(id))
        {
            RewardBtnState state = rewardBtnStateDic[id];
            // RewardItemInfo is a class, so editing info changes the stored slot. For example,
            // index 2 reads list element 1.
            RewardItemInfo info = state.rewardBtnList[index - 1];
            info.index = index;
            info.isGet = true;
        }
    }

    /// <summary>
    /// Instance ids come from the current local ship list, and an existing entry is replaced as a
    /// whole.
    /// </summary>
    public void AddOwnShipId(handbook[] shiphandbook)
    {
        for (int i = 0; i < shiphandbook.Length; i++)
        {
            // A fresh object per record, so earlier instance ids for this type are replaced, not
            // merged.
            OwnShipInfo shipInfo = new OwnShipInfo();
            shipInfo.id = (int) shiphandbook[i].shiptid;
            shipInfo.level = shiphandbook[i].shiplv;
            shipInfo.insIdList = new List<ulong>();

            // For example, shiptid 5 with two local ships of config 5 gives those two ids; with
            // none, the type is still recorded with an empty list.
            List<WarShipProfile> shipArry =
                Singleton<UserManager>.Instance.GetWarShipListByConfigId((int) shiphandbook[i].shiptid);
            for (int j = 0; j < shipArry.Count; j++)
            {
                shipInfo.insIdList.Add(shipArry[j].InstanceId);
            }

            if (ownShipIdDic.ContainsKey((uint) shipInfo.id))
            {
                ownShipIdDic[(uint) shipInfo.id] = shipInfo;
            }
            else
            {
                ownShipIdDic.Add((uint) shipInfo.id, shipInfo);
            }
        }
    }

    /// <summary>
    /// Each collection entry always has three reward slots, indexed 1 to 3, all starting as not
    /// claimed.
    /// </summary>
    public void InitAddHandbookRewardInfo(int id)
    {
        // An existing entry is left as is, so a repeat call does not reset claimed slots.
        if (!rewardBtnStateDic.ContainsKey(id))
        {
            RewardBtnState info = new RewardBtnState();
            info.rewardBtnList = new List<RewardItemInfo>();
            info.id = id;
            for (int m = 1; m <= 3; m++)
            {
                RewardItemInfo item = new RewardItemInfo();
                item.index = m;
                item.isGet = false;

                info.rewardBtnList.Add(item);
            }

            rewardBtnStateDic.Add(id, info);
        }
        
    }

    /// <summary>
    /// A slot is claimed when its index appears in pos. For example, pos {1,3} marks slots 1 and 3.
    /// Existing entries are overwritten in place.
    /// </summary>
    public void AddHandbookRewardInfo(shipbookstatusinfo[] pickingStatus)
    {
        for (int i = 0; i < pickingStatus.Length; i++)
        {
            shipbookstatusinfo temp = pickingStatus[i];

            if (!rewardBtnStateDic.ContainsKey(temp.id))
            {
                RewardBtnState info = new RewardBtnState();
                info.rewardBtnList = new List<RewardItemInfo>();
                info.id = temp.id;

                // Slots are built in order 1 to 3, keeping each slot at list position index - 1.
                for (int k = 1; k <= 3; k++)
                {
                    RewardItemInfo item = new RewardItemInfo();
                    bool claimed = false;
                    item.index = k;
                    // Values in pos outside 1 to 3 never match, and an empty pos leaves all three
                    // slots unclaimed.
                    for (int j = 0; j < temp.pos.Length; j++)
                    {
                        if (k == temp.pos[j])
                        {
                            claimed = true;
                            break;
                        }
                    }

                    item.isGet = claimed;

                    info.rewardBtnList.Add(item);
                }
                rewardBtnStateDic.Add(temp.id, info);
            }
            else
            {
                RewardBtnState info = rewardBtnStateDic[temp.id];
                List<RewardItemInfo> tempList = info.rewardBtnList;
                for (int k = 1; k <= 3; k++)
                {
                    // Assumes the stored list has three slots, which both creating methods
                    // guarantee.
                    RewardItemInfo item = tempList[k - 1];
                    bool claimed = false;
                    item.index = k;
                    for (int j = 0; j < temp.pos.Length; j++)
                    {
                        if (k == temp.pos[j])
                        {
                            claimed = true;
                            break;
                        }
                    }

                    // A slot claimed earlier but missing from pos becomes unclaimed again.
                    item.isGet = claimed;
                }
            }
        }
    }

    /// <summary>
    /// 清空数据Dictionary
    /// </summary>
    public void Clear()
    {
        ownShipIdDic.Clear();
        rewardBtnStateDic.Clear();
        // NewShipList is emptied along with the dictionaries, so new-ship records do not carry
        // over.
        newShipList.Clear();
    }
}

/// <summary>
/// Owned ship type: id is the type id and insIdList holds the instance ids of ships of that type.
/// </summary>
public class OwnShipInfo
{
   public List<ulong> insIdList;//实例化Id
    public int id;
    public int level;//英雄等级
}

/// <summary>
/// Reward slots for one handbook entry, keyed by the same id in rewardBtnStateDic.
/// </summary>
public class RewardBtnState
{
    public int id;
    public List<RewardItemInfo> rewardBtnList;
}

public class RewardItemInfo
{
    public int index;

    public bool isGet;
    public bool isCanGet;
}

/// <summary>
/// Both fields are 0 for types recorded during login.
/// </summary>
public class NewShipInfo
{
    public uint configId;
    public ulong insId;
}
