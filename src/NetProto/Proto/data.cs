/*
 * Defines message classes that turn game data into a flat byte sequence through a ByteArray and
 * back again. Each class's Pack writes its fields in a fixed order, and its static UnPack reads
 * them back in that same order into a new instance, so the two methods must always change
 * together. Arrays are written as an unsigned 16-bit count followed by each element. Nested
 * messages are written inline by calling their own Pack or UnPack, so an outer layout is the inner
 * layouts joined end to end. No field tags or whole-message lengths are written, so the reader
 * depends entirely on the writer's exact sequence.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Carries a list of rank entries plus one separate entry, myrank, which is written after the
    /// list rather than inside it.
    /// </summary>
    public class ranks_info : NetBase  
    {
        public rank_info[] ranks;
        public rank_info myrank;
        public ranks_info()
        {
        }

        /// <summary>
        /// ranks and myrank must both be non-null, because Pack dereferences each without a check
        /// and would throw NullReferenceException. An empty list is allowed: only a count of 0 then
        /// comes before myrank.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            // The array must hold at most 65535 entries. The cast keeps only the low 16 bits of
            // the length while the loop still writes every entry, so with 65536 entries the count
            // reads 0 and UnPack would stop short. The same limit applies to every array count in
            // these classes.
            w.WriteUnsignedInt16((ushort)ranks.Length);
            for (int i = 0; i < ranks.Length; i++)
            {
                 ranks[i].Pack(w);
            }
            myrank.Pack(w);
        }

        /// <summary>
        /// Reads the count, allocates exactly that many slots, fills them in order, and only then
        /// reads myrank, matching Pack. A count of 0 gives an empty, non-null array.
        /// </summary>
        public static ranks_info UnPack(ByteArray reader)
        {
            ranks_info m = new ranks_info();
            ushort size_ranks = reader.ReadUnsignedInt16();
            m.ranks = new rank_info[size_ranks];
            for (int i = 0; i < size_ranks; i++)
            {
                m.ranks[i] = rank_info.UnPack(reader);
            }
            // myrank starts right after the last list entry, so a wrong count would make this read
            // start inside list data.
            m.myrank = rank_info.UnPack(reader);
            return m;
        }
    }
    /// <summary>
    /// Wraps a ships array as a single count-prefixed message. With two ships, the output is the
    /// count 2 followed by each ship's own packed bytes.
    /// </summary>
    public class ships_info : NetBase  
    {
        public warship_info[] ships;
        public ships_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)ships.Length);
            for (int i = 0; i < ships.Length; i++)
            {
                 ships[i].Pack(w);
            }
        }

        /// <summary>
        /// The array is sized from the count read off the stream, up to 65535, before any element
        /// is read.
        /// </summary>
        public static ships_info UnPack(ByteArray reader)
        {
            ships_info m = new ships_info();
            ushort size_ships = reader.ReadUnsignedInt16();
            m.ships = new warship_info[size_ships];
            for (int i = 0; i < size_ships; i++)
            {
                m.ships[i] = warship_info.UnPack(reader);
            }
            return m;
        }
    }
    /// <summary>
    /// Pairs an unsigned 64-bit id with a name string.
    /// </summary>
    public class team_fighting_invite_info : NetBase  
    {
        public ulong id;
        public string name;
        public team_fighting_invite_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(id);
            // The string is written with WriteUTF and read back with ReadUTFBytes, so these two
            // calls must stay paired for the name to decode.
            w.WriteUTF(name);
        }

        public static team_fighting_invite_info UnPack(ByteArray reader)
        {
            team_fighting_invite_info m = new team_fighting_invite_info();
            m.id = reader.ReadUnsignedInt64();
            m.name = reader.ReadUTFBytes();
            return m;
        }
    }
    /// <summary>
    /// Count-prefixed list of zone records, each of which carries its own nested list.
    /// </summary>
    public class team_warzones : NetBase  
    {
        public team_warzone_info[] teamzone;
        public team_warzones()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)teamzone.Length);
            for (int i = 0; i < teamzone.Length; i++)
            {
                 teamzone[i].Pack(w);
            }
        }

        public static team_warzones UnPack(ByteArray reader)
        {
            team_warzones m = new team_warzones();
            ushort size_teamzone = reader.ReadUnsignedInt16();
            m.teamzone = new team_warzone_info[size_teamzone];
            for (int i = 0; i < size_teamzone; i++)
            {
                m.teamzone[i] = team_warzone_info.UnPack(reader);
            }
            return m;
        }
    }
    /// <summary>
    /// Describes one zone: its id, one random-node record, then a list of node records, in that
    /// order on the wire.
    /// </summary>
    public class team_warzone_info : NetBase  
    {
        public int teamwarzoneid;
        public team_random_node_info team_rand_nodes;
        public team_node_info[] teams_nodes;
        public team_warzone_info()
        {
        }

        /// <summary>
        /// team_rand_nodes is packed between the id and the list count with no marker, so both
        /// team_rand_nodes and teams_nodes must be non-null.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteInt32(teamwarzoneid);
            team_rand_nodes.Pack(w);
            w.WriteUnsignedInt16((ushort)teams_nodes.Length);
            for (int i = 0; i < teams_nodes.Length; i++)
            {
                 teams_nodes[i].Pack(w);
            }
        }

        /// <summary>
        /// team_warzones.UnPack calls this once per zone. It in turn calls
        /// team_random_node_info.UnPack once and team_node_info.UnPack once per node, all advancing
        /// the same reader, so a full random-node record must be consumed before the count is read.
        /// </summary>
        public static team_warzone_info UnPack(ByteArray reader)
        {
            team_warzone_info m = new team_warzone_info();
            m.teamwarzoneid = reader.ReadInt32();
            m.team_rand_nodes = team_random_node_info.UnPack(reader);
            ushort size_teams_nodes = reader.ReadUnsignedInt16();
            m.teams_nodes = new team_node_info[size_teams_nodes];
            for (int i = 0; i < size_teams_nodes; i++)
            {
                m.teams_nodes[i] = team_node_info.UnPack(reader);
            }
            return m;
        }
    }
    /// <summary>
    /// Fixed sequence of scalar fields with no arrays or strings: an int, a short, an int, a bool,
    /// a long and a byte.
    /// </summary>
    public class team_node_info : NetBase  
    {
        public int nodeid;
        public short zhanShaTimes;
        public int nodeidHurt;
        public bool isExpedition; 
        public long expeditiontime; 
        public byte teamid;
        public team_node_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(nodeid);
            w.WriteInt16(zhanShaTimes);
            w.WriteInt32(nodeidHurt);
            w.WriteBoolean(isExpedition);
            w.WriteInt64(expeditiontime);
            // teamid is a byte written unsigned, so it holds values from 0 to 255.
            w.WriteUnsignedInt8(teamid);
        }

        public static team_node_info UnPack(ByteArray reader)
        {
            team_node_info m = new team_node_info();
            m.nodeid = reader.ReadInt32();
            m.zhanShaTimes = reader.ReadInt16();
            m.nodeidHurt = reader.ReadInt32();
            m.isExpedition = reader.ReadBoolean();
            m.expeditiontime = reader.ReadInt64();
            m.teamid = reader.ReadUnsignedInt8();
            return m;
        }
    }
    /// <summary>
    /// Scalar record used inside both team_warzone_info and team_war_report_info. Several fields
    /// share names with team_node_info, but the order differs (randpoint, randpointendtime,
    /// isExpedition, expeditiontime, teamid, isDelay, zhanShaTimes), so neither class's UnPack can
    /// read the other's bytes.
    /// </summary>
    public class team_random_node_info : NetBase  
    {
        public int randpoint;
        public long randpointendtime;
        public bool isExpedition; 
        public long expeditiontime; 
        public byte teamid; 
        public bool isDelay; 
        public short zhanShaTimes;
        public team_random_node_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(randpoint);
            w.WriteInt64(randpointendtime);
            w.WriteBoolean(isExpedition);
            w.WriteInt64(expeditiontime);
            w.WriteUnsignedInt8(teamid);
            w.WriteBoolean(isDelay);
            w.WriteInt16(zhanShaTimes);
        }

        public static team_random_node_info UnPack(ByteArray reader)
        {
            team_random_node_info m = new team_random_node_info();
            m.randpoint = reader.ReadInt32();
            m.randpointendtime = reader.ReadInt64();
            m.isExpedition = reader.ReadBoolean();
            m.expeditiontime = reader.ReadInt64();
            m.teamid = reader.ReadUnsignedInt8();
            m.isDelay = reader.ReadBoolean();
            m.zhanShaTimes = reader.ReadInt16();
            return m;
        }
    }
    /// <summary>
    /// Three scalars for a battle start: zone id, node id and team id.
    /// </summary>
    public class team_war_start_info : NetBase  
    {
        public int warzoneid;
        public int nodeid;
        public byte teamid;
        public team_war_start_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(warzoneid);
            w.WriteInt32(nodeid);
            w.WriteUnsignedInt8(teamid);
        }

        public static team_war_start_info UnPack(ByteArray reader)
        {
            team_war_start_info m = new team_war_start_info();
            m.warzoneid = reader.ReadInt32();
            m.nodeid = reader.ReadInt32();
            m.teamid = reader.ReadUnsignedInt8();
            return m;
        }
    }
    /// <summary>
    /// Team battle result: scalar header fields, then two count-prefixed arrays, with mvp and debug
    /// written only after both arrays.
    /// </summary>
    public class team_war_end_info : NetBase  
    {
        public int warzoneid;
        public int nodeid;
        public byte teamid;
        public bool result;
        public bool isExped; 
        public warship_durability_info[] durability;
        public shipweaponair[] shipsWeapon;
        public ulong mvp;
        public bool debug;
        public team_war_end_info()
        {
        }

        /// <summary>
        /// durability and shipsWeapon each get their own ushort count immediately before their
        /// elements. Either may be empty (count 0), but neither may be null.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteInt32(warzoneid);
            w.WriteInt32(nodeid);
            w.WriteUnsignedInt8(teamid);
            w.WriteBoolean(result);
            w.WriteBoolean(isExped);
            w.WriteUnsignedInt16((ushort)durability.Length);
            for (int i = 0; i < durability.Length; i++)
            {
                 durability[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)shipsWeapon.Length);
            for (int i = 0; i < shipsWeapon.Length; i++)
            {
                 shipsWeapon[i].Pack(w);
            }
            w.WriteUnsignedInt64(mvp);
            w.WriteBoolean(debug);
        }

        /// <summary>
        /// Reads strictly in Pack's order: header, durability count and entries, shipsWeapon count
        /// and entries, then mvp and debug. For example, with 3 durability entries and 0 weapon
        /// entries, the second count is read right after the third durability entry and is followed
        /// directly by mvp.
        /// </summary>
        public static team_war_end_info UnPack(ByteArray reader)
        {
            team_war_end_info m = new team_war_end_info();
            m.warzoneid = reader.ReadInt32();
            m.nodeid = reader.ReadInt32();
            m.teamid = reader.ReadUnsignedInt8();
            m.result = reader.ReadBoolean();
            m.isExped = reader.ReadBoolean();
            ushort size_durability = reader.ReadUnsignedInt16();
            m.durability = new warship_durability_info[size_durability];
            for (int i = 0; i < size_durability; i++)
            {
                m.durability[i] = warship_durability_info.UnPack(reader);
            }
            ushort size_shipsWeapon = reader.ReadUnsignedInt16();
            m.shipsWeapon = new shipweaponair[size_shipsWeapon];
            for (int i = 0; i < size_shipsWeapon; i++)
            {
                m.shipsWeapon[i] = shipweaponair.UnPack(reader);
            }
            // mvp is read as unsigned 64-bit to match WriteUnsignedInt64 in Pack.
            m.mvp = reader.ReadUnsignedInt64();
            m.debug = reader.ReadBoolean();
            return m;
        }
    }
    /// <summary>
    /// Combines a node record and a random-node record for one zone. Pack writes both records
    /// unconditionally, independent of isRandPoint, so neither may be null.
    /// </summary>
    public class team_war_report_info : NetBase  
    {
        public int warzoneid;
        public team_node_info node_info;
        public team_random_node_info rand_node_info;
        public bool isRandPoint;
        public item_change_info itemChange;
        public bool isExped; 
        public team_war_report_info()
        {
        }

        /// <summary>
        /// itemChange sits between the two booleans, so isExped is read only after
        /// item_change_info.UnPack has consumed its full encoding.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteInt32(warzoneid);
            node_info.Pack(w);
            rand_node_info.Pack(w);
            w.WriteBoolean(isRandPoint);
            itemChange.Pack(w);
            w.WriteBoolean(isExped);
        }

        public static team_war_report_info UnPack(ByteArray reader)
        {
            team_war_report_info m = new team_war_report_info();
            m.warzoneid = reader.ReadInt32();
            m.node_info = team_node_info.UnPack(reader);
            m.rand_node_info = team_random_node_info.UnPack(reader);
            m.isRandPoint = reader.ReadBoolean();
            m.itemChange = item_change_info.UnPack(reader);
            m.isExped = reader.ReadBoolean();
            return m;
        }
    }
    /// <summary>
    /// Two nested messages back to back with no fields of its own, so its layout is exactly
    /// ed_info's encoding followed by itemchange's.
    /// </summary>
    public class cancel_activity_expedition : NetBase  
    {
        public cancel_expedition_task ed_info;
        public item_change_info itemchange;
        public cancel_activity_expedition()
        {
        }

        public override void Pack(ByteArray w)
        {
            ed_info.Pack(w);
            itemchange.Pack(w);
        }

        public static cancel_activity_expedition UnPack(ByteArray reader)
        {
            cancel_activity_expedition m = new cancel_activity_expedition();
            m.ed_info = cancel_expedition_task.UnPack(reader);
            m.itemchange = item_change_info.UnPack(reader);
            return m;
        }
    }
    /// <summary>
    /// Count-prefixed list of expedition records.
    /// </summary>
    public class activity_expeditions : NetBase  
    {
        public expedition[] aEds;
        public activity_expeditions()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)aEds.Length);
            for (int i = 0; i < aEds.Length; i++)
            {
                 aEds[i].Pack(w);
            }
        }

        public static activity_expeditions UnPack(ByteArray reader)
        {
            activity_expeditions m = new activity_expeditions();
            ushort size_aEds = reader.ReadUnsignedInt16();
            m.aEds = new expedition[size_aEds];
            for (int i = 0; i < size_aEds; i++)
            {
                m.aEds[i] = expedition.UnPack(reader);
            }
            return m;
        }
    }
    /// <summary>
    /// Scalar record: zone id, node id, expeditiontime as a signed 64-bit value, and team id.
    /// </summary>
    public class expedition : NetBase  
    {
        public int warzoneid;
        public int nodeid;
        public long expeditiontime;
        public byte teamid;
        public expedition()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(warzoneid);
            w.WriteInt32(nodeid);
            w.WriteInt64(expeditiontime);
            w.WriteUnsignedInt8(teamid);
        }

        public static expedition UnPack(ByteArray reader)
        {
            expedition m = new expedition();
            m.warzoneid = reader.ReadInt32();
            m.nodeid = reader.ReadInt32();
            m.expeditiontime = reader.ReadInt64();
            m.teamid = reader.ReadUnsignedInt8();
            return m;
        }
    }
    /// <summary>
    /// A nested item change followed by a signed 32-bit servercontributionNum.
    /// </summary>
    public class contribution_info : NetBase  
    {
        public item_change_info itemchange;
        public int servercontributionNum;
        public contribution_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            itemchange.Pack(w);
            w.WriteInt32(servercontributionNum);
        }

        public static contribution_info UnPack(ByteArray reader)
        {
            contribution_info m = new contribution_info();
            m.itemchange = item_change_info.UnPack(reader);
            m.servercontributionNum = reader.ReadInt32();
            return m;
        }
    }
    /// <summary>
    /// Three scalars, then a count-prefixed item_info array, then a count-prefixed int array, then
    /// three trailing scalars.
    /// </summary>
    public class disciplineData_info : NetBase  
    {
        public int DisciplineLevelid;
        public byte DisciplineTeamId;
        public long DisciplineTime;
        public item_info[] DisciplineItem;
        public int[] DisciplinePath;
        public long DisciplineEndTime;
        public float DisciplineQiangdu;
        public int DisciplineShipCostEnergy;
        public disciplineData_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(DisciplineLevelid);
            w.WriteUnsignedInt8(DisciplineTeamId);
            w.WriteInt64(DisciplineTime);
            w.WriteUnsignedInt16((ushort)DisciplineItem.Length);
            for (int i = 0; i < DisciplineItem.Length; i++)
            {
                 DisciplineItem[i].Pack(w);
            }
            // DisciplinePath holds plain ints, so each element is a WriteInt32 call rather than a
            // nested Pack. For a path [4, 9], this writes count 2, then 4, then 9.
            w.WriteUnsignedInt16((ushort)DisciplinePath.Length);
            for (int i = 0; i < DisciplinePath.Length; i++)
            {
                 w.WriteInt32(DisciplinePath[i]);
            }
            w.WriteInt64(DisciplineEndTime);
            // This float follows DisciplineEndTime, so where it lands in the stream depends on
            // both array counts before it.
            w.WriteFloat(DisciplineQiangdu);
            w.WriteInt32(DisciplineShipCostEnergy);
        }

        /// <summary>
        /// Mirrors Pack. The two counts are read separately and each allocates its own array, so an
        /// empty item list still leaves the path count to be read next.
        /// </summary>
        public static disciplineData_info UnPack(ByteArray reader)
        {
            disciplineData_info m = new disciplineData_info();
            m.DisciplineLevelid = reader.ReadInt32();
            m.DisciplineTeamId = reader.ReadUnsignedInt8();
            m.DisciplineTime = reader.ReadInt64();
            ushort size_DisciplineItem = reader.ReadUnsignedInt16();
            m.DisciplineItem = new item_info[size_DisciplineItem];
            for (int i = 0; i < size_DisciplineItem; i++)
            {
                m.DisciplineItem[i] = item_info.UnPack(reader);
            }
            ushort size_DisciplinePath = reader.ReadUnsignedInt16();
            m.DisciplinePath = new int[size_DisciplinePath];
            for (int i = 0; i < size_DisciplinePath; i++)
            {
                m.DisciplinePath[i] = reader.ReadInt32();
            }
            m.DisciplineEndTime = reader.ReadInt64();
            m.DisciplineQiangdu = reader.ReadFloat();
            m.DisciplineShipCostEnergy = reader.ReadInt32();
            return m;
        }
    }
    /// <summary>
    /// Same shape as disciplineData_info without the team id, end time and float: level id, time,
    /// item list, path list, then energy.
    /// </summary>
    public class currentData_info : NetBase  
    {
        public int TongGuanLevelid;
        public long TongGuanTime;
        public item_info[] TongGuanItem;
        public int[] TongGuanPath;
        public int TongGuanShipCostEnergy;
        public currentData_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(TongGuanLevelid);
            w.WriteInt64(TongGuanTime);
            w.WriteUnsignedInt16((ushort)TongGuanItem.Length);
            for (int i = 0; i < TongGuanItem.Length; i++)
            {
                 TongGuanItem[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)TongGuanPath.Length);
            for (int i = 0; i < TongGuanPath.Length; i++)
            {
                 w.WriteInt32(TongGuanPath[i]);
            }
            w.WriteInt32(TongGuanShipCostEnergy);
        }

        public static currentData_info UnPack(ByteArray reader)
        {
            currentData_info m = new currentData_info();
            m.TongGuanLevelid = reader.ReadInt32();
            m.TongGuanTime = reader.ReadInt64();
            ushort size_TongGuanItem = reader.ReadUnsignedInt16();
            m.TongGuanItem = new item_info[size_TongGuanItem];
            for (int i = 0; i < size_TongGuanItem; i++)
            {
                m.TongGuanItem[i] = item_info.UnPack(reader);
            }
            ushort size_TongGuanPath = reader.ReadUnsignedInt16();
            m.TongGuanPath = new int[size_TongGuanPath];
            for (int i = 0; i < size_TongGuanPath; i++)
            {
                m.TongGuanPath[i] = reader.ReadInt32();
            }
            m.TongGuanShipCostEnergy = reader.ReadInt32();
            return m;
        }
    }
    /// <summary>
    /// Three scalars: int levelid, byte teamid, float qiangdu.
    /// </summary>
    public class discipline_info : NetBase  
    {
        public int levelid;
        public byte teamid;
        public float qiangdu;
        public discipline_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(levelid);
            w.WriteUnsignedInt8(teamid);
            w.WriteFloat(qiangdu);
        }

        public static discipline_info UnPack(ByteArray reader)
        {
            discipline_info m = new discipline_info();
            m.levelid = reader.ReadInt32();
            m.teamid = reader.ReadUnsignedInt8();
            m.qiangdu = reader.ReadFloat();
            return m;
        }
    }
    /// <summary>
    /// Count-prefixed list of disciplineData_info. Each entry carries its own two arrays, so
    /// decoding walks nested counts inside the outer one.
    /// </summary>
    public class all_discipline_info : NetBase  
    {
        public disciplineData_info[] disciplineinfos;
        public all_discipline_info()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)disciplineinfos.Length);
            for (int i = 0; i < disciplineinfos.Length; i++)
            {
                 disciplineinfos[i].Pack(w);
            }
        }

        public static all_discipline_info UnPack(ByteArray reader)
        {
            all_discipline_info m = new all_discipline_info();
            ushort size_disciplineinfos = reader.ReadUnsignedInt16();
            m.disciplineinfos = new disciplineData_info[size_disciplineinfos];
            for (int i = 0; i < size_disciplineinfos; i++)
            {
                m.disciplineinfos[i] = disciplineData_info.UnPack(reader);
            }
            return m;
        }
    }
    /// <summary>
    /// A disciplineData_info, an item change and a ship list, in that order. The ship count is the
    /// first value after itemchange's encoding.
    /// </summary>
    public class report_discipline : NetBase  
    {
        public disciplineData_info dinfo;
        public item_change_info itemchange;
        public warship_info[] ships;
        public report_discipline()
        {
        }

        public override void Pack(ByteArray w)
        {
            dinfo.Pack(w);
            itemchange.Pack(w);
            w.WriteUnsignedInt16((ushort)ships.Length);
            for (int i = 0; i < ships.Length; i++)
            {
                 ships[i].Pack(w);
            }
        }

        public static report_discipline UnPack(ByteArray reader)
        {
            report_discipline m = new report_discipline();
            m.dinfo = disciplineData_info.UnPack(reader);
            m.itemchange = item_change_info.UnPack(reader);
            ushort size_ships = reader.ReadUnsignedInt16();
            m.ships = new warship_info[size_ships];
            for (int i = 0; i < size_ships; i++)
            {
                m.ships[i] = warship_info.UnPack(reader);
            }
            return m;
        }
    }
    /// <summary>
    /// Same as report_discipline without the ship list. The two layouts are not interchangeable,
    /// because report_discipline expects a count after itemchange.
    /// </summary>
    public class discipline_return : NetBase  
    {
        public disciplineData_info dinfo;
        public item_change_info itemchange;
        public discipline_return()
        {
        }

        public override void Pack(ByteArray w)
        {
            dinfo.Pack(w);
            itemchange.Pack(w);
        }

        public static discipline_return UnPack(ByteArray reader)
        {
            discipline_return m = new discipline_return();
            m.dinfo = disciplineData_info.UnPack(reader);
            m.itemchange = item_change_info.UnPack(reader);
            return m;
        }
    }
    /// <summary>
    /// Nests currentData_info first, so missiontime is read only after that record's two arrays are
    /// consumed. Two floats close the message.
    /// </summary>
    public class war_report : NetBase  
    {
        public currentData_info currentData;
        public long missiontime;
        public item_change_info itemchange;
        public float missionShipDestory;
        public float levelShipDestory;
        public war_report()
        {
        }

        public override void Pack(ByteArray w)
        {
            currentData.Pack(w);
            w.WriteInt64(missiontime);
            itemchange.Pack(w);
            w.WriteFloat(missionShipDestory);
            w.WriteFloat(levelShipDestory);
        }

        public static war_report UnPack(ByteArray reader)
        {
            war_report m = new war_report();
            m.currentData = currentData_info.UnPack(reader);
            m.missiontime = reader.ReadInt64();
            m.itemchange = item_change_info.UnPack(reader);
            m.missionShipDestory = reader.ReadFloat();
            m.levelShipDestory = reader.ReadFloat();
            return m;
        }
    }
    /// <summary>
    /// Two ints: zone id and node id.
    /// </summary>
    public class match_friend : NetBase  
    {
        public int warzoneid;
        public int nodeid;
        public match_friend()
        {
        }

        public override void Pack(ByteArray w)
        {
            w.WriteInt32(warzoneid);
            w.WriteInt32(nodeid);
        }

        public static match_friend UnPack(ByteArray reader)
        {
            match_friend m = new match_friend();
            m.warzoneid = reader.ReadInt32();
            m.nodeid = reader.ReadInt32();
            return m;
        }
    }
}
