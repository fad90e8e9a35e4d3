/*
 * Pairs an accessory's instance id and two integer flags with its profile.
 */
using NetProto.Proto;

public class ItemData
{
    public ulong InstanceID;
    public int unLock=1;
    public int curState;
    public AccessoriesProfile profile;
}
