/*
 * Pairs one home avatar record with two configs looked up by its warship id: a favor config and a
 * warship config. The SetConfig overloads replace only the favor config, which DollId and Config
 * follow. MShipType, Star and Name keep reading the warship config. Favor and Own are held locally
 * and do not come from the record.
 */
using UnityEngine;
using Game.Config;
using NetProto;
using Game;

public class HomeDollProfile {
    private DormFavorConfig mConfig;
    private WarshipConfig mWarshipConfig;
    private Proto.homeworld_avatar mInfo;
	private bool own = false;

    public HomeDollProfile(Proto.homeworld_avatar info)
    {
        SetInfo(info);
    }

    private void SetInfo(Proto.homeworld_avatar info)
    {
        this.mInfo = info;

        mConfig = Singleton<DataCenter>.Instance.GetConfigData<DormFavorConfig>((int)info.warship_id);
        mWarshipConfig = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>((int)info.warship_id);
    }

    /// <summary>
    /// Only the favor config is replaced. The ship type, star and name getters still use the config
    /// picked from the record's warship id.
    /// </summary>
    public void SetConfig(int id)
    {
        this.mConfig = Singleton<DataCenter>.Instance.GetConfigData<DormFavorConfig>(id);
    }

    public void SetConfig(DormFavorConfig config)
    {
        this.mConfig = config;
    }

    public int DollId
    {
        get { return mConfig.id; }
    }

    public byte HomeId
    {
        get { return Info.id; }
        // Writes into the held record.
        set { Info.id = value;}
    }

    public DormFavorConfig Config
    {
        get { return mConfig; }
    }

    public Proto.homeworld_avatar Info
    {
        get { return mInfo; }
    }

    public bool State
    {
        get { return mInfo.status; }
        set
        {
            mInfo.status = value;
        }
    }

    public ushort Favor
    {
        get;
        set;
    }

    public int MShipType
    {
        get
        {
            return mWarshipConfig.type;
        }
    }
    public int Star
    {
        get {return mWarshipConfig.star;}
    }

    public string Name
    {
        get { return mWarshipConfig.name; }
    }

    public bool Own
    {
        get { return own; }
        set { own = value; }
    }

}
