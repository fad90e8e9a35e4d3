// Stands in for the game server's end of the game link (the client's end is NetProto/NetCore.cs and
// NetHandle.cs): frames [u16 length][i16 id][body] both ways, the seed exchange get_seed_req/ack in clear,
// then one RC4 stream per direction over the id and body, keyed with Config.SALT and the
// Diffie-Hellman value of the two seeds.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using NetProto;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    internal class Link
    {
        private readonly TcpListener listener;

        public Link(string host)
        {
            IPAddress address;
            if (!IPAddress.TryParse(host, out address))
            {
                address = Dns.GetHostAddresses(host)[0];
            }
            listener = new TcpListener(address, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Name = "GameServer link";
            thread.Start();
        }

        public int Port { get; private set; }

        public void Stop()
        {
            listener.Stop();
            foreach (Session s in Session.Open())
            {
                s.Close();
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                client.NoDelay = true;
                Session session = new Session(client);
                Thread thread = new Thread(session.Run);
                thread.IsBackground = true;
                thread.Name = "GameServer session";
                thread.Start();
            }
        }
    }

    /// <summary>
    /// One client's link. Handlers get it with each request: the logged-in account, sending, failing,
    /// and the other logged-in sessions (for broadcasts).
    /// </summary>
    public class Session
    {
        // The failure replies whose client handler reads error_index {code}; every other failure reply
        // is read as error_info {code, msg}. Checked against each id's registered handler.
        private static readonly HashSet<ENetMsgId> IndexFailures = new HashSet<ENetMsgId>
        {
            ENetMsgId.error_ack, ENetMsgId.accessories_fit_faild_ack, ENetMsgId.all_friend_info_fail_ask,
            ENetMsgId.battle_report_faild_ack, ENetMsgId.buy_shop_failed_ack, ENetMsgId.cancel_expedition_task_failed_ack,
            ENetMsgId.cancel_send_friend_request_fail_ask, ENetMsgId.cycle_mission_report_failed_ack,
            ENetMsgId.enter_cycle_mission_failed_ack, ENetMsgId.expedition_execute_warzone_task_failed_ack,
            ENetMsgId.expedition_warzone_task_failed_ack, ENetMsgId.fix_base_fail_ask, ENetMsgId.friend_leaveMessage_failed_ack,
            ENetMsgId.get_activity_info_failed_ack, ENetMsgId.get_checkin_item_failed_ack,
            ENetMsgId.get_construction_info_failed_ack, ENetMsgId.get_dormRoom_failed_ack, ENetMsgId.get_friend_dorm_failed_ack,
            ENetMsgId.get_friend_leaveMessage_failed_ack, ENetMsgId.is_accept_friend_request_fail_ask,
            ENetMsgId.is_reject_friend_request_fail_ask, ENetMsgId.mission_ex_award_failed_ack,
            ENetMsgId.npvp_cancel_enemy_failed_ack, ENetMsgId.npvp_match_failed_ack, ENetMsgId.npvp_playback_failed_ack,
            ENetMsgId.npvp_read_mail_failed_ack, ENetMsgId.npvp_refresh_enemy_failed_ack, ENetMsgId.open_restRoom_failed_ack,
            ENetMsgId.push_user_into_blacklist_fail_ask, ENetMsgId.read_leavemessage_failed_ack,
            ENetMsgId.receive_activity_failed_ack, ENetMsgId.receive_favorability_failed_ack,
            ENetMsgId.refresh_recommend_friend_fail_ask, ENetMsgId.remove_blacklist_fail_ask,
            ENetMsgId.remove_leaveMessage_failed_ack, ENetMsgId.remove_shipweapon_failed_ack, ENetMsgId.resv_gift_failed_ack,
            ENetMsgId.retroactive_failed_ack, ENetMsgId.search_friend_info_fail_ask, ENetMsgId.send_friend_request_fail_ask,
            ENetMsgId.set_default_dormRoom_failed_ack, ENetMsgId.user_check_in_fail_ack, ENetMsgId.weapon_fit_faild_ack,
            ENetMsgId.weapon_refit_failed_ack, ENetMsgId.weapon_remove_faild_ack,
        };

        private static readonly List<Session> open = new List<Session>();

        private readonly TcpClient client;
        private readonly NetworkStream stream;
        private readonly object sendLock = new object();
        private RC4 encoder;
        private RC4 decoder;

        internal Session(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
            lock (open)
            {
                open.Add(this);
            }
        }

        /// <summary>
        /// The account logged in on this link; null until user_login_req (or reconnection_req) succeeds.
        /// </summary>
        public Account Account { get; set; }

        /// <summary>
        /// The other sessions with a logged-in account.
        /// </summary>
        public List<Session> Others
        {
            get { return Open().FindAll(s => s != this && s.Account != null); }
        }

        internal static List<Session> Open()
        {
            lock (open)
            {
                return new List<Session>(open);
            }
        }

        /// <summary>
        /// Packs and sends one message; null fields are filled first (Defaults.Fill), a null message is an
        /// empty body.
        /// </summary>
        public void Send(ENetMsgId id, NetBase message)
        {
            byte[] body = new byte[0];
            if (message != null)
            {
                ByteArray w = new ByteArray();
                Defaults.Fill(message).Pack(w);
                body = w.Data();
            }
            SendRaw(id, body);
        }

        /// <summary>
        /// Sends a failure reply with a TranslationConfig code, as error_info or error_index, whichever the
        /// client's handler of that id reads.
        /// </summary>
        public void Fail(ENetMsgId id, int code)
        {
            if (IndexFailures.Contains(id))
            {
                Send(id, new error_index { code = code });
            }
            else
            {
                Send(id, new error_info { code = code, msg = string.Empty });
            }
        }

        public void Close()
        {
            client.Close();
        }

        internal void SendRaw(ENetMsgId id, byte[] body)
        {
            int size = 2 + body.Length;
            if (size > ushort.MaxValue)
            {
                Server.Log(id + " body of " + body.Length + " bytes is too long for a frame: not sent");
                return;
            }
            byte[] frame = new byte[2 + size];
            frame[0] = (byte)(size >> 8);
            frame[1] = (byte)size;
            frame[2] = (byte)((short)id >> 8);
            frame[3] = (byte)(short)id;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            lock (sendLock)
            {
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
                    Server.Log("send " + id + " failed: " + e.Message);
                }
            }
        }

        internal void Run()
        {
            try
            {
                byte[] header = new byte[2];
                while (true)
                {
                    stream.ReadExactly(header, 0, 2);
                    byte[] frame = new byte[(header[0] << 8) | header[1]];
                    stream.ReadExactly(frame, 0, frame.Length);
                    if (decoder != null)
                    {
                        decoder.Apply(frame, 0, frame.Length);
                    }
                    ENetMsgId id = (ENetMsgId)(short)((frame[0] << 8) | frame[1]);
                    byte[] body = new byte[frame.Length - 2];
                    Buffer.BlockCopy(frame, 2, body, 0, body.Length);
                    if (id == ENetMsgId.get_seed_req && decoder == null)
                    {
                        Seed(seed_info.UnPack(new ByteArray(body)));
                    }
                    else
                    {
                        Handlers.Run(this, id, body);
                    }
                }
            }
            catch (Exception)
            {
                // The client closed the link (or the server stopped).
            }
            finally
            {
                lock (open)
                {
                    open.Remove(this);
                }
                client.Close();
            }
        }

        /// <summary>
        /// NetHandle.GetSeedReq/GetSeedAck and NetCore.Encrypt: answer with 3^x and 3^y in clear, then
        /// decode with ("DH" + clientSend^x) and encode with ("DH" + clientReceive^y).
        /// </summary>
        private void Seed(seed_info client)
        {
            long x = RandomNumberGenerator.GetInt32(2, Config.DH1PRIME - 1);
            long y = RandomNumberGenerator.GetInt32(2, Config.DH1PRIME - 1);
            seed_info answer = new seed_info();
            answer.client_send_seed = (int)BigInteger.ModPow(Config.DH1BASE, x, Config.DH1PRIME);
            answer.client_receive_seed = (int)BigInteger.ModPow(Config.DH1BASE, y, Config.DH1PRIME);
            Send(ENetMsgId.get_seed_ack, answer);
            long receiveKey = (long)BigInteger.ModPow(client.client_send_seed, x, Config.DH1PRIME);
            long sendKey = (long)BigInteger.ModPow(client.client_receive_seed, y, Config.DH1PRIME);
            lock (sendLock)
            {
                decoder = new RC4(Encoding.UTF8.GetBytes(Config.SALT + receiveKey));
                encoder = new RC4(Encoding.UTF8.GetBytes(Config.SALT + sendKey));
            }
        }

        /// <summary>
        /// Plain RC4 (key schedule, then the byte stream XORed in place), as the client's private one.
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
                for (int k = 0, m = 0; k < 256; k++)
                {
                    m = (m + s[k] + key[k % key.Length]) & 0xFF;
                    (s[k], s[m]) = (s[m], s[k]);
                }
            }

            public void Apply(byte[] data, int offset, int count)
            {
                for (int k = offset; k < offset + count; k++)
                {
                    i = (i + 1) & 0xFF;
                    j = (j + s[i]) & 0xFF;
                    (s[i], s[j]) = (s[j], s[i]);
                    data[k] ^= s[(s[i] + s[j]) & 0xFF];
                }
            }
        }
    }
}
