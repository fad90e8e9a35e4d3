/*
 * Exposes Unity's per-device unique identifier through one static string method.
 */
using UnityEngine;


public class DeviceInfoBinding
{
    public static string GetSystemUUID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
