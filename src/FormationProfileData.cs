/*
 * Plain data holders for formation screens: a team number with a list of pit states, a team id
 * paired with its formation profile, and one pit's state, selected ship and profile.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationPitProfileData
{
    public int teamNum;         //1队
    public List<int> pitStateList=new List<int>();     //6个坑位状态列表
}


public class FormationTeamData
{
    public int id;
    public FormationProfile formationProfile;

    public FormationTeamData(int mId, FormationProfile mProfile)
    {
        this.id = mId;
        this.formationProfile = mProfile;
    }
}

public class FormationPitData
{
    public int curPitState;
    public int curPitNum;//当前选中的船只编号
    public WarShipProfile shipProfile;
}
