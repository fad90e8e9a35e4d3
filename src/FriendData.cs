/*
 * Keeps the friend records received from the server, a blacklist of ids, and each friend's chat
 * history, capped at kMessageCountMax entries with the oldest dropped first. Clear empties friends
 * and chat history but leaves the blacklist.
 */
using System.Collections.Generic;
using NetProto.Proto;
using System;
using System.Linq;
using UnityEngine;

public class FriendData
{
    //好友对象信息<好友id, 是网络端数据>
    private Dictionary<ulong, friend_info> friendDataDic = new Dictionary<ulong, friend_info>();
    /// <summary>
    /// Returns the live dictionary rather than a copy.
    /// </summary>
    public Dictionary<ulong, friend_info> FriendDataDic
    {
        get { return friendDataDic; }
    }

    //私聊信息<好友id,好友对象>
    public const int kMessageCountMax = 100;        //最大私聊数量
    private Dictionary<ulong, LinkedList<MessageData>> messageDataDictionary = new Dictionary<ulong, LinkedList<MessageData>>();

    //黑名单列表
    private List<ulong> blackfriendList = new List<ulong>();
    public List<ulong> BlackfriendDic
    {
        get { return blackfriendList; }
    }

    /// <summary>
    /// 添加添加好友数据(已存在会刷新)
    /// </summary>
    public void AddFriendData(friend_info info)
    {
        friend_info tempInfo = null;
        if (friendDataDic.TryGetValue(info.id, out tempInfo))
        {
            friendDataDic[info.id] = info;
        }
        else
        {
            friendDataDic.Add(info.id, info);
        }
    }

    /// <summary>
    /// Skips ids already listed, so the list holds no duplicates.
    /// </summary>
    public void AddBlackFriendData(ulong id)
    {
        if (!blackfriendList.Contains(id))
        {
            blackfriendList.Add(id);
        }
    }
    /// <summary>
    /// 删除好友数据
    /// </summary>
    public void DelectFriendData(ulong id)
    {
        friend_info tempInfo = null;
        if (friendDataDic.TryGetValue(id, out tempInfo))
        {
            friendDataDic.Remove(id);
        }
    }

    /// <summary>
    /// 删除黑名单数据中指定好友
    /// </summary>
    /// <param name="id"></param>
    public void DelectBlackFriendData(ulong id)
    {
        if (blackfriendList.Contains(id))
        {
            blackfriendList.Remove(id);
        }
    }

    /// <summary>
    /// 获取指定密友的聊天信息列表
    /// </summary>
    public LinkedList<MessageData> GetMessageDataLinkedList(ulong userId)
    {
        // Returns null for a user with no stored messages.
        LinkedList<MessageData> tempData = null;
        messageDataDictionary.TryGetValue(userId, out tempData);
        return tempData;
    }

    /// <summary>
    /// 添加离线留言
    /// </summary>
    public void AddOfflineMsg(MessageData messageData, ulong userId)
    {
        // Creates the list on first use. At 100 entries the oldest is removed before appending, so
        // the count stays at 100.
        if (!messageDataDictionary.ContainsKey(userId))
        {
            messageDataDictionary.Add(userId, new LinkedList<MessageData>());
        }
        LinkedList<MessageData> tempData = null;
        if (messageDataDictionary.TryGetValue(userId, out tempData))
        {
            if (tempData.Count >= kMessageCountMax)
            {
                tempData.RemoveFirst();
            }
            tempData.AddLast(messageData);
        }
    }

    /// <summary>
    /// 清空数据Dictionary
    /// </summary>
    public void Clear()
    {
        friendDataDic.Clear();
        messageDataDictionary.Clear();
    }
}
