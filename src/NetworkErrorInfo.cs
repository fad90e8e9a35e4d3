/*
 * Carries the kind, text and retry callback of a network failure to listeners.
 */
using UnityEngine;

public class NetworkErrorInfo
{
    public enum ErrorType
    {
        ErrorType_Disconnect, ErrorType_Timeout,
    }
    public ErrorType type;
    public string errorString;
    public System.Action callBack;
}
