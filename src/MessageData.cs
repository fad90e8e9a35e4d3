/*
 * A chat message record holding sender details, text, server name, a DateTime timestamp, a notice
 * flag and an integer type.
 */
using System;

/// <summary>
/// 聊天消息
/// </summary>
public struct MessageData
{
    public bool isNotice;
    public ulong id;
    public string nickname;
    public int icon;
    public int skinId;
    public string message;
    public string servername;
    public DateTime time;
    public int type;
}
