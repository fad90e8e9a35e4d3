/*
 * Tests start-up through Program.Main, listener registration and delayed dispatch in EventCenter,
 * and the seed exchange of TcpManager over a real loopback socket. In the network test, the test
 * acts as the server. It reads the client's framed request on a background task, decodes it, and
 * writes an answer. Meanwhile it pumps TcpManager.Update until ConnectSuccess arrives. A frame is
 * a 2-byte big-endian length, counting the 2-byte message id plus the body, followed by the id and
 * the body.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Game.Event;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void HostStartsClientMainWhichRunsTheFirstStartStep()
    {
        // Main runs with the installed folder as its working directory. The old directory is
        // restored and the folder deleted in finally.
        string dir = PlayerRun.Install();
        string cwd = Directory.GetCurrentDirectory();
        PlayerLoop.Reset();
        // The setting starts at SystemSetting, so the NeverSleep assertion proves that Main
        // changed it.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        try
        {
            Directory.SetCurrentDirectory(dir);

            Assert.Equal(0, Program.Main(new[] { "2" }));

            Assert.Equal("GlobalRoot", UnityEngine.Object.FindObjectOfType<ClientMain>().name);
            Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
            PlayerLoop.Reset();
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ListenerGetsEachEventOfItsTypeWithItsDataUntilItUnregisters()
    {
        int calls = 0;
        object seen = null;
        Action<GameEvent> listener = e => { calls++; seen = e.Param; };
        EventCenter.Instance.RegisterListener(EnumEventType.ApplicationPause, listener);
        // The same listener is registered twice but receives only one call per event, so a
        // duplicate registration is ignored.
        EventCenter.Instance.RegisterListener(EnumEventType.ApplicationPause, listener);

        EventCenter.Instance.SendEvent(EnumEventType.ApplicationPause, true);
        EventCenter.Instance.SendEvent(EnumEventType.ConnectSuccess, "other type");
        EventCenter.Instance.UnRegisterListener(EnumEventType.ApplicationPause, listener);
        EventCenter.Instance.SendEvent(EnumEventType.ApplicationPause, false);

        Assert.Equal(1, calls);
        Assert.Equal(true, seen);
    }

    [Fact]
    public void DelayedEventArrivesOnTheFrameItsDelayHasPassed()
    {
        PlayerLoop.Reset();
        // Each frame advances 0.1 s. After three frames, 0.3 s has passed, short of the 0.35 s
        // delay. By the fifth frame, 0.5 s has passed and the event has arrived.
        PlayerLoop.FrameStep = 0.1f;
        new GameObject("ClientMain").AddComponent<ClientMain>();
        PlayerLoop.RunFrame();
        int calls = 0;
        Action<GameEvent> listener = e => calls++;
        EventCenter.Instance.RegisterListener(EnumEventType.NetworkTimeOut, listener);
        try
        {
            EventCenter.Instance.SendEvent(EnumEventType.NetworkTimeOut, null, 0.35f);
            for (int i = 0; i < 3; i++)
            {
                PlayerLoop.RunFrame();
            }
            Assert.Equal(0, calls);
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            Assert.Equal(1, calls);
        }
        finally
        {
            EventCenter.Instance.UnRegisterListener(EnumEventType.NetworkTimeOut, listener);
            // This restores the default frame step for the tests that follow.
            PlayerLoop.FrameStep = 1f / 30f;
            PlayerLoop.Reset();
        }
    }

    [Fact]
    public void SeedExchangeIsFramedByNetCoreAndTheAnswerReachesItsHandler()
    {
        TcpListener server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        bool connected = false;
        Action<GameEvent> onConnect = e => connected = true;
        EventCenter.Instance.RegisterListener(EnumEventType.ConnectSuccess, onConnect);
        try
        {
            TcpManager.Instance.Init();
            // The client connects to the port the system gave the listener.
            TcpManager.Instance.ConnectSocket("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
            using (TcpClient peer = server.AcceptTcpClient())
            {
                NetworkStream stream = peer.GetStream();
                // The frame is read on a background task because the read blocks. Pump keeps the
                // client's Update loop running in the meantime.
                Task<byte[]> request = Task.Run(() => ReadFrame(stream));
                Pump(() => request.IsCompleted);

                byte[] frame = request.Result;
                // ReadFrame drops the length, so the first two bytes are the message id, high byte
                // first.
                Assert.Equal((short)ENetMsgId.get_seed_req, (short)((frame[0] << 8) | frame[1]));
                seed_info seeds = seed_info.UnPack(new ByteArray(Body(frame)));
                // Both seeds the client sends must be positive.
                Assert.InRange(seeds.client_send_seed, 1, int.MaxValue);
                Assert.InRange(seeds.client_receive_seed, 1, int.MaxValue);

                seed_info answer = new seed_info();
                answer.client_send_seed = 5;
                answer.client_receive_seed = 7;
                ByteArray writer = new ByteArray();
                answer.Pack(writer);
                WriteFrame(stream, ENetMsgId.get_seed_ack, writer.Data());
                Pump(() => connected);

                // The ack's handler raises ConnectSuccess, and NetCore then reports itself
                // connected.
                Assert.True(NetCore.Instance.IsConnected);
            }
        }
        finally
        {
            EventCenter.Instance.UnRegisterListener(EnumEventType.ConnectSuccess, onConnect);
            TcpManager.Instance.CloseSocket();
            server.Stop();
        }
    }

    private static void Pump(Func<bool> done)
    {
        // The loop times out after 10 s, sleeping 5 ms between Update calls.
        DateTime end = DateTime.UtcNow.AddSeconds(10);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            TcpManager.Instance.Update();
            System.Threading.Thread.Sleep(5);
        }
    }

    private static byte[] ReadFrame(Stream stream)
    {
        byte[] length = ReadExactly(stream, 2);
        // This returns the id bytes and the body, but not the 2 length bytes.
        return ReadExactly(stream, (length[0] << 8) | length[1]);
    }

    private static byte[] ReadExactly(Stream stream, int count)
    {
        byte[] buffer = new byte[count];
        // Stream.ReadExactly throws if the stream ends before count bytes arrive.
        stream.ReadExactly(buffer, 0, count);
        return buffer;
    }

    private static byte[] Body(byte[] frame)
    {
        byte[] body = new byte[frame.Length - 2];
        Array.Copy(frame, 2, body, 0, body.Length);
        return body;
    }

    private static void WriteFrame(Stream stream, ENetMsgId id, byte[] body)
    {
        // For an 8-byte body, size is 10 and the frame is 12 bytes: 0x00, 0x0A, then the id's high
        // and low bytes, then the body.
        int size = body.Length + 2;
        byte[] frame = new byte[size + 2];
        frame[0] = (byte)(size >> 8);
        frame[1] = (byte)size;
        frame[2] = (byte)((short)id >> 8);
        frame[3] = (byte)(short)id;
        body.CopyTo(frame, 4);
        stream.Write(frame, 0, frame.Length);
    }
}
