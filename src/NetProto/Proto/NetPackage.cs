/*
 * Defines the binary message bodies exchanged with the server. Each type derives from NetBase,
 * writes its fields into a ByteArray in Pack and reads them back in a static UnPack in the same
 * order. Field order and width are the wire layout, so Pack and UnPack must change together.
 * Strings go through WriteUTF and ReadUTFBytes, and arrays carry a 16-bit count before their
 * elements. NetHandle builds these objects for NetCore.Send and calls UnPack on received payload
 * bytes.
 */
using System;
using UnityEngine;

namespace NetProto.Proto
{
	/// <summary>
	/// Base for every message body. Pack appends the fields to the writer, and each subclass pairs
	/// it with a static UnPack, which the base cannot declare.
	/// </summary>
	public abstract class NetBase
	{
		/// <summary>
		/// No Pack in this file writes this field, so it is not part of the body bytes they
		/// produce.
		/// </summary>
		public Int16 NetMsgId;
		public abstract void Pack(ByteArray w);
	}

	/// <summary>
	/// Empty body: Pack writes nothing and UnPack reads nothing. NetHandle uses it for requests
	/// that carry only their message id.
	/// </summary>
	public class null_struct:NetBase
	{
		public null_struct()
		{
		}

		public override void Pack(ByteArray w)
		{
		}

		public static  null_struct UnPack(ByteArray reader)
		{
			null_struct res = new null_struct();
			return res;
		}
	}

    /// <summary>
    /// One unsigned byte, so the id ranges from 0 to 255.
    /// </summary>
    public class byte_id : NetBase
    {
		public byte  id;

        public byte_id()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(id);
        }
        public static byte_id UnPack(ByteArray reader)
        {
            byte_id res = new byte_id();
            res.id = reader.ReadUnsignedInt8();
            return res;
        }
    }

	/// <summary>
	/// A signed 32-bit id; NetHandle sends head icon ids and reads the head icon reply through it.
	/// </summary>
	public class auto_id : NetBase
	{
		public int id;

		public auto_id()
		{
		}

		public override void Pack(ByteArray w)
		{
			w.WriteInt32(id);
		}
		public static auto_id UnPack(ByteArray reader)
		{
			auto_id res = new auto_id();
			res.id = reader.ReadInt32();
			return res;
		}
	}

	/// <summary>
	/// An unsigned 64-bit id; NetHandle uses it for user and ship ids.
	/// </summary>
	public class entity_id : NetBase
	{
		public ulong  id;

		public entity_id()
		{
		}

		public override void Pack(ByteArray w)
		{
			w.WriteUnsignedInt64(id);
		}
		public static entity_id UnPack(ByteArray reader)
		{
			entity_id res = new entity_id();
			res.id = reader.ReadUnsignedInt64();
			return res;
		}



	}
	public class item_id : NetBase
	{
		public uint  id;

		public item_id()
		{
		}

		public override void Pack(ByteArray w)
		{
			// WriteUnsignedInt here pairs with ReadUnsignedInt32 in UnPack, and the two must stay
			// matched for the reader to consume exactly what was written.
			w.WriteUnsignedInt(id);
		}
		public static item_id UnPack(ByteArray reader)
		{
			item_id res = new item_id();
			res.id = reader.ReadUnsignedInt32();
			return res;
		}

	}

	/// <summary>
	/// A single string body holding the token.
	/// </summary>
	public class token_login_info : NetBase
	{
		public string token;

		public token_login_info()
		{
		}

		public override void Pack(ByteArray w)
		{
			w.WriteUTF(token);
		}
		public static token_login_info UnPack(ByteArray reader)
		{
			token_login_info res = new token_login_info();
			res.token = reader.ReadUTFBytes();
			return res;
		}
	}
	public class server_status : NetBase
	{
		public byte status;

		public server_status()
		{
		}

		public override void Pack(ByteArray w)
		{
			w.WriteUnsignedInt8(status);
		}
		public static server_status UnPack(ByteArray reader)
		{
			server_status res = new server_status();
			res.status = reader.ReadUnsignedInt8();
			return res;
		}
	}


	public class token_login_return : NetBase
	{
		public bool ok;

		public token_login_return()
		{
			// Explicitly false, matching the bool default, so a freshly built return reads as not
			// ok.
			ok = false;
		}

		public override void Pack(ByteArray w)
		{
			w.WriteBoolean(ok);
		}
		public static token_login_return UnPack(ByteArray reader)
		{
			token_login_return res = new token_login_return();
			res.ok = reader.ReadBoolean();
			return res;
		}
	}
    /// <summary>
    /// Three strings in the order token, uid, name; the reader expects that exact order.
    /// </summary>
    public class quick_login_info : NetBase
    {
        public string token;
        public string uid;
        public string name;

        public quick_login_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUTF(token);
            w.WriteUTF(uid);
            w.WriteUTF(name);
        }
        public static quick_login_info UnPack(ByteArray reader)
        {
            quick_login_info res = new quick_login_info();
            res.token = reader.ReadUTFBytes();
            res.uid = reader.ReadUTFBytes();
            res.name = reader.ReadUTFBytes();
            return res;
        }

    }
    /// <summary>
    /// Same as quick_login_info without the trailing name string.
    /// </summary>
    public class quick_ios_login_info : NetBase
    {
        public string token;
        public string uid;

        public quick_ios_login_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUTF(token);
            w.WriteUTF(uid);
        }
        public static quick_ios_login_info UnPack(ByteArray reader)
        {
            quick_ios_login_info res = new quick_ios_login_info();
            res.token = reader.ReadUTFBytes();
            res.uid = reader.ReadUTFBytes();
            return res;
        }

    }
    /// <summary>
    /// Error reply with a code followed by text. NetHandle logs both and looks up the code in
    /// TranslationConfig for the tip it shows.
    /// </summary>
    public class error_info : NetBase
    {
        public int code;
        public string msg;

        public error_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(code);
            w.WriteUTF(msg);
        }
        public static error_info UnPack(ByteArray reader)
        {
            error_info res = new error_info();
            res.code = reader.ReadInt32();
            res.msg = reader.ReadUTFBytes();
            return res;
        }

    }

    /// <summary>
    /// Error reply carrying only the code, as used by the failed friend leave-message response.
    /// </summary>
    public class error_index : NetBase
    {
        public int code;
        public error_index()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(code);
        }
        public static error_index UnPack(ByteArray reader)
        {
            error_index res = new error_index();
            res.code = reader.ReadInt32();
            return res;
        }
    }

	/// <summary>
	/// Seven strings in fixed order. Moving any line in Pack without moving its partner in UnPack
	/// shifts every later field into the wrong member.
	/// </summary>
	public class user_login_info : NetBase
	{


		public string operatorId;
		public string userid;
		public string channel;
		public string token;
		public string packname;
		public string device;
		public string reconnectK;

		public user_login_info()
		{
		}

        public override void Pack(ByteArray w)
		{
            w.WriteUTF(operatorId);
			w.WriteUTF(userid);
			w.WriteUTF(channel);
			w.WriteUTF(token);
            w.WriteUTF(packname);
            w.WriteUTF(device);
			w.WriteUTF(reconnectK);
		}
		public static user_login_info UnPack(ByteArray reader)
		{
			user_login_info res = new user_login_info();

            res.operatorId = reader.ReadUTFBytes();
			res.userid = reader.ReadUTFBytes();
			res.channel = reader.ReadUTFBytes();
			res.token = reader.ReadUTFBytes();
            res.packname = reader.ReadUTFBytes();
            res.device = reader.ReadUTFBytes();
			res.reconnectK = reader.ReadUTFBytes();
			return res;
		}
	}

	/// <summary>
	/// A bool sits between two strings, so its position is part of the layout and must be read at
	/// the same point it is written.
	/// </summary>
	public class lansavex_use_login_info : NetBase
	{
		public string gameToken;
		public bool visitor;
        public string userName;

		public lansavex_use_login_info()
		{
		}

		public override void Pack(ByteArray w)
		{
			w.WriteUTF(gameToken);
			w.WriteBoolean(visitor);
            w.WriteUTF(userName);
		}
		public static lansavex_use_login_info UnPack(ByteArray reader)
		{
			lansavex_use_login_info res = new lansavex_use_login_info();

			res.gameToken = reader.ReadUTFBytes();
			res.visitor = reader.ReadBoolean();
            res.userName = reader.ReadUTFBytes();
			return res;
		}
	}
    /// <summary>
    /// The channel string comes first, then a signed 32-bit number.
    /// </summary>
    public class test_login_info : NetBase
    {
        public string channel;
        public int Number;

        public test_login_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUTF(channel);
            w.WriteInt32(Number);
        }

        public static test_login_info UnPack(ByteArray reader)
        {
            test_login_info res = new test_login_info();

            res.channel = reader.ReadUTFBytes();
            res.Number = reader.ReadInt32();
            return res;
        }
    }

    /// <summary>
    /// Nickname string followed by an unsigned 32-bit head icon id.
    /// </summary>
    public class user_reg_info : NetBase
    {
        public string nickname;
        public uint headIcon;
        public user_reg_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUTF(nickname);
            w.WriteUnsignedInt(headIcon);
        }
        public static user_reg_info UnPack(ByteArray reader)
        {
            user_reg_info res = new user_reg_info();
            res.nickname = reader.ReadUTFBytes();
            res.headIcon = reader.ReadUnsignedInt32();
            return res;
        }

    }

    /// <summary>
    /// User name then password, both as strings in that order.
    /// </summary>
    public class auto_reg_data : NetBase
    {
        public string userName;
        public string userPass;
        public auto_reg_data()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUTF(userName);
            w.WriteUTF(userPass);
        }
        public static auto_reg_data UnPack(ByteArray reader)
        {
            auto_reg_data res = new auto_reg_data();
            res.userName = reader.ReadUTFBytes();
            res.userPass = reader.ReadUTFBytes();
            return res;
        }

    }

    /// <summary>
    /// The send seed is written before the receive seed. GetSeedReq fills both from NetCore, and
    /// GetSeedAck hands them to NetCore.Encrypt in the same order.
    /// </summary>
    public class seed_info : NetBase
	{
		public int client_send_seed;
		public int client_receive_seed;
		public seed_info ()
		{
		}

        public override void Pack(ByteArray w)
		{
			w.WriteInt32(client_send_seed);
			w.WriteInt32(client_receive_seed);
		}
		public static seed_info UnPack(ByteArray reader)
		{
			seed_info res = new seed_info();
			res.client_send_seed = reader.ReadInt32();
			res.client_receive_seed = reader.ReadInt32();
			return res;

		}
	}

	/// <summary>
	/// Three strings in the order uid, token, reconnectK.
	/// </summary>
	public class user_snapshot : NetBase
	{
		public string uid;
		public string token;
		public string reconnectK;
		
		public user_snapshot()
		{
		}
		
        public override void Pack(ByteArray w)
		{
			w.WriteUTF(uid);
			w.WriteUTF(token);
			w.WriteUTF(reconnectK);
		}
		public static user_snapshot UnPack(ByteArray reader)
		{
			user_snapshot res = new user_snapshot();
			res.uid = reader.ReadUTFBytes();
			res.token = reader.ReadUTFBytes();
			res.reconnectK = reader.ReadUTFBytes();
			return res;
		}
	}

    public class check_in_info : NetBase
    {
        public ushort[] checkInDays;
        public byte[] accumulatedcheckInSatatus;

        public check_in_info()
        {
        }

        /// <summary>
        /// Layout: a 16-bit count, that many 16-bit days, then a 16-bit count and that many single
        /// bytes. For example, days {1, 2, 5} and status {1} write 3, 1, 2, 5, then 1, 1.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)checkInDays.Length);
            for (int i = 0; i < checkInDays.Length; i++)
            {
                w.WriteUnsignedInt16(checkInDays[i]);
            }
            w.WriteUnsignedInt16((ushort)accumulatedcheckInSatatus.Length);
            for (int j = 0; j < accumulatedcheckInSatatus.Length; j++)
            {
                w.WriteUnsignedInt8(accumulatedcheckInSatatus[j]);
            }
        }

        /// <summary>
        /// Counts come from the payload, so a zero count yields an empty array rather than null.
        /// </summary>
        public static check_in_info UnPack(ByteArray reader)
        {
            check_in_info res = new check_in_info();
            ushort length = reader.ReadUnsignedInt16();
            res.checkInDays = new ushort[length];
            for (int i = 0; i < length; i++)
            {
                res.checkInDays[i] = reader.ReadUnsignedInt16();
            }
            ushort len = reader.ReadUnsignedInt16();
            res.accumulatedcheckInSatatus = new byte[len];
            for (int j = 0; j < len; j++)
            {
                res.accumulatedcheckInSatatus[j] = reader.ReadUnsignedInt8();
            }
            return res;
        }
    }
}
