/*
 * Wraps a war zone's CommissionConfig row with an unlock flag. Id, Name and Map read through the
 * config, so Init must run before they are used.
 */
using Game.Config;
using NetProto.Proto;

public class WarZoneData
{
    private CommissionConfig config;
    public CommissionConfig Config
    {
        get
        {
            return config;
        }
        private set
        {
            config = value;
        }
    }

    public int Id
    {
        get
        {
            return config.id;
        }
    }

    public int Name
    {
        get
        {
            return config.name;
        }
    }

    public string Map
    {
        get
        {
            return config.map;
        }
    }

    public bool IsUnLock = false;

    public void Init(int id, bool unLock)
    {
        IsUnLock = unLock;

        Config = Singleton<DataCenter>.Instance.GetConfigData<CommissionConfig>(id);
    }
}
