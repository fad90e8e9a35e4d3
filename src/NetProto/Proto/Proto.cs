/*
 * Defines the message bodies of a game client–server protocol. Each class derives from NetBase,
 * writes its fields into a ByteArray in Pack, and rebuilds a fresh instance from a reader in its
 * static UnPack. Both methods walk the fields in the same fixed order, so the two must always
 * change together. Arrays are written as a UInt16 count followed by each element. Nested messages
 * call their own Pack or UnPack, so a buffer is a flat sequence of values with no field names or
 * type tags written by these methods. The caller must already know which class to decode, and each
 * UnPack leaves the shared reader positioned just after the last field it consumed.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Carries a list of build_record_info entries. On the wire this is a UInt16 count followed by
    /// each entry's own encoding, and that encoding is defined by build_record_info rather than
    /// here.
    /// </summary>
    public class build_records : NetBase
    {
        /// <summary>
        /// <see cref="build_record_info"/>
        /// </summary>
        public build_record_info[] record;

        /// <summary>
        /// record must be non-null, because its Length is read before anything is written. An empty
        /// array writes only a zero count. Entries are packed in array order, and each entry must
        /// be non-null because its Pack is called directly.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)this.record.Length);
            for (int i = 0; i < this.record.Length; i++)
            {
                this.record[i].Pack(w);
            }
        }

        public static build_records UnPack(ByteArray reader)
        {
            var result = new build_records();
            // The count read here sizes the array exactly. For a count of 3, the loop calls
            // build_record_info.UnPack three times in a row, and each call starts reading where
            // the previous one stopped.
            var length = reader.ReadUnsignedInt16();
            result.record = new build_record_info[length];
            for (int i = 0; i < length; i++)
            {
                result.record[i] = build_record_info.UnPack(reader);
            }

            // The returned instance is always new, and record is never null after UnPack; a count
            // of 0 gives an empty array.
            return result;
        }
    }

    /// <summary>
    /// 防沉迷
    /// </summary>
    public class anti_addiction : NetBase
    {
        /// <summary>
        /// 游戏时长(秒)
        /// </summary>
        public uint playTime;

        /// <summary>
        /// Writes a single unsigned value. The class has no count or nested message, so its whole
        /// body is this one field.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            // Written with WriteUnsignedInt and read back with ReadUnsignedInt32. The two must
            // stay matched in width, or every value read after this one would be shifted.
            w.WriteUnsignedInt(this.playTime);
        }

        public static anti_addiction UnPack(ByteArray reader)
        {
            var result = new anti_addiction();
            result.playTime = reader.ReadUnsignedInt32();
            return result;
        }
    }

    /// <summary>
    /// 升级装备
    /// </summary>
    public class upgrade_stage : NetBase
    {
        /// <summary>
        /// 目标舰娘ID,0为不确定
        /// </summary>
        public ulong shipId;

        /// <summary>
        /// 需要的装备ID
        /// </summary>
        public ulong[] reshipids;

        /// <summary>
        /// The layout is shipId, then a UInt16 count, then each id as a UInt64. For example, shipId
        /// 0 with two ids gives one UInt64, a count of 2, and two more UInt64 values. reshipids
        /// must be non-null; pass an empty array when no ids are needed.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(this.shipId);
            w.WriteUnsignedInt16((ushort)this.reshipids.Length);
            for (int i = 0; i < this.reshipids.Length; i++)
            {
                w.WriteUnsignedInt64(reshipids[i]);
            }
        }

        public static upgrade_stage UnPack(ByteArray reader)
        {
            var result = new upgrade_stage();
            result.shipId = reader.ReadUnsignedInt64();
            // shipId must be read first, because the count comes after it in the buffer.
            var length = reader.ReadUnsignedInt16();
            result.reshipids = new ulong[length];
            for (int i = 0; i < length; i++)
            {
                // Each element is a full UInt64, matching WriteUnsignedInt64 in Pack. A narrower
                // read here would shift every later element.
                result.reshipids[i] = reader.ReadUnsignedInt64();
            }
            return result;
        }
    }

    /// <summary>
    /// 使用物品
    /// </summary>
    public class item_use_req : NetBase
    {
        /// <summary>
        /// 目标舰娘ID，0为不选择
        /// </summary>
        public ulong shipId;

        /// <summary>
        /// <see cref="item_info"/>
        /// </summary>
        public item_info[] items;

        /// <summary>
        /// Same shape as upgrade_stage, except that the array elements are nested item_info
        /// messages packed by their own Pack rather than plain numbers. Both items and each of its
        /// entries must be non-null.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(this.shipId);
            w.WriteUnsignedInt16((ushort)this.items.Length);
            for (int i = 0; i < this.items.Length; i++)
            {
                this.items[i].Pack(w);
            }
        }

        public static item_use_req UnPack(ByteArray reader)
        {
            var result = new item_use_req();
            result.shipId = reader.ReadUnsignedInt64();
            // The count follows the UInt64 shipId. It decides how many item_info records are
            // decoded before this message ends.
            var length = reader.ReadUnsignedInt16();
            result.items = new item_info[length];
            for (int i = 0; i < length; i++)
            {
                result.items[i] = item_info.UnPack(reader);
            }
            return result;
        }
    }

    /// <summary>
    /// 增加经验使用道具应答
    /// </summary>
    public class exp_item_use_resp : NetBase
    {
        public ulong shipId;

        /// <summary>
        /// 增加多少经验
        /// </summary>
        public int exp;

        /// <summary>
        /// <see cref="item_change_info"/>
        /// </summary>
        public item_change_info itemChange;

        /// <summary>
        /// Order is shipId, exp, then itemChange. itemChange is written last and must be non-null.
        /// Its encoding comes from item_change_info, so the size of this message depends on that
        /// class.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(shipId);
            // exp is a signed Int32, unlike most counters in this file, so a negative value
            // survives the round trip unchanged.
            w.WriteInt32(exp);
            itemChange.Pack(w);
        }

        public static exp_item_use_resp UnPack(ByteArray reader)
        {
            var result = new exp_item_use_resp();
            result.shipId = reader.ReadUnsignedInt64();
            result.exp = reader.ReadInt32();
            // item_change_info.UnPack consumes the rest of this message's bytes. Whatever follows
            // in the buffer starts where that call stops.
            result.itemChange = item_change_info.UnPack(reader);
            return result;
        }
    }

    /// <summary>
    /// 匹配用户信息
    /// </summary>
    public class match_user : NetBase
    {
        public ulong userid;

        public uint icon;

        public string nick;

        /// <summary>
        /// 积分
        /// </summary>
        public int integral;

        /// <summary>
        /// <see cref="warship_info"/>
        /// </summary>
        public warship_info[] ships;

        /// <summary>
        /// <see cref="accessories_info"/>
        /// </summary>
        public accessories_info[] accessories;

        /// <summary>
        /// Four fixed fields are followed by two independent arrays, each with its own UInt16
        /// count. ships comes before accessories. nick, ships and accessories must all be non-null,
        /// and so must every element in the arrays.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(this.userid);
            w.WriteUnsignedInt(this.icon);
            // nick is written with WriteUTF and read with ReadUTFBytes. That pair defines the
            // string framing, so changing either side alone would break decoding of integral and
            // everything after it.
            w.WriteUTF(this.nick);
            w.WriteInt32(this.integral);
            // The ship count comes directly after integral. For two ships and one accessory, the
            // stream is count 2, two warship_info bodies, count 1, then one accessories_info body.
            w.WriteUnsignedInt16((ushort)this.ships.Length);
            for (int i = 0; i < this.ships.Length; i++)
            {
                this.ships[i].Pack(w);
            }

            w.WriteUnsignedInt16((ushort)this.accessories.Length);
            for (int i = 0; i < this.accessories.Length; i++)
            {
                this.accessories[i].Pack(w);
            }
        }

        /// <summary>
        /// Reads the fields back in the same order Pack wrote them. Because the arrays have
        /// variable length, the size of one match_user is only known after fully decoding it.
        /// </summary>
        public static match_user UnPack(ByteArray reader)
        {
            var result = new match_user();
            result.userid = reader.ReadUnsignedInt64();
            result.icon = reader.ReadUnsignedInt32();
            result.nick = reader.ReadUTFBytes();
            result.integral = reader.ReadInt32();
            var length = reader.ReadUnsignedInt16();
            result.ships = new warship_info[length];
            for (int i = 0; i < length; i++)
            {
                result.ships[i] = warship_info.UnPack(reader);
            }

            // length is reused for the second array. The accessories count can only be read after
            // every ship has been consumed, because it sits after them in the buffer.
            length = reader.ReadUnsignedInt16();
            result.accessories = new accessories_info[length];
            for (int i = 0; i < length; i++)
            {
                result.accessories[i] = accessories_info.UnPack(reader);
            }

            return result;
        }
    }

    /// <summary>
    /// 匹配服务器返回信息
    /// </summary>
    public class match_info : NetBase
    {
        /// <summary>
        /// 对战服务器IP
        /// </summary>
        public string addr;

        /// <summary>
        /// 对战玩家信息
        /// </summary>
        public match_user[] players;

        /// <summary>
        /// 随机数
        /// </summary>
        public ulong nonce;

        /// <summary>
        /// 认证信息
        /// </summary>
        public byte[] token;

        /// <summary>
        /// players nests whole match_user encodings, so the position of nonce depends on every
        /// player's ship and accessory lists. A reader cannot skip ahead by a fixed size and must
        /// decode through match_user.UnPack.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUTF(addr);
            w.WriteUnsignedInt16((ushort)this.players.Length);
            for (int i = 0; i < this.players.Length; i++)
            {
                this.players[i].Pack(w);
            }

            // nonce and token come after the variable-length player list. Reordering them before
            // players in only one of the two methods would misread the player count.
            w.WriteUnsignedInt64(this.nonce);
            // token is read back by the parameterless ReadBytes, so its length is taken from the
            // stream rather than stored in this class. That framing differs from the per-byte loop
            // used in videotape_info.
            w.WriteBytes(this.token);
        }

        public static match_info UnPack(ByteArray reader)
        {
            var result = new match_info();
            // addr is the first field, so it is decoded before any player count is known.
            result.addr = reader.ReadUTFBytes();
            var length = reader.ReadUnsignedInt16();
            result.players = new match_user[length];
            for (int i = 0; i < length; i++)
            {
                result.players[i] = match_user.UnPack(reader);
            }

            result.nonce = reader.ReadUnsignedInt64();
            result.token = reader.ReadBytes();

            return result;
        }
    }

    /// <summary>
    /// 对战结报
    /// </summary>
    public class pvp_report : NetBase
    {
        /// <summary>
        /// 是否胜利
        /// </summary>
        public bool vector;

        /// <summary>
        /// 积分
        /// </summary>
        public int integral;

        public item_change_info itemchange;
        /// <summary>
        /// Write order is the win flag, then integral, then itemchange. itemchange must be non-null
        /// because its Pack is called directly.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteBoolean(this.vector);
            w.WriteInt32(this.integral);
            this.itemchange.Pack(w);
        }

        public static pvp_report UnPack(ByteArray reader)
        {
            var result = new pvp_report();
            result.vector = reader.ReadBoolean();
            result.integral = reader.ReadInt32();
            // The nested item_change_info is decoded last. Its bytes end this message's body.
            result.itemchange = item_change_info.UnPack(reader);
            return result;
        }
    }

    /// <summary>
    /// 获取对战回放应答
    /// </summary>
    public class pvp_replay : NetBase
    {
        /// <summary>
        /// 玩家
        /// </summary>
        public match_user[] players;
        /// <summary>
        /// 战斗回放数据
        /// </summary>
        public byte[][] replay;

        /// <summary>
        /// players and replay are separate arrays, each with its own count. Nothing in the code
        /// ties replay.Length to players.Length. Each replay chunk goes through WriteBytes, so
        /// every chunk carries its own size.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)this.players.Length);
            for (int i = 0; i < this.players.Length; i++)
            {
                this.players[i].Pack(w);
            }

            // The replay count is written only after all player bodies, so UnPack must finish
            // decoding every match_user before it can read this value.
            w.WriteUnsignedInt16((ushort)this.replay.Length);
            for (int i = 0; i < this.replay.Length; i++)
            {
                w.WriteBytes(this.replay[i]);
            }
        }

        public static pvp_replay UnPack(ByteArray reader)
        {
            var result = new pvp_replay();
            var length = reader.ReadUnsignedInt16();
            result.players = new match_user[length];
            for (int i = 0; i < length; i++)
            {
                result.players[i] = match_user.UnPack(reader);
            }

            length = reader.ReadUnsignedInt16();
            // replay is a jagged array. The outer count is read here, and each inner byte array is
            // sized by ReadBytes itself. An outer count of 0 gives an empty outer array, not null.
            result.replay = new byte[length][];
            for (int i = 0; i < length; i++)
            {
                result.replay[i] = reader.ReadBytes();
            }
            return result;
        }
    }

    /// <summary>
    /// 技能升级信息
    /// </summary>
    public class skill_stage_upgrade_info : NetBase
    {
        /// <summary>
        /// 舰娘id
        /// </summary>
        public ulong shipId;

        /// <summary>
        /// 技能ID
        /// </summary>
        public string skillId;

        /// <summary>
        /// The skill id is text rather than a number, so it uses the UTF string framing instead of
        /// a fixed-width integer.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(shipId);
            w.WriteUTF(skillId);
        }

        public static skill_stage_upgrade_info UnPack(ByteArray reader)
        {
            var result = new skill_stage_upgrade_info();
            result.shipId = reader.ReadUnsignedInt64();
            // The string is read immediately after the UInt64 ship id, mirroring the two writes in
            // Pack.
            result.skillId = reader.ReadUTFBytes();
            return result;
        }
    }

    /// <summary>
    /// 升级技能应答
    /// </summary>
    public class skill_stage_upgrade_resp : NetBase
    {
        /// <summary>
        /// 舰娘id
        /// </summary>
        public ulong shipid;
        /// <summary>
        /// 技能ID
        /// </summary>
        public string skillId;

        /// <summary>
        /// 技能阶级
        /// </summary>
        public byte stage;

        /// <summary>
        /// <see cref="item_change_info"/>
        /// </summary>
        public item_change_info itemChange;

        /// <summary>
        /// The first two fields match skill_stage_upgrade_info in order and width. stage, a single
        /// byte holding 0 to 255, and itemChange follow them. itemChange must be non-null.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(shipid);
            w.WriteUTF(skillId);
            w.WriteUnsignedInt8(stage);
            itemChange.Pack(w);
        }

        public static skill_stage_upgrade_resp UnPack(ByteArray reader)
        {
            var result = new skill_stage_upgrade_resp();
            result.shipid = reader.ReadUnsignedInt64();
            result.skillId = reader.ReadUTFBytes();
            // stage is read as one unsigned byte to match WriteUnsignedInt8. Any value from 0 to
            // 255 round-trips unchanged.
            result.stage = reader.ReadUnsignedInt8();
            result.itemChange = item_change_info.UnPack(reader);
            return result;
        }
    }

    /// <summary>
    /// 购买信息
    /// </summary>
    public class buy_info : NetBase
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public uint id;

        /// <summary>
        /// 购买数量
        /// </summary>
        public int num;

        /// <summary>
        /// 是次花费代金券
        /// </summary>
        public int coupons;

        /// <summary>
        /// id is unsigned, while num and coupons are signed Int32 values. Each field must be read
        /// back with the reader of matching signedness and width.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(this.id);
            w.WriteInt32(this.num);
            w.WriteInt32(this.coupons);
        }

        public static buy_info UnPack(ByteArray reader)
        {
            var result = new buy_info();
            result.id = reader.ReadUnsignedInt32();
            // num and coupons share a type, so swapping their order in only one method would
            // silently exchange them rather than failing.
            result.num = reader.ReadInt32();
            result.coupons = reader.ReadInt32();
            return result;
        }
    }

    /// <summary>
    /// 购买信息2
    /// </summary>
    public class shop_info : NetBase
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        public uint id;
        /// <summary>
        /// 剩余次数
        /// </summary>
        public int num;

        /// <summary>
        /// shop_info is also embedded inside buy_resp and shop_infos, so changing its layout
        /// changes both of those messages.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(this.id);
            w.WriteInt32(this.num);
        }

        public static shop_info UnPack(ByteArray reader)
        {
            var result = new shop_info();
            result.id = reader.ReadUnsignedInt32();
            result.num = reader.ReadInt32();
            return result;
        }
    }

    /// <summary>
    /// 购买应答
    /// </summary>
    public class buy_resp : NetBase
    {
        /// <summary>
        /// <see cref="item_change_info"/>
        /// </summary>
        public item_change_info itemChange;

        public shop_info shopInfo;

        /// <summary>
        /// The two nested messages are written back to back with no count or separator between
        /// them. Both fields must be non-null.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            this.itemChange.Pack(w);
            this.shopInfo.Pack(w);
        }

        public static buy_resp UnPack(ByteArray reader)
        {
            var result = new buy_resp();
            result.itemChange = item_change_info.UnPack(reader);
            // shop_info.UnPack starts exactly where item_change_info.UnPack stopped. The boundary
            // between them comes only from item_change_info's own layout.
            result.shopInfo = shop_info.UnPack(reader);
            return result;
        }
    }

    /// <summary>
    /// 商品购买信息
    /// </summary>
    public class shop_infos : NetBase
    {
        /// <summary>
        /// <see cref="shop_info"/>
        /// </summary>
        public shop_info[] infos;

        /// <summary>
        /// infos must be non-null. Each element is written as a shop_info body of an id followed by
        /// a signed count.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)this.infos.Length);
            for (int i = 0; i < this.infos.Length; i++)
            {
                this.infos[i].Pack(w);
            }
        }

        public static shop_infos UnPack(ByteArray reader)
        {
            var result = new shop_infos();
            // A count of 0 yields an empty infos array, and no shop_info bodies are read.
            var length = reader.ReadUnsignedInt16();
            result.infos = new shop_info[length];
            for (int i = 0; i < length; i++)
            {
                result.infos[i] = shop_info.UnPack(reader);
            }
            return result;
        }
    }

    /// <summary>
    /// 开始舰娘改造
    /// </summary>
    public class ship_breakthrough : NetBase
    {
        /// <summary>
        /// 改造舰娘ID
        /// </summary>
        public ulong shipId;
        /// <summary>
        /// 改造模式
        /// </summary>
        public byte moudle;

        /// <summary>
        /// moudle is packed as a single unsigned byte, so only mode values 0 to 255 can be sent.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(shipId);
            w.WriteUnsignedInt8(moudle);
        }

        public static ship_breakthrough UnPack(ByteArray reader)
        {
            var result = new ship_breakthrough();
            result.shipId = reader.ReadUnsignedInt64();
            result.moudle = reader.ReadUnsignedInt8();
            return result;
        }
    }

    /// <summary>
    /// 舰娘改级应答
    /// </summary>
    public class ship_break_res : NetBase
    {
        /// <summary>
        /// 改级舰娘
        /// </summary>
        public ulong shipId;
        /// <summary>
        /// 用于消耗的替代舰娘
        /// </summary>
        public ulong resShipId;
        /// <summary>
        /// 改级阶数
        /// </summary>
        public byte breakthrough;

        /// <summary>
        /// Two UInt64 ids come before the one-byte breakthrough stage. shipId and resShipId have
        /// the same width, so swapping their order in one method only would exchange them silently
        /// instead of failing.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(shipId);
            w.WriteUnsignedInt64(resShipId);
            w.WriteUnsignedInt8(breakthrough);
        }

        public static ship_break_res UnPack(ByteArray reader)
        {
            var result = new ship_break_res();
            result.shipId = reader.ReadUnsignedInt64();
            result.resShipId = reader.ReadUnsignedInt64();
            // breakthrough is the last field, and it is read as an unsigned byte to mirror
            // WriteUnsignedInt8.
            result.breakthrough = reader.ReadUnsignedInt8();
            return result;
        }
    }

    /// <summary>
    /// 录像ID
    /// </summary>
    public class videotape_id : NetBase
    {
        public string id;
        /// <summary>
        /// The body is just one UTF string. A null or empty id is handled by WriteUTF itself.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUTF(id);
        }

        public static videotape_id UnPack(ByteArray reader)
        {
            var result = new videotape_id();
            result.id = reader.ReadUTFBytes();
            return result;
        }
    }

    /// <summary>
    /// 录像数据
    /// </summary>
    public class videotape_info : NetBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public string id;

        /// <summary>
        /// 数据
        /// </summary>
        public byte[] context;

        /// <summary>
        /// The length check runs first, and the id is written after it. A context of exactly 65535
        /// bytes is still accepted.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            if (this.context.Length > ushort.MaxValue)
            {
                throw new System.ArgumentOutOfRangeException("context");
            }

            w.WriteUTF(id);
            // context is framed by a UInt16 count and written one byte at a time. Data longer than
            // 65535 bytes cannot be framed this way and is rejected before anything is written.
            // This is not the same format as WriteBytes.
            w.WriteUnsignedInt16((ushort)this.context.Length);
            for (int i = 0; i < this.context.Length; i++)
            {
                w.WriteByte(context[i]);
            }
        }

        public static videotape_info UnPack(ByteArray reader)
        {
            var result = new videotape_info();
            // id is decoded first because Pack writes it ahead of the byte count.
            result.id = reader.ReadUTFBytes();
            // Mirrors the per-byte loop in Pack: the UInt16 count is read after id, then exactly
            // that many single bytes. A stored count of 0 gives an empty context array, not null.
            var length = reader.ReadUnsignedInt16();
            result.context = new byte[length];
            for (int i = 0; i < length; i++)
            {
                result.context[i] = reader.ReadByte();
            }

            return result;
        }
    }

    /// <summary>
    /// 查询的任务类型
    /// </summary>
    public class query_mission_task_info : NetBase
    {
        /// <summary>
        /// 关卡ID
        /// </summary>
        public uint id;

        /// <summary>
        /// The body holds only the UInt32 id. The matching response types are mission_task_info and
        /// its list wrappers below.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(this.id);
        }

        public static query_mission_task_info UnPack(ByteArray reader)
        {
            var result = new query_mission_task_info();
            result.id = reader.ReadUnsignedInt32();
            return result;
        }
    }

    /// <summary>
    /// 进度信息应答
    /// </summary>
    public class mission_task_info : NetBase
    {
        /// <summary>
        /// The identifier.
        /// </summary>
        public uint id;

        /// <summary>
        /// The progress.
        /// </summary>
        public uint progress;

        /// <summary>
        /// id comes before progress, and both are unsigned, so progress cannot carry a negative
        /// value.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(this.id);
            w.WriteUnsignedInt(this.progress);
        }

        public static mission_task_info UnPack(ByteArray reader)
        {
            var result = new mission_task_info();
            result.id = reader.ReadUnsignedInt32();
            result.progress = reader.ReadUnsignedInt32();

            return result;
        }
    }

    /// <summary>
    /// 任务信息进度
    /// </summary>
    public class mission_task_info_progress : NetBase
    {
        /// <summary>
        /// The type.
        /// </summary>
        public mission_task_info[] type;

        /// <summary>
        /// type must be non-null. Each entry is a fixed-size id/progress pair, so the total body is
        /// the count plus the entries in order.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)type.Length);
            for (int i = 0; i < type.Length; i++)
            {
                type[i].Pack(w);
            }
        }

        public static mission_task_info_progress UnPack(ByteArray reader)
        {
            var result = new mission_task_info_progress();
            // For a count of 2, this reads two id/progress pairs in sequence: id0, progress0, id1,
            // progress1.
            var length = reader.ReadUnsignedInt16();
            result.type = new mission_task_info[length];
            for (int i = 0; i < length; i++)
            {
                result.type[i] = mission_task_info.UnPack(reader);
            }

            return result;
        }
    }

    /// <summary>
    /// 随机遭遇节点ID
    /// </summary>
    public class random_levelpoint : NetBase
    {
        /// <summary>
        /// The identifier.
        /// </summary>
        public uint id;

        /// <summary>
        /// The body is one unsigned id written with WriteUnsignedInt and read with
        /// ReadUnsignedInt32.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(this.id);
        }

        public static random_levelpoint UnPack(ByteArray reader)
        {
            var result = new random_levelpoint();
            result.id = reader.ReadUnsignedInt32();
            return result;
        }
    }

    /// <summary>
    /// 小队信息
    /// </summary>
    public class battle_group : NetBase
    {
        /// <summary>
        /// 小队ID
        /// </summary>
        public byte teamId;

        /// <summary>
        /// 是否开启自动补给
        /// </summary>
        public bool autoSupply;

        /// <summary>
        /// 节点ID
        /// </summary>
        public uint pointId;

        /// <summary>
        /// Order is the teamId byte, the autoSupply boolean, then pointId. mission_save ends with
        /// the same teamId and autoSupply pair, written in the same order.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(this.teamId);
            w.WriteBoolean(this.autoSupply);
            w.WriteUnsignedInt(this.pointId);
        }

        public static battle_group UnPack(ByteArray reader)
        {
            var result = new battle_group();
            result.teamId = reader.ReadUnsignedInt8();
            result.autoSupply = reader.ReadBoolean();
            // pointId is read last because Pack writes it after the boolean flag.
            result.pointId = reader.ReadUnsignedInt32();
            return result;
        }
    }

    /// <summary>
    /// 战舰补给信息
    /// </summary>
    public class ship_res_info : NetBase
    {
        /// <summary>
        /// 舰娘ID
        /// </summary>
        public ulong id;

        /// <summary>
        /// 补给后目标弃置量
        /// </summary>
        public uint goods;

        /// <summary>
        /// 补给后目标燃料量
        /// </summary>
        public uint fuel;

        /// <summary>
        /// One UInt64 ship id is followed by two unsigned amounts. goods must come before fuel, and
        /// both have the same width, so a swap would go unnoticed at decode time.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(this.id);
            w.WriteUnsignedInt(this.goods);
            w.WriteUnsignedInt(this.fuel);
        }

        public static ship_res_info UnPack(ByteArray reader)
        {
            var result = new ship_res_info();
            result.id = reader.ReadUnsignedInt64();
            result.goods = reader.ReadUnsignedInt32();
            result.fuel = reader.ReadUnsignedInt32();

            return result;
        }
    }

    /// <summary>
    /// 请求位置补给
    /// </summary>
    public class manual_supply : NetBase
    {
        /// <summary>
        /// The team identifier.
        /// </summary>
        public byte teamId;

        /// <summary>
        /// The point identifier(补给点ID).
        /// </summary>
        public uint pointId;
        
        /// <summary>
        /// Holds the same teamId and pointId as battle_group but without the autoSupply flag
        /// between them, so the two layouts cannot decode each other's bytes.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(this.teamId);
            w.WriteUnsignedInt(this.pointId);
        }

        public static manual_supply UnPack(ByteArray reader)
        {
            var result = new manual_supply();
            result.teamId = reader.ReadUnsignedInt8();
            result.pointId = reader.ReadUnsignedInt32();
            return result;
        }
    }

    /// <summary>
    /// 回存信息
    /// </summary>
    public class mission_save : NetBase
    {
        /// <summary>
        /// The fighting point.
        /// </summary>
        public uint FightingPoint;

        /// <summary>
        /// The fought point.
        /// </summary>
        public uint FoughtPoint;

        /// <summary>
        /// The random point.
        /// </summary>
        public uint RandomPoint;

        /// <summary>
        /// The point path.
        /// </summary>
        public uint[] PointPath;

        /// <summary>
        /// The team identifier.
        /// </summary>
        public byte teamId;

        /// <summary>
        /// The auto supply.
        /// </summary>
        public bool autoSupply;

        /// <summary>
        /// Three point ids come first, then the variable-length PointPath, then teamId and
        /// autoSupply. Because the path length varies, the position of teamId in the buffer depends
        /// on PointPath.Length. PointPath must be non-null.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(this.FightingPoint);
            w.WriteUnsignedInt(this.FoughtPoint);
            w.WriteUnsignedInt(this.RandomPoint);
            w.WriteUnsignedInt16((ushort)PointPath.Length);
            for (int i = 0; i < this.PointPath.Length; i++)
            {
                w.WriteUnsignedInt(PointPath[i]);
            }

            w.WriteUnsignedInt8(this.teamId);
            w.WriteBoolean(this.autoSupply);
        }

        public static mission_save UnPack(ByteArray reader)
        {
            var result = new mission_save();
            result.FightingPoint = reader.ReadUnsignedInt32();
            result.FoughtPoint = reader.ReadUnsignedInt32();
            result.RandomPoint = reader.ReadUnsignedInt32();
            // With 4 path entries, this loop consumes four UInt32 values before teamId is read.
            // Any mismatch in the count would make teamId and autoSupply be read from the wrong
            // bytes.
            var length = reader.ReadUnsignedInt16();
            result.PointPath = new uint[length];
            for (int i = 0; i < length; i++)
            {
                result.PointPath[i] = reader.ReadUnsignedInt32();
            }

            result.teamId = reader.ReadUnsignedInt8();
            // autoSupply is the final field. After it, the reader sits just past this message.
            result.autoSupply = reader.ReadBoolean();
            return result;
        }
    }

    /// <summary>
    /// 战舰更换结果
    /// </summary>
    public class warships_change_succeed : NetBase
    {
        /// <summary>
        /// <see cref="item_change_info"/>
        /// </summary>
        public item_change_info itemchange;

        /// <summary>
        ///<see cref="warship_info"/>
        /// </summary>
        public warship_info[] warships;
        /// <summary>
        /// itemchange is written before the warship array, and the warship count follows directly
        /// after the item_change_info bytes. Both fields must be non-null.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            this.itemchange.Pack(w);
            w.WriteUnsignedInt16((ushort)this.warships.Length);
            for (int i = 0; i < this.warships.Length; i++)
            {
                this.warships[i].Pack(w);
            }
        }

        public static warships_change_succeed UnPack(ByteArray reader)
        {
            var result = new warships_change_succeed();
            // The nested item change must be fully decoded first, because the warship count sits
            // after its bytes.
            result.itemchange = item_change_info.UnPack(reader);
            var length = reader.ReadUnsignedInt16();
            result.warships = new warship_info[length];
            for (int i = 0; i < length; i++)
            {
                result.warships[i] = warship_info.UnPack(reader);
            }

            return result;
        }
    }

    /// <summary>
    /// 进度应答
    /// </summary>
    public class mission_task_item : NetBase
    {
        /// <summary>
        /// 战场ID
        /// </summary>
        public uint id;
        /// <summary>
        /// <see cref="mission_task_info"/>
        /// </summary>
        public mission_task_info[] type;

        /// <summary>
        /// Nests a mission_task_info array under a battle id. battle_mission_task in turn nests an
        /// array of these, which gives two levels of UInt16 counts.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(id);
            w.WriteUnsignedInt16((ushort)type.Length);
            for (int i = 0; i < type.Length; i++)
            {
                type[i].Pack(w);
            }
        }

        public static mission_task_item UnPack(ByteArray reader)
        {
            var result = new mission_task_item();
            result.id = reader.ReadUnsignedInt32();
            // The inner count belongs to this battle id only. Each mission_task_item carries its
            // own count.
            var length = reader.ReadUnsignedInt16();
            result.type = new mission_task_info[length];
            for (int i = 0; i < length; i++)
            {
                result.type[i] = mission_task_info.UnPack(reader);
            }

            return result;
        }
    }

    /// <summary>
    /// 战场完成进度应答
    /// </summary>
    public class battle_mission_task : NetBase
    {
        /// <summary>
        /// <see cref="mission_task_item"/>
        /// </summary>
        public mission_task_item[] type;

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)type.Length);
            for (int i = 0; i < type.Length; i++)
            {
                type[i].Pack(w);
            }
        }

        /// <summary>
        /// Each mission_task_item.UnPack reads its own id and inner count. For 2 items with 3 and 1
        /// tasks, the reader consumes the outer count 2, then id and count 3 with three tasks, then
        /// id and count 1 with one task.
        /// </summary>
        public static battle_mission_task UnPack(ByteArray reader)
        {
            var result = new battle_mission_task();
            var length = reader.ReadUnsignedInt16();
            result.type = new mission_task_item[length];
            for (int i = 0; i < length; i++)
            {
                result.type[i] = mission_task_item.UnPack(reader);
            }

            return result;
        }
    }

    /// <summary>
    /// 获得经验值
    /// </summary>
    public class exp_increase : NetBase
    {
        /// <summary>
        /// 舰娘ID.
        /// </summary>
        public ulong warship_id;

        /// <summary>
        /// 获得经验.
        /// </summary>
        public uint expinc;

        /// <summary>
        /// warship_id is a UInt64 and expinc is unsigned, so an experience gain cannot be negative
        /// here, unlike the signed exp in exp_item_use_resp.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(this.warship_id);
            w.WriteUnsignedInt(this.expinc);
        }

        public static exp_increase UnPack(ByteArray reader)
        {
            var result = new exp_increase();
            result.warship_id = reader.ReadUnsignedInt64();
            result.expinc = reader.ReadUnsignedInt32();
            return result;
        }
    }

    /// <summary>
    /// 出战舰娘经验值
    /// </summary>
    public class warship_exp_increase : NetBase
    {
        /// <summary>
        /// <see cref="exp_increase"/>
        /// </summary>
        public exp_increase[] item;

        /// <summary>
        /// item must be non-null. Each entry is a fixed-size pair of ship id and gain, written in
        /// array order.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)this.item.Length);
            for (int i = 0; i < this.item.Length; i++)
            {
                this.item[i].Pack(w);
            }
        }

        public static warship_exp_increase UnPack(ByteArray reader)
        {
            var result = new warship_exp_increase();
            // A count of 0 produces an empty item array, and no exp_increase records are read.
            var length = reader.ReadUnsignedInt16();
            result.item = new exp_increase[length];
            for (int i = 0; i < length; i++)
            {
                result.item[i] = exp_increase.UnPack(reader);
            }

            return result;
        }
    }

    /// <summary>
    /// 剧情ID.
    /// </summary>
    public class plot_id : NetBase
    {
        /// <summary>
        /// 剧情ID
        /// </summary>
        public ushort id;

        /// <summary>
        /// The id here is only a UInt16, narrower than most ids in this file, so ids above 65535
        /// cannot be represented.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16(this.id);
        }

        public static plot_id UnPack(ByteArray reader)
        {
            var result = new plot_id();
            result.id = reader.ReadUnsignedInt16();
            return result;
        }
    }

    /// <summary>
    /// 剧情进度信息
    /// </summary>
    public class plot_info : NetBase
    {
        /// <summary>
        /// 剧情
        /// </summary>
        public ushort id;
        /// <summary>
        /// 剧情的阶段
        /// </summary>
        public ushort num;

        /// <summary>
        /// id and num are both UInt16, and id is written first. Swapping them in one method alone
        /// would not fail, only mislabel the values.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16(this.id);
            w.WriteUnsignedInt16(this.num);
        }

        public static plot_info UnPack(ByteArray reader)
        {
            var result = new plot_info();
            result.id = reader.ReadUnsignedInt16();
            result.num = reader.ReadUnsignedInt16();
            return result;
        }
    }

    /// <summary>
    /// 剧情进度
    /// </summary>
    public class plot_list : NetBase
    {
        /// <summary>
        /// <see cref="plot_info"/>
        /// </summary>
        public plot_info[] id;

        /// <summary>
        /// The field is named id but holds plot_info entries, and each entry carries its own id and
        /// num. The array must be non-null.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)id.Length);
            for (int i = 0; i < id.Length; i++)
            {
                id[i].Pack(w);
            }
        }

        public static plot_list UnPack(ByteArray reader)
        {
            var result = new plot_list();
            // For a count of 3, this reads three id/num pairs in sequence.
            var length = reader.ReadUnsignedInt16();
            result.id = new plot_info[length];
            for (int i = 0; i < length; i++)
            {
                result.id[i] = plot_info.UnPack(reader);
            }
            return result;
        }
    }

    /// <summary>
    /// 舰队信息
    /// </summary>
    public class battle_task_info : NetBase
    {
        /// <summary>
        /// 对战结果(Ture:胜利,False:失败)
        /// </summary>
        public bool result;

        /// <summary>
        /// 夹血船个数
        /// </summary>
        public int common_ship;

        /// <summary>
        /// BOSS船个数
        /// </summary>
        public int boss_ship;

        /// <summary>
        /// 飞机的数量
        /// </summary>
        public int airplane;

        /// <summary>
        /// Order is the result flag, then three signed Int32 counts: common_ship, boss_ship and
        /// airplane. The three counts share a type, so their order can only be checked by
        /// convention.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteBoolean(result);
            w.WriteInt32(common_ship);
            w.WriteInt32(boss_ship);
            w.WriteInt32(airplane);
        }

        public static battle_task_info UnPack(ByteArray reader)
        {
            var result = new battle_task_info();
            // In UnPack, the local variable named result is the message, and result.result is its
            // boolean field.
            result.result = reader.ReadBoolean();
            result.common_ship = reader.ReadInt32();
            result.boss_ship = reader.ReadInt32();
            result.airplane = reader.ReadInt32();

            return result;
        }
    }

    /// <summary>
    /// 返回真假
    /// </summary>
    public class response : NetBase
    {
        /// <summary>
        /// This single boolean is the entire message body.
        /// </summary>
        public bool result;

        public override void Pack(ByteArray w)
        {
            w.WriteBoolean(result);
        }

        /// <summary>
        /// As in battle_task_info, the local result holds the message and result.result holds the
        /// decoded flag.
        /// </summary>
        public static response UnPack(ByteArray reader)
        {
            var result = new response();
            result.result = reader.ReadBoolean();
            return result;
        }
    }

    /// <summary>
    /// 母港海面列表
    /// </summary>
    public class homeworld_seaside_list : NetBase
    {
        /// <summary>
        /// 海面ID
        /// </summary>
        public byte[] id;

        /// <summary>
        /// Each id is one unsigned byte, written separately after a UInt16 count, so two ids give a
        /// count of 2 followed by two WriteUnsignedInt8 values. id must be non-null.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)id.Length);
            for (int i = 0; i < id.Length; i++)
            {
                w.WriteUnsignedInt8(id[i]);
            }
        }

        public static homeworld_seaside_list UnPack(ByteArray reader)
        {
            var result = new homeworld_seaside_list();
            var length = reader.ReadUnsignedInt16();
            // The array is sized by the count, and each element is filled by its own
            // ReadUnsignedInt8 call, mirroring the per-element writes in Pack.
            result.id = new byte[length];
            for (int i = 0; i < length; i++)
            {
                result.id[i] = reader.ReadUnsignedInt8();
            }

            return result;
        }
    }

    /// <summary>
    /// 母港舰娘形象信息
    /// </summary>
    public class homeworld_avatar : NetBase
    {
        /// <summary>
        /// 舰娘ID
        /// </summary>
        public uint warship_id;

        /// <summary>
        /// 海面ID
        /// </summary>
        public byte id;

        /// <summary>
        /// 在海面的状态
        /// </summary>
        public bool status;

        /// <summary>
        /// warship_id here is a UInt32, unlike the UInt64 ship ids used in most other messages, so
        /// the two kinds of id are not interchangeable on the wire.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(warship_id);
            w.WriteUnsignedInt8(id);
            w.WriteBoolean(status);
        }

        public static homeworld_avatar UnPack(ByteArray reader)
        {
            var result = new homeworld_avatar();
            result.warship_id = reader.ReadUnsignedInt32();
            result.id = reader.ReadUnsignedInt8();
            // status is read last, after the one-byte seaside id.
            result.status = reader.ReadBoolean();
            return result;
        }
    }

    /// <summary>
    /// 母港舰娘形象列表
    /// </summary>
    public class homeworld_avatar_list : NetBase
    {
        /// <summary>
        /// <see cref="homeworld_avatar"/>
        /// </summary>
        public homeworld_avatar[] avatar_list;

        /// <summary>
        /// avatar_list must be non-null. Each element is a fixed-size homeworld_avatar body.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)avatar_list.Length);
            for (int i = 0; i < avatar_list.Length; i++)
            {
                avatar_list[i].Pack(w);
            }
        }

        public static homeworld_avatar_list UnPack(ByteArray reader)
        {
            var result = new homeworld_avatar_list();
            var length = reader.ReadUnsignedInt16();
            result.avatar_list = new homeworld_avatar[length];
            for (int i = 0; i < length; i++)
            {
                result.avatar_list[i] = homeworld_avatar.UnPack(reader);
            }

            return result;
        }
    }

    /// <summary>
    /// 母港家具信息
    /// </summary>
    public class homeworld_furniture : NetBase
    {
        /// <summary>
        /// 摆设UID
        /// </summary>
        public uint uuid;

        /// <summary>
        /// 家具ID
        /// </summary>
        public uint id;

        /// <summary>
        /// 所在坐标
        /// </summary>
        public ushort x;

        /// <summary>
        /// 所在坐标
        /// </summary>
        public ushort y;

        /// <summary>
        /// 当前的角度(0~79)
        /// </summary>
        public byte angle;

        /// <summary>
        /// Five fields in fixed order: two UInt32 values, then the x and y coordinates as UInt16
        /// with x first, then the angle byte. Nothing here checks the stated angle range, so any
        /// byte value packs and unpacks unchanged.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(uuid);
            w.WriteUnsignedInt(id);
            w.WriteUnsignedInt16(x);
            w.WriteUnsignedInt16(y);
            w.WriteUnsignedInt8(angle);
        }

        public static homeworld_furniture UnPack(ByteArray reader)
        {
            var result = new homeworld_furniture();
            result.uuid = reader.ReadUnsignedInt32();
            result.id = reader.ReadUnsignedInt32();
            result.x = reader.ReadUnsignedInt16();
            result.y = reader.ReadUnsignedInt16();
            // angle is the last field. Its one-byte read ends the record, so the next record in a
            // furniture list starts right after it.
            result.angle = reader.ReadUnsignedInt8();
            return result;
        }
    }

    /// <summary>
    /// 母港家具信息
    /// </summary>
    public class homeworld_furniture_list : NetBase
    {
        public homeworld_furniture[] furniture;

        /// <summary>
        /// furniture must be non-null. Each element is a fixed-size homeworld_furniture record.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)this.furniture.Length);
            for (int i = 0; i < this.furniture.Length; i++)
            {
                this.furniture[i].Pack(w);
            }
        }

        public static homeworld_furniture_list UnPack(ByteArray reader)
        {
            var result = new homeworld_furniture_list();
            // For a count of 2, this reads two complete five-field furniture records back to back.
            var length = reader.ReadUnsignedInt16();
            result.furniture = new homeworld_furniture[length];
            for (int i = 0; i < length; i++)
            {
                result.furniture[i] = homeworld_furniture.UnPack(reader);
            }

            return result;
        }
    }

    /// <summary>
    /// 海面ID
    /// </summary>
    public class seaside_id : NetBase
    {
        /// <summary>
        /// 海面ID
        /// </summary>
        public byte id;

        /// <summary>
        /// The body is one unsigned byte, matching the byte-wide seaside ids in
        /// homeworld_seaside_list and homeworld_avatar.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(id);
        }

        public static seaside_id UnPack(ByteArray reader)
        {
            var result = new seaside_id();
            result.id = reader.ReadUnsignedInt8();
            return result;
        }
    }

    /// <summary>
    /// 家具信息
    /// </summary>
    public class furniture : NetBase
    {
        /// <summary>
        /// 家具ID
        /// </summary>
        public uint id;
        /// <summary>
        /// 获得数量
        /// </summary>
        public int num;

        /// <summary>
        /// id is unsigned and num is signed, so each needs the matching reader in UnPack.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(id);
            w.WriteInt32(num);
        }

        public static furniture UnPack(ByteArray reader)
        {
            var result = new furniture();
            result.id = reader.ReadUnsignedInt32();
            result.num = reader.ReadInt32();
            return result;
        }
    }

    /// <summary>
    /// 家具列表
    /// </summary>
    public class furniture_list : NetBase
    {
        /// <summary>
        /// <see cref="furniture"/>
        /// </summary>
        public furniture[] furniture_info;

        /// <summary>
        /// furniture_info must be non-null. Each entry is written as an id/num pair in array order.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)furniture_info.Length);
            for (int i = 0; i < furniture_info.Length; i++)
            {
                furniture_info[i].Pack(w);
            }
        }

        public static furniture_list UnPack(ByteArray reader)
        {
            var result = new furniture_list();
            // A count of 0 yields an empty furniture_info array.
            var length = reader.ReadUnsignedInt16();
            result.furniture_info = new furniture[length];
            for (int i = 0; i < length; i++)
            {
                result.furniture_info[i] = furniture.UnPack(reader);
            }

            return result;
        }
    }

    /// <summary>
    /// 图鉴状态信息
    /// </summary>
    public class shipbookstatusinfo : NetBase
    {
        /// <summary>
        /// ID：船编号， 装备编号
        /// </summary>
        public ushort id;

        /// <summary>
        /// 位置信息（舰娘，船台位置，装备存放位置）
        /// </summary>
        public ushort[] pos;

        /// <summary>
        /// id comes first, then a UInt16 count, then each position as a UInt16. pos must be
        /// non-null, and an empty array writes only a zero count.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16(id);
            w.WriteUnsignedInt16((ushort)pos.Length);
            for (int i = 0; i < pos.Length; i++)
            {
                w.WriteUnsignedInt16(pos[i]);
            }
        }

        public static shipbookstatusinfo UnPack(ByteArray reader)
        {
            var result = new shipbookstatusinfo();
            result.id = reader.ReadUnsignedInt16();
            // The position count is read after id, so id always occupies the first UInt16 of the
            // record.
            var length = reader.ReadUnsignedInt16();
            result.pos = new ushort[length];
            for (int i = 0; i < length; i++)
            {
                result.pos[i] = reader.ReadUnsignedInt16();
            }
            return result;
        }
    }

    /// <summary>
    /// 摆放家具请求
    /// </summary>
    public class put_furniture : NetBase
    {
        /// <summary>
        /// 家具ID
        /// </summary>
        public uint id;
        /// <summary>
        /// 场景
        /// </summary>
        public byte scene;

        /// <summary>
        /// 坐标
        /// </summary>
        public ushort x;
        /// <summary>
        /// 坐标
        /// </summary>
        public ushort y;
        /// <summary>
        /// 角度
        /// </summary>
        public byte angle;

        /// <summary>
        /// scene sits between id and the coordinates. modify_furniture uses the same order and
        /// widths with uid in place of id, so the two bodies have the same size.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(id);
            w.WriteUnsignedInt8(scene);
            w.WriteUnsignedInt16(x);
            w.WriteUnsignedInt16(y);
            w.WriteUnsignedInt8(angle);
        }

        public static put_furniture UnPack(ByteArray reader)
        {
            var result = new put_furniture();
            result.id = reader.ReadUnsignedInt32();
            result.scene = reader.ReadUnsignedInt8();
            result.x = reader.ReadUnsignedInt16();
            result.y = reader.ReadUnsignedInt16();
            result.angle = reader.ReadUnsignedInt8();
            // All five fields are fixed-width, so the record has a constant size with no counts to
            // follow.
            return result;
        }
    }

    /// <summary>
    /// 移除家具请求
    /// </summary>
    public class remove_furniture : NetBase
    {
        /// <summary>
        /// 家具UID
        /// </summary>
        public uint uid;
        /// <summary>
        /// 场景
        /// </summary>
        public byte scene;

        /// <summary>
        /// Only uid and scene are sent, with uid first. This is the leading part of the
        /// modify_furniture layout.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(this.uid);
            w.WriteUnsignedInt8(scene);
        }

        public static remove_furniture UnPack(ByteArray reader)
        {
            var result = new remove_furniture();
            result.uid = reader.ReadUnsignedInt32();
            result.scene = reader.ReadUnsignedInt8();
            return result;
        }
    }

    /// <summary>
    /// 更新家具请求
    /// </summary>
    public class modify_furniture : NetBase
    {
        /// <summary>
        /// 家具UID
        /// </summary>
        public uint uid;
        /// <summary>
        /// 场景
        /// </summary>
        public byte scene;

        /// <summary>
        /// 坐标
        /// </summary>
        public ushort x;
        /// <summary>
        /// 坐标
        /// </summary>
        public ushort y;
        /// <summary>
        /// 角度
        /// </summary>
        public byte angle;

        /// <summary>
        /// Same layout as put_furniture, but the first UInt32 is the placed item's uid rather than
        /// a furniture kind id. Values are taken as-is, with no range checks on coordinates or
        /// angle.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(this.uid);
            w.WriteUnsignedInt8(scene);
            w.WriteUnsignedInt16(x);
            w.WriteUnsignedInt16(y);
            w.WriteUnsignedInt8(angle);
        }

        public static modify_furniture UnPack(ByteArray reader)
        {
            var result = new modify_furniture();
            result.uid = reader.ReadUnsignedInt32();
            result.scene = reader.ReadUnsignedInt8();
            result.x = reader.ReadUnsignedInt16();
            result.y = reader.ReadUnsignedInt16();
            // angle is read last, mirroring the final WriteUnsignedInt8 in Pack.
            result.angle = reader.ReadUnsignedInt8();
            return result;
        }
    }
    /// <summary>
    /// uid
    /// </summary>
    public class uid : NetBase
    {
        /// <summary>
        /// UID
        /// </summary>
        public ulong id;

        /// <summary>
        /// The class shares its name with the uid fields of other messages. Here the value is a
        /// UInt64, while remove_furniture.uid and modify_furniture.uid are UInt32.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
        }

        public static uid UnPack(ByteArray reader)
        {
            var result = new uid();
            result.id = reader.ReadUnsignedInt64();
            return result;
        }
    }

    /// <summary>
    /// 修改海面舰队形象
    /// </summary>
    public class modify_seaside_avatar : NetBase
    {
        /// <summary>
        /// 舰娘的出现
        /// </summary>
        public uint warship_id;
        /// <summary>
        /// 海面ID
        /// </summary>
        public byte scene;

        /// <summary>
        /// Packs a UInt32 warship_id, the same width as in homeworld_avatar, then a scene byte.
        /// There is no status flag, so this body is one byte shorter than a homeworld_avatar
        /// record.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(warship_id);
            w.WriteUnsignedInt8(scene);
        }

        public static modify_seaside_avatar UnPack(ByteArray reader)
        {
            var result = new modify_seaside_avatar();
            result.warship_id = reader.ReadUnsignedInt32();
            // scene is read as the final unsigned byte after the UInt32 ship id.
            result.scene = reader.ReadUnsignedInt8();
            return result;
        }
    }
}
