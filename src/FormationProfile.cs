/*
 * Builds a fleet view from one team record: each ship id in the record is looked up through
 * UserManager, and the matching ship profiles are kept in a list. SetFormationProfile is the only
 * place that list is filled. It also writes each ship's position onto the ship and marks the ship
 * as on expedition when the record says so. Every fleet total is recomputed from the current ships
 * each time it is read, so the totals follow later changes to those ships.
 */
using UnityEngine;
using NetProto;
using System.Collections.Generic;
using Game;
using Game.Config;

/// <summary>
/// Groups the owned ships of one team record and exposes fleet totals summed over them.
/// </summary>
public class FormationProfile {

    public FormationProfile(Proto.team_info info)
    {
        // The constructor goes through the same path used for later refreshes, so a new instance
        // and a refreshed one end up in the same state.
        SetFormationProfile(info);
    }
    /// <summary>
    /// ChooseFormation writes straight into this stored record, and FormationId reads from it.
    /// </summary>
    private Proto.team_info teamInfo;

    /// <summary>
    /// Copied from the record in SetFormationProfile. The setter changes only this flag and touches
    /// neither the record nor the ships.
    /// </summary>
    private bool expedition;
    
    /// <summary>
    /// SetFormationProfile does not reset this value, so it survives a refresh. Ships added by that
    /// refresh keep their own expedition time until the setter runs again.
    /// </summary>
    private float expeditionTime;

    /// <summary>
    /// WarShipProfile is a class, so this list holds the same profile objects that UserManager
    /// returns. Position and state set here show up on those shared ships.
    /// </summary>
    private List<WarShipProfile> warshipGroup = new List<WarShipProfile>();


    public byte ChooseFormation
    { 
        get { return teamInfo.formationNo; }  
        set { teamInfo.formationNo = value;}
    }

    public bool Expedition
    {
        get {
            return expedition;
        }
        set {
            expedition = value;
        }
    }

    public float ExpeditionTime
    {
        get { return expeditionTime; }
        set { 
           expeditionTime = value;
           // The expedition time is pushed to every ship so each one holds the same value.
           for (int i=0;i<this.warshipGroup.Count;i++)
           {
               this.warshipGroup[i].ExpeditionTime = value;
           }
        }
    }

    public byte FormationId 
    {
        get
        {
            return teamInfo.teamNo;
        }
    }

    public List<WarShipProfile> WarshipGroup
    {
        get { return warshipGroup; }
    }

    public void SetFormationProfile(Proto.team_info info) {
        this.teamInfo = info;
        // The ship list is rebuilt from scratch, and ids with no owned ship are skipped.
        this.warshipGroup.Clear ();
        this.expedition = info.isExpedition;
        for (int i = 0; i < teamInfo.warshipConfig.Length; i++) {
            WarShipProfile warShip = UserManager.Instance.GetShipData(teamInfo.warshipConfig[i].warshipId);
            if (warShip != null) {
                //设置阵位
                if (info.teamNo >= 200)
                {
                    // Team numbers 200 and above store the slot in the PvP position. For example,
                    // team 201 sets PvpPitNum and team 3 sets PitNum.
                    warShip.PvpPitNum = teamInfo.warshipConfig[i].position;
                }
                else
                {
                    warShip.PitNum = teamInfo.warshipConfig[i].position;
                }
               

                this.warshipGroup.Add (warShip);
                
                // Ships are only switched into the expedition state here; a record with
                // isExpedition false leaves their current state unchanged.
                if (info.isExpedition)
                {
                    warShip.CurrentSelfState = EnumOwnedShipState.Expedition;
                }
            }
        }
    }


    /// <summary>
    /// 当前血量
    /// </summary>
    public int CurHp
    {
        get
        {
            int total = 0;
            // An empty group gives a total of 0. The same holds for every summed total below.
            for (int i=0; i<this.warshipGroup.Count; i++)
            {
                total += this.warshipGroup[i].CurrentHp;
            }
            return total;
        }
    }

    /// <summary>
    /// 最大血量
    /// </summary>
    public int MaxHp
    {
        get
        {
            int total = 0;
            for (int i = 0; i < this.warshipGroup.Count; i++)
            {
                total += this.warshipGroup[i].MaxHp;
            }
            return total;
        }
    }
    /// <summary>
    /// 低于设定血量百分比
    /// </summary>
    public bool IsHurt
    {
        get
        {
            for (int i = 0; i < this.warshipGroup.Count; i++)
            {
                // The health ratio is compared with a config percentage, e.g. a value of 30 flags
                // any ship below 30% health.
                float its = (float)(warshipGroup[i].CurrentHp) / warshipGroup[i].MaxHp;
                ConstConfig cf = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstHumanLifeLine");
                // The config value is a percentage. For example, 30 with a ship at 250 of 1000
                // health gives 0.25 < 0.30, which returns true.
                if (its < cf.value*0.01f)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 是否有战舰燃油量弹药为0
    /// </summary>
    public bool IsLittleFuel
    {
        get
        {
            for (int i = 0; i < this.warshipGroup.Count; i++)
            {
                // A single ship at zero ammo or zero fuel is enough to flag the whole fleet.
                if (warshipGroup[i].CurAmmo <= 0 || warshipGroup[i].CurOil <= 0)
				{
					return true;
				}
            }
            return false;
        }
    }


    /// <summary>
    /// 战斗力
    /// </summary>
    public int FightValue
    {
        get
        {
            int total = 0;
            for (int i = 0; i < this.warshipGroup.Count; i++)
            {
                // Each ship's own fighting capacity is added as an int.
                total += this.warshipGroup[i].GetFightingCapacity();
            }
            return total;
        }
    }

    /// <summary>
    /// 最大弹药
    /// </summary>
    public int MaxAmmo
    {
        get
        {
            int total = 0;
            for (int i = 0; i < this.warshipGroup.Count; i++)
            {
                total += this.warshipGroup[i].Ammo;
            }
            return total;
        }
    }

    /// <summary>
    /// 当前弹药
    /// </summary>
    public int CurAmmo
    {
        get
        {
            int total = 0;
            for (int i = 0; i < this.warshipGroup.Count; i++)
            {
                // Each ship's value is cast to int before it is added, so every ship's fraction is
                // dropped separately rather than once on the sum.
                total += (int)(this.warshipGroup[i].CurAmmo);
            }
            return total;
        }
    }

    /// <summary>
    /// 最大油量
    /// </summary>
    public int MaxOil
    {
        get
        {
            int total = 0;
            for (int i = 0; i < this.warshipGroup.Count; i++)
            {
                total += this.warshipGroup[i].Oil;
            }
            return total;
        }
    }

    /// <summary>
    /// 当前油量
    /// </summary>
    public int CurOil
    {
        get
        {
            int total = 0;
            for (int i = 0; i < this.warshipGroup.Count; i++)
            {
                total += (int)(this.warshipGroup[i].CurOil);
            }
            return total;
        }
    }

    /// <summary>
    /// 最大载机量
    /// </summary>
    public int MaxPlane
    {
        get
        {
            int total = 0;
            for (int i = 0; i < this.warshipGroup.Count; i++)
            {
                // This sums each ship's current plane capacity, not a config maximum.
                total += this.warshipGroup[i].CurrentShipMaxPlane;
            }
            return total;
        }
    }

    /// <summary>
    /// 当前载机量
    /// </summary>
    public int CurPlane
    {
        get
        {
            int total = 0;
            for (int i = 0; i < this.warshipGroup.Count; i++)
            {
                total += this.warshipGroup[i].CurrentPlaneNum;
            }
            return total;
        }
    }

    public bool isRepair()
    {
        // Returns true as soon as any one ship is in the Repairing state; an empty group returns
        // false.
        for(int i=0; i<this.warshipGroup.Count; i++)
        {
            if(this.warshipGroup[i].CurrentSelfState == EnumOwnedShipState.Repairing)
                return true;
        }
        return false;
    }
}
