/*
 * Presents an opponent from a PvP match message as an IUserInfoUnit: name, level, icon and rating
 * come straight from the message, while the constructor builds building and ship profile lists and
 * totals the resources stored in buildings by item. Each building's resource item comes from its
 * ConstructionConfig, and its stored amount is added to an entry with the same ItemId or appended
 * as a new entry.
 */
using System.Collections.Generic;
using NetProto.Proto;
using Game.Config;

public class MatchEnemyUnit : IUserInfoUnit
{
    public npvp_match_info nPVP_match_info;

    List<BuildingProfile> buildList = new List<BuildingProfile>();
    List<WarShipProfile> shipList = new List<WarShipProfile>();

    /// <summary>
    /// One entry per ItemId, holding the summed stored amount.
    /// </summary>
    List<BuildConsumptionData> allResList = new List<BuildConsumptionData>();

    public MatchEnemyUnit(npvp_match_info info)
    {
        CreateInfo(info);
    }

    public string Name
    {
        get
        {
            return nPVP_match_info.nickname;
        }
    }

    public int Level
    {
        get
        {
            return nPVP_match_info.level;
        }
    }

    public uint FigureId
    {
        get
        {
            return nPVP_match_info.headicon; 
        }
    }

    public int PortScore
    {
        get
        {
            return nPVP_match_info.baserating;
        }
    }

    public List<BuildingProfile> BuildInfoList
    {
        get
        {
            return buildList;
        }
    }

    public List<WarShipProfile> WarShipInfoList
    {
        get
        {
            return shipList;
        }
    }

    public List<BuildConsumptionData> AllResList
    {
        get
        {
            return allResList;
        }
    }

    void CreateInfo(npvp_match_info info)
    {
        nPVP_match_info = info;

        allResList.Clear();
        for (int i = 0; i < info.constructions.Length; i++)
        {
            TempBuildingProfile build = new TempBuildingProfile(info.constructions[i]);
            //资源累加
            ConstructionConfig buildData = DataCenter.Instance.GetConfigData<ConstructionConfig>(build.ConfigId);
            // Buildings without a config or resource still join buildList; they just add no
            // resource.
            if (buildData != null && buildData.Resours != null)
            {
                BuildConsumptionData resData = new BuildConsumptionData();
                resData.ItemId = buildData.Resours.ItemId;
                resData.ItemQuantity = (int)info.constructions[i].constructionStoreRes;
                // New entries are added only when no entry had the ItemId and the ItemId is
                // non-zero; two buildings storing 100 and 50 of item 5 yield one entry of 150.
                if (resData != null && !CheckAndCaculateRes(resData))
                {
                    if (resData.ItemId != 0)
                    {
                        allResList.Add(resData);
                    }
                }
            }

            buildList.Add(build);
        }

        for (int i = 0; i < info.shipsEnemy.Length; i++)
        {
            TempShipProfile ship = new TempShipProfile(info.shipsEnemy[i], true);
            shipList.Add(ship);
        }
    }

    /// <summary>
    /// Linear search; true means the amount was merged into an existing entry.
    /// </summary>
    bool CheckAndCaculateRes(BuildConsumptionData res)
    {
        for (int i = 0; i < allResList.Count; i++)
        {
            if (allResList[i].ItemId == res.ItemId)
            {
                allResList[i].ItemQuantity += res.ItemQuantity;
                return true;
            }
        }
        return false;
    }
}
