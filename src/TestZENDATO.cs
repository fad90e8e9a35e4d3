/*
 * A debug MonoBehaviour binds keys to test actions: A sends a guide-node record request, S logs
 * guide nodes, and D logs server time. It sits beside a UDP session handler for PvP matches. The
 * handler frames each outgoing packet as a 2-byte big-endian message id followed by the packed
 * body, and parses incoming datagrams the same way. It then looks up a handler by id and calls it.
 * The handler's shared state is the static stop flag, an update flag that controls whether the
 * socket is released, and an inactivity countdown. The countdown starts on the start notify and is
 * reset by each message notify. When it expires, the session closes and the camp scene loads.
 */
using System;
using System.Collections.Generic;
using Game.Event;
using KcpProject;
using KcpProject.v2;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;

public class TestZENDATO : MonoBehaviour {

    void Start()
    {
        // Listens for the unlock-complete event; the callback only writes a log line.
        EventCenter.Instance.RegisterListener(EnumEventType.unLockComplete, unLockCompleteCallback);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.A))
        {
            entity_array entitys = new entity_array();
            // Both branches split on commas, so tid becomes {2, 4, 5}.
            string[] EXtypes = "2,4,5".Contains(",") ? "2,4,5".Split(',') : "2,4,5".Split(',');
            entitys.tid = new int[EXtypes.Length];
            for (int i = 0, max = EXtypes.Length; i < max; ++i)
            {
                entitys.tid[i] = int.Parse(EXtypes[i]);

            }
            // This goes through NetCore, not the UDP handler below.
            NetCore.Instance.Send(ENetMsgId.record_guide_node_req, entitys);
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
           
            // Prints the guide's current node id, then each queued next node, to help check guide
            // progress.
            Debug.Log("当前NODE:::" + GuideController.Instance.currentNode.Id);
            for (int i = 0; i < GuideController.Instance.nextNodeList.Count; i++)
            {
                Debug.Log("nodelist:::" + GuideController.Instance.nextNodeList[i]);
            }
        }

        if (Input.GetKeyUp(KeyCode.D))
        {
            Debug.Log(2);
            Debug.Log(TimeManager.Instance.ServerTime);
            Debug.Log(TimeManager.Instance.GetCurServerTimeStamp());
        }



    }



    void unLockCompleteCallback(Game.Event.GameEvent mEvent)
    {
        Debug.Log("回调事件 ");
    }
}



public class UdpHandle
{
    /// <summary>
    /// Created lazily by GetInstance or replaced outright by CreateUdp.
    /// </summary>
    private static UdpHandle mInstance;

    public static bool bStopUdp
    {
        get { return mbStopUdp; }
        set { mbStopUdp = value; }
    }
    /// <summary>
    /// Public, static and shared by every instance; it starts true, so polling stays off until a
    /// caller clears it.
    /// </summary>
    public static bool mbStopUdp = true;
    private UdpSocket client;
    /// <summary>
    /// When false, the next UdpUpDate closes the socket and drops it.
    /// </summary>
    private bool mbUpdate;

    private Dictionary<NetProto.Api.ENetMsgId, NetProto.Dispatcher.MsgHandler> mUdpHandleMap = new Dictionary<NetProto.Api.ENetMsgId, NetProto.Dispatcher.MsgHandler>();
    /// <summary>
    /// 30秒超时
    /// </summary>
    private const float TimeOutValue = 30;
    /// <summary>
    /// Seconds left before the session is abandoned; it only counts down once logicStart is set.
    /// </summary>
    private float timeOut = TimeOutValue;
    bool logicStart;

    private UdpHandle(string host, ushort port)
    {
        // Handlers are registered before the socket is created, so the callback can dispatch the
        // first datagram that arrives.
        AddInvokeFunction();

        client = new UdpSocket(CallBack);
        client.Connect(host, port);

        logicStart = false;
        mbUpdate = true;
    }

    public static UdpHandle GetInstance()
    {
        if (mInstance == null)
        {
            // Falls back to a fixed default endpoint when nothing has been created yet.
            mInstance = new UdpHandle("192.168.10.32", 9999);
        }
        return mInstance;
    }

    public static void CreateUdp(string host, ushort port)
    {
        // Replaces any existing instance, so later GetInstance calls return this one.
        mInstance = new UdpHandle(host, port);
    }

    public void Close()
    {
        // Clearing mbUpdate does not close the socket right away; the next UdpUpDate call does
        // that.
        mbUpdate = false;
        UdpHandle.bStopUdp = true;
    }

    /// <summary>
    /// Expected to be called every frame. The socket is not polled while bStopUdp is true (a closed
    /// handle still releases its socket), and it starts true, so a caller must clear it before the socket is polled.
    /// </summary>
    public void UdpUpDate()
    {
        // Returns early only while the handle is still active; a closed handle falls through so
        // its socket is released even while stopped.
        if (UdpHandle.bStopUdp && mbUpdate)
        {
            return;
        }

        if (client != null)
        {
            if (mbUpdate)
            {
                client.Update();

                if (logicStart)
                {
                    timeOut -= UnityEngine.Time.deltaTime;
                }
                // Before logicStart is set, timeOut stays at 30, so this cannot fire.
                if (timeOut < 0)
                {
                    Close();
                    // On timeout the handle is closed first, then QuitSyncPVP loads the camp
                    // scene.
                    QuitSyncPVP();
                }
            }
            else
            {
                client.Close();
                client = null;
            }
        }
    }

    /// <summary>
    /// UDP 发送
    /// </summary>
    /// <param name="msgId"></param>
    /// <param name="packet"></param>
    public void Send(NetProto.Api.ENetMsgId msgId, NetProto.Proto.NetBase packet)
    {
        byte[] datas = ClassToByteArrary(msgId, packet);

        client.Send(datas);
    }

    /// <summary>
    /// 根据协议生成 Udp 发送的 字节数组
    /// </summary>
    /// <param name="msgId"></param>
    /// <param name="packet"></param>
    /// <returns></returns>
    public static byte[] ClassToByteArrary(NetProto.Api.ENetMsgId msgId, NetProto.Proto.NetBase packet)
    {
        // The id is cast to 16 bits to match the 2-byte header.
        short nID = (short)msgId;
        // Length starts at 2 to reserve room for the id header.
        ushort length = sizeof(ushort)/*NetHead*/;

        byte[] buff = null;

        if (packet != null)
        {
            var arr = new ByteArray();
            packet.Pack(arr);
            // 65529 body bytes plus 2 header bytes is 65531, which still fits the ushort limit of
            // 65535.
            buff = arr.Data();
            arr.Dispose();

            // 长度是ushort的，超过长度返回null
            if (buff.Length > 65529)
            {
                return null;
            }

            // Example: a 10-byte body gives a total length of 12.
            length += (ushort)buff.Length;
        }

        byte[] result = new byte[length];
        byte[] nIDTemp = BitConverter.GetBytes(nID);
        // 是小端，变成大端
        if (BitConverter.IsLittleEndian)
        {
            // On little-endian machines, id 0x0102 comes out of GetBytes as {02, 01} and is
            // reversed to {01, 02}.
            Array.Reverse(nIDTemp);
        }
        nIDTemp.CopyTo(result, 0);
        if (buff != null)
        {
            // The body starts at offset 2, right after the header.
            buff.CopyTo(result, 2);
        }

        string strTest = string.Empty;
        if (result != null)
        {
            for (int i = 0; i < result.Length; i++)
            {
                strTest += result[i].ToString("X2");

            }
        }
        return result;

    }

    /// <summary>
    /// UdpSocket calls this for each received datagram; ids with no entry in the map, or with a
    /// null handler, are ignored.
    /// </summary>
    public void CallBack(byte[] buf)
    {
        ENetMsgId msgID;
        byte[] contentBuf;
        GetMsgIDAndByteArrary(buf, out msgID, out contentBuf);
        bool hasHandler = mUdpHandleMap.ContainsKey(msgID);
        if (hasHandler == true)
        {
            var msgHandler = mUdpHandleMap[msgID];
            if (msgHandler != null)
            {
                msgHandler(contentBuf);
            }
        }
    }

    /// <summary>
    /// 将接收到的 UDP 解析成  协议和数据
    /// </summary>
    /// <param name="buf"></param>
    /// <param name="MsgID"></param>
    /// <param name="data"></param>
    public static void GetMsgIDAndByteArrary(byte[] buf, out ENetMsgId MsgID, out byte[] data)
    {
        // Reverses the send framing, so {01, 02, AA} gives id 0x0102 and data {AA}.
        System.IO.Stream ms = new System.IO.MemoryStream(buf);
        System.IO.BinaryReader br = new System.IO.BinaryReader(ms);
        byte[] temp = br.ReadBytes(sizeof(Int16));
        if (BitConverter.IsLittleEndian)
        {
            Array.Reverse(temp);
        }
        Int16 i = BitConverter.ToInt16(temp, 0);
        MsgID = (ENetMsgId)i;

        // GetLength(0) is the total byte count, so data is everything after the 2-byte id.
        data = br.ReadBytes(buf.GetLength(0) - sizeof(Int16));
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this must run only once per instance, as the
    /// constructor does.
    /// </summary>
    public void AddInvokeFunction()
    {
        mUdpHandleMap.Add(ENetMsgId.pvp_server_init_notify, PvPServerInitNotify);
        mUdpHandleMap.Add(ENetMsgId.pvp_server_start_notify, PvPServerStartNotify);
        mUdpHandleMap.Add(ENetMsgId.pvp_server_message_notify, PvPServerMessageNotify);
        mUdpHandleMap.Add(ENetMsgId.pvp_server_complete_notify, PvPServerCompleteNotify);
    }

    public void JionServer()
    {
        pvp_client_join msg = new pvp_client_join();
        // The join request proves match membership with the nonce and token kept in UserManager's
        // match info.
        msg.nonce = UserManager.Instance.MatchInfo.nonce;
        msg.token = UserManager.Instance.MatchInfo.token;
        Send(ENetMsgId.pvp_client_join_notify, msg);
    }

    public void ReadyFinished()
    {
        NetProto.Proto.null_struct msg = new NetProto.Proto.null_struct();
        // The ready notify carries only what an empty null_struct packs to.
        Send(ENetMsgId.pvp_client_ready_notify, msg);
    }

    public void FightInfo(byte[] data)
    {
        pvp_client_message msg = new pvp_client_message();
        msg.data = data;
    }


    public void Integal(int iSelf, int iEnemy)
    {
        pvp_client_integal msg = new pvp_client_integal();
        msg.integrals = new integral_info[2];
        integral_info node1 = new integral_info();
        // iSelf is paired with the first player in the match info and iEnemy with the second, so
        // the player order must match.
        node1.uid = UserManager.Instance.MatchInfo.players[0].userid;
        node1.integral = iSelf;
        msg.integrals[0] = node1;
        integral_info node2 = new integral_info();
        node2.uid = UserManager.Instance.MatchInfo.players[1].userid;
        node2.integral = iEnemy;
        msg.integrals[1] = node2;
        Send(ENetMsgId.pvp_client_integral_notify, msg);

    }

    public void HeartBeatReq()
    {
        NetProto.Proto.auto_id msg = new NetProto.Proto.auto_id();
        msg.id = Int32.Parse("777");
        Send(ENetMsgId.heart_beat_req, msg);
    }
    /// <summary>
    /// 服务器初始化完成
    /// </summary>
    /// <returns></returns>
    public object PvPServerInitNotify(byte[] data)
    {
        ByteArray arr = new ByteArray(data);
        // The body is unpacked, then a translated tip is looked up by config id and shown.
        NetProto.Proto.auto_id msg = NetProto.Proto.auto_id.UnPack(arr);
        Game.Config.TranslationConfig config = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(1898);
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        return null;
    }

    /// <summary>
    /// 初始化完成
    /// </summary>
    /// <returns></returns>
    public object PvPServerStartNotify(byte[] data)
    {
        ByteArray arr = new ByteArray(data);
        Game.Config.TranslationConfig config = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.TranslationConfig>(1898);
        Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(config.text, 1);
        // Starts the inactivity countdown that UdpUpDate checks.
        logicStart = true;
        return null;
    }
    /// <summary>
    /// 服务器进度回调
    /// </summary>
    /// <returns></returns>
    public object PvPServerMessageNotify(byte[] data)
    {
        ByteArray arr = new ByteArray(data);
        NetProto.Proto.pvp_server_message msg = NetProto.Proto.pvp_server_message.UnPack(arr);
        // Each progress message resets the countdown to 30 seconds, so the session ends only after
        // 30 seconds with none.
        timeOut = TimeOutValue;
        return null;
    }

    /// <summary>
    /// 结算
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public object PvPServerCompleteNotify(byte[] data)
    {
        UDebug.Log("UdpHandle PvPServerCompleteNotify   收到服务器发送的结算消息 ");
        ByteArray arr = new ByteArray(data);
        NetProto.Proto.pvp_server_complete msg = NetProto.Proto.pvp_server_complete.UnPack(arr);
        // Closes the current singleton before the status is examined.
        GetInstance().Close();

        // Statuses 0, 1 and 3 share a branch that only compares the winner id with the local user
        // id. Status 2 also closes this instance and returns to the camp scene. Any other status
        // does nothing more.
        switch (msg.status)
        {
            //0：成功
            case 0:
            //1：胜者投降
            case 1:
            //3：超时
            case 3:
                if (msg.vector > 0&& msg.vector == UserManager.Instance.UserId)
                {
                }
                break;
            //2：负者投降
            case 2:
                Close();
                QuitSyncPVP();

                break;

        }
        return null;
    }

    /// <summary>
    /// 关闭Udp连接，回到匹配界面
    /// </summary>
    private void QuitSyncPVP()
    {
        // Loads the camp scene asynchronously through the loading scene.
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene, false, null, "LoadingScene");
    }
}
