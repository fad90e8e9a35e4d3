/*
 * Stores team lineups built from server team_info records. Teams numbered below 200 go to the
 * normal table and the rest to the PvP table, and a repeated number updates the existing
 * FormationProfile in place. Both list getters fill and return one shared list, so each call
 * overwrites what the other returned. Ship lookups scan the normal teams ship by ship, in the
 * dictionary's enumeration order.
 */
using System.Collections.Generic;
using Game.Config;
using NetProto.Proto;

/// <summary>
/// 传进来第0个编队数据和传过来的第一个编队数据是相同的，并没有板坞第0队
/// </summary>
public class FormationData
{
    /// <summary>
    /// Normal teams keyed by team number, including the duplicate entry 0.
    /// </summary>
    private Dictionary<byte, FormationProfile> m_DicWarShipFormation = new Dictionary<byte, FormationProfile>();
    private Dictionary<byte, FormationProfile> m_PvpDicFormation = new Dictionary<byte, FormationProfile>();
    /// <summary>
    /// Shared output buffer for GetFormationList and GetPvpFormationList.
    /// </summary>
    private List<FormationProfile> formationList = new List<FormationProfile>();

    /// <summary>
    /// 获取指定编队数据
    /// </summary>
    public FormationProfile GetFormationProfile(byte id)
    {
        // Returns null when no team has that number.
        FormationProfile formationProfile = null;
        this.m_DicWarShipFormation.TryGetValue(id, out formationProfile);
        return formationProfile;
    }

    /// <summary>
    /// 获取指定编队数据
    /// </summary>
    public FormationProfile GetPvpFormationProfile(byte id)
    {
        FormationProfile formationProfile = null;
        this.m_PvpDicFormation.TryGetValue(id, out formationProfile);
        return formationProfile;
    }

    /// <summary>
    /// 判断舰队是否处于板坞中
    /// </summary>
    public bool HasFleetInDock(string constructIDStr)
    {
        // byte.Parse throws when the string is not a whole number from 0 to 255.
        byte constructIdByte = byte.Parse(constructIDStr);
        return this.m_DicWarShipFormation.ContainsKey(constructIdByte);
    }

    /// <summary>
    /// Routes on teamNo: for example, 5 lands in the normal table and 201 in the PvP table.
    /// </summary>
    public void AddFormation(team_info teamInfo)
    {
        if (teamInfo.teamNo < 200)
        {
            if (!this.m_DicWarShipFormation.ContainsKey(teamInfo.teamNo))
            {
                FormationProfile profile = new FormationProfile(teamInfo);
                this.m_DicWarShipFormation.Add(teamInfo.teamNo, profile);
            }
            else
            {
                this.m_DicWarShipFormation[teamInfo.teamNo].SetFormationProfile(teamInfo);
            }
        }
        else
        {
            if (!this.m_PvpDicFormation.ContainsKey(teamInfo.teamNo))
            {
                FormationProfile profile = new FormationProfile(teamInfo);
                this.m_PvpDicFormation.Add(teamInfo.teamNo, profile);
            }
            else
            {
                this.m_PvpDicFormation[teamInfo.teamNo].SetFormationProfile(teamInfo);
            }
        }
    }

    /// <summary>
    /// Always writes to the PvP table, whatever the team number.
    /// </summary>
    public void AddPvPFormation(team_info teamInfo)
    {
        if (!this.m_PvpDicFormation.ContainsKey(teamInfo.teamNo))
        {
            FormationProfile profile = new FormationProfile(teamInfo);
            this.m_PvpDicFormation.Add(teamInfo.teamNo, profile);
        }
        else
        {
            this.m_PvpDicFormation[teamInfo.teamNo].SetFormationProfile(teamInfo);
        }
    }

    /// <summary>
    /// Returns the shared buffer; any list obtained earlier from either getter now holds the normal
    /// teams.
    /// </summary>
    public List<FormationProfile> GetFormationList()
    {
        formationList.Clear();
        var els = this.m_DicWarShipFormation.Values.GetEnumerator();
        while (els.MoveNext())
        {
            formationList.Add(els.Current);
        }
        els.Dispose();
        return formationList;
    }

    public List<FormationProfile> GetPvpFormationList()
    {
        formationList.Clear();
        var els = this.m_PvpDicFormation.Values.GetEnumerator();
        while (els.MoveNext())
        {
            formationList.Add(els.Current);
        }
        els.Dispose();
        return formationList;
    }

    /// <summary>
    /// Calling this refills the shared buffer, so a list held from GetPvpFormationList changes to
    /// the normal teams.
    /// </summary>
    public bool IsInFormation(ulong id)
    {
        bool isIn = false;
        List<FormationProfile> temp = this.GetFormationList();
        int formationLength = temp.Count;
        for (int i = 0; i < formationLength; i++)
        {
            int warshipLength = temp[i].WarshipGroup.Count;
            for (int j = 0; j < warshipLength; j++)
            {
                if (temp[i].WarshipGroup[j].InstanceId == id)
                {
                    isIn = true;
                    break;
                }
            }
            if (isIn)
            {
                break;
            }
        }
        return isIn;
    }

    /// <summary>
    /// Returns the FormationId of the first team found holding the ship, or -1 when none does. The
    /// duplicate team 0 may match before the team it mirrors.
    /// </summary>
    public int GetTeamNumByShipID(ulong shipID)
    {
        List<FormationProfile> temp = this.GetFormationList();

        for (int i = 0; i < temp.Count; i++)
        {
            int warshipLength = temp[i].WarshipGroup.Count;
            for (int j = 0; j < warshipLength; j++)
            {
                if (temp[i].WarshipGroup[j].InstanceId == shipID)
                {
                    return temp[i].FormationId;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Subtracts one for entry 0, which duplicates entry 1. Example: stored keys 0, 1, 2 and 3 give
    /// 3.
    /// </summary>
    public int GetFormationNum()
    {
        return m_DicWarShipFormation.Count - 1;
    }

    /// <summary>
    /// Empties the normal table and the shared buffer; the PvP table keeps its entries.
    /// </summary>
    public void Clear()
    {
        m_DicWarShipFormation.Clear();
        formationList.Clear();
    }

}
