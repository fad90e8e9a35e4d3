/*
 * Defines binary message records: each class extends NetBase, overrides Pack to append its fields
 * to a ByteArray writer, and has a static UnPack that builds a new instance by reading the same
 * fields back from a ByteArray reader. No field tags or names go on the wire, so the byte layout
 * is fixed only by the order and kind of the Write and Read calls, and each UnPack must mirror its
 * Pack call for call. Arrays, except those passed to WriteBytes, go out as a UInt16 element count
 * followed by the elements. Nested records call their own Pack or UnPack inline, so a composite
 * message is written and read as one depth-first walk over the same shared reader. If any nested
 * reader takes one field too few or too many, every field after it in the enclosing message is
 * misread.
 */
using System;

namespace NetProto.Proto
{
    /// <summary>
    /// Fixed-shape record holding teamNo followed by missionId, with no arrays or strings, so its
    /// encoded size is the same for any values.
    /// </summary>
    public class battle_attack_info : NetBase
    {
        public byte teamNo;														//参见dt_common.proto 的枚举
        public UInt32 missionId;
        public battle_attack_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            // The writer side of a UInt32 is WriteUnsignedInt while UnPack uses ReadUnsignedInt32;
            // keep these pairs matched when changing a field's type.
            w.WriteUnsignedInt8(teamNo);
            w.WriteUnsignedInt(missionId);
        }
        /// <summary>
        /// 拆包
        /// </summary>
        public static battle_attack_info UnPack(ByteArray reader)
        {
            // Reads teamNo and then missionId, the same order Pack writes them, so the reader ends
            // just past this record and an enclosing message can keep reading from there.
            battle_attack_info battle_attack_info;
            battle_attack_info = new battle_attack_info();
            battle_attack_info.teamNo = reader.ReadUnsignedInt8();						//参见dt_common.proto 的枚举
            battle_attack_info.missionId = reader.ReadUnsignedInt32();
            return battle_attack_info;
        }
    }

    /// <summary>
    /// Composite record whose wire order is result, mvp, judgment, the durability count and its
    /// elements, the shipsWeapon count and its elements, debug, and finally qiangdu.
    /// </summary>
    public class battle_report_info : NetBase
    {
        public Boolean result;													//true胜利 false失败
        public UInt64 mvp;														//战斗结束后被判定为MVP的撞击体ID
        public Byte judgment;													//胜利条件判定
        public warship_durability_info[] durability;							//保留场景通信速率就不发送战斗结束后的战船状态了，场景改为带上战斗结束时的耐久数值，断线重连需下发战斗数据
        /// <summary>
        /// Must be non-null before Pack, even when empty, because Pack reads its Length to write
        /// the count.
        /// </summary>
        public shipweaponair[] shipsWeapon;
        public Boolean debug;													//debug战斗过程中可以调整速度和击沉玩家键盘一键收起（客户端提示请求给个说明）
        /// <summary>
        /// Written with WriteFloat as the very last field. Adding a field after it on one side only
        /// would leave unread bytes or cause a read past this record.
        /// </summary>
        public Single qiangdu;


        /// <summary>
        /// Leaves durability and shipsWeapon null. A caller building a message to send must assign
        /// both, at least as empty arrays, before calling Pack.
        /// </summary>
        public battle_report_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteBoolean(result);													//true胜利 false失败
            w.WriteUnsignedInt64(mvp);											//战斗结束后被判定为MVP的撞击体ID
            w.WriteUnsignedInt8(judgment);										//胜利条件判定
            // The count prefix is a UInt16, so durability should hold at most 65535 entries. For
            // example, a length of 65537 casts to 1, but the loop still writes all 65537 elements,
            // and the reader would then read only one.
            w.WriteUnsignedInt16((UInt16)durability.Length);										//保留场景通信速率就不发送战斗结束后的战船状态了，场景改为带上战斗结束时的耐久数值，断线重连需下发战斗数据
            for (Int32 i = 0; i < durability.Length; i++)
            {
                // Each element writes its warshipId and then its durability. A null element throws
                // here, after the earlier fields have already gone into w.
                durability[i].Pack(w);
            }
            // Written only after the last durability element, which is where UnPack reads the
            // second count.
            w.WriteUnsignedInt16((UInt16)shipsWeapon.Length);
            for (Int32 i = 0; i < shipsWeapon.Length; i++)
            {
                shipsWeapon[i].Pack(w);
            }
            // debug and qiangdu follow both arrays. UnPack can reach them only after walking every
            // nested element.
            w.WriteBoolean(debug);													//debug战斗过程中可以调整速度和击沉玩家键盘一键收起（客户端提示请求给个说明）
            w.WriteFloat(qiangdu);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static battle_report_info UnPack(ByteArray reader)
        {
            // Builds a fresh instance from the reader. Each count read sizes a new array, so a
            // count of 0 gives an empty, non-null array and the result can be passed straight back
            // to Pack.
            battle_report_info battle_report_info;
            UInt16 count;
            Int32 i;
            battle_report_info = new battle_report_info();
            battle_report_info.result = reader.ReadBoolean();													//true胜利 false失败
            battle_report_info.mvp = reader.ReadUnsignedInt64();											//战斗结束后被判定为MVP的撞击体ID
            battle_report_info.judgment = reader.ReadUnsignedInt8();										//胜利条件判定
            count = reader.ReadUnsignedInt16();										//保留场景通信速率就不发送战斗结束后的战船状态了，场景改为带上战斗结束时的耐久数值，断线重连需下发战斗数据
            // The array is sized from the count before the loop, and each slot is filled by
            // warship_durability_info.UnPack in wire order.
            battle_report_info.durability = new warship_durability_info[count];
            for (i = 0; i < count; i++)
            {
                battle_report_info.durability[i] = warship_durability_info.UnPack(reader);
            }

            // The same count variable is reused for the second array's count, so this read must
            // follow the last durability element.
            count = reader.ReadUnsignedInt16();
            battle_report_info.shipsWeapon = new shipweaponair[count];
            for (Int32 j = 0; j < count; j++)
            {
                battle_report_info.shipsWeapon[j] = shipweaponair.UnPack(reader);
            }
            // These two scalars sit after both arrays. Reading them any earlier would take bytes
            // that belong to the array data.
            battle_report_info.debug = reader.ReadBoolean();													//debug战斗过程中可以调整速度和击沉玩家键盘一键收起（客户端提示请求给个说明）
            battle_report_info.qiangdu = reader.ReadFloat();
            return battle_report_info;
        }
    }

    /// <summary>
    /// Pairs a ship id with a counted list of Int32 values. The values are written directly with
    /// WriteInt32 rather than as nested records.
    /// </summary>
    public class shipweaponair : NetBase
    {
        public UInt64 ship;
        /// <summary>
        /// Must be non-null for Pack. An empty array encodes as just a zero count after ship.
        /// </summary>
        public Int32[] weaponair;

        public shipweaponair() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(ship);
            // Same UInt16 limit as the other counts. Lengths above 65535 cannot be represented in
            // the prefix.
            w.WriteUnsignedInt16((UInt16)(weaponair.Length));
            for (Int32 i = 0; i < weaponair.Length; i++)
            {
                w.WriteInt32(weaponair[i]);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static shipweaponair UnPack(ByteArray reader)
        {
            shipweaponair battle_report_info;
            UInt16 count;
            Int32 i;
            battle_report_info = new shipweaponair();
            battle_report_info.ship = reader.ReadUnsignedInt64();

            // Worked example: for ship 9 with weaponair {5, 7}, Pack writes 9, then count 2, then
            // 5 and 7. Here the count 2 allocates an Int32[2], and the loop fills it with 5 and
            // then 7.
            count = reader.ReadUnsignedInt16();
            battle_report_info.weaponair = new Int32[count];
            for (i = 0; i < count; i++)
            {
                battle_report_info.weaponair[i] = reader.ReadInt32();
            }
           
            return battle_report_info;
        }
    }

    /// <summary>
    /// Fixed pair of a warship id and a durability. durability is signed, so negative values
    /// round-trip unchanged.
    /// </summary>
    public class warship_durability_info : NetBase
    {
        public UInt64 warshipId;
        public Int32 durability;

        public warship_durability_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            // Both Pack and UnPack handle warshipId before durability. The composite records that
            // embed this type rely on that fixed layout.
            w.WriteUnsignedInt64(warshipId);
            w.WriteInt32(durability);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static warship_durability_info UnPack(ByteArray reader)
        {
            warship_durability_info warship_durability_info;
            warship_durability_info = new warship_durability_info();
            warship_durability_info.warshipId = reader.ReadUnsignedInt64();
            warship_durability_info.durability = reader.ReadInt32();
            return warship_durability_info;
        }
    }
    /// <summary>
    /// Wire order is robotId, the inline itemchange record, then four counted arrays
    /// (constructions, warships, robTemp, robStore), and finally medal.
    /// </summary>
    public class base_match_info : NetBase
    {
        public UInt16 robotId;
        /// <summary>
        /// Must be non-null for Pack. It is written inline with no length prefix, so its own Pack
        /// and UnPack alone decide how many bytes it spans.
        /// </summary>
        public item_change_info itemchange;					//{{RAID_TITLE(道具)}}
        public construction_info[] constructions;							//{{RAID_TITLE(建筑变化)}}
        public warship_info[] warships;							//{{RAID_TITLE(战船变化)}}
        public res_change[] robTemp;							//{{RAID_TITLE(可掠夺的资源变化)}}
        public res_change[] robStore;							//{{RAID_TITLE(—{降})}}
        public UInt32 medal;

        public base_match_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16(robotId);
            // Because itemchange has no surrounding count or length, the constructions count is
            // read from wherever item_change_info.UnPack leaves the reader.
            itemchange.Pack(w);					//{{RAID_TITLE(道具)}}
            w.WriteUnsignedInt16((UInt16)constructions.Length);							//{{RAID_TITLE(建筑变化)}}
            for (Int32 i = 0; i < constructions.Length; i++)
            {
                constructions[i].Pack(w);
            }
            w.WriteUnsignedInt16((UInt16)warships.Length);							//{{RAID_TITLE(战船变化)}}
            for (Int32 i = 0; i < warships.Length; i++)
            {
                warships[i].Pack(w);
            }
            // robTemp and robStore share the element type res_change, so only their position tells
            // them apart on the wire.
            w.WriteUnsignedInt16((UInt16)robTemp.Length);							//{{RAID_TITLE(可掠夺的资源变化)}}
            for (Int32 i = 0; i < robTemp.Length; i++)
            {
                robTemp[i].Pack(w);
            }
            w.WriteUnsignedInt16((UInt16)robStore.Length);							//{{RAID_TITLE(—{降})}}
            for (Int32 i = 0; i < robStore.Length; i++)
            {
                robStore[i].Pack(w);
            }
            // medal is last and is reached only after all four arrays have been fully written.
            w.WriteUnsignedInt(medal);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static base_match_info UnPack(ByteArray reader)
        {
            // Reuses one count and one index for all four arrays. Each count is read immediately
            // before the array it sizes, so the read order must follow Pack exactly.
            base_match_info base_match_info;
            UInt16 count;
            Int32 i;
            base_match_info = new base_match_info();
            base_match_info.robotId = reader.ReadUnsignedInt16();
            // Reads the nested record inline, with no length to skip by. Any mismatch inside
            // item_change_info shifts every later field.
            base_match_info.itemchange = item_change_info.UnPack(reader);				//{{RAID_TITLE(道具)}}
            count = reader.ReadUnsignedInt16();				//{{RAID_TITLE(建筑变化)}}
            base_match_info.constructions = new construction_info[count];
            for (i = 0; i < count; i++)
            {
                base_match_info.constructions[i] = construction_info.UnPack(reader);
            }

            count = reader.ReadUnsignedInt16();				//{{RAID_TITLE(战船变化)}}
            base_match_info.warships = new warship_info[count];
            for (i = 0; i < count; i++)
            {
                base_match_info.warships[i] = warship_info.UnPack(reader);
            }

            // Swapping this block with the robStore block would still parse without error, because
            // both are res_change arrays, but it would silently exchange their contents.
            count = reader.ReadUnsignedInt16();				//{{RAID_TITLE(可掠夺的资源变化)}}
            base_match_info.robTemp = new res_change[count];
            for (i = 0; i < count; i++)
            {
                base_match_info.robTemp[i] = res_change.UnPack(reader);
            }

            count = reader.ReadUnsignedInt16();				//{{RAID_TITLE(—{降})}}
            base_match_info.robStore = new res_change[count];
            for (i = 0; i < count; i++)
            {
                base_match_info.robStore[i] = res_change.UnPack(reader);
            }
            // Read last, matching the final WriteUnsignedInt in Pack.
            base_match_info.medal = reader.ReadUnsignedInt32();
            return base_match_info;
        }
    }

    /// <summary>
    /// Fixed pair of shipId (UInt64) and skillId (UInt32), written in that order.
    /// </summary>
    public class ship_skill_info : NetBase
    {
        public UInt64 shipId;
        public UInt32 skillId;

        public ship_skill_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(shipId);
            w.WriteUnsignedInt(skillId);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static ship_skill_info UnPack(ByteArray reader)
        {
            ship_skill_info ship_skill_info;
            ship_skill_info = new ship_skill_info();
            ship_skill_info.shipId = reader.ReadUnsignedInt64();
            ship_skill_info.skillId = reader.ReadUnsignedInt32();
            return ship_skill_info;
        }
    }
    /// <summary>
    /// A counted list of UInt64 ids. For example, ids {10, 20, 30} go out as count 3 followed by
    /// the three values.
    /// </summary>
    public class entity_id_array : NetBase
    {
        /// <summary>
        /// Must be non-null for Pack. An empty array encodes as a zero count alone.
        /// </summary>
        public UInt64[] ids;

        public entity_id_array() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((UInt16)ids.Length);
            for (Int32 i = 0; i < ids.Length; i++)
            {
                w.WriteUnsignedInt64(ids[i]);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static entity_id_array UnPack(ByteArray reader)
        {
            // A zero count yields an empty ids array and reads nothing further.
            entity_id_array entity_id_array;
            UInt16 count;
            Int32 i;
            entity_id_array = new entity_id_array();
            count = reader.ReadUnsignedInt16();
            entity_id_array.ids = new UInt64[count];
            for (i = 0; i < count; i++)
            {
                entity_id_array.ids[i] = reader.ReadUnsignedInt64();
            }
            return entity_id_array;
        }
    }
    /// <summary>
    /// Wire order is taskId, status, and then a counted list of UInt32 parameters.
    /// </summary>
    public class task_info : NetBase
    {
        //此消息用于本人同步
        //任务
        public UInt32 taskId;
        public Byte status;					//TASK_STATUS
        /// <summary>
        /// Must be non-null before Pack. Each entry is written with WriteUnsignedInt and read back
        /// with ReadUnsignedInt32.
        /// </summary>
        public UInt32[] taskParams;

        public task_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(taskId);
            w.WriteUnsignedInt8(status);					//TASK_STATUS
            w.WriteUnsignedInt16((UInt16)taskParams.Length);
            for (Int32 i = 0; i < taskParams.Length; i++)
            {
                w.WriteUnsignedInt(taskParams[i]);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static task_info UnPack(ByteArray reader)
        {
            // The taskParams count is read only after taskId and status, mirroring Pack.
            task_info task_info;
            UInt16 count;
            Int32 i;
            task_info = new task_info();
            task_info.taskId = reader.ReadUnsignedInt32();
            task_info.status = reader.ReadUnsignedInt8();				//TASK_STATUS
            count = reader.ReadUnsignedInt16();
            task_info.taskParams = new UInt32[count];
            for (i = 0; i < count; i++)
            {
                task_info.taskParams[i] = reader.ReadUnsignedInt32();
            }
            return task_info;
        }
    }
    /// <summary>
    /// Counted list of task_info records. Reading is two-level: this count gives the number of
    /// tasks, and each task carries its own parameter count.
    /// </summary>
    public class task_list : NetBase
    {
        /// <summary>
        /// Must be non-null and must hold no null entries, since Pack calls Pack on each element.
        /// </summary>
        public task_info[] info;

        public task_list() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((UInt16)info.Length);
            for (Int32 i = 0; i < info.Length; i++)
            {
                info[i].Pack(w);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static task_list UnPack(ByteArray reader)
        {
            // For example, two tasks with 3 and 0 parameters are read as count 2, then task one
            // with its count 3 and three values, then task two with count 0.
            task_list task_list;
            UInt16 count;
            Int32 i;
            task_list = new task_list();
            count = reader.ReadUnsignedInt16();
            task_list.info = new task_info[count];
            for (i = 0; i < count; i++)
            {
                task_list.info[i] = task_info.UnPack(reader);
            }
            return task_list;
        }
    }
    /// <summary>
    /// Single UInt32 id, written with WriteUnsignedInt and read with ReadUnsignedInt32.
    /// </summary>
    public class task_id : NetBase
    {
        public UInt32 id;

        public task_id() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(id);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static task_id UnPack(ByteArray reader)
        {
            task_id task_id;
            task_id = new task_id();
            task_id.id = reader.ReadUnsignedInt32();
            return task_id;
        }
    }
    /// <summary>
    /// Wire order is result, judgment, the signed gold, fuel and material, destroy, the counted
    /// durability records, and then videotape.
    /// </summary>
    public class pvp_base_report_info : NetBase
    {
        public Boolean result;
        public Byte judgment;
        public Int32 gold;
        public Int32 fuel;
        public Int32 material;
        public Byte destroy;
        public warship_durability_info[] durability;
        /// <summary>
        /// Unlike the Byte[] fields of the pvp messages, videotape is written byte by byte behind
        /// its own UInt16 count, so it is limited to 65535 bytes.
        /// </summary>
        public Byte[] videotape;

        public pvp_base_report_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteBoolean(result);
            w.WriteUnsignedInt8(judgment);
            w.WriteInt32(gold);
            w.WriteInt32(fuel);
            w.WriteInt32(material);
            w.WriteUnsignedInt8(destroy);
            w.WriteUnsignedInt16((UInt16)durability.Length);
            for (Int32 i = 0; i < durability.Length; i++)
            {
                durability[i].Pack(w);
            }
            // This count is written only after all durability records, and UnPack reuses its count
            // variable for it in the same order.
            w.WriteUnsignedInt16((UInt16)videotape.Length);
            for (Int32 i = 0; i < videotape.Length; i++)
            {
                // Each byte goes out through WriteByte, so the encoded size of videotape is its
                // count plus the prefix.
                w.WriteByte(videotape[i]);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_base_report_info UnPack(ByteArray reader)
        {
            pvp_base_report_info pvp_base_report_info;
            UInt16 count;
            Int32 i;
            pvp_base_report_info = new pvp_base_report_info();
            pvp_base_report_info.result = reader.ReadBoolean();
            pvp_base_report_info.judgment = reader.ReadUnsignedInt8();
            pvp_base_report_info.gold = reader.ReadInt32();
            pvp_base_report_info.fuel = reader.ReadInt32();
            pvp_base_report_info.material = reader.ReadInt32();
            pvp_base_report_info.destroy = reader.ReadUnsignedInt8();
            // The durability count comes first. A zero count creates an empty array and moves
            // straight on to the videotape count.
            count = reader.ReadUnsignedInt16();
            pvp_base_report_info.durability = new warship_durability_info[count];
            for (i = 0; i < count; i++)
            {
                pvp_base_report_info.durability[i] = warship_durability_info.UnPack(reader);
            }
            count = reader.ReadUnsignedInt16();
            // A byte array is allocated from the second count and filled one ReadByte at a time.
            pvp_base_report_info.videotape = new Byte[count];
            for (i = 0; i < count; i++)
            {
                pvp_base_report_info.videotape[i] = reader.ReadByte();
            }
            return pvp_base_report_info;
        }
    }
    /// <summary>
    /// Fixed pair: medal is unsigned while protection is a signed Int64.
    /// </summary>
    public class pvp_base_info : NetBase
    {
        public UInt32 medal;
        public Int64 protection;

        public pvp_base_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(medal);
            w.WriteInt64(protection);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_base_info UnPack(ByteArray reader)
        {
            pvp_base_info pvp_base_info;
            pvp_base_info = new pvp_base_info();
            pvp_base_info.medal = reader.ReadUnsignedInt32();
            pvp_base_info.protection = reader.ReadInt64();
            return pvp_base_info;
        }
    }
    /// <summary>
    /// Two nested records written back to back with no count or separator. itemchange comes first,
    /// then pvpbase.
    /// </summary>
    public class pvp_base_succeed_info : NetBase
    {
        public item_change_info itemchange;					//{{RAID_TITLE(道具)}}
        public pvp_base_info pvpbase;

        public pvp_base_succeed_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            itemchange.Pack(w);					//{{RAID_TITLE(道具)}}
            // pvpbase starts exactly where itemchange's Pack stopped writing.
            pvpbase.Pack(w);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_base_succeed_info UnPack(ByteArray reader)
        {
            // The read order must match Pack: item_change_info first, then pvp_base_info.
            pvp_base_succeed_info pvp_base_succeed_info;
            pvp_base_succeed_info = new pvp_base_succeed_info();
            pvp_base_succeed_info.itemchange = item_change_info.UnPack(reader);					//{{RAID_TITLE(道具)}}
            pvp_base_succeed_info.pvpbase = pvp_base_info.UnPack(reader);
            return pvp_base_succeed_info;
        }
    }
    /// <summary>
    /// Fixed pair of a construction id (UInt64) and an unsigned stored-resource amount.
    /// </summary>
    public class constructionResChange : NetBase
    {
        //当前建筑的库存资源为0，资源足以拦截时，必须拦截一个
        public UInt64 constructionId;
        public UInt32 constructionStoreRes;

        public constructionResChange() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(constructionId);
            w.WriteUnsignedInt(constructionStoreRes);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static constructionResChange UnPack(ByteArray reader)
        {
            constructionResChange constructionResChange;
            constructionResChange = new constructionResChange();
            constructionResChange.constructionId = reader.ReadUnsignedInt64();
            constructionResChange.constructionStoreRes = reader.ReadUnsignedInt32();
            return constructionResChange;
        }
    }
    /// <summary>
    /// A counted constructionRes array followed by the same two nested records that make up
    /// pvp_base_succeed_info. The leading count means neither type can parse the other's bytes.
    /// </summary>
    public class pvp_base_notify : NetBase
    {							//客户端不用存储，下次流程和stc_pvpbase_succeed流程相同
        /// <summary>
        /// Must be non-null for Pack. With zero entries, only the count precedes itemchange.
        /// </summary>
        public constructionResChange[] constructionRes;
        public item_change_info itemchange;					//{{RAID_TITLE(道具)}}
        public pvp_base_info pvpbase;

        public pvp_base_notify() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((UInt16)constructionRes.Length);
            for (Int32 i = 0; i < constructionRes.Length; i++)
            {
                constructionRes[i].Pack(w);
            }
            itemchange.Pack(w);					//{{RAID_TITLE(道具)}}
            pvpbase.Pack(w);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_base_notify UnPack(ByteArray reader)
        {
            // The constructionRes array is fully read before itemchange, so that nested reader
            // starts after the last constructionResChange.
            pvp_base_notify pvp_base_notify;
            UInt16 count;
            Int32 i;
            pvp_base_notify = new pvp_base_notify();
            count = reader.ReadUnsignedInt16();
            pvp_base_notify.constructionRes = new constructionResChange[count];
            for (i = 0; i < count; i++)
            {
                pvp_base_notify.constructionRes[i] = constructionResChange.UnPack(reader);
            }
            pvp_base_notify.itemchange = item_change_info.UnPack(reader);					//{{RAID_TITLE(道具)}}
            pvp_base_notify.pvpbase = pvp_base_info.UnPack(reader);
            return pvp_base_notify;
        }
    }
    /// <summary>
    /// Log entry combining scalars, two strings, and a counted item_info list. Wire order is
    /// status, nickName, medal, medalChange, judgment, destroy, reward, time, video_id.
    /// </summary>
    public class pvpbaselog : NetBase
    {
        public Boolean status;
        public String nickName;
        public UInt32 medal;
        /// <summary>
        /// Signed, unlike medal, so a negative change round-trips.
        /// </summary>
        public Int32 medalChange;
        public Byte judgment;
        public Byte destroy;
        public item_info[] reward;
        public Int64 time;
        public String video_id;

        public pvpbaselog() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteBoolean(status);
            // Strings are written with WriteUTF and must be read with ReadUTFBytes. Their framing
            // lives in ByteArray, and any mismatch there shifts every field after nickName.
            w.WriteUTF(nickName);
            w.WriteUnsignedInt(medal);
            w.WriteInt32(medalChange);
            w.WriteUnsignedInt8(judgment);
            w.WriteUnsignedInt8(destroy);
            w.WriteUnsignedInt16((UInt16)reward.Length);
            for (Int32 i = 0; i < reward.Length; i++)
            {
                reward[i].Pack(w);
            }
            // time sits between the reward list and video_id, so reward must be fully consumed
            // before it is read.
            w.WriteInt64(time);
            w.WriteUTF(video_id);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvpbaselog UnPack(ByteArray reader)
        {
            pvpbaselog pvpbaselog;
            UInt16 count;
            Int32 i;
            pvpbaselog = new pvpbaselog();
            pvpbaselog.status = reader.ReadBoolean();
            // Reads the string written by WriteUTF in Pack. medal follows immediately after it.
            pvpbaselog.nickName = reader.ReadUTFBytes();
            pvpbaselog.medal = reader.ReadUnsignedInt32();
            pvpbaselog.medalChange = reader.ReadInt32();
            pvpbaselog.judgment = reader.ReadUnsignedInt8();
            pvpbaselog.destroy = reader.ReadUnsignedInt8();
            // The reward count is read after the two single-byte fields, mirroring Pack.
            count = reader.ReadUnsignedInt16();
            pvpbaselog.reward = new item_info[count];
            for (i = 0; i < count; i++)
            {
                pvpbaselog.reward[i] = item_info.UnPack(reader);
            }
            pvpbaselog.time = reader.ReadInt64();
            pvpbaselog.video_id = reader.ReadUTFBytes();
            return pvpbaselog;
        }
    }
    /// <summary>
    /// Counted list of pvpbaselog entries. Each entry includes strings and a nested list, so the
    /// entries vary in encoded size.
    /// </summary>
    public class pvp_base_log_info : NetBase
    {
        public pvpbaselog[] logs;

        public pvp_base_log_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((UInt16)logs.Length);
            for (Int32 i = 0; i < logs.Length; i++)
            {
                logs[i].Pack(w);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_base_log_info UnPack(ByteArray reader)
        {
            // Each pvpbaselog.UnPack leaves the reader at the start of the next entry. One
            // mis-sized entry corrupts every entry after it.
            pvp_base_log_info pvp_base_log_info;
            UInt16 count;
            Int32 i;
            pvp_base_log_info = new pvp_base_log_info();
            count = reader.ReadUnsignedInt16();
            pvp_base_log_info.logs = new pvpbaselog[count];
            for (i = 0; i < count; i++)
            {
                pvp_base_log_info.logs[i] = pvpbaselog.UnPack(reader);
            }
            return pvp_base_log_info;
        }
    }
    /// <summary>
    /// Carries a single Boolean named type.
    /// </summary>
    public class baselogreq : NetBase
    {
        public Boolean type;

        public baselogreq() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteBoolean(type);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static baselogreq UnPack(ByteArray reader)
        {
            baselogreq baselogreq;
            baselogreq = new baselogreq();
            baselogreq.type = reader.ReadBoolean();
            return baselogreq;
        }
    }
    /// <summary>
    /// Wire order is the nickname string, then headIcon, medal and rank as unsigned 32-bit values.
    /// </summary>
    public class baserankinfo : NetBase
    {
        public String nickname;
        public UInt32 headIcon;
        public UInt32 medal;
        public UInt32 rank;

        public baserankinfo() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUTF(nickname);
            w.WriteUnsignedInt(headIcon);
            w.WriteUnsignedInt(medal);
            w.WriteUnsignedInt(rank);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static baserankinfo UnPack(ByteArray reader)
        {
            baserankinfo baserankinfo;
            baserankinfo = new baserankinfo();
            baserankinfo.nickname = reader.ReadUTFBytes();
            baserankinfo.headIcon = reader.ReadUnsignedInt32();
            baserankinfo.medal = reader.ReadUnsignedInt32();
            baserankinfo.rank = reader.ReadUnsignedInt32();
            return baserankinfo;
        }
    }
    /// <summary>
    /// Counted list of baserankinfo records, followed by myrank.
    /// </summary>
    public class pvp_base_rank_info : NetBase
    {
        public baserankinfo[] baserank;
        public UInt32 myrank;

        public pvp_base_rank_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((UInt16)baserank.Length);
            for (Int32 i = 0; i < baserank.Length; i++)
            {
                baserank[i].Pack(w);
            }
            // myrank follows the list, so a reader reaches it only after consuming every entry,
            // including each nickname string.
            w.WriteUnsignedInt(myrank);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_base_rank_info UnPack(ByteArray reader)
        {
            pvp_base_rank_info pvp_base_rank_info;
            UInt16 count;
            Int32 i;
            pvp_base_rank_info = new pvp_base_rank_info();
            count = reader.ReadUnsignedInt16();
            pvp_base_rank_info.baserank = new baserankinfo[count];
            for (i = 0; i < count; i++)
            {
                pvp_base_rank_info.baserank[i] = baserankinfo.UnPack(reader);
            }
            // Read after the loop finishes, matching the last write in Pack.
            pvp_base_rank_info.myrank = reader.ReadUnsignedInt32();
            return pvp_base_rank_info;
        }
    }
    /// <summary>
    /// Pairs an item_change_info with a task_list. Despite its name, the field task_info holds a
    /// task_list.
    /// </summary>
    public class task_award_response : NetBase
    {
        //响应协议(下发2条任务变更通知)
        public item_change_info item_change;
        public task_list task_info;

        public task_award_response() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            item_change.Pack(w);
            // This is the task_info field of type task_list, so it writes a task count followed by
            // task_info records.
            this.task_info.Pack(w);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static task_award_response UnPack(ByteArray reader)
        {
            // The item change is read first and the task list second, with no separator between
            // them.
            task_award_response task_award_response;
            task_award_response = new task_award_response();
            task_award_response.item_change = item_change_info.UnPack(reader);
            // Fills the task_list field from the reader position left after the item change.
            task_award_response.task_info = task_list.UnPack(reader);
            return task_award_response;
        }
    }
    /// <summary>
    /// Wire order is title, desc, counted attachments, status, time as a string, mailHead, titleId,
    /// descId, counted titleArray strings, counted descArray strings, and positionstatus.
    /// </summary>
    public class mail : NetBase
    {
        public String title;
        public String desc;
        public item_info[] attachment;
        public Boolean status;	
        public String time;
        public Int32 mailHead;
        public UInt32 titleId;
        public UInt32 descId;
        /// <summary>
        /// titleArray and descArray must both be non-null for Pack. Empty arrays encode as just
        /// their zero counts.
        /// </summary>
        public String[] titleArray;
        public String[] descArray;
        public Boolean positionstatus;

        public mail()
        {
        }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUTF(title);
            w.WriteUTF(desc);
            // The attachment count and elements sit between desc and status, so status is read
            // only after every attachment.
            w.WriteUnsignedInt16((UInt16)attachment.Length);
            for (Int32 i = 0; i < attachment.Length; i++)
            {
                attachment[i].Pack(w);
            }
            w.WriteBoolean(status);
            w.WriteUTF(time);
            w.WriteInt32(mailHead);
            w.WriteUnsignedInt(titleId);
            w.WriteUnsignedInt(descId);
            // Each string array is a UInt16 count followed by that many WriteUTF strings. The
            // counts for titleArray and descArray are written separately.
            w.WriteUnsignedInt16((UInt16)titleArray.Length);
            for (Int32 i = 0; i < titleArray.Length; i++)
            {
                w.WriteUTF(titleArray[i]);
            }
            w.WriteUnsignedInt16((UInt16)descArray.Length);
            for (Int32 i = 0; i < descArray.Length; i++)
            {
                w.WriteUTF(descArray[i]);
            }
            w.WriteBoolean(positionstatus);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static mail UnPack(ByteArray reader)
        {
            // One count variable serves attachment, titleArray and descArray in turn. Each is read
            // just before its own allocation.
            mail mail;
            UInt16 count;
            Int32 i;
            mail = new mail();
            mail.title = reader.ReadUTFBytes();
            mail.desc = reader.ReadUTFBytes();
            count = reader.ReadUnsignedInt16();
            mail.attachment = new item_info[count];
            for (i = 0; i < count; i++)
            {
                mail.attachment[i] = item_info.UnPack(reader);
            }
            mail.status = reader.ReadBoolean();		
            mail.time = reader.ReadUTFBytes();
            mail.mailHead = reader.ReadInt32();
            mail.titleId = reader.ReadUnsignedInt32();
            mail.descId = reader.ReadUnsignedInt32();
            // Both string arrays are String[] and differ only in position. Reordering these two
            // blocks would swap titles and descriptions without any error.
            count = reader.ReadUnsignedInt16();
            mail.titleArray = new String[count];
            for (i = 0; i < count; i++)
            {
                mail.titleArray[i] = reader.ReadUTFBytes();
            }
            count = reader.ReadUnsignedInt16();
            mail.descArray = new String[count];
            for (i = 0; i < count; i++)
            {
                mail.descArray[i] = reader.ReadUTFBytes();
            }
            // positionstatus is the final field and is read after both string arrays.
            mail.positionstatus = reader.ReadBoolean();
            return mail;
        }
    }

    /// <summary>
    /// Counted list of mail records. Each mail varies in size because of its strings and nested
    /// lists.
    /// </summary>
    public class mail_list : NetBase
    {
        public mail[] mails;

        public mail_list() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((UInt16)mails.Length);
            for (Int32 i = 0; i < mails.Length; i++)
            {
                mails[i].Pack(w);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static mail_list UnPack(ByteArray reader)
        {
            mail_list mail_list;
            UInt16 count;
            Int32 i;
            mail_list = new mail_list();
            count = reader.ReadUnsignedInt16();
            mail_list.mails = new mail[count];
            for (i = 0; i < count; i++)
            {
                // Each mail.UnPack must stop exactly at the next mail's first string, or the rest
                // of the list is misread.
                mail_list.mails[i] = mail.UnPack(reader);
            }
            return mail_list;
        }
    }
    /// <summary>
    /// Carries a single UInt32 node_id.
    /// </summary>
    public class guide_node : NetBase
    {
        public UInt32 node_id;

        public guide_node() { }
        /// <summary>
        /// 打包
        /// </summary> 
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(node_id);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static guide_node UnPack(ByteArray reader)
        {
            guide_node guide_node;
            guide_node = new guide_node();
            guide_node.node_id = reader.ReadUnsignedInt32();
            return guide_node;
        }
    }
    /// <summary>
    /// A type byte followed by a body string written with WriteUTF and read with ReadUTFBytes.
    /// </summary>
    public class msg : NetBase
    {
        public Byte type;
        public String body;

        public msg() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(type);
            w.WriteUTF(body);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static msg UnPack(ByteArray reader)
        {
            msg msg;
            msg = new msg();
            msg.type = reader.ReadUnsignedInt8();
            msg.body = reader.ReadUTFBytes();
            return msg;
        }
    }
    /// <summary>
    /// Wire order is acs_id, acs_tid, acs_fit, acs_evolution, acs_finish_make_time, counted
    /// acs_fix_attrs, counted acs_rand_attrs, and acs_lock.
    /// </summary>
    public class accessories_info : NetBase
    {
        //饰品
        public UInt64 acs_id;
        public UInt32 acs_tid;
        public UInt64 acs_fit;
        public UInt16 acs_evolution;             //饰品的周期，定期会刷新
        public Int64 acs_finish_make_time;
        /// <summary>
        /// acs_fix_attrs and acs_rand_attrs share the element type attr and must both be non-null
        /// for Pack. Only their order on the wire distinguishes them.
        /// </summary>
        public attr[] acs_fix_attrs;
        public attr[] acs_rand_attrs;
        public Boolean acs_lock;

        public accessories_info()
        {
        }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(acs_id);
            w.WriteUnsignedInt(acs_tid);
            w.WriteUnsignedInt64(acs_fit);
            w.WriteUnsignedInt16(acs_evolution);            //饰品的周期，定期会刷新
            // Signed Int64 written between the UInt16 acs_evolution and the first attr count.
            w.WriteInt64(acs_finish_make_time);
            w.WriteUnsignedInt16((UInt16)acs_fix_attrs.Length);
            for (Int32 i = 0; i < acs_fix_attrs.Length; i++)
            {
                acs_fix_attrs[i].Pack(w);
            }
            w.WriteUnsignedInt16((UInt16)acs_rand_attrs.Length);
            for (Int32 i = 0; i < acs_rand_attrs.Length; i++)
            {
                acs_rand_attrs[i].Pack(w);
            }
            w.WriteBoolean(acs_lock);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static accessories_info UnPack(ByteArray reader)
        {
            // Reads the five scalars in Pack's order before the first attr count.
            accessories_info accessories_info;
            UInt16 count;
            Int32 i;
            accessories_info = new accessories_info();
            accessories_info.acs_id = reader.ReadUnsignedInt64();
            accessories_info.acs_tid = reader.ReadUnsignedInt32();
            accessories_info.acs_fit = reader.ReadUnsignedInt64();
            accessories_info.acs_evolution = reader.ReadUnsignedInt16();            //饰品的周期，定期会刷新
            accessories_info.acs_finish_make_time = reader.ReadInt64();
            count = reader.ReadUnsignedInt16();
            accessories_info.acs_fix_attrs = new attr[count];
            for (i = 0; i < count; i++)
            {
                accessories_info.acs_fix_attrs[i] = attr.UnPack(reader);
            }

            // The count is reused for the random attrs and read right after the last fixed attr.
            // acs_lock follows the second loop.
            count = reader.ReadUnsignedInt16();
            accessories_info.acs_rand_attrs = new attr[count];
            for (i = 0; i < count; i++)
            {
                accessories_info.acs_rand_attrs[i] = attr.UnPack(reader);
            }
            accessories_info.acs_lock = reader.ReadBoolean();
            return accessories_info;
        }
    }
    /// <summary>
    /// Fixed record of ship_id (UInt64), pos (UInt16) and acs_id (UInt64), in that order.
    /// </summary>
    public class acs_fit_payload : NetBase
    {
        //响应协议
        public UInt64 ship_id;
        public UInt16 pos;
        public UInt64 acs_id;

        public acs_fit_payload()
        {
        }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(ship_id);
            w.WriteUnsignedInt16(pos);
            w.WriteUnsignedInt64(acs_id);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static acs_fit_payload UnPack(ByteArray reader)
        {
            acs_fit_payload acs_fit_payload;
            acs_fit_payload = new acs_fit_payload();
            acs_fit_payload.ship_id = reader.ReadUnsignedInt64();
            acs_fit_payload.pos = reader.ReadUnsignedInt16();
            acs_fit_payload.acs_id = reader.ReadUnsignedInt64();
            return acs_fit_payload;
        }
    }
    /// <summary>
    /// A warship_info record written inline, followed by a counted accessories_info list.
    /// </summary>
    public class acs_fit_response : NetBase
    {
        public warship_info ship_info;
        public accessories_info[] acs_infos;

        public acs_fit_response() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            // ship_info has no length prefix, so the acs_infos count must be read exactly where
            // warship_info.UnPack stops.
            ship_info.Pack(w);
            w.WriteUnsignedInt16((UInt16)acs_infos.Length);
            for (Int32 i = 0; i < acs_infos.Length; i++)
            {
                acs_infos[i].Pack(w);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static acs_fit_response UnPack(ByteArray reader)
        {
            // The ship record is read before the accessory count, mirroring Pack.
            acs_fit_response acs_fit_response;
            UInt16 count;
            Int32 i;
            acs_fit_response = new acs_fit_response();
            acs_fit_response.ship_info = warship_info.UnPack(reader);
            count = reader.ReadUnsignedInt16();
            acs_fit_response.acs_infos = new accessories_info[count];
            for (i = 0; i < count; i++)
            {
                acs_fit_response.acs_infos[i] = accessories_info.UnPack(reader);
            }
            return acs_fit_response;
        }
    }
    /// <summary>
    /// Three signed Int32 amounts written in the order gold, fuel, material.
    /// </summary>
    public class acs_make_payload : NetBase
    {
        //请求协议
        public Int32 gold;
        public Int32 fuel;
        public Int32 material;

        public acs_make_payload() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteInt32(gold);
            w.WriteInt32(fuel);
            w.WriteInt32(material);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static acs_make_payload UnPack(ByteArray reader)
        {
            acs_make_payload acs_make_payload;
            acs_make_payload = new acs_make_payload();
            acs_make_payload.gold = reader.ReadInt32();
            acs_make_payload.fuel = reader.ReadInt32();
            acs_make_payload.material = reader.ReadInt32();
            return acs_make_payload;
        }
    }

    /// <summary>
    /// acs_id followed by a signed Int32 acs_evolution_res.
    /// </summary>
    public class acs_evolution_payload : NetBase
    {
        //请求协议
        public UInt64 acs_id;
        public Int32 acs_evolution_res;

        public acs_evolution_payload() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(acs_id);
            w.WriteInt32(acs_evolution_res);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static acs_evolution_payload UnPack(ByteArray reader)
        {
            acs_evolution_payload acs_evolution_payload;
            acs_evolution_payload = new acs_evolution_payload();
            acs_evolution_payload.acs_id = reader.ReadUnsignedInt64();
            acs_evolution_payload.acs_evolution_res = reader.ReadInt32();
            return acs_evolution_payload;
        }
    }

    /// <summary>
    /// An acs_id followed by an inline item_change_info record.
    /// </summary>
    public class accessories_clearcd_response : NetBase
    {
        //消除饰品cd完成后，下发一条饰品变化，另一条为改变量
        public UInt64 acs_id;
        public item_change_info itemchange;

        public accessories_clearcd_response() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(acs_id);
            itemchange.Pack(w);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static accessories_clearcd_response UnPack(ByteArray reader)
        {
            accessories_clearcd_response accessories_clearcd_response;
            accessories_clearcd_response = new accessories_clearcd_response();
            accessories_clearcd_response.acs_id = reader.ReadUnsignedInt64();
            accessories_clearcd_response.itemchange = item_change_info.UnPack(reader);
            return accessories_clearcd_response;
        }
    }
    /// <summary>
    /// Wire order is chat_id (UInt64), type (UInt32), and the send_ctx string.
    /// </summary>
    public class chat_message_info : NetBase
    {
        //聊天
        public UInt64 chat_id;
        public UInt32 type;									//LINKSS_CHAT_TYPE
        public String send_ctx;

        public chat_message_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(chat_id);
            w.WriteUnsignedInt(type);									//LINKSS_CHAT_TYPE
            w.WriteUTF(send_ctx);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static chat_message_info UnPack(ByteArray reader)
        {
            chat_message_info chat_message_info;
            chat_message_info = new chat_message_info();
            chat_message_info.chat_id = reader.ReadUnsignedInt64();
            chat_message_info.type = reader.ReadUnsignedInt32();									//LINKSS_CHAT_TYPE
            chat_message_info.send_ctx = reader.ReadUTFBytes();
            return chat_message_info;
        }
    }
    /// <summary>
    /// nonce followed by token. No count for token is written in this class, so how its length is
    /// framed depends on ByteArray's WriteBytes and ReadBytes.
    /// </summary>
    public class pvp_client_join : NetBase
    {
        public UInt64 nonce;                    //我的社区UID 测试用
        public Byte[] token; 							//令牌，PvP 加入时生成，在此PvP 中有效，怕以后超过1分钟 目前为1分钟

        public pvp_client_join() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(nonce);
            // token is the last field, so nothing here depends on where ReadBytes leaves the
            // reader.
            w.WriteBytes(token);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_client_join UnPack(ByteArray reader)
        {
            pvp_client_join pvp_client_join;
            pvp_client_join = new pvp_client_join();
            pvp_client_join.nonce = reader.ReadUnsignedInt64();                    //我的社区UID 测试用
            pvp_client_join.token = reader.ReadBytes();
            return pvp_client_join;
        }
    }

    /// <summary>
    /// Holds a single byte payload passed through WriteBytes and ReadBytes, with no other fields
    /// around it.
    /// </summary>
    public class pvp_client_message : NetBase
    {
        public Byte[] data; 							//玩家的操作数据

        public pvp_client_message() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteBytes(data);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_client_message UnPack(ByteArray reader)
        {
            pvp_client_message pvp_client_message;
            pvp_client_message = new pvp_client_message();
            pvp_client_message.data = reader.ReadBytes();
            return pvp_client_message;
        }
    }
    /// <summary>
    /// Fixed pair of a uid (UInt64) and a signed integral value.
    /// </summary>
    public class integral_info : NetBase
    {
        public UInt64 uid;
        public Int32 integral;

        public integral_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(this.uid);
            w.WriteInt32(integral);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static integral_info UnPack(ByteArray reader)
        {
            integral_info integral_info;
            integral_info = new integral_info();
            integral_info.uid = reader.ReadUnsignedInt64();
            integral_info.integral = reader.ReadInt32();
            return integral_info;
        }
    }
    /// <summary>
    /// Counted list of integral_info records, each a uid and a value.
    /// </summary>
    public class pvp_client_integal : NetBase
    {
        public integral_info[] integrals;

        public pvp_client_integal() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((UInt16)integrals.Length);
            for (Int32 i = 0; i < integrals.Length; i++)
            {
                integrals[i].Pack(w);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_client_integal UnPack(ByteArray reader)
        {
            // Reads the count, allocates the array, and fills it with integral_info records in
            // wire order.
            pvp_client_integal pvp_client_message;
            UInt16 count;
            Int32 i;
            pvp_client_message = new pvp_client_integal();
            count = reader.ReadUnsignedInt16();
            pvp_client_message.integrals = new integral_info[count];
            for (i = 0; i < count; i++)
            {
                pvp_client_message.integrals[i] = integral_info.UnPack(reader);
            }
            return pvp_client_message;
        }
    }
    /// <summary>
    /// uid followed by a byte payload. Inside pvp_server_message, the next action's uid is read
    /// from wherever ReadBytes stops, so the framing of data matters for every later action.
    /// </summary>
    public class pvp_action : NetBase
    {
        public UInt64 uid;
        public Byte[] data; 							//玩家的操作数据

        public pvp_action() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(this.uid);
            w.WriteBytes(data);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_action UnPack(ByteArray reader)
        {
            pvp_action pvp_client_message;
            pvp_client_message = new pvp_action();
            pvp_client_message.uid = reader.ReadUnsignedInt64();
            pvp_client_message.data = reader.ReadBytes();
            return pvp_client_message;
        }
    }
    /// <summary>
    /// frame followed by a counted array of pvp_action records.
    /// </summary>
    public class pvp_server_message : NetBase
    {
        public UInt32 frame;
        public pvp_action[] data;					//动作数据数组

        public pvp_server_message() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(frame);
            // For example, frame 12 with two actions goes out as 12, count 2, then each action's
            // uid and data in turn.
            w.WriteUnsignedInt16((UInt16)data.Length);					//动作数据数组
            for (Int32 i = 0; i < data.Length; i++)
            {
                data[i].Pack(w);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_server_message UnPack(ByteArray reader)
        {
            // frame is read before the action count, and each pvp_action.UnPack leaves the reader
            // at the start of the next action.
            pvp_server_message pvp_server_message;
            UInt16 count;
            Int32 i;
            pvp_server_message = new pvp_server_message();
            pvp_server_message.frame = reader.ReadUnsignedInt32();
            count = reader.ReadUnsignedInt16();					//动作数据数组
            pvp_server_message.data = new pvp_action[count];
            for (i = 0; i < count; i++)
            {
                pvp_server_message.data[i] = pvp_action.UnPack(reader);
            }
            return pvp_server_message;
        }
    }
    /// <summary>
    /// status byte followed by a UInt64 named vector.
    /// </summary>
    public class pvp_server_complete : NetBase
    {
        public Byte status;					//PVP_END_STATUS
        public UInt64 vector;

        public pvp_server_complete() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(status);					//PVP_END_STATUS
            w.WriteUnsignedInt64(vector);
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static pvp_server_complete UnPack(ByteArray reader)
        {
            pvp_server_complete pvp_server_complete;
            pvp_server_complete = new pvp_server_complete();
            pvp_server_complete.status = reader.ReadUnsignedInt8();				//PVP_END_STATUS
            pvp_server_complete.vector = reader.ReadUnsignedInt64();
            return pvp_server_complete;
        }
    }

    //建造记录
    public class build_record_info : NetBase {
        //舰船ID
        public UInt64 uid;											
        //舰船ID
        public UInt32 tid;
        //建造人姓名
        public String builderName;
        //萌度
        public byte buildStar;
        //建造时间
        public Int64 buildTime;
        //消耗资源
        public item_info[] costRes;

        /// <summary>
        /// Leaves costRes null. It must be assigned, even as an empty array, before Pack reads its
        /// Length.
        /// </summary>
        public build_record_info() { }
        /// <summary>
        /// 打包
        /// </summary>
        public override void Pack(ByteArray w) {
            //舰船ID
            w.WriteUnsignedInt64(this.uid);
            //舰船ID
            w.WriteUnsignedInt(tid);
            //建造人姓名
            w.WriteUTF(builderName);
            //萌度
            w.WriteUnsignedInt8(buildStar);
            //建造时间
            w.WriteInt64(buildTime);
            //消耗资源
            w.WriteUnsignedInt16((UInt16)costRes.Length);
            // costRes is the last field, so its elements end the encoded record.
            for (Int32 i = 0; i < costRes.Length; i++) {
                costRes[i].Pack(w);
            }
        }

        /// <summary>
        /// 拆包
        /// </summary>
        public static build_record_info UnPack(ByteArray reader) {
            // Reads uid, tid, builderName, buildStar and buildTime in Pack's order before the
            // costRes count.
            build_record_info build_record_info;
            build_record_info = new build_record_info();
            //舰船ID
            build_record_info.uid = reader.ReadUnsignedInt64();
            //舰船ID
            build_record_info.tid = reader.ReadUnsignedInt32();
            //建造人姓名
            build_record_info.builderName = reader.ReadUTFBytes();
            //萌度
            build_record_info.buildStar = reader.ReadUnsignedInt8();
            //建造时间
            build_record_info.buildTime = reader.ReadInt64();
            //消耗资源
            UInt16 count = reader.ReadUnsignedInt16();
            // A zero count gives an empty costRes array and ends the record.
            build_record_info.costRes = new item_info[count];
            for (Int32 i = 0; i < count; i++) {
                build_record_info.costRes[i] = item_info.UnPack(reader);
            }
            return build_record_info;
        }
    }
}
