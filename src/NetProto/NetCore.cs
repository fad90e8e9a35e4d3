using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;

namespace NetProto
{
    /// <summary>
    /// The game's TCP link to the game server.
    /// Wire frame, both directions: a UInt16 big-endian length, then that many bytes made of the
    /// message id (Int16 big-endian, as NetBase.NetMsgId) and the packed message body. The length
    /// and the id together are the 4-byte header of Config.HEADER_SIZE; the id and body are laid
    /// out as the UDP datagrams of TestZENDATO.ClassToByteArrary, with the UInt16 length in front.
    /// After the seed exchange (NetHandle.GetSeedReq/GetSeedAck) the id and body of each frame are
    /// RC4-encrypted, one key stream per direction, keyed with Config.SALT plus the Diffie-Hellman
    /// secret built from Config.DH1BASE and Config.DH1PRIME; the length stays in clear.
    /// Bytes are received on a background thread; connect results, messages and errors are queued
    /// and handled only in Dispatch, which TcpManager.Update calls every frame, so handlers run on
    /// the player loop in arrival order.
    /// </summary>
    public class NetCore : Singleton<NetCore>
    {
        public enum State
        {
            closed,
            connecting,
            connected,
        }

        /// <summary>
        /// Called in Dispatch once a connect attempt ends: true when connected, false on failure.
        /// </summary>
        public Action<bool> _afterConnHook;
        /// <summary>
        /// Called before each message is written, with its id and packed body.
        /// </summary>
        public Action<ENetMsgId, byte[]> _beforeSendHook;
        /// <summary>
        /// Called for each received message before its handler runs.
        /// </summary>
        public Action<ENetMsgId> _afterRecvHook;

        private readonly NetHandle handle;
        private readonly Dictionary<ENetMsgId, List<MsgHandler>> handlers = new Dictionary<ENetMsgId, List<MsgHandler>>();
        private readonly Queue<Received> received = new Queue<Received>();
        private readonly object sendLock = new object();

        private State state = State.closed;
        private TcpClient client;
        private NetworkStream stream;
        // Bumped by every Connect and Close, so queued items of an older link are dropped.
        private int generation;

        private long sendSecret;
        private long receiveSecret;
        private RC4 encoder;
        private RC4 decoder;

        private struct Received
        {
            public int Generation;
            public int Kind;          // 0 connect result, 1 frame, 2 error
            public bool Connected;
            public byte[] Frame;
            public Exception Error;
        }

        public NetCore()
        {
            handle = new NetHandle();
            foreach (KeyValuePair<ENetMsgId, MsgHandler> pair in handle.handlerMap)
            {
                RegisterHandler(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// The built-in handlers (seed exchange, error and lost-connection handling).
        /// </summary>
        public NetHandle Handle
        {
            get { return handle; }
        }

        public State CurrentState
        {
            get { return state; }
        }

        public bool IsConnected
        {
            get { return state == State.connected; }
        }

        public void SetCurrentState(State newState)
        {
            state = newState;
        }

        /// <summary>
        /// Starts connecting in the background; the result comes through Dispatch (_afterConnHook,
        /// then the seed request on success or the timeout handling on failure). Any current link
        /// is closed first.
        /// </summary>
        public void Connect(string host, int port)
        {
            Close();
            state = State.connecting;
            int gen = generation;
            Thread thread = new Thread(() => Run(host, port, gen));
            thread.IsBackground = true;
            thread.Name = "NetCore";
            thread.Start();
        }

        public void Close()
        {
            TcpClient old;
            lock (sendLock)
            {
                generation++;
                old = client;
                client = null;
                stream = null;
                encoder = null;
                decoder = null;
            }
            lock (received)
            {
                received.Clear();
            }
            state = State.closed;
            if (old != null)
            {
                try
                {
                    old.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Every handler registered for an id answers it, in registration order; a handler
        /// registered again keeps its place and answers once.
        /// </summary>
        public void RegisterHandler(ENetMsgId msgId, MsgHandler handler)
        {
            List<MsgHandler> list;
            if (!handlers.TryGetValue(msgId, out list))
            {
                handlers[msgId] = list = new List<MsgHandler>();
            }
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        /// <summary>
        /// Removes the handler given from msgId's handlers; the others still answer.
        /// </summary>
        public void UnRegisterHandler(ENetMsgId msgId, MsgHandler handler)
        {
            List<MsgHandler> list;
            if (handlers.TryGetValue(msgId, out list))
            {
                list.Remove(handler);
            }
        }

        public void Send(ENetMsgId msgId)
        {
            Send(msgId, null);
        }

        /// <summary>
        /// Packs and writes one message. Nothing is sent while not connected; a body too long for
        /// the UInt16 length is refused. A write error is reported through Dispatch as a lost link.
        /// </summary>
        public void Send(ENetMsgId msgId, NetBase packet)
        {
            byte[] body;
            if (packet != null)
            {
                ByteArray w = new ByteArray();
                packet.Pack(w);
                body = w.Data();
                w.Dispose();
            }
            else
            {
                body = new byte[0];
            }

            if (!IsConnected)
            {
                UDebug.LogWarning("NetCore: not connected, " + msgId + " not sent");
                return;
            }
            int size = 2 + body.Length;
            if (size > ushort.MaxValue)
            {
                UDebug.LogError("NetCore: " + msgId + " body of " + body.Length + " bytes is too long to send");
                return;
            }

            if (_beforeSendHook != null)
            {
                _beforeSendHook(msgId, body);
            }

            byte[] frame = new byte[2 + size];
            frame[0] = (byte)(size >> 8);
            frame[1] = (byte)size;
            short id = (short)msgId;
            frame[2] = (byte)(id >> 8);
            frame[3] = (byte)id;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);

            lock (sendLock)
            {
                if (stream == null)
                {
                    return;
                }
                if (encoder != null)
                {
                    encoder.Apply(frame, 2, size);
                }
                try
                {
                    stream.Write(frame, 0, frame.Length);
                }
                catch (Exception e)
                {
                    Enqueue(new Received { Generation = generation, Kind = 2, Error = e });
                }
            }
        }

        /// <summary>
        /// Runs everything received since the last call, on the calling (main) thread.
        /// </summary>
        public void Dispatch()
        {
            while (true)
            {
                Received item;
                lock (received)
                {
                    if (received.Count == 0)
                    {
                        return;
                    }
                    item = received.Dequeue();
                }
                if (item.Generation != generation)
                {
                    continue;
                }
                switch (item.Kind)
                {
                    case 0:
                        OnConnectResult(item.Connected);
                        break;
                    case 1:
                        OnFrame(item.Frame);
                        break;
                    default:
                        if (state != State.closed)
                        {
                            handle.ErrorHandle(item.Error);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Diffie-Hellman public value for the client-to-server direction; a new secret each call.
        /// </summary>
        public int GetSendSeed()
        {
            sendSecret = NewSecret();
            return PublicValue(sendSecret);
        }

        /// <summary>
        /// Diffie-Hellman public value for the server-to-client direction; a new secret each call.
        /// </summary>
        public int GetReceiveSeed()
        {
            receiveSecret = NewSecret();
            return PublicValue(receiveSecret);
        }

        /// <summary>
        /// Takes the server's public values for the two directions and encrypts every later frame.
        /// </summary>
        public void Encrypt(int serverSendSeed, int serverReceiveSeed)
        {
            long sendKey = (long)BigInteger.ModPow(serverSendSeed, sendSecret, Config.DH1PRIME);
            long receiveKey = (long)BigInteger.ModPow(serverReceiveSeed, receiveSecret, Config.DH1PRIME);
            lock (sendLock)
            {
                encoder = new RC4(Encoding.UTF8.GetBytes(Config.SALT + sendKey));
                decoder = new RC4(Encoding.UTF8.GetBytes(Config.SALT + receiveKey));
            }
        }

        private static long NewSecret()
        {
            return RandomNumberGenerator.GetInt32(2, Config.DH1PRIME - 1);
        }

        private static int PublicValue(long secret)
        {
            return (int)BigInteger.ModPow(Config.DH1BASE, secret, Config.DH1PRIME);
        }

        private void OnConnectResult(bool connected)
        {
            state = connected ? State.connected : State.closed;
            if (_afterConnHook != null)
            {
                _afterConnHook(connected);
            }
            if (connected)
            {
                handle.GetSeedReq();
            }
            else
            {
                handle.ConnectTimeoutHandle();
            }
        }

        private void OnFrame(byte[] frame)
        {
            if (decoder != null)
            {
                decoder.Apply(frame, 0, frame.Length);
            }
            if (frame.Length < 2)
            {
                handle.ErrorHandle(new Exception("NetCore: frame shorter than its message id"));
                return;
            }
            ENetMsgId msgId = (ENetMsgId)(short)((frame[0] << 8) | frame[1]);
            byte[] body = new byte[frame.Length - 2];
            Buffer.BlockCopy(frame, 2, body, 0, body.Length);

            if (_afterRecvHook != null)
            {
                _afterRecvHook(msgId);
            }
            List<MsgHandler> list;
            if (!handlers.TryGetValue(msgId, out list) || list.Count == 0)
            {
                UDebug.LogWarning("NetCore: no handler for " + msgId);
                return;
            }
            // A copy, as a handler may register or unregister handlers while it runs.
            foreach (MsgHandler handler in list.ToArray())
            {
                try
                {
                    handler(body);
                }
                catch (Exception e)
                {
                    UDebug.LogError("NetCore: handler of " + msgId + " failed: " + e);
                }
            }
        }

        private void Enqueue(Received item)
        {
            lock (received)
            {
                received.Enqueue(item);
            }
        }

        // Background thread: connect, then read frames until the link fails or is closed.
        private void Run(string host, int port, int gen)
        {
            TcpClient tcp = new TcpClient();
            NetworkStream ns;
            try
            {
                if (!tcp.ConnectAsync(host, port).Wait(Config.CONNECTION_TIMEOUT))
                {
                    throw new TimeoutException("NetCore: connect to " + host + ":" + port + " timed out");
                }
                tcp.NoDelay = true;
                ns = tcp.GetStream();
            }
            catch (Exception e)
            {
                tcp.Close();
                UDebug.LogWarning("NetCore: connect failed: " + e.Message);
                Enqueue(new Received { Generation = gen, Kind = 0, Connected = false });
                return;
            }

            lock (sendLock)
            {
                if (gen != generation)
                {
                    tcp.Close();
                    return;
                }
                client = tcp;
                stream = ns;
            }
            Enqueue(new Received { Generation = gen, Kind = 0, Connected = true });

            byte[] header = new byte[2];
            try
            {
                while (true)
                {
                    ReadFull(ns, header, 2);
                    int size = (header[0] << 8) | header[1];
                    byte[] frame = new byte[size];
                    ReadFull(ns, frame, size);
                    Enqueue(new Received { Generation = gen, Kind = 1, Frame = frame });
                }
            }
            catch (Exception e)
            {
                if (gen == generation)
                {
                    Enqueue(new Received { Generation = gen, Kind = 2, Error = e });
                }
            }
        }

        private static void ReadFull(NetworkStream ns, byte[] buffer, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                int n = ns.Read(buffer, offset, Math.Min(count - offset, Config.BUFFER_SIZE));
                if (n <= 0)
                {
                    throw new SocketException((int)SocketError.ConnectionReset);
                }
                offset += n;
            }
        }

        /// <summary>
        /// RC4 key stream; Apply XORs bytes in place and keeps the stream position.
        /// </summary>
        private class RC4
        {
            private readonly byte[] s = new byte[256];
            private int i;
            private int j;

            public RC4(byte[] key)
            {
                for (int k = 0; k < 256; k++)
                {
                    s[k] = (byte)k;
                }
                int m = 0;
                for (int k = 0; k < 256; k++)
                {
                    m = (m + s[k] + key[k % key.Length]) & 0xFF;
                    byte t = s[k];
                    s[k] = s[m];
                    s[m] = t;
                }
            }

            public void Apply(byte[] data, int offset, int count)
            {
                for (int k = offset; k < offset + count; k++)
                {
                    i = (i + 1) & 0xFF;
                    j = (j + s[i]) & 0xFF;
                    byte t = s[i];
                    s[i] = s[j];
                    s[j] = t;
                    data[k] ^= s[(s[i] + s[j]) & 0xFF];
                }
            }
        }
    }
}
