/*
 * Holds short-lived match state: the current match_info, the base_match_info and a list of reward
 * ships. RewardShipList returns the live list, so callers fill it directly.
 */
using System.Collections.Generic;
using NetProto.Proto;
using UnityEngine;

public class TempData
{
    List<Game.Config.RewardShip> rewardShipList = new List<Game.Config.RewardShip>();
    NetProto.Proto.match_info matchInfo;
    public NetProto.Proto.match_info MatchInfo
    {
        get
        {
            return matchInfo;
        }
        set
        {
            matchInfo = value;
        }
    }
    public List<Game.Config.RewardShip> RewardShipList
    {
        get
        {
            return rewardShipList;
        }
    }

     NetProto.Proto.base_match_info baseMatchInfo;

    public NetProto.Proto.base_match_info BaseMatchInfo 
    {
        get
        {
            return baseMatchInfo;
        }
        set
        {
            baseMatchInfo = value;
        }
    }

    /// <summary>
    /// Only the reward list is emptied; both match infos stay as they are.
    /// </summary>
    public void ClearRewardShips()
    {
        rewardShipList.Clear();
    }

    /// <summary>
    /// Resets all three members: both match infos become null and the reward list is emptied but
    /// kept as the same instance.
    /// </summary>
    public void Clear()
    {
        matchInfo = null;
        if(rewardShipList != null)
            rewardShipList.Clear();
        baseMatchInfo = null;
    }
}
