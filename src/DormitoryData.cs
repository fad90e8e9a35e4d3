/*
 * Caches dormitory views of players, keyed by user id: ship placements per team, messages, gifts,
 * the unlocked room count and the default room. Each setter creates a FriendInfo on first use and
 * otherwise replaces only its own fields, so data from separate calls collects on one entry. When
 * the id is the local user's, SetDormShipDictionary and SetDormUnLockCount ignore their other
 * arguments and read formations and slot data from UserManager instead. Getters return null or 0
 * for a user with no entry.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Proto;
using UnityEngine;
public class DormitoryData
{
    /// <summary>
    /// Each user id has one FriendInfo, which holds all the dormitory fields read and written
    /// below.
    /// </summary>
    private Dictionary<ulong, FriendInfo> friendInfoDictionary = new Dictionary<ulong, FriendInfo>();

    /// <summary>
    /// 获取指定好友指定编组信息
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, freindshipinfo[]> GetDormShipDictionary(ulong userId)
    {
        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            return friendInfo.dormShipDictionary;
        }
        return null;
    }

    /// <summary>
    /// 获取指定好友留言列表
    /// </summary>
    /// <returns></returns>
    public Message_info[] GetMessageList(ulong userId)
    {
        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            return friendInfo.messageList;
        }
        return null;
    }

    /// <summary>
    /// 获取指定好友已解锁宿舍索引Dic
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, bool> GetDormUnLockDictionary(ulong userId)
    {
        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            return friendInfo.dormUnLockDictionary;
        }
        return null;
    }

    /// <summary>
    /// 获取指定好友解锁宿舍数量
    /// </summary>
    /// <returns></returns>
    public int GetDormUnLockCount(ulong userId)
    {
        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            return friendInfo.dormUnLockCount;
        }
        return 0;
    }

    /// <summary>
    /// 获取指定好友指定宿舍礼物列表
    /// </summary>
    /// <returns></returns>
    public dormgift_info[] GetGiftList(ulong userId)
    {
        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            return friendInfo.giftList;
        }
        return null;
    }

    /// <summary>
    /// 获取指定好友的默认宿舍Id
    /// </summary>
    /// <returns></returns>
    public int GetDefaultDormId(ulong userId)
    {
        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            return friendInfo.defaultDormId;
        }
        return 0;
    }

    /// <summary>
    /// 设置宿舍编组
    /// </summary>
    /// <returns></returns>
    public void SetDormShipDictionary(ulong userId, int teamId = 0, freindshipinfo[] shipList = null, byte defaultDormId = 0)
    {
        Dictionary<int, freindshipinfo[]> dormShipDictionary = new Dictionary<int, freindshipinfo[]>();
        int defaultDormIdTemp;
        if (Singleton<UserManager>.Instance.UserId == userId)
        {
            // For the local user, formations 1 through GetFormationNum() are copied, which skips
            // formation 0; the default room becomes 1.
            for (int i = 1; i <= Singleton<UserManager>.Instance.GetFormationNum(); i++)
            {
                FormationProfile profile = Singleton<UserManager>.Instance.GetFormationProfile((byte)i);
                List<WarShipProfile> warshipList = profile.WarshipGroup;
                freindshipinfo[] friendshipinfoList = new freindshipinfo[warshipList.Count];
                for (int j = 0; j < warshipList.Count; j++)
                {
                    freindshipinfo shipInfo = new freindshipinfo();
                    shipInfo.shipId = warshipList[j].InstanceId;
                    shipInfo.shipTid = warshipList[j].ConfigId;
                    shipInfo.posId = warshipList[j].PitNum;// 宿舍坑位
                    shipInfo.shipLv = (int)warshipList[j].Level;
                    friendshipinfoList[j] = shipInfo;
                }
                // Keys follow the formation number, so a formation with no ships still gets an
                // empty array.
                dormShipDictionary[i] = friendshipinfoList;
            }
            defaultDormIdTemp = 1;
        }
        else
        {
            // For other users only the single teamId passed in is stored, and shipList may be null
            // when left at its default.
            dormShipDictionary[teamId] = shipList;
            defaultDormIdTemp = defaultDormId;
        }

        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            friendInfo.dormShipDictionary = dormShipDictionary;
            friendInfo.defaultDormId = defaultDormIdTemp;
        }
        else
        {
            friendInfo = new FriendInfo();
            friendInfo.dormShipDictionary = dormShipDictionary;
            friendInfo.defaultDormId = defaultDormIdTemp;
            friendInfoDictionary[userId] = friendInfo;
        }
    }

    /// <summary>
    /// 设置好友留言列表
    /// </summary>
    /// <returns></returns>
    public void SetMessageList(ulong userId, Message_info[] messageList)
    {
        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            friendInfo.messageList = messageList;
        }
        else
        {
            friendInfo = new FriendInfo();
            friendInfo.messageList = messageList;
            friendInfoDictionary[userId] = friendInfo;
        }
    }

    /// <summary>
    /// 添加好友留言
    /// </summary>
    public void AddMessage(ulong userId, NetProto.Proto.Message_info message)
    {
        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            // Copies the array into a list, appends the new message, and drops the oldest when the
            // count passes 60. Example: 60 stored messages become 61, and the first is removed,
            // leaving 60.
            List<Message_info> newList = new List<Message_info>(friendInfo.messageList);
            newList.Add(message);
            if (newList.Count > 60)
            {
                newList.RemoveAt(0);
            }
            friendInfo.messageList = newList.ToArray();
        }
        else
        {
            friendInfo = new FriendInfo();
            friendInfo.messageList = new Message_info[] { message };
            friendInfoDictionary[userId] = friendInfo;
        }
    }

    /// <summary>
    /// 设置指定好友解锁宿舍数量
    /// </summary>
    /// <returns></returns>
    public void SetDormUnLockCount(ulong userId, int unLockCount = 0)
    {
        int dormUnLockCount;
        Dictionary<int, bool> dormUnLockDictionary = new Dictionary<int, bool>();

        // The slot total comes from the itemId of the MiscellaneousConfig row with key 16.
        MiscellaneousConfig miscellaneousConfig = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(16);
        int dormSlotCount = miscellaneousConfig.itemId;

        if (Singleton<UserManager>.Instance.UserId == userId)
        {
            // For the local user the count comes from the user's slot data, and unLockCount is
            // ignored.
            dormUnLockCount = Singleton<UserManager>.Instance.SlotInfo.dormRoomnum;
        }
        else
        {
            dormUnLockCount = unLockCount;
        }

        for (int i = 1; i <= dormSlotCount; i++)
        {
            dormUnLockDictionary[i] = i <= dormUnLockCount;
        }

        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            friendInfo.dormUnLockCount = dormUnLockCount;
            friendInfo.dormUnLockDictionary = dormUnLockDictionary;
        }
        else
        {
            friendInfo = new FriendInfo();
            friendInfo.dormUnLockCount = dormUnLockCount;
            friendInfo.dormUnLockDictionary = dormUnLockDictionary;
            friendInfoDictionary[userId] = friendInfo;
        }
    }

    /// <summary>
    /// 设置指定好友指定宿舍礼物列表
    /// </summary>
    /// <returns></returns>
    public void SetGiftList(ulong userId, dormgift_info[] giftList)
    {
        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            friendInfo.giftList = giftList;
        }
        else
        {
            friendInfo = new FriendInfo();
            friendInfo.giftList = giftList;
            friendInfoDictionary[userId] = friendInfo;
        }
    }

    /// <summary>
    /// 获取未读留言数量
    /// </summary>
    /// <returns></returns>
    public int GetMessageUnReadCount(ulong userId)
    {
        int count = 0;
        FriendInfo friendInfo;
        if (friendInfoDictionary.TryGetValue(userId, out friendInfo))
        {
            for (int i = 0; i < friendInfo.messageList.Length; i++)
            {
                if (!friendInfo.messageList[i].leavemessagestatus)
                {
                    count++;
                }
            }
        }
        return count;
    }
}
