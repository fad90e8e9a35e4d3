/*
 * Wraps one server warzone_task together with its CommissionTaskConfig row and the zone it belongs
 * to. Time and TeamId read and write the held netData record directly, so edits show up wherever
 * that record is shared. Init also maps the raw slot index PosId to Pos through the zone's
 * TaskPosList.
 */
using Game.Config;
using NetProto.Proto;
public class WarZoneTaskDate
{
    public int warZoneId;
    public warzone_task netData;

    public CommissionTaskConfig config;
    public CommissionTaskConfig Config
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

    public long Time
    {
        get
        {
            return netData.time;
        }
        set
        {
            netData.time = value;
        }
    }

    public byte TeamId
    {
        get
        {
            return netData.team;
        }
        set
        {
            netData.team = value;
        }
    }

    public byte PosId
    {
        get
        {
            return netData.pos;
        }
    }

    public int pos;

    public int Pos
    {
        get
        {
            return this.pos;
        }
    }

    public void Init(int warZoneId, warzone_task netData)
    {
        this.warZoneId = warZoneId;
        this.netData = netData;
        Config = Singleton<DataCenter>.Instance.GetConfigData<CommissionTaskConfig>((int)netData.task);

        CommissionConfig warZoneConfig = Singleton<DataCenter>.Instance.GetConfigData<CommissionConfig>(warZoneId);
        // Maps the raw slot through the zone config. Example: a TaskPosList of [10, 20, 30] and
        // netData.pos 2 give pos 30.
        this.pos = warZoneConfig.TaskPosList[netData.pos];
    }

    public Follow3DObject follow3D;
}
