// Callers in the global namespace write Proto.X for the message classes of NetProto.Proto.
global using Proto = NetProto.Proto;
namespace NetProto {
    namespace Proto {
        /// <summary>
        /// Pack writes each field of this message into a ByteArray in a fixed sequence, and UnPack
        /// reads them back in that same sequence. No field names or tags go on the wire, so the
        /// order of the writes is the format itself, and Pack and UnPack must always change
        /// together. The message starts with a nested team_info and ends with a counted list of
        /// fight_info.
        /// </summary>
        public class arena_basic_type_info : NetBase {
            public team_info team;
            public byte arenatype;
            public sbyte step;
            public int maxscore;
            public int score;
            public int rankNum;
            public sbyte victory;
            public float rankPercent;
            public float combatEffectiveness;
            public sbyte stepchange;
            public bool changestatus;
            public fight_info[] fightResult;
            public arena_basic_type_info() {}

            /// <summary>
            /// team and fightResult must be set before Pack is called. Pack calls team.Pack and
            /// reads fightResult.Length without any null check. An empty fightResult array is
            /// allowed and writes only a count of 0.
            /// </summary>
            public override void Pack(ByteArray w) {
                // The team is written first, so its whole encoding comes before arenatype. UnPack
                // must consume exactly what team_info.Pack produced, or every later field is read
                // from the wrong position.
                team.Pack(w);
                w.WriteUnsignedInt8(arenatype);
                w.WriteInt8(step);
                w.WriteInt32(maxscore);
                w.WriteInt32(score);
                w.WriteInt32(rankNum);
                w.WriteInt8(victory);
                w.WriteFloat(rankPercent);
                w.WriteFloat(combatEffectiveness);
                w.WriteInt8(stepchange);
                w.WriteBoolean(changestatus);
                // A list is written as a ushort count followed by its elements, so the prefix can
                // state 0 to 65535 elements. For three fights, the stream gets the count 3 and
                // then three fight_info encodings, each a sbyte followed by a bool.
                w.WriteUnsignedInt16((ushort)fightResult.Length);
                for (int i = 0; i < fightResult.Length; ++i) {
                    fightResult[i].Pack(w);
                }
            }
            
            /// <summary>
            /// UnPack builds a new object and reads the fields in the same order Pack wrote them.
            /// Each read advances the shared reader, so the caller must have the reader positioned
            /// at the start of this message.
            /// </summary>
            public static arena_basic_type_info UnPack(ByteArray reader) {
                arena_basic_type_info info = new arena_basic_type_info();
                // A nested type is decoded by its own static UnPack on the same reader. That
                // leaves the reader just past the team, ready to read arenatype.
                info.team = team_info.UnPack(reader);
                info.arenatype = reader.ReadUnsignedInt8();
                info.step = reader.ReadInt8();
                info.maxscore = reader.ReadInt32();
                info.score = reader.ReadInt32();
                info.rankNum = reader.ReadInt32();
                info.victory = reader.ReadInt8();
                info.rankPercent = reader.ReadFloat();
                info.combatEffectiveness = reader.ReadFloat();
                info.stepchange = reader.ReadInt8();
                info.changestatus = reader.ReadBoolean();
                // The array is sized from this count before it is filled, so fightResult is never
                // null after UnPack. A count of 0 gives an empty array, which Pack can write back
                // unchanged.
                ushort __fightResultLen = reader.ReadUnsignedInt16();
                info.fightResult = new fight_info[__fightResultLen];
                // The index is cast to ushort only so it can be compared with the count. Because
                // the count is at most 65535, the loop stops before the cast could wrap. With a
                // count of 2, the loop fills indices 0 and 1.
                for (int __fightResulti = 0; (ushort)(__fightResulti) < __fightResultLen; ++__fightResulti) {
                    info.fightResult[__fightResulti] = fight_info.UnPack(reader);
                }
                return info;
            }
            
        }

        /// <summary>
        /// Holds only a counted list of arena_match_enemy_info. Its encoding is a ushort count
        /// followed by each enemy's own encoding, back to back.
        /// </summary>
        public class arena_match_info : NetBase {
            public arena_match_enemy_info[] enemys;
            public arena_match_info() {}

            /// <summary>
            /// enemys must be non-null. Each element's Pack is called in array order, and UnPack
            /// restores that order by index.
            /// </summary>
            public override void Pack(ByteArray w) {
                // For an empty list, this writes only the count 0. UnPack then allocates a
                // zero-length array, so an empty list survives a round trip.
                w.WriteUnsignedInt16((ushort)enemys.Length);
                for (int i = 0; i < enemys.Length; ++i) {
                    enemys[i].Pack(w);
                }
            }
            
            /// <summary>
            /// The array is allocated from the count before any enemy is read. On a count of 0, the
            /// loop body never runs and enemys stays empty but non-null.
            /// </summary>
            public static arena_match_info UnPack(ByteArray reader) {
                arena_match_info info = new arena_match_info();
                ushort __enemysLen = reader.ReadUnsignedInt16();
                info.enemys = new arena_match_enemy_info[__enemysLen];
                for (int __enemysi = 0; (ushort)(__enemysi) < __enemysLen; ++__enemysi) {
                    info.enemys[__enemysi] = arena_match_enemy_info.UnPack(reader);
                }
                return info;
            }
            
        }

        /// <summary>
        /// The smallest record here: one sbyte and one bool. It has no length prefix of its own, so
        /// a list of fights is bounded only by the count written by the enclosing message.
        /// </summary>
        public class fight_info : NetBase {
            public sbyte fightnum;
            public bool fightresult;
            public fight_info() {}

            /// <summary>
            /// Both fields are value types, so nothing here can be null. These two writes are the
            /// entire encoding of one fight.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteInt8(fightnum);
                w.WriteBoolean(fightresult);
            }
            
            /// <summary>
            /// Reads the sbyte before the bool, mirroring Pack. Swapping either side would shift
            /// every later fight_info in the list by the same amount.
            /// </summary>
            public static fight_info UnPack(ByteArray reader) {
                fight_info info = new fight_info();
                info.fightnum = reader.ReadInt8();
                info.fightresult = reader.ReadBoolean();
                return info;
            }
            
        }

        /// <summary>
        /// Carries one opponent and mixes fixed-size numbers, a string and two counted lists. The
        /// robots list holds plain uint values, not nested messages, so each one is written inline
        /// instead of through a per-element Pack call.
        /// </summary>
        public class arena_match_enemy_info : NetBase {
            public byte index;
            public ulong enemyid;
            public string enemyrolename;
            public uint enemyroleLevel;
            public sbyte enemystep;
            public int enemyheadIcon;
            public float enemycombatEffectiveness;
            public warship_info[] enemyships;
            public uint[] enemyrobots;
            public bool isrobot;
            public arena_match_enemy_info() {}

            /// <summary>
            /// enemyrolename, enemyships and enemyrobots must all be set before Pack. Both arrays
            /// are dereferenced for Length, and either one may be empty.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt8(index);
                w.WriteUnsignedInt64(enemyid);
                // The name is written with WriteUTF and read back with ReadUTFBytes. The string's
                // byte layout therefore comes from ByteArray, and both sides depend on that pair
                // producing and consuming the same bytes.
                w.WriteUTF(enemyrolename);
                // enemyroleLevel is a uint. It goes out through WriteUnsignedInt and comes back
                // through ReadUnsignedInt32, at the same position in both methods.
                w.WriteUnsignedInt(enemyroleLevel);
                w.WriteInt8(enemystep);
                w.WriteInt32(enemyheadIcon);
                w.WriteFloat(enemycombatEffectiveness);
                w.WriteUnsignedInt16((ushort)enemyships.Length);
                for (int i = 0; i < enemyships.Length; ++i) {
                    enemyships[i].Pack(w);
                }
                // The second list follows the first directly: after all enemyships comes another
                // ushort count, then that many uint values. For example, two ships and no robots
                // encode as count 2, two ship encodings, count 0, then isrobot.
                w.WriteUnsignedInt16((ushort)enemyrobots.Length);
                for (int i = 0; i < enemyrobots.Length; ++i) {
                    w.WriteUnsignedInt(enemyrobots[i]);
                }
                // isrobot is the last field. A reader reaches it only after both counts and all
                // their elements have been consumed.
                w.WriteBoolean(isrobot);
            }
            
            /// <summary>
            /// Reads index, enemyid and then the name. The name's length is decided inside
            /// ReadUTFBytes, so every fixed-size field after it relies on that call reading exactly
            /// what WriteUTF wrote.
            /// </summary>
            public static arena_match_enemy_info UnPack(ByteArray reader) {
                arena_match_enemy_info info = new arena_match_enemy_info();
                info.index = reader.ReadUnsignedInt8();
                info.enemyid = reader.ReadUnsignedInt64();
                info.enemyrolename = reader.ReadUTFBytes();
                info.enemyroleLevel = reader.ReadUnsignedInt32();
                info.enemystep = reader.ReadInt8();
                info.enemyheadIcon = reader.ReadInt32();
                info.enemycombatEffectiveness = reader.ReadFloat();
                ushort __enemyshipsLen = reader.ReadUnsignedInt16();
                info.enemyships = new warship_info[__enemyshipsLen];
                for (int __enemyshipsi = 0; (ushort)(__enemyshipsi) < __enemyshipsLen; ++__enemyshipsi) {
                    info.enemyships[__enemyshipsi] = warship_info.UnPack(reader);
                }
                // The robots count is read only after every ship has been unpacked, because it
                // sits behind the ship encodings in the stream.
                ushort __enemyrobotsLen = reader.ReadUnsignedInt16();
                info.enemyrobots = new uint[__enemyrobotsLen];
                for (int __enemyrobotsi = 0; (ushort)(__enemyrobotsi) < __enemyrobotsLen; ++__enemyrobotsi) {
                    info.enemyrobots[__enemyrobotsi] = reader.ReadUnsignedInt32();
                }
                info.isrobot = reader.ReadBoolean();
                return info;
            }
            
        }

        /// <summary>
        /// Carries arenaType, a float combat value and a team_info. Here the team comes last, while
        /// in arena_basic_type_info it comes first, so the same nested type sits at different
        /// positions in the two messages.
        /// </summary>
        public class arena_match_req_info : NetBase {
            public byte arenaType;
            public float clientCombatEffectiveness;
            public team_info team;
            public arena_match_req_info() {}

            /// <summary>
            /// team must be non-null, because team.Pack is called on it directly after the two
            /// scalars.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt8(arenaType);
                w.WriteFloat(clientCombatEffectiveness);
                team.Pack(w);
            }
            
            /// <summary>
            /// Reads the byte and the float before handing the reader to team_info.UnPack, matching
            /// the order used by Pack.
            /// </summary>
            public static arena_match_req_info UnPack(ByteArray reader) {
                arena_match_req_info info = new arena_match_req_info();
                info.arenaType = reader.ReadUnsignedInt8();
                info.clientCombatEffectiveness = reader.ReadFloat();
                info.team = team_info.UnPack(reader);
                return info;
            }
            
        }

        /// <summary>
        /// Holds one byte and one ulong. It has no variable-length parts such as lists or strings.
        /// </summary>
        public class arena_war_start : NetBase {
            public byte arenaType;
            public ulong enemyid;
            public arena_war_start() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt8(arenaType);
                w.WriteUnsignedInt64(enemyid);
            }
            
            /// <summary>
            /// Reads arenaType first and enemyid second. Reversing the two reads would take the
            /// ulong's leading byte as the arena type.
            /// </summary>
            public static arena_war_start UnPack(ByteArray reader) {
                arena_war_start info = new arena_war_start();
                info.arenaType = reader.ReadUnsignedInt8();
                info.enemyid = reader.ReadUnsignedInt64();
                return info;
            }
            
        }

        /// <summary>
        /// Four scalars written in declaration order. The two bools are written separately, so
        /// result and debug each get their own WriteBoolean call.
        /// </summary>
        public class arena_settlement : NetBase {
            public byte arenatype;
            public float clientCombatEffectiveness;
            public bool result;
            public bool debug;
            public arena_settlement() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt8(arenatype);
                w.WriteFloat(clientCombatEffectiveness);
                w.WriteBoolean(result);
                w.WriteBoolean(debug);
            }
            
            /// <summary>
            /// Restores arenatype, the float and then the two bools in order. result is read before
            /// debug, so the two flags cannot be told apart except by position.
            /// </summary>
            public static arena_settlement UnPack(ByteArray reader) {
                arena_settlement info = new arena_settlement();
                info.arenatype = reader.ReadUnsignedInt8();
                info.clientCombatEffectiveness = reader.ReadFloat();
                info.result = reader.ReadBoolean();
                info.debug = reader.ReadBoolean();
                return info;
            }
            
        }

        /// <summary>
        /// Places a whole arena_basic_type_info between scorechange and an item_change_info. The
        /// encoded length of this message therefore varies with the inner message's fightResult
        /// count.
        /// </summary>
        public class arena_settlement_return_info : NetBase {
            public int scorechange;
            public arena_basic_type_info arenainfo;
            public item_change_info itemchange;
            public arena_settlement_return_info() {}

            /// <summary>
            /// arenainfo and itemchange must be non-null. The inner arena_basic_type_info also
            /// needs its team and fightResult set, because its full Pack runs here.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteInt32(scorechange);
                arenainfo.Pack(w);
                itemchange.Pack(w);
            }
            
            /// <summary>
            /// Chains the nested UnPack calls in the same order as Pack. item_change_info.UnPack
            /// starts only after arena_basic_type_info.UnPack has consumed its fight list.
            /// </summary>
            public static arena_settlement_return_info UnPack(ByteArray reader) {
                arena_settlement_return_info info = new arena_settlement_return_info();
                info.scorechange = reader.ReadInt32();
                info.arenainfo = arena_basic_type_info.UnPack(reader);
                info.itemchange = item_change_info.UnPack(reader);
                return info;
            }
            
        }

        /// <summary>
        /// itemid and itemnum are followed by a counted list of uint. specialExtend must be
        /// non-null before Pack, though an empty array writes only a zero count.
        /// </summary>
        public class use_item : NetBase {
            public uint itemid;
            public int itemnum;
            public uint[] specialExtend;
            public use_item() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt(itemid);
                w.WriteInt32(itemnum);
                w.WriteUnsignedInt16((ushort)specialExtend.Length);
                for (int i = 0; i < specialExtend.Length; ++i) {
                    w.WriteUnsignedInt(specialExtend[i]);
                }
            }
            
            /// <summary>
            /// Worked example: itemid 5, itemnum 2 and specialExtend {7, 9} decode from the uint 5,
            /// the int 2, the count 2, and then 7 and 9.
            /// </summary>
            public static use_item UnPack(ByteArray reader) {
                use_item info = new use_item();
                info.itemid = reader.ReadUnsignedInt32();
                info.itemnum = reader.ReadInt32();
                ushort __specialExtendLen = reader.ReadUnsignedInt16();
                info.specialExtend = new uint[__specialExtendLen];
                for (int __specialExtendi = 0; (ushort)(__specialExtendi) < __specialExtendLen; ++__specialExtendi) {
                    info.specialExtend[__specialExtendi] = reader.ReadUnsignedInt32();
                }
                return info;
            }
            
        }

        /// <summary>
        /// Two independent counted lists written one after the other: shops, then shoprecords. Each
        /// list has its own ushort count.
        /// </summary>
        public class reward_shop_info : NetBase {
            public shop[] shops;
            public shop_info[] shoprecords;
            public reward_shop_info() {}

            /// <summary>
            /// shops and shoprecords must both be non-null. Every shop is written in full before
            /// the second count appears.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt16((ushort)shops.Length);
                for (int i = 0; i < shops.Length; ++i) {
                    shops[i].Pack(w);
                }
                w.WriteUnsignedInt16((ushort)shoprecords.Length);
                for (int i = 0; i < shoprecords.Length; ++i) {
                    shoprecords[i].Pack(w);
                }
            }
            
            /// <summary>
            /// The second count is read only after all shops are unpacked. If shop.UnPack consumed
            /// more or fewer bytes than shop.Pack wrote, the shoprecords count would be taken from
            /// the wrong position.
            /// </summary>
            public static reward_shop_info UnPack(ByteArray reader) {
                reward_shop_info info = new reward_shop_info();
                ushort __shopsLen = reader.ReadUnsignedInt16();
                info.shops = new shop[__shopsLen];
                for (int __shopsi = 0; (ushort)(__shopsi) < __shopsLen; ++__shopsi) {
                    info.shops[__shopsi] = shop.UnPack(reader);
                }
                ushort __shoprecordsLen = reader.ReadUnsignedInt16();
                info.shoprecords = new shop_info[__shoprecordsLen];
                for (int __shoprecordsi = 0; (ushort)(__shoprecordsi) < __shoprecordsLen; ++__shoprecordsi) {
                    info.shoprecords[__shoprecordsi] = shop_info.UnPack(reader);
                }
                return info;
            }
            
        }

        /// <summary>
        /// An int followed by a long, with no nested data. shoptime is a long written with
        /// WriteInt64, the same as the field of that name in shop.
        /// </summary>
        public class shopgood : NetBase {
            public int shopid;
            public long shoptime;
            public shopgood() {}

            public override void Pack(ByteArray w) {
                w.WriteInt32(shopid);
                w.WriteInt64(shoptime);
            }
            
            /// <summary>
            /// Reads shopid before shoptime, in the order Pack wrote them.
            /// </summary>
            public static shopgood UnPack(ByteArray reader) {
                shopgood info = new shopgood();
                info.shopid = reader.ReadInt32();
                info.shoptime = reader.ReadInt64();
                return info;
            }
            
        }

        /// <summary>
        /// shoptype is a sbyte, so it holds only values from -128 to 127. shopArrayList follows
        /// shoptime as a counted list of uint.
        /// </summary>
        public class shop : NetBase {
            public sbyte shoptype;
            public long shoptime;
            public uint[] shopArrayList;
            public shop() {}

            /// <summary>
            /// shopArrayList must be non-null. Each value goes out through WriteUnsignedInt and is
            /// read back with ReadUnsignedInt32.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteInt8(shoptype);
                w.WriteInt64(shoptime);
                w.WriteUnsignedInt16((ushort)shopArrayList.Length);
                for (int i = 0; i < shopArrayList.Length; ++i) {
                    w.WriteUnsignedInt(shopArrayList[i]);
                }
            }
            
            /// <summary>
            /// The list count is read only after shoptype and shoptime. An empty list leaves
            /// shopArrayList as a zero-length array.
            /// </summary>
            public static shop UnPack(ByteArray reader) {
                shop info = new shop();
                info.shoptype = reader.ReadInt8();
                info.shoptime = reader.ReadInt64();
                ushort __shopArrayListLen = reader.ReadUnsignedInt16();
                info.shopArrayList = new uint[__shopArrayListLen];
                for (int __shopArrayListi = 0; (ushort)(__shopArrayListi) < __shopArrayListLen; ++__shopArrayListi) {
                    info.shopArrayList[__shopArrayListi] = reader.ReadUnsignedInt32();
                }
                return info;
            }
            
        }

        /// <summary>
        /// Four scalars of different widths, written in the order byte, ulong, short, int. index is
        /// signed 16-bit, so it ranges from -32768 to 32767.
        /// </summary>
        public class construction_air_bullet : NetBase {
            public byte type;
            public ulong constructionid;
            public short index;
            public int bulletnum;
            public construction_air_bullet() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt8(type);
                w.WriteUnsignedInt64(constructionid);
                w.WriteInt16(index);
                w.WriteInt32(bulletnum);
            }
            
            /// <summary>
            /// Reads the four values back in Pack's order. Reading index with a different width
            /// would shift where bulletnum is taken from.
            /// </summary>
            public static construction_air_bullet UnPack(ByteArray reader) {
                construction_air_bullet info = new construction_air_bullet();
                info.type = reader.ReadUnsignedInt8();
                info.constructionid = reader.ReadUnsignedInt64();
                info.index = reader.ReadInt16();
                info.bulletnum = reader.ReadInt32();
                return info;
            }
            
        }

        /// <summary>
        /// Three bytes and a bool. Each byte field ranges from 0 to 255.
        /// </summary>
        public class sciamachy_start_info : NetBase {
            public byte sciamachytype;
            public byte sciamachyclass;
            public byte teamNo;
            public bool result;
            public sciamachy_start_info() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt8(sciamachytype);
                w.WriteUnsignedInt8(sciamachyclass);
                w.WriteUnsignedInt8(teamNo);
                w.WriteBoolean(result);
            }
            
            /// <summary>
            /// Restores the fields in the order sciamachytype, sciamachyclass, teamNo, result. Only
            /// their position distinguishes the three byte values.
            /// </summary>
            public static sciamachy_start_info UnPack(ByteArray reader) {
                sciamachy_start_info info = new sciamachy_start_info();
                info.sciamachytype = reader.ReadUnsignedInt8();
                info.sciamachyclass = reader.ReadUnsignedInt8();
                info.teamNo = reader.ReadUnsignedInt8();
                info.result = reader.ReadBoolean();
                return info;
            }
            
        }

        /// <summary>
        /// Combines a counted warship list, two ints, a counted list of ushort and a trailing
        /// item_change_info. Both lists use the same pattern of a ushort count followed by the
        /// elements.
        /// </summary>
        public class sciamachy_report_info : NetBase {
            public warship_info[] warships;
            public int playerlv;
            public int playerexp;
            public ushort[] sciamachytimes;
            public item_change_info itemchanges;
            public sciamachy_report_info() {}

            /// <summary>
            /// warships, sciamachytimes and itemchanges must all be non-null. The sciamachytimes
            /// elements are ushort values written with the same WriteUnsignedInt16 used for counts,
            /// so each holds 0 to 65535.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt16((ushort)warships.Length);
                for (int i = 0; i < warships.Length; ++i) {
                    warships[i].Pack(w);
                }
                w.WriteInt32(playerlv);
                w.WriteInt32(playerexp);
                w.WriteUnsignedInt16((ushort)sciamachytimes.Length);
                for (int i = 0; i < sciamachytimes.Length; ++i) {
                    w.WriteUnsignedInt16(sciamachytimes[i]);
                }
                itemchanges.Pack(w);
            }
            
            /// <summary>
            /// Worked example: one warship, playerlv 10, playerexp 250 and sciamachytimes {3, 0}
            /// arrive as count 1, the ship, 10, 250, count 2, 3, 0, and then the item changes.
            /// </summary>
            public static sciamachy_report_info UnPack(ByteArray reader) {
                sciamachy_report_info info = new sciamachy_report_info();
                ushort __warshipsLen = reader.ReadUnsignedInt16();
                info.warships = new warship_info[__warshipsLen];
                for (int __warshipsi = 0; (ushort)(__warshipsi) < __warshipsLen; ++__warshipsi) {
                    info.warships[__warshipsi] = warship_info.UnPack(reader);
                }
                info.playerlv = reader.ReadInt32();
                info.playerexp = reader.ReadInt32();
                ushort __sciamachytimesLen = reader.ReadUnsignedInt16();
                info.sciamachytimes = new ushort[__sciamachytimesLen];
                for (int __sciamachytimesi = 0; (ushort)(__sciamachytimesi) < __sciamachytimesLen; ++__sciamachytimesi) {
                    info.sciamachytimes[__sciamachytimesi] = reader.ReadUnsignedInt16();
                }
                info.itemchanges = item_change_info.UnPack(reader);
                return info;
            }
            
        }

        /// <summary>
        /// sharenums is an int and sharetime is a long. The nested itemChange comes last and must
        /// be non-null before Pack.
        /// </summary>
        public class share_info : NetBase {
            public int sharenums;
            public long sharetime;
            public item_change_info itemChange;
            public share_info() {}

            public override void Pack(ByteArray w) {
                w.WriteInt32(sharenums);
                w.WriteInt64(sharetime);
                itemChange.Pack(w);
            }
            
            /// <summary>
            /// Reads the two numbers and then hands the reader to item_change_info.UnPack, which
            /// decodes the rest of the message.
            /// </summary>
            public static share_info UnPack(ByteArray reader) {
                share_info info = new share_info();
                info.sharenums = reader.ReadInt32();
                info.sharetime = reader.ReadInt64();
                info.itemChange = item_change_info.UnPack(reader);
                return info;
            }
            
        }

        /// <summary>
        /// A counted warship_info list followed by an item_change_info. The item changes can be
        /// decoded only after every ship has been unpacked.
        /// </summary>
        public class war_start_team_air : NetBase {
            public warship_info[] ships;
            public item_change_info itemchange;
            public war_start_team_air() {}

            /// <summary>
            /// ships and itemchange must be non-null. An empty ships array writes a count of 0, and
            /// the item changes follow it immediately.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt16((ushort)ships.Length);
                for (int i = 0; i < ships.Length; ++i) {
                    ships[i].Pack(w);
                }
                itemchange.Pack(w);
            }
            
            public static war_start_team_air UnPack(ByteArray reader) {
                war_start_team_air info = new war_start_team_air();
                ushort __shipsLen = reader.ReadUnsignedInt16();
                info.ships = new warship_info[__shipsLen];
                for (int __shipsi = 0; (ushort)(__shipsi) < __shipsLen; ++__shipsi) {
                    info.ships[__shipsi] = warship_info.UnPack(reader);
                }
                info.itemchange = item_change_info.UnPack(reader);
                return info;
            }
            
        }

        /// <summary>
        /// Three scalars: a byte, then a uint, then an int. cheatProgram1 is unsigned and
        /// cheatProgram2 is signed, and each has its own matching write and read call.
        /// </summary>
        public class cheat_info : NetBase {
            public byte cheatType;
            public uint cheatProgram1;
            public int cheatProgram2;
            public cheat_info() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt8(cheatType);
                w.WriteUnsignedInt(cheatProgram1);
                w.WriteInt32(cheatProgram2);
            }
            
            /// <summary>
            /// Reads cheatType, cheatProgram1 and cheatProgram2 in that order, mirroring Pack.
            /// </summary>
            public static cheat_info UnPack(ByteArray reader) {
                cheat_info info = new cheat_info();
                info.cheatType = reader.ReadUnsignedInt8();
                info.cheatProgram1 = reader.ReadUnsignedInt32();
                info.cheatProgram2 = reader.ReadInt32();
                return info;
            }
            
        }

        /// <summary>
        /// Carries a single string, so the whole encoding is one WriteUTF on the way out and one
        /// ReadUTFBytes on the way in.
        /// </summary>
        public class CDKEY_info : NetBase {
            public string Conversion_code;
            public CDKEY_info() {}

            public override void Pack(ByteArray w) {
                w.WriteUTF(Conversion_code);
            }
            
            public static CDKEY_info UnPack(ByteArray reader) {
                CDKEY_info info = new CDKEY_info();
                info.Conversion_code = reader.ReadUTFBytes();
                return info;
            }
            
        }

        /// <summary>
        /// slotNolist is a counted list of signed 16-bit values, followed by three int amounts. The
        /// amounts come after the list, so where they sit depends on the list's length.
        /// </summary>
        public class ship_build_req_info : NetBase {
            public short[] slotNolist;
            public int gold;
            public int fuel;
            public int material;
            public ship_build_req_info() {}

            /// <summary>
            /// slotNolist must be non-null. Its short elements are written with WriteInt16 and read
            /// back with ReadInt16.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt16((ushort)slotNolist.Length);
                for (int i = 0; i < slotNolist.Length; ++i) {
                    w.WriteInt16(slotNolist[i]);
                }
                w.WriteInt32(gold);
                w.WriteInt32(fuel);
                w.WriteInt32(material);
            }
            
            /// <summary>
            /// Worked example: slotNolist {1, 4} with gold 100 decodes from count 2, then 1 and 4,
            /// then 100, followed by the fuel and material ints.
            /// </summary>
            public static ship_build_req_info UnPack(ByteArray reader) {
                ship_build_req_info info = new ship_build_req_info();
                ushort __slotNolistLen = reader.ReadUnsignedInt16();
                info.slotNolist = new short[__slotNolistLen];
                for (int __slotNolisti = 0; (ushort)(__slotNolisti) < __slotNolistLen; ++__slotNolisti) {
                    info.slotNolist[__slotNolisti] = reader.ReadInt16();
                }
                info.gold = reader.ReadInt32();
                info.fuel = reader.ReadInt32();
                info.material = reader.ReadInt32();
                return info;
            }
            
        }

        /// <summary>
        /// Unlike most messages here, this one starts with the item_change_info. It then carries
        /// the warship list and a list of short values.
        /// </summary>
        public class ship_build_ack_info : NetBase {
            public item_change_info itemchange;
            public warship_info[] warships;
            public short[] waitingQueue;
            public ship_build_ack_info() {}

            /// <summary>
            /// itemchange, warships and waitingQueue must all be non-null. Each of the two lists
            /// gets its own ushort count.
            /// </summary>
            public override void Pack(ByteArray w) {
                itemchange.Pack(w);
                w.WriteUnsignedInt16((ushort)warships.Length);
                for (int i = 0; i < warships.Length; ++i) {
                    warships[i].Pack(w);
                }
                w.WriteUnsignedInt16((ushort)waitingQueue.Length);
                for (int i = 0; i < waitingQueue.Length; ++i) {
                    w.WriteInt16(waitingQueue[i]);
                }
            }
            
            /// <summary>
            /// itemchange is decoded first. A reader that expected the warship count first would
            /// take the start of the item data as that count.
            /// </summary>
            public static ship_build_ack_info UnPack(ByteArray reader) {
                ship_build_ack_info info = new ship_build_ack_info();
                info.itemchange = item_change_info.UnPack(reader);
                ushort __warshipsLen = reader.ReadUnsignedInt16();
                info.warships = new warship_info[__warshipsLen];
                for (int __warshipsi = 0; (ushort)(__warshipsi) < __warshipsLen; ++__warshipsi) {
                    info.warships[__warshipsi] = warship_info.UnPack(reader);
                }
                ushort __waitingQueueLen = reader.ReadUnsignedInt16();
                info.waitingQueue = new short[__waitingQueueLen];
                for (int __waitingQueuei = 0; (ushort)(__waitingQueuei) < __waitingQueueLen; ++__waitingQueuei) {
                    info.waitingQueue[__waitingQueuei] = reader.ReadInt16();
                }
                return info;
            }
            
        }

        /// <summary>
        /// Has the same two lists as ship_build_ack_info but without the leading item_change_info.
        /// Reading one message as the other would misplace every field.
        /// </summary>
        public class ship_array_info : NetBase {
            public warship_info[] ships;
            public short[] waitingQueue;
            public ship_array_info() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt16((ushort)ships.Length);
                for (int i = 0; i < ships.Length; ++i) {
                    ships[i].Pack(w);
                }
                w.WriteUnsignedInt16((ushort)waitingQueue.Length);
                for (int i = 0; i < waitingQueue.Length; ++i) {
                    w.WriteInt16(waitingQueue[i]);
                }
            }
            
            /// <summary>
            /// Reads the ship count and ships, then the queue count and queue values. Both arrays
            /// are always allocated, even for a count of 0.
            /// </summary>
            public static ship_array_info UnPack(ByteArray reader) {
                ship_array_info info = new ship_array_info();
                ushort __shipsLen = reader.ReadUnsignedInt16();
                info.ships = new warship_info[__shipsLen];
                for (int __shipsi = 0; (ushort)(__shipsi) < __shipsLen; ++__shipsi) {
                    info.ships[__shipsi] = warship_info.UnPack(reader);
                }
                ushort __waitingQueueLen = reader.ReadUnsignedInt16();
                info.waitingQueue = new short[__waitingQueueLen];
                for (int __waitingQueuei = 0; (ushort)(__waitingQueuei) < __waitingQueueLen; ++__waitingQueuei) {
                    info.waitingQueue[__waitingQueuei] = reader.ReadInt16();
                }
                return info;
            }
            
        }

        /// <summary>
        /// teamfightNo comes before the member list. captainid, attackNode, attackWarzone and
        /// ismatching all follow it, so each of them sits after a variable-length block.
        /// </summary>
        public class form_team_info : NetBase {
            public int teamfightNo;
            public member_info[] teammembers;
            public ulong captainid;
            public int attackNode;
            public int attackWarzone;
            public bool ismatching;
            public form_team_info() {}

            /// <summary>
            /// teammembers must be non-null. Each member_info is written with its own string and
            /// numbers, with no separator between members.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteInt32(teamfightNo);
                w.WriteUnsignedInt16((ushort)teammembers.Length);
                for (int i = 0; i < teammembers.Length; ++i) {
                    teammembers[i].Pack(w);
                }
                w.WriteUnsignedInt64(captainid);
                w.WriteInt32(attackNode);
                w.WriteInt32(attackWarzone);
                w.WriteBoolean(ismatching);
            }
            
            /// <summary>
            /// The member count is read right after teamfightNo. Each member_info.UnPack advances
            /// the reader past its own string and numbers before the next member is read.
            /// </summary>
            public static form_team_info UnPack(ByteArray reader) {
                form_team_info info = new form_team_info();
                info.teamfightNo = reader.ReadInt32();
                ushort __teammembersLen = reader.ReadUnsignedInt16();
                info.teammembers = new member_info[__teammembersLen];
                for (int __teammembersi = 0; (ushort)(__teammembersi) < __teammembersLen; ++__teammembersi) {
                    info.teammembers[__teammembersi] = member_info.UnPack(reader);
                }
                info.captainid = reader.ReadUnsignedInt64();
                info.attackNode = reader.ReadInt32();
                info.attackWarzone = reader.ReadInt32();
                info.ismatching = reader.ReadBoolean();
                return info;
            }
            
        }

        /// <summary>
        /// username comes first and is the only variable-length part. The position of every later
        /// field depends on how WriteUTF encoded the name.
        /// </summary>
        public class member_info : NetBase {
            public string username;
            public int playerLv;
            public int headicon;
            public ulong uid;
            public int headiconskin;
            public member_info() {}

            /// <summary>
            /// Writes the string first, then playerLv and headicon, then the ulong uid, and finally
            /// headiconskin.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteUTF(username);
                w.WriteInt32(playerLv);
                w.WriteInt32(headicon);
                w.WriteUnsignedInt64(uid);
                w.WriteInt32(headiconskin);
            }
            
            /// <summary>
            /// Reads the string before the numbers. uid is a ulong between headicon and
            /// headiconskin, so changing its width or position on either side would shift
            /// headiconskin.
            /// </summary>
            public static member_info UnPack(ByteArray reader) {
                member_info info = new member_info();
                info.username = reader.ReadUTFBytes();
                info.playerLv = reader.ReadInt32();
                info.headicon = reader.ReadInt32();
                info.uid = reader.ReadUnsignedInt64();
                info.headiconskin = reader.ReadInt32();
                return info;
            }
            
        }

        /// <summary>
        /// shopid is followed by a counted list of strings. Each entry is a separate WriteUTF call,
        /// so entries are separated by ByteArray's string encoding, while the count only says how
        /// many there are.
        /// </summary>
        public class verify_recharge : NetBase {
            public uint shopid;
            public string[] paraminfo;
            public verify_recharge() {}

            /// <summary>
            /// paraminfo must be non-null. Its strings are written in array order, one WriteUTF
            /// call each.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt(shopid);
                w.WriteUnsignedInt16((ushort)paraminfo.Length);
                for (int i = 0; i < paraminfo.Length; ++i) {
                    w.WriteUTF(paraminfo[i]);
                }
            }
            
            /// <summary>
            /// The count sets how many ReadUTFBytes calls are made. A count of 0 gives an empty
            /// string array, never null.
            /// </summary>
            public static verify_recharge UnPack(ByteArray reader) {
                verify_recharge info = new verify_recharge();
                info.shopid = reader.ReadUnsignedInt32();
                ushort __paraminfoLen = reader.ReadUnsignedInt16();
                info.paraminfo = new string[__paraminfoLen];
                for (int __paraminfoi = 0; (ushort)(__paraminfoi) < __paraminfoLen; ++__paraminfoi) {
                    info.paraminfo[__paraminfoi] = reader.ReadUTFBytes();
                }
                return info;
            }
            
        }

        /// <summary>
        /// A single string field: exactly one WriteUTF on the way out and one ReadUTFBytes on the
        /// way in.
        /// </summary>
        public class third_account : NetBase {
            public string ainfo;
            public third_account() {}

            public override void Pack(ByteArray w) {
                w.WriteUTF(ainfo);
            }
            
            public static third_account UnPack(ByteArray reader) {
                third_account info = new third_account();
                info.ainfo = reader.ReadUTFBytes();
                return info;
            }
            
        }

        /// <summary>
        /// The string list comes before orderFailureVerifyTimes. This is the reverse of
        /// verify_recharge, where a scalar comes before the list.
        /// </summary>
        public class verify_recharge_fail_info : NetBase {
            public string[] paraminfo;
            public int orderFailureVerifyTimes;
            public verify_recharge_fail_info() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt16((ushort)paraminfo.Length);
                for (int i = 0; i < paraminfo.Length; ++i) {
                    w.WriteUTF(paraminfo[i]);
                }
                w.WriteInt32(orderFailureVerifyTimes);
            }
            
            /// <summary>
            /// orderFailureVerifyTimes is read only after every string in the list has been
            /// consumed.
            /// </summary>
            public static verify_recharge_fail_info UnPack(ByteArray reader) {
                verify_recharge_fail_info info = new verify_recharge_fail_info();
                ushort __paraminfoLen = reader.ReadUnsignedInt16();
                info.paraminfo = new string[__paraminfoLen];
                for (int __paraminfoi = 0; (ushort)(__paraminfoi) < __paraminfoLen; ++__paraminfoi) {
                    info.paraminfo[__paraminfoi] = reader.ReadUTFBytes();
                }
                info.orderFailureVerifyTimes = reader.ReadInt32();
                return info;
            }
            
        }

        /// <summary>
        /// Has the same string list as verify_recharge_fail_info, but it is followed by an
        /// item_change_info instead of an int.
        /// </summary>
        public class verify_recharge_success_info : NetBase {
            public string[] paraminfo;
            public item_change_info itemchange;
            public verify_recharge_success_info() {}

            /// <summary>
            /// paraminfo and itemchange must be non-null. The strings are all written before
            /// itemchange.Pack runs.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt16((ushort)paraminfo.Length);
                for (int i = 0; i < paraminfo.Length; ++i) {
                    w.WriteUTF(paraminfo[i]);
                }
                itemchange.Pack(w);
            }
            
            public static verify_recharge_success_info UnPack(ByteArray reader) {
                verify_recharge_success_info info = new verify_recharge_success_info();
                ushort __paraminfoLen = reader.ReadUnsignedInt16();
                info.paraminfo = new string[__paraminfoLen];
                for (int __paraminfoi = 0; (ushort)(__paraminfoi) < __paraminfoLen; ++__paraminfoi) {
                    info.paraminfo[__paraminfoi] = reader.ReadUTFBytes();
                }
                info.itemchange = item_change_info.UnPack(reader);
                return info;
            }
            
        }

        /// <summary>
        /// shipids is a counted list of ulong. completenum follows it as a signed 16-bit value
        /// ranging from -32768 to 32767.
        /// </summary>
        public class batch_complete_sendinfo : NetBase {
            public ulong[] shipids;
            public short completenum;
            public batch_complete_sendinfo() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt16((ushort)shipids.Length);
                for (int i = 0; i < shipids.Length; ++i) {
                    w.WriteUnsignedInt64(shipids[i]);
                }
                w.WriteInt16(completenum);
            }
            
            /// <summary>
            /// Worked example: shipids {11, 12} with completenum 2 arrives as count 2, then 11 and
            /// 12, then 2.
            /// </summary>
            public static batch_complete_sendinfo UnPack(ByteArray reader) {
                batch_complete_sendinfo info = new batch_complete_sendinfo();
                ushort __shipidsLen = reader.ReadUnsignedInt16();
                info.shipids = new ulong[__shipidsLen];
                for (int __shipidsi = 0; (ushort)(__shipidsi) < __shipidsLen; ++__shipidsi) {
                    info.shipids[__shipidsi] = reader.ReadUnsignedInt64();
                }
                info.completenum = reader.ReadInt16();
                return info;
            }
            
        }

        /// <summary>
        /// Two warship lists in a row, then the item changes, then the short queue. The two lists
        /// are told apart only by position, so buildwarships must stay first on both sides.
        /// </summary>
        public class batch_complete_recvinfo : NetBase {
            public warship_info[] buildwarships;
            public warship_info[] completewarships;
            public item_change_info itemchange;
            public short[] waitingQueue;
            public batch_complete_recvinfo() {}

            /// <summary>
            /// All four reference fields must be non-null. Empty arrays are allowed and write only
            /// a zero count.
            /// </summary>
            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt16((ushort)buildwarships.Length);
                for (int i = 0; i < buildwarships.Length; ++i) {
                    buildwarships[i].Pack(w);
                }
                w.WriteUnsignedInt16((ushort)completewarships.Length);
                for (int i = 0; i < completewarships.Length; ++i) {
                    completewarships[i].Pack(w);
                }
                itemchange.Pack(w);
                w.WriteUnsignedInt16((ushort)waitingQueue.Length);
                for (int i = 0; i < waitingQueue.Length; ++i) {
                    w.WriteInt16(waitingQueue[i]);
                }
            }
            
            /// <summary>
            /// Each count is read just before its own elements. The four length reads and the
            /// content reads interleave in the same order Pack used.
            /// </summary>
            public static batch_complete_recvinfo UnPack(ByteArray reader) {
                batch_complete_recvinfo info = new batch_complete_recvinfo();
                ushort __buildwarshipsLen = reader.ReadUnsignedInt16();
                info.buildwarships = new warship_info[__buildwarshipsLen];
                for (int __buildwarshipsi = 0; (ushort)(__buildwarshipsi) < __buildwarshipsLen; ++__buildwarshipsi) {
                    info.buildwarships[__buildwarshipsi] = warship_info.UnPack(reader);
                }
                ushort __completewarshipsLen = reader.ReadUnsignedInt16();
                info.completewarships = new warship_info[__completewarshipsLen];
                for (int __completewarshipsi = 0; (ushort)(__completewarshipsi) < __completewarshipsLen; ++__completewarshipsi) {
                    info.completewarships[__completewarshipsi] = warship_info.UnPack(reader);
                }
                info.itemchange = item_change_info.UnPack(reader);
                ushort __waitingQueueLen = reader.ReadUnsignedInt16();
                info.waitingQueue = new short[__waitingQueueLen];
                for (int __waitingQueuei = 0; (ushort)(__waitingQueuei) < __waitingQueueLen; ++__waitingQueuei) {
                    info.waitingQueue[__waitingQueuei] = reader.ReadInt16();
                }
                return info;
            }
            
        }

        /// <summary>
        /// shipid is an array of ulong, written as a counted list before the two int skin values.
        /// </summary>
        public class ship_skin_info : NetBase {
            public ulong[] shipid;
            public int girlskin;
            public int shipskin;
            public ship_skin_info() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt16((ushort)shipid.Length);
                for (int i = 0; i < shipid.Length; ++i) {
                    w.WriteUnsignedInt64(shipid[i]);
                }
                w.WriteInt32(girlskin);
                w.WriteInt32(shipskin);
            }
            
            /// <summary>
            /// Reads the ulong list in full before girlskin and shipskin. A count of 0 goes
            /// straight to the two ints.
            /// </summary>
            public static ship_skin_info UnPack(ByteArray reader) {
                ship_skin_info info = new ship_skin_info();
                ushort __shipidLen = reader.ReadUnsignedInt16();
                info.shipid = new ulong[__shipidLen];
                for (int __shipidi = 0; (ushort)(__shipidi) < __shipidLen; ++__shipidi) {
                    info.shipid[__shipidi] = reader.ReadUnsignedInt64();
                }
                info.girlskin = reader.ReadInt32();
                info.shipskin = reader.ReadInt32();
                return info;
            }
            
        }

        /// <summary>
        /// A single string written with WriteUTF. Like general_string and third_account, it has the
        /// same one-string layout but is a separate type with its own UnPack.
        /// </summary>
        public class Generic_info : NetBase {
            public string generic;
            public Generic_info() {}

            public override void Pack(ByteArray w) {
                w.WriteUTF(generic);
            }
            
            public static Generic_info UnPack(ByteArray reader) {
                Generic_info info = new Generic_info();
                info.generic = reader.ReadUTFBytes();
                return info;
            }
            
        }

        /// <summary>
        /// Two nested messages back to back, item_change_info first and shop_info second. Both must
        /// be non-null before Pack.
        /// </summary>
        public class shop_order_info : NetBase {
            public item_change_info itemChange;
            public shop_info shopinfo;
            public shop_order_info() {}

            public override void Pack(ByteArray w) {
                itemChange.Pack(w);
                shopinfo.Pack(w);
            }
            
            /// <summary>
            /// Decodes the item changes first. shop_info.UnPack starts where
            /// item_change_info.UnPack leaves the reader.
            /// </summary>
            public static shop_order_info UnPack(ByteArray reader) {
                shop_order_info info = new shop_order_info();
                info.itemChange = item_change_info.UnPack(reader);
                info.shopinfo = shop_info.UnPack(reader);
                return info;
            }
            
        }

        /// <summary>
        /// A ulong followed by two ints. It has no lists or strings.
        /// </summary>
        public class weapon_skin_info : NetBase {
            public ulong shipid;
            public int subscript;
            public int weaponskin;
            public weapon_skin_info() {}

            public override void Pack(ByteArray w) {
                w.WriteUnsignedInt64(shipid);
                w.WriteInt32(subscript);
                w.WriteInt32(weaponskin);
            }
            
            /// <summary>
            /// Reads shipid, subscript and weaponskin in the same order Pack wrote them.
            /// </summary>
            public static weapon_skin_info UnPack(ByteArray reader) {
                weapon_skin_info info = new weapon_skin_info();
                info.shipid = reader.ReadUnsignedInt64();
                info.subscript = reader.ReadInt32();
                info.weaponskin = reader.ReadInt32();
                return info;
            }
            
        }

        /// <summary>
        /// errorcode is written after the item changes, so it can be read only once
        /// item_change_info.UnPack has finished. itemChange must be non-null before Pack.
        /// </summary>
        public class open_box_info : NetBase {
            public item_change_info itemChange;
            public int errorcode;
            public open_box_info() {}

            public override void Pack(ByteArray w) {
                itemChange.Pack(w);
                w.WriteInt32(errorcode);
            }
            
            public static open_box_info UnPack(ByteArray reader) {
                open_box_info info = new open_box_info();
                info.itemChange = item_change_info.UnPack(reader);
                info.errorcode = reader.ReadInt32();
                return info;
            }
            
        }

        /// <summary>
        /// Two ints in fixed order, headicon then headiconskin. member_info carries the same pair
        /// of fields.
        /// </summary>
        public class replace_ship_headicon : NetBase {
            public int headicon;
            public int headiconskin;
            public replace_ship_headicon() {}

            public override void Pack(ByteArray w) {
                w.WriteInt32(headicon);
                w.WriteInt32(headiconskin);
            }
            
            public static replace_ship_headicon UnPack(ByteArray reader) {
                replace_ship_headicon info = new replace_ship_headicon();
                info.headicon = reader.ReadInt32();
                info.headiconskin = reader.ReadInt32();
                return info;
            }
            
        }

        /// <summary>
        /// type is an int and is written before the ulong targetid.
        /// </summary>
        public class target_friend_info : NetBase {
            public int type;
            public ulong targetid;
            public target_friend_info() {}

            public override void Pack(ByteArray w) {
                w.WriteInt32(type);
                w.WriteUnsignedInt64(targetid);
            }
            
            public static target_friend_info UnPack(ByteArray reader) {
                target_friend_info info = new target_friend_info();
                info.type = reader.ReadInt32();
                info.targetid = reader.ReadUnsignedInt64();
                return info;
            }
            
        }

        /// <summary>
        /// Reverses the field order of target_friend_info: the nested all_friend_info comes first
        /// and the int type comes last.
        /// </summary>
        public class target_friend_return_info : NetBase {
            public all_friend_info friendinfo;
            public int type;
            public target_friend_return_info() {}

            /// <summary>
            /// friendinfo must be non-null, because its Pack is called directly before type is
            /// written.
            /// </summary>
            public override void Pack(ByteArray w) {
                friendinfo.Pack(w);
                w.WriteInt32(type);
            }
            
            /// <summary>
            /// type is read only after all_friend_info.UnPack has consumed the whole nested
            /// message.
            /// </summary>
            public static target_friend_return_info UnPack(ByteArray reader) {
                target_friend_return_info info = new target_friend_return_info();
                info.friendinfo = all_friend_info.UnPack(reader);
                info.type = reader.ReadInt32();
                return info;
            }
            
        }

        /// <summary>
        /// A single string, written with WriteUTF and rebuilt with ReadUTFBytes.
        /// </summary>
        public class general_string : NetBase {
            public string general;
            public general_string() {}

            public override void Pack(ByteArray w) {
                w.WriteUTF(general);
            }
            
            public static general_string UnPack(ByteArray reader) {
                general_string info = new general_string();
                info.general = reader.ReadUTFBytes();
                return info;
            }
            
        }

    } // namespace Proto
} // namespace NetProto
