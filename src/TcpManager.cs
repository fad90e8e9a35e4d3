/*
 * Singleton that drives the connection held by NetCore. Init registers its connect, send and
 * receive hooks and the heartbeat-ack handler. ConnectSocket opens a connection or reuses an
 * existing one, and Update, called every frame, dispatches received messages and runs the
 * heartbeat. A heartbeat request goes out once heartbeatCount, which BeforeSendHook resets, passes
 * 10 seconds, and a missing acknowledgement raises a timeout event.
 */
using UnityEngine;
using System;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using NetProto.Dispatcher;
using Game.Event;

public class TcpManager
{
    int port = 8888;//端口
    private string ipAddress;//主机ip

    float heartbeatCount;
    float gameTime;
    bool isConnecting;

    public TcpManager()
    {
    }

    static TcpManager instance = new TcpManager();

    public static TcpManager Instance
    {
        get { return instance; }
    }

    public void Init()
    {
        NetCore.Instance._afterConnHook = AfterConnHook;
        NetCore.Instance._beforeSendHook = BeforeSendHook;
        NetCore.Instance._afterRecvHook = AfterRecvHook;
        NetCore.Instance.RegisterHandler(ENetMsgId.heart_beat_ack, HeartBeatReponse);
    }

    //连接Server
    public void ConnectSocket(string _ipAddress, int _port)
    {
        // An open connection to the same endpoint is kept; a different ip or port closes it first
        // so the new endpoint is used.
        if (NetCore.Instance.IsConnected)
        {
            if (_ipAddress != ipAddress || this.port != _port)
            {
                CloseSocket();
            }
            else
            {
                return;
            }
        }
        ipAddress = _ipAddress;
        this.port = _port;

        ConnectSocket();
    }

    public bool IsConnecting
    {
        get { return isConnecting; }
    }

    //开始连接
    public void ConnectSocket()
    {
        if (NetCore.Instance.IsConnected)
        {
            return;
        }
        if (string.IsNullOrEmpty(ipAddress))
        {
            return;
        }
        isConnecting = true;
        NetCore.Instance.Connect(ipAddress, port);
    }

    public void Update()
    {
        // Dispatch runs before the timers so that an ack arriving this frame clears isHeart before
        // heartTime is advanced.
        NetCore.Instance.Dispatch();
        //网络没有连接
        if (!NetCore.Instance.IsConnected)
        {
            return;
        }

        this.gameTime += Time.deltaTime;
        this.heartbeatCount += Time.deltaTime;

        if (heartbeatCount > 10f)
        {
            SendHeartBeatRequest();
        }

        // While an ack is awaited, heartTime grows by frame time. Each 100 seconds without an ack
        // increments tipsbol, but only the first increment sends NetworkTimeOut, and tipsbol
        // resets once an ack clears isHeart.
        if (isHeart)
        {
            heartTime += Time.deltaTime;
            if (heartTime >= heart_timeout)
            {
                tipsbol++;
                if (tipsbol == 1)
                {
                    EventCenter.Instance.SendEvent(EnumEventType.NetworkTimeOut);
                }
                heartTime = 0;
            }
        }
        else
        {
            tipsbol = 0;
        }
    }

    void AfterConnHook(bool conn)
    {
        if (conn)
        {
            if (bin == null)
            {
                bin = new Action<System.Object>((obj) =>
             {
                 UDebug.Log("Encryption success");
                 return;
             });
            }
        }

        // isConnecting clears whether or not the connection succeeded.
        isConnecting = false;
    }
    static Action<System.Object> bin;
    /*发送心跳请求*/
    public void SendHeartBeatRequest()
    {
        auto_id pb = new auto_id();
        pb.id = 777;
        isHeart = true;
        NetCore.Instance.Send(ENetMsgId.heart_beat_req, pb);
    }
    bool isHeart = false;
    float heart_timeout = 100f;
    float heartTime = 0f;
    public object HeartBeatReponse(byte[] data)
    {
        isHeart = false;
        heartTime = 0f;
        return null;
    }

    void BeforeSendHook(ENetMsgId msgId, byte[] data)
    {
        if (msgId != ENetMsgId.heart_beat_req)
        {
            UnityEngine.Debug.Log("<color=green>SEND " + msgId + " Time = " + gameTime.ToString("F2") + "</color>");
        }
        // Any outgoing message, heartbeat included, restarts the 10-second heartbeat interval.
        heartbeatCount = 0;
    }

    int tipsbol = 0;
    void AfterRecvHook(ENetMsgId msgId)
    {
        if (msgId != ENetMsgId.heart_beat_ack)
        {
            UnityEngine.Debug.Log("<color=blue>" + "RECV " + msgId + " Time = " + gameTime.ToString("F2") + "</color>");
        }
    }

    public void CloseSocket()
    {
        // Clears the heartbeat wait so that a later connection starts without a pending timeout.
        NetCore.Instance.Close();
        isHeart = false;
        heartTime = 0f;
        tipsbol = 0;
    }
    public void ReConnect()
    {
        CloseSocket();
        ConnectSocket();
    }


   
}
