/*
 * Keeps the player's accessories as profiles keyed by instance id, in a main dictionary fed by
 * AddAccessories and a second one fed by AddAccessoriesInfoDicPVPSync. A lookup by id falls back
 * from the first dictionary to the second. The list queries scan only the main dictionary by state
 * and refill one of two reused lists, so a returned list is overwritten by the next call of the
 * same query. Clear empties the main dictionary and both lists.
 */
using System.Collections.Generic;
using NetProto.Proto;
using UnityEngine;

public class AccessoriesData
{
    private Dictionary<ulong, AccessoriesProfile> m_DicAccessoriesInfo = new Dictionary<ulong, AccessoriesProfile>();
    private Dictionary<ulong, AccessoriesProfile> m_DicAccessoriesInfo_PVPSync = new Dictionary<ulong, AccessoriesProfile>();
    private List<AccessoriesProfile> tempList = new List<AccessoriesProfile>();
    private List<AccessoriesProfile> allAccessoriesList = new List<AccessoriesProfile>();
    public void AddAccessories(accessories_info accessoriesInfo)
    {
        // A template id of zero means the accessory is gone, so it is dropped from the main
        // dictionary instead of stored. A known id is updated in place and keeps the same profile
        // object.
        if (accessoriesInfo.acs_tid != 0)
        {
            if (!m_DicAccessoriesInfo.ContainsKey(accessoriesInfo.acs_id))
            {
                AccessoriesProfile accessoriesProfile = new AccessoriesProfile(accessoriesInfo);
                // The entry is keyed by the profile's InstanceID, while the check above and later
                // updates look it up by acs_id.
                m_DicAccessoriesInfo.Add(accessoriesProfile.InstanceID, accessoriesProfile);
            }
            else
            {
                m_DicAccessoriesInfo[accessoriesInfo.acs_id].SetAccessoriesProfile(accessoriesInfo);
            }
        }
        else
        {
            if (m_DicAccessoriesInfo.ContainsKey(accessoriesInfo.acs_id))
            {
                m_DicAccessoriesInfo.Remove(accessoriesInfo.acs_id);
            }
        }
    }
    public void AddAccessoriesInfoDicPVPSync(accessories_info accessoriesInfo)
    {
        // Unlike AddAccessories, a zero template id is simply ignored here.
        if (accessoriesInfo.acs_tid != 0)
        {
            if (!m_DicAccessoriesInfo_PVPSync.ContainsKey(accessoriesInfo.acs_id))
            {
                AccessoriesProfile accessoriesProfile = new AccessoriesProfile(accessoriesInfo);
                m_DicAccessoriesInfo_PVPSync.Add(accessoriesProfile.InstanceID, accessoriesProfile);
            }
            else
            {
                m_DicAccessoriesInfo_PVPSync[accessoriesInfo.acs_id].SetAccessoriesProfile(accessoriesInfo);
            }
        }
    }
    public AccessoriesProfile GetAccesoriesProfile(ulong id)
    {
        AccessoriesProfile accessories = null;
        m_DicAccessoriesInfo.TryGetValue(id, out accessories);
        // A miss in the main dictionary sends the lookup to the sync dictionary; null comes back
        // when neither has the id.
        if (accessories == null)
        {
            m_DicAccessoriesInfo_PVPSync.TryGetValue(id, out accessories);
        }
        return accessories;
    }
    public bool RemoveAccesoriesProfile(ulong id)
    {
        AccessoriesProfile accessories = null;
        // Only the main dictionary is searched; returns false when the id is absent.
        if (m_DicAccessoriesInfo.TryGetValue(id, out accessories))
        {
            m_DicAccessoriesInfo.Remove(id);
            return true;
        }
        return false;
    }
    public List<AccessoriesProfile> GetAllAccesoriesProfileList()
    {
        // Reuses one list across calls and collects only profiles in the Idle state.
        allAccessoriesList.Clear();
        foreach (var temp in m_DicAccessoriesInfo.Values)
        {
            if (temp.CurrentState == (int)AccessoriesProfile.State.Idle)
            {
                allAccessoriesList.Add(temp);
            }
        }
        return allAccessoriesList;
    }
    public List<AccessoriesProfile> GetAccesoriesProfileBuildingList()
    {
        tempList.Clear();
        foreach (var temp in m_DicAccessoriesInfo.Values)
        {
            // Both the Building and NeedConfirm states count here; the results go into tempList,
            // which is separate from the Idle list.
            if (temp.CurrentState == (int)AccessoriesProfile.State.Building || temp.CurrentState==(int)AccessoriesProfile.State.NeedConfirm)
            {
                tempList.Add(temp);
            }
        }
        return tempList;
    }
    /// <summary>
    /// Returns true as soon as one profile is in NeedConfirm, and false if none is or the
    /// dictionary is empty.
    /// </summary>
    public bool GetNeedConfirmAccessoriespNum()
    {
        bool needConfirmAccessories = false;       
        foreach (var temp in m_DicAccessoriesInfo.Values)
        {
            if (temp.CurrentState == (int)AccessoriesProfile.State.NeedConfirm)
            {
                needConfirmAccessories = true;
                break;
            }            
        }
        return needConfirmAccessories;
    }
    /// <summary>
    /// Same early-exit scan as the method above, but for the Building state only.
    /// </summary>
    public bool IsAccessoriesBuilding() 
    {
        bool needConfirmAccessories = false;
        foreach (var temp in m_DicAccessoriesInfo.Values)
        {
            if (temp.CurrentState == (int)AccessoriesProfile.State.Building)
            {
                needConfirmAccessories = true;
                break;
            }
        }
        return needConfirmAccessories;
    }
    public void Clear()
    {
        m_DicAccessoriesInfo.Clear();
        tempList.Clear();
        allAccessoriesList.Clear();
    }
}
