 

/*
 * Defines the binary messages for main-world furniture editing, warzone expeditions, activities,
 * ship favorability, friends, gifts, left messages and PvP matching. Each class derives from
 * NetBase, overrides Pack to append its fields to a ByteArray in a fixed order, and has a static
 * UnPack that reads the same fields in the same order into a new instance. Arrays travel as a
 * 16-bit element count followed by each element, and nested message types delegate to their own
 * Pack and UnPack, so a top-level message serializes recursively. A type's Pack and UnPack must
 * stay in lockstep: a reordered, added or resized field shifts every later byte the peer reads.
 */
namespace NetProto.Proto {
    // 修改主世界装饰结构体 modify_seaside_avatar_req

    public class modify_seaside_avatar_req_struct: NetBase

    {

        /// <summary>
        /// Pack reads items.Length without a null check, so a sender must assign an array, possibly
        /// empty, before packing; each element writes itself through modify_seaside_avatar.Pack.
        /// </summary>
        public modify_seaside_avatar[] items;




        /// <summary>
        /// Leaves items null; UnPack fills it, while a sender must set it by hand.
        /// </summary>
        public modify_seaside_avatar_req_struct()

        {

        }

        public override void Pack(ByteArray w)

        {

            // The prefix is the array length cast to ushort, so the array must hold at most 65535
            // entries for the prefix to match what follows; with 3 items the prefix is 3 and the
            // peer allocates exactly 3 slots.
            w.WriteUnsignedInt16((ushort)items.Length);

            for (int i = 0; i < items.Length; i++)

            {

                items[i].Pack(w);

            }

        }



        /// <summary>
        /// Reads the count first, sizes the array from it, then lets modify_seaside_avatar.UnPack
        /// consume each element in turn, leaving the reader at the next element's first byte; a
        /// count of 0 yields an empty array, not null.
        /// </summary>
        public static modify_seaside_avatar_req_struct UnPack(ByteArray reader)

        {

            modify_seaside_avatar_req_struct a = new modify_seaside_avatar_req_struct();

            ushort count = reader.ReadUnsignedInt16();

            a.items = new modify_seaside_avatar[count];



            for (int i = 0; i < count; i++)

            {



                a.items[i] = modify_seaside_avatar.UnPack(reader);



            }



            return a;

        }

    }



    //放置家具request

    public class place_furniture_list_req_struct: NetBase

    {

        /// <summary>
        /// Same list layout as the avatar request, but each element is a put_furniture; items must
        /// be non-null before Pack.
        /// </summary>
        public put_furniture[] items;



        public place_furniture_list_req_struct()

        {

        }

        /// <summary>
        /// Writes the 16-bit count, then each put_furniture in array order, so the peer rebuilds
        /// the list in the same order.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)items.Length);

            for (int i = 0; i < items.Length; i++)

            {

                items[i].Pack(w);

            }

        }



        /// <summary>
        /// Element count comes from the stream, so a wrong prefix would make the loop read the
        /// wrong number of put_furniture records.
        /// </summary>
        public static place_furniture_list_req_struct UnPack(ByteArray reader)

        {

            place_furniture_list_req_struct a = new place_furniture_list_req_struct();

            ushort count = reader.ReadUnsignedInt16();

            a.items = new put_furniture[count];



            for (int i = 0; i < count; i++)

            {



                a.items[i] = put_furniture.UnPack(reader);



            }



            return a;

        }

    }



    //主世界家具的结构体

    public class furniture_uid: NetBase

    {

        /// <summary>
        /// tid is written before uid; swapping these two lines in only one of Pack or UnPack would
        /// silently exchange the values on the other side.
        /// </summary>
        public uint tid;

        public uint uid;



        public furniture_uid()

        {

        }

        /// <summary>
        /// Writes two 32-bit unsigned values back to back, 8 bytes per furniture_uid at the widths
        /// the reader calls name.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt(tid);

            w.WriteUnsignedInt(uid);

        }



        public static furniture_uid UnPack(ByteArray reader)

        {

            furniture_uid a = new furniture_uid();

            a.tid = reader.ReadUnsignedInt32();

            a.uid = reader.ReadUnsignedInt32();

            return a;

        }

    }



    //放置家具的反馈

    public class place_furniture_list_ack_struct: NetBase

    {

        /// <summary>
        /// Acknowledgement list of tid/uid pairs; must be non-null before Pack.
        /// </summary>
        public furniture_uid[] items;



        public place_furniture_list_ack_struct()

        {

        }

        /// <summary>
        /// With two entries the packed size is 2 bytes of count plus 2 × 8 bytes of pairs, 18 bytes
        /// in all.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)items.Length);

            for (int i = 0; i < items.Length; i++)

            {

                items[i].Pack(w);

            }

        }



        /// <summary>
        /// Each furniture_uid.UnPack consumes exactly tid then uid, so the loop advances 8 bytes
        /// per entry.
        /// </summary>
        public static place_furniture_list_ack_struct UnPack(ByteArray reader)

        {

            place_furniture_list_ack_struct a = new place_furniture_list_ack_struct();

            ushort count = reader.ReadUnsignedInt16();

            a.items = new furniture_uid[count];



            for (int i = 0; i < count; i++)

            {



                a.items[i] = furniture_uid.UnPack(reader);



            }



            return a;

        }

    }



    // 回收家具reauest

    public class recover_furniture_list_req_struct: NetBase

    {

        /// <summary>
        /// Elements are remove_furniture records, each packed by its own type; the field must be
        /// non-null before Pack.
        /// </summary>
        public remove_furniture[] items;



        public recover_furniture_list_req_struct()

        {

        }

        /// <summary>
        /// Count prefix then elements in array order, the same framing as the other list requests
        /// here.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)items.Length);

            for (int i = 0; i < items.Length; i++)

            {

                items[i].Pack(w);

            }

        }



        /// <summary>
        /// Rebuilds the list from the 16-bit count; a count of 0 reads only the 2-byte prefix.
        /// </summary>
        public static recover_furniture_list_req_struct UnPack(ByteArray reader)

        {

            recover_furniture_list_req_struct a = new recover_furniture_list_req_struct();

            ushort count = reader.ReadUnsignedInt16();

            a.items = new remove_furniture[count];



            for (int i = 0; i < count; i++)

            {



                a.items[i] = remove_furniture.UnPack(reader);



            }



            return a;

        }

    }



    // 修改家具的request

    public class modify_furniture_list_req_struct: NetBase

    {

        /// <summary>
        /// Elements are modify_furniture records; assign an array, even an empty one, before Pack.
        /// </summary>
        public modify_furniture[] items;



        public modify_furniture_list_req_struct()

        {

        }

        /// <summary>
        /// Writes the count and each modify_furniture in order.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)items.Length);

            for (int i = 0; i < items.Length; i++)

            {

                items[i].Pack(w);

            }

        }



        /// <summary>
        /// Allocates from the read count, then delegates each element to modify_furniture.UnPack.
        /// </summary>
        public static modify_furniture_list_req_struct UnPack(ByteArray reader)

        {

            modify_furniture_list_req_struct a = new modify_furniture_list_req_struct();

            ushort count = reader.ReadUnsignedInt16();

            a.items = new modify_furniture[count];



            for (int i = 0; i < count; i++)

            {



                a.items[i] = modify_furniture.UnPack(reader);



            }



            return a;

        }

    }



    //收到好感度信息的request

    public class receive_favorability_req_struct: NetBase

    {

        /// <summary>
        /// A single 32-bit unsigned id is the whole message body.
        /// </summary>
        public uint id;



        public receive_favorability_req_struct()

        {

        }

        public override void Pack(ByteArray w)

        {

            // Packs 4 bytes: only id.
            w.WriteUnsignedInt(id);

        }



        public static receive_favorability_req_struct UnPack(ByteArray reader)

        {

            receive_favorability_req_struct a = new receive_favorability_req_struct();

            a.id = reader.ReadUnsignedInt32();

            return a;

        }

    }



    //主世界家具的编辑

    public class homeworld_acc: NetBase

    {

        /// <summary>
        /// tid and uid lead the record, as in furniture_uid, and the position fields follow.
        /// </summary>
        public uint tid;

        public uint uid;

        /// <summary>
        /// x and y are 16-bit unsigned, so each coordinate lies in 0–65535.
        /// </summary>
        public ushort x;

        public ushort y;

        /// <summary>
        /// angle is one byte, so only values 0–255 can be sent.
        /// </summary>
        public byte angle;



        public homeworld_acc()

        {

        }

        /// <summary>
        /// Packs 13 bytes in order: 4 for tid, 4 for uid, 2 for x, 2 for y, 1 for angle.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt(tid);

            w.WriteUnsignedInt(uid);

            w.WriteUnsignedInt16(x);

            w.WriteUnsignedInt16(y);

            w.WriteUnsignedInt8(angle);

        }



        /// <summary>
        /// Reads in the same order as Pack; reading angle before y would misalign every later
        /// field.
        /// </summary>
        public static homeworld_acc UnPack(ByteArray reader)

        {

            homeworld_acc a = new homeworld_acc();

            a.tid = reader.ReadUnsignedInt32();

            a.uid = reader.ReadUnsignedInt32();

            a.x = reader.ReadUnsignedInt16();

            a.y = reader.ReadUnsignedInt16();

            a.angle = reader.ReadUnsignedInt8();

            return a;

        }

    }


    //家具编辑三合一

    public class homeworld_modify_furniture: NetBase

    {

        /// <summary>
        /// scene is one byte and is written before all three lists.
        /// </summary>
        public byte scene;

        /// <summary>
        /// Removed entries are bare 32-bit uids, not full homeworld_acc records.
        /// </summary>
        public uint[] remove_uid;

        /// <summary>
        /// put and modify share the homeworld_acc layout; only their position in the message tells
        /// the peer which list is which.
        /// </summary>
        public homeworld_acc[] put;

        public homeworld_acc[] modify;



        public homeworld_modify_furniture()

        {

        }

        /// <summary>
        /// Writes scene, then three length-prefixed lists in the order remove, put, modify; all
        /// three arrays must be non-null. Example: 2 removes, 1 put and 0 modifies give 1 + (2 + 8)
        /// + (2 + 13) + 2 = 28 bytes.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt8(scene);



            w.WriteUnsignedInt16((ushort)remove_uid.Length);

            for (int i = 0; i < remove_uid.Length; i++)

            {

                w.WriteUnsignedInt(remove_uid[i]);

            }



            w.WriteUnsignedInt16((ushort)put.Length);

            for (int i = 0; i < put.Length; i++)

            {

                put[i].Pack(w);

            }



            w.WriteUnsignedInt16((ushort)modify.Length);

            for (int i = 0; i < modify.Length; i++)

            {

                modify[i].Pack(w);

            }

        }



        /// <summary>
        /// Each count is read just before its own list, so the three loops consume the stream
        /// strictly in sequence; an empty list costs only its 2-byte prefix and yields an empty
        /// array.
        /// </summary>
        public static homeworld_modify_furniture UnPack(ByteArray reader)

        {

            homeworld_modify_furniture a = new homeworld_modify_furniture();

            a.scene = reader.ReadUnsignedInt8();



            ushort remove_uid_count = reader.ReadUnsignedInt16();

            a.remove_uid = new uint[remove_uid_count];

            for (int i = 0; i < remove_uid_count; i++)

            {

                a.remove_uid[i] = reader.ReadUnsignedInt32();

            }



            ushort put_count = reader.ReadUnsignedInt16();

            a.put = new homeworld_acc[put_count];

            for (int i = 0; i < put_count; i++)

            {

                a.put[i] = homeworld_acc.UnPack(reader);

            }



            ushort modify_count = reader.ReadUnsignedInt16();

            a.modify = new homeworld_acc[modify_count];

            for (int i = 0; i < modify_count; i++)

            {

                a.modify[i] = homeworld_acc.UnPack(reader);

            }



            return a;

        }

    }





    //获取服务器时间struct

    public class server_time: NetBase

    {

        /// <summary>
        /// time is a signed 64-bit value and the offset a signed 16-bit value, so the offset may be
        /// negative.
        /// </summary>
        public long time;//服务器时间戳

        public short timezoneoffset;//时区偏移



        public server_time()

        {

        }

        /// <summary>
        /// Packs 10 bytes: 8 for time, then 2 for the offset.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteInt64(time);

            w.WriteInt16(timezoneoffset);

        }



        /// <summary>
        /// Reads time first, matching Pack; the offset is read as signed so negative values
        /// round-trip.
        /// </summary>
        public static server_time UnPack(ByteArray reader)

        {

            server_time a = new server_time();

            a.time = reader.ReadInt64();

            a.timezoneoffset = reader.ReadInt16();

            return a;

        }

    }

    //返回战区信息

    public class warzone_unlock: NetBase

    {

        /// <summary>
        /// Each id is written as a 32-bit unsigned value after a 16-bit count; must be non-null
        /// before Pack.
        /// </summary>
        public uint[] id;//已解锁战区id集合



        public warzone_unlock()

        {

        }

        /// <summary>
        /// With 4 ids the packed size is 2 + 4 × 4 = 18 bytes.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)id.Length);

            for (int i = 0; i < id.Length; i++)

            {

                w.WriteUnsignedInt(id[i]);

            }

        }



        /// <summary>
        /// Allocates the array from the read count, so a count of 0 gives an empty array.
        /// </summary>
        public static warzone_unlock UnPack(ByteArray reader)

        {

            warzone_unlock a = new warzone_unlock();

            ushort idCount = reader.ReadUnsignedInt16();

            a.id = new uint[idCount];

            for (int i = 0; i < idCount; i++)

            {

                a.id[i] = reader.ReadUnsignedInt32();

            }

            return a;

        }

    }



    //送战区id给服务器

    public class warzone_id: NetBase

    {

        /// <summary>
        /// The body is just this one 32-bit id.
        /// </summary>
        public uint id;//战区id



        public warzone_id()

        {

        }

        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt(id);

        }



        public static warzone_id UnPack(ByteArray reader)

        {

            warzone_id a = new warzone_id();

            a.id = reader.ReadUnsignedInt32();

            return a;

        }

    }



    //返回战区任务信息子序列

    public class warzone_task: NetBase

    {

        /// <summary>
        /// Nothing here checks the range noted beside pos; any byte value is written and read
        /// unchanged.
        /// </summary>
        public byte pos;//战区任务点位置 >=1，<=16

        public uint task; //当前任务id   任务点是海获  新的战区有了敌人的任务id <= 0

        public byte team;//舰队0默认没有1 2 3 4

        /// <summary>
        /// time is a signed 64-bit value; this type does no arithmetic on it.
        /// </summary>
        public long time;//完成此任务需要的时长 可能发送服务器当前时间加上任务时间



        public warzone_task()

        {

        }

        /// <summary>
        /// Packs 14 bytes: 1 pos, 4 task, 1 team, 8 time.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt8(pos);

            w.WriteUnsignedInt(task);

            w.WriteUnsignedInt8(team);

            w.WriteInt64(time);

        }



        /// <summary>
        /// Reads pos, task, team, time in the order Pack wrote them.
        /// </summary>
        public static warzone_task UnPack(ByteArray reader)

        {

            warzone_task a = new warzone_task();

            a.pos = reader.ReadUnsignedInt8();

            a.task = reader.ReadUnsignedInt32();

            a.team = reader.ReadUnsignedInt8();

            a.time = reader.ReadInt64();

            return a;

        }

    }



    //返回战区任务信息

    public class warzone_info: NetBase

    {

        /// <summary>
        /// warzone_id precedes the task list, so the peer knows the zone before decoding tasks.
        /// </summary>
        public uint warzone_id; //战区id

        public warzone_task[] task_info;//任务信息



        public warzone_info()

        {

        }

        /// <summary>
        /// task_info must be non-null; since each warzone_task packs 14 bytes, a zone with 3 tasks
        /// packs 4 + 2 + 42 = 48 bytes.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt(this.warzone_id);

            w.WriteUnsignedInt16((ushort)this.task_info.Length);

            for (int i = 0; i < this.task_info.Length; i++)

            {

                this.task_info[i].Pack(w);

            }

        }



        /// <summary>
        /// Reads the zone id, then the count, then that many warzone_task records.
        /// </summary>
        public static warzone_info UnPack(ByteArray reader)

        {

            warzone_info a = new warzone_info();

            a.warzone_id = reader.ReadUnsignedInt32();

            ushort task_infoCount = reader.ReadUnsignedInt16();

            a.task_info = new warzone_task[task_infoCount];

            for (int i = 0; i < task_infoCount; i++)

            {

                a.task_info[i] = warzone_task.UnPack(reader);

            }

            return a;

        }

    }



    //执行远征任务请求

    public class execute_warzone_task: NetBase

    {

        /// <summary>
        /// Layout is warzone_id, pos, team: 6 bytes in all.
        /// </summary>
        public uint warzone_id; //战区id

        public byte pos;//任务点pos

        public byte team;//舰队



        public execute_warzone_task()

        {

        }

        /// <summary>
        /// Writes the 32-bit zone id and then two single bytes.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt(this.warzone_id);

            w.WriteUnsignedInt8(pos);

            w.WriteUnsignedInt8(team);

        }



        /// <summary>
        /// Reads the same three fields in order.
        /// </summary>
        public static execute_warzone_task UnPack(ByteArray reader)

        {

            execute_warzone_task a = new execute_warzone_task();

            a.warzone_id = reader.ReadUnsignedInt32();

            a.pos = reader.ReadUnsignedInt8();

            a.team = reader.ReadUnsignedInt8();

            return a;

        }

    }



    //舰队Id

    public class teamId: NetBase

    {

        /// <summary>
        /// One byte carries the whole message.
        /// </summary>
        public byte Id;//舰队id



        public teamId()

        {

        }

        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt8(Id);

        }



        public static teamId UnPack(ByteArray reader)

        {

            teamId a = new teamId();

            a.Id = reader.ReadUnsignedInt8();

            return a;

        }

    }



    //舰队Id集合

    public class GroupTeamID: NetBase

    {

        /// <summary>
        /// Each id is one byte, written one call per element after a 16-bit count; 3 ids pack to 2
        /// + 3 = 5 bytes.
        /// </summary>
        public byte[] Id;//多个舰队id



        public GroupTeamID()

        {

        }

        /// <summary>
        /// Id must be non-null before Pack.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)Id.Length);

            for (int i = 0; i < Id.Length; i++)

            {

                w.WriteUnsignedInt8(Id[i]);

            }

        }



        /// <summary>
        /// The count sizes the byte array and the loop reads one byte per slot.
        /// </summary>
        public static GroupTeamID UnPack(ByteArray reader)

        {

            GroupTeamID a = new GroupTeamID();

            ushort idCount = reader.ReadUnsignedInt16();

            a.Id = new byte[idCount];

            for (int i = 0; i < idCount; i++)

            {

                a.Id[i] = reader.ReadUnsignedInt8();

            }

            return a;

        }

    }



    /// <summary>
    /// The nested item_change_info sits in the middle of the record, so the offsets of warzone_id,
    /// pos and newTask depend on how many bytes that type writes.
    /// </summary>
    public class expedition_reward: NetBase

    {

        public byte teamId; //舰队id

        public bool special;//特殊奖励

        public item_change_info item;//物品结构体

        public uint warzone_id;

        public byte pos;

        public uint newTask;



        public expedition_reward()

        {

        }

        /// <summary>
        /// Order is teamId, special, item, warzone_id, pos, newTask; item must be non-null because
        /// its Pack is called directly.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt8(this.teamId);

            w.WriteBoolean(special);

            item.Pack(w);

            w.WriteUnsignedInt(this.warzone_id);

            w.WriteUnsignedInt8(pos);

            w.WriteUnsignedInt(newTask);

        }



        /// <summary>
        /// item_change_info.UnPack reads mid-stream and must leave the reader exactly at
        /// warzone_id, or the remaining fields come out wrong.
        /// </summary>
        public static expedition_reward UnPack(ByteArray reader)

        {

            expedition_reward a = new expedition_reward();

            a.teamId = reader.ReadUnsignedInt8();

            a.special = reader.ReadBoolean();

            a.item = item_change_info.UnPack(reader);

            a.warzone_id = reader.ReadUnsignedInt32();

            a.pos = reader.ReadUnsignedInt8();

            a.newTask = reader.ReadUnsignedInt32();



            return a;

        }

    }



    public class checkIn_id: NetBase

    {

        /// <summary>
        /// id is 16-bit unsigned, so 0–65535.
        /// </summary>
        public ushort id;

        public checkIn_id()

        {

        }

        /// <summary>
        /// Packs 2 bytes.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16(id);

        }



        public static checkIn_id UnPack(ByteArray reader)

        {

            checkIn_id a = new checkIn_id();

            a.id = reader.ReadUnsignedInt16();

            return a;

        }

    }



    public class activityinfo: NetBase

    {

        /// <summary>
        /// Both lists hold the same activity type; only their order in the message (finished first,
        /// running second) separates them.
        /// </summary>
        public activity[] finishactivityinfo; // 已完成的活动

        public activity[] runningactivityinfo;// 进行中的活动

        public activityinfo()

        {

        }

        /// <summary>
        /// Both arrays must be non-null; the finished list is written fully before the running
        /// list's count.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)finishactivityinfo.Length);

            for (int i = 0; i < finishactivityinfo.Length; i++)

            {

                finishactivityinfo[i].Pack(w);

            }

            w.WriteUnsignedInt16((ushort)runningactivityinfo.Length);

            for (int i = 0; i < runningactivityinfo.Length; i++)

            {

                runningactivityinfo[i].Pack(w);

            }

        }



        /// <summary>
        /// Reads the finished count and records, then the running count and records, mirroring
        /// Pack.
        /// </summary>
        public static activityinfo UnPack(ByteArray reader)

        {

            activityinfo a = new activityinfo();

            ushort finishactivityinfoCount = reader.ReadUnsignedInt16();

            a.finishactivityinfo = new activity[finishactivityinfoCount];

            for (int i = 0; i < finishactivityinfoCount; i++)

            {

                a.finishactivityinfo[i] = activity.UnPack(reader);

            }

            ushort runningactivityinfoCount = reader.ReadUnsignedInt16();

            a.runningactivityinfo = new activity[runningactivityinfoCount];

            for (int i = 0; i < runningactivityinfoCount; i++)

            {

                a.runningactivityinfo[i] = activity.UnPack(reader);

            }

            return a;

        }

    }



    /// <summary>
    /// Nests three levels deep: activity holds params_info entries, each of which holds param_info
    /// entries.
    /// </summary>
    public class activity: NetBase

    {

        public uint activityId;

        /// <summary>
        /// Completion records are signed 32-bit ints written one by one.
        /// </summary>
        public int[] activityCompleteRecord;

        public params_info[] activityParams;

        public activity()

        {

        }

        /// <summary>
        /// Writes the id, then the records list, then the params list. Example: 2 records and one
        /// params_info with no entries give 4 + 2 + 8 + 2 + 2 = 18 bytes.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt(activityId);

            w.WriteUnsignedInt16((ushort)activityCompleteRecord.Length);

            for (int i = 0; i < activityCompleteRecord.Length; i++)

            {

                w.WriteInt32(activityCompleteRecord[i]);

            }

            w.WriteUnsignedInt16((ushort)activityParams.Length);

            for (int i = 0; i < activityParams.Length; i++)

            {

                activityParams[i].Pack(w);

            }

        }



        /// <summary>
        /// Each nested params_info.UnPack reads its own count and entries before the loop moves on.
        /// </summary>
        public static activity UnPack(ByteArray reader)

        {

            activity a = new activity();

            a.activityId = reader.ReadUnsignedInt32();

            ushort activityCompleteRecordCount = reader.ReadUnsignedInt16();

            a.activityCompleteRecord = new int[activityCompleteRecordCount];

            for (int i = 0; i < activityCompleteRecordCount; i++)

            {

                a.activityCompleteRecord[i] = reader.ReadInt32();

            }

            ushort activityParamsCount = reader.ReadUnsignedInt16();

            a.activityParams = new params_info[activityParamsCount];

            for (int i = 0; i < activityParamsCount; i++)

            {

                a.activityParams[i] = params_info.UnPack(reader);

            }

            return a;

        }

    }



    public class params_info: NetBase

    {

        /// <summary>
        /// A length-prefixed list of param_info and nothing else.
        /// </summary>
        public param_info[] paraminfo;

        public params_info()

        {

        }

        /// <summary>
        /// paraminfo must be non-null; an empty array packs to just the 2-byte count.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)paraminfo.Length);

            for (int i = 0; i < paraminfo.Length; i++)

            {

                paraminfo[i].Pack(w);

            }

        }



        /// <summary>
        /// The count read here sizes the param_info array.
        /// </summary>
        public static params_info UnPack(ByteArray reader)

        {

            params_info a = new params_info();

            ushort paraminfoCount = reader.ReadUnsignedInt16();

            a.paraminfo = new param_info[paraminfoCount];

            for (int i = 0; i < paraminfoCount; i++)

            {

                a.paraminfo[i] = param_info.UnPack(reader);

            }

            return a;

        }

    }



    public class param_info: NetBase

    {

        /// <summary>
        /// Both strings are written with WriteUTF and read with ReadUTFBytes, so their encoded
        /// lengths vary.
        /// </summary>
        public string paramId;

        public int paramNum;

        public string paramType;

        public param_info()

        {

        }

        /// <summary>
        /// Order is paramId, paramNum, paramType; because paramId's length varies, paramNum has no
        /// fixed offset.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUTF(paramId);

            w.WriteInt32(paramNum);

            w.WriteUTF(paramType);

        }



        /// <summary>
        /// Reads the strings and the int in the same order Pack wrote them.
        /// </summary>
        public static param_info UnPack(ByteArray reader)

        {

            param_info a = new param_info();

            a.paramId = reader.ReadUTFBytes();

            a.paramNum = reader.ReadInt32();

            a.paramType = reader.ReadUTFBytes();

            return a;

        }

    }



    public class activity_info: NetBase

    {

        public uint activityId;

        /// <summary>
        /// index is one byte, so 0–255.
        /// </summary>
        public byte index;//奖励索引

        public activity_info()

        {

        }

        /// <summary>
        /// Packs 5 bytes: 4 for activityId, 1 for index.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt(activityId);

            w.WriteUnsignedInt8(index);

        }



        public static activity_info UnPack(ByteArray reader)

        {

            activity_info a = new activity_info();

            a.activityId = reader.ReadUnsignedInt32();

            a.index = reader.ReadUnsignedInt8();

            return a;

        }

    }



    // 好感度的结构体

    public class favorability_info: NetBase

    {

        /// <summary>
        /// tid is 64-bit unsigned here, unlike the 32-bit tids of the furniture records.
        /// </summary>
        public ulong tid;//船TID

        public float favorability;//好感度



        public favorability_info()

        {

        }

        /// <summary>
        /// Packs tid then the single-precision float.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt64(tid);

            w.WriteFloat(favorability);

        }



        /// <summary>
        /// Reads a 64-bit tid followed by the float.
        /// </summary>
        public static favorability_info UnPack(ByteArray reader)

        {

            favorability_info a = new favorability_info();

            a.tid = reader.ReadUnsignedInt64();

            a.favorability = reader.ReadFloat();

            return a;

        }

    }



    // 好感度的结构体   好感度的response

    public class ship_favorability: NetBase

    {

        /// <summary>
        /// Two independent lists; neither count is derived from the other.
        /// </summary>
        public favorability_info[] item;

        public warship_info[] warships;



        public ship_favorability()

        {

        }

        /// <summary>
        /// Writes the favorability entries first, then the warships; both arrays must be non-null.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)item.Length);

            for (int i = 0; i < item.Length; i++)

            {

                item[i].Pack(w);

            }

        w.WriteUnsignedInt16((ushort)warships.Length);

        for (int i = 0; i < warships.Length; i++)

        {

            warships[i].Pack(w);

        }

    }



    /// <summary>
    /// Reads the lists in the same order; warship_info.UnPack consumes however many bytes each ship
    /// record holds.
    /// </summary>
    public static ship_favorability UnPack(ByteArray reader)

    {

        ship_favorability a = new ship_favorability();

        ushort itemCount = reader.ReadUnsignedInt16();

        a.item = new favorability_info[itemCount];

        for (int i = 0; i < itemCount; i++)

        {

            a.item[i] = favorability_info.UnPack(reader);

        }

        ushort warshipsCount = reader.ReadUnsignedInt16();

        a.warships = new warship_info[warshipsCount];

        for (int i = 0; i < warshipsCount; i++)

        {

            a.warships[i] = warship_info.UnPack(reader);

        }

        return a;
    }

    }

    //取消远征任务的struct
    public class cancel_expedition_task: NetBase

    {

        /// <summary>
        /// Same byte layout as execute_warzone_task (zone id, pos, team), so the two messages
        /// differ only in how they are routed.
        /// </summary>
        public uint warzone_id; //战区id

        public byte pos;  //任务点

        public byte team_id;  //舰队id



        public cancel_expedition_task()

        {

        }

        /// <summary>
        /// Packs 6 bytes.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt(this.warzone_id);

            w.WriteUnsignedInt8(pos);

            w.WriteUnsignedInt8(team_id);

        }



        public static cancel_expedition_task UnPack(ByteArray reader)

        {

            cancel_expedition_task a = new cancel_expedition_task();

            a.warzone_id = reader.ReadUnsignedInt32();

            a.pos = reader.ReadUnsignedInt8();

            a.team_id = reader.ReadUnsignedInt8();

            return a;

        }

    }



    //刷新远征任务的request

    public class update_expedition_task: NetBase

    {

        /// <summary>
        /// task_id sits between pos and team_id, unlike the cancel message.
        /// </summary>
        public uint warzone_id; //战区id

        public byte pos;//任务点

        public uint task_id;  //任务id

        public byte team_id;  //舰队id



        public update_expedition_task()

        {

        }

        /// <summary>
        /// Packs 10 bytes: 4 zone id, 1 pos, 4 task id, 1 team id.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt(this.warzone_id);

            w.WriteUnsignedInt8(pos);

            w.WriteUnsignedInt(this.task_id);

            w.WriteUnsignedInt8(team_id);

        }



        /// <summary>
        /// Reads the four fields in the order Pack wrote them.
        /// </summary>
        public static update_expedition_task UnPack(ByteArray reader)

        {

            update_expedition_task a = new update_expedition_task();

            a.warzone_id = reader.ReadUnsignedInt32();

            a.pos = reader.ReadUnsignedInt8();

            a.task_id = reader.ReadUnsignedInt32();

            a.team_id = reader.ReadUnsignedInt8();

            return a;

        }

    }



    public class battle_save: NetBase

    {

        /// <summary>
        /// The single string is the whole body, written with WriteUTF and read with ReadUTFBytes.
        /// </summary>
        public string str;



        public battle_save()

        {

        }

        public override void Pack(ByteArray w)

        {

            w.WriteUTF(str);

        }



        public static battle_save UnPack(ByteArray reader)

        {

            battle_save a = new battle_save();

            a.str = reader.ReadUTFBytes();

            return a;

        }

    }



    public class user_name: NetBase

    {

        /// <summary>
        /// As with battle_save, one string forms the whole message.
        /// </summary>
        public string name;



        public user_name()

        {

        }

        public override void Pack(ByteArray w)

        {

            w.WriteUTF(name);

        }



        public static user_name UnPack(ByteArray reader)

        {

            user_name a = new user_name();

            a.name = reader.ReadUTFBytes();

            return a;

        }

    }



    public class friend_info: NetBase

    {

        /// <summary>
        /// id is 64-bit unsigned, the width used for friend ids throughout these friend messages.
        /// </summary>
        public ulong id;

        public string nickName;

        public int headskin;//头像框

        public uint headIcon;//头像

        public int playerRiseLv;//指挥官等级

        public long lastLoginTime;//最后在线时间

        public bool status;//状态 在线状态查询时有用

        public byte friendStatus;//好友状态



        public friend_info()

        {

        }

        /// <summary>
        /// nickName comes second and varies in length, so every later field's offset depends on it;
        /// the 8-byte id before it is the only fixed-offset field.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt64(id);

            w.WriteUTF(nickName);

            w.WriteInt32(headskin);

            w.WriteUnsignedInt(headIcon);

            w.WriteInt32(playerRiseLv);

            w.WriteInt64(lastLoginTime);

            w.WriteBoolean(status);

            w.WriteUnsignedInt8(friendStatus);

        }



        /// <summary>
        /// Reads the fields in Pack's order; headIcon is unsigned while headskin and playerRiseLv
        /// are signed.
        /// </summary>
        public static friend_info UnPack(ByteArray reader)

        {

            friend_info a = new friend_info();

            a.id = reader.ReadUnsignedInt64();

            a.nickName = reader.ReadUTFBytes();

            a.headskin = reader.ReadInt32();

            a.headIcon = reader.ReadUnsignedInt32();

            a.playerRiseLv = reader.ReadInt32();

            a.lastLoginTime = reader.ReadInt64();

            a.status = reader.ReadBoolean();

            a.friendStatus = reader.ReadUnsignedInt8();

            return a;

        }

    }



    public class all_friend_info: NetBase

    {

        /// <summary>
        /// Must be non-null before Pack; each friend_info packs itself.
        /// </summary>
        public friend_info[] friendInfo;



        public all_friend_info()

        {

        }

        /// <summary>
        /// Writes the count, then each friend record in array order.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)friendInfo.Length);

            for (int i = 0; i < friendInfo.Length; i++)

            {

                friendInfo[i].Pack(w);

            }

        }



        /// <summary>
        /// Builds the friend list from the 16-bit count.
        /// </summary>
        public static all_friend_info UnPack(ByteArray reader)

        {

            all_friend_info a = new all_friend_info();

            ushort friendInfoCount = reader.ReadUnsignedInt16();

            a.friendInfo = new friend_info[friendInfoCount];

            for (int i = 0; i < friendInfoCount; i++)

            {

                a.friendInfo[i] = friend_info.UnPack(reader);

            }

            return a;

        }

    }



    // 领取礼物request

    public class friend_gift: NetBase

    {

        /// <summary>
        /// restRoomId is written before friendId, giving 9 bytes: 1 + 8.
        /// </summary>
        public byte restRoomId;

        public ulong friendId;



        public friend_gift()

        {

        }

        /// <summary>
        /// Packs the one-byte room id, then the 64-bit friend id.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt8(restRoomId);

            w.WriteUnsignedInt64(friendId);

        }



        public static friend_gift UnPack(ByteArray reader)

        {

            friend_gift a = new friend_gift();

            a.restRoomId = reader.ReadUnsignedInt8();

            a.friendId = reader.ReadUnsignedInt64();

            return a;

        }

    }



    public class friendinfo: NetBase

    {

        public ulong friendId;

        /// <summary>
        /// gift must be non-null; each dormgift_info packs itself.
        /// </summary>
        public dormgift_info[] gift;

        public byte roomid;

        public friendinfo()

        {

        }

        /// <summary>
        /// roomid follows the gift list, so its position depends on how many gifts there are and
        /// how large each one packs.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt64(friendId);

            w.WriteUnsignedInt16((ushort)gift.Length);

            for (int i = 0; i < gift.Length; i++)

            {

                gift[i].Pack(w);

            }

            w.WriteUnsignedInt8(roomid);

        }



        /// <summary>
        /// Reads the gift list fully before roomid, matching Pack.
        /// </summary>
        public static friendinfo UnPack(ByteArray reader)

        {

            friendinfo a = new friendinfo();

            a.friendId = reader.ReadUnsignedInt64();

            ushort giftCount = reader.ReadUnsignedInt16();

            a.gift = new dormgift_info[giftCount];

            for (int i = 0; i < giftCount; i++)

            {

                a.gift[i] = dormgift_info.UnPack(reader);

            }

            a.roomid = reader.ReadUnsignedInt8();

            return a;

        }

    }



    //获取礼物

    public class getGift: NetBase

    {

        /// <summary>
        /// Packs 12 bytes: 8 for friendId, then 4 for giftId.
        /// </summary>
        public ulong friendId;

        public uint giftId;



        public getGift()

        {

        }

        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt64(friendId);

            w.WriteUnsignedInt(giftId);

        }



        /// <summary>
        /// Reads friendId then giftId.
        /// </summary>
        public static getGift UnPack(ByteArray reader)

        {

            getGift a = new getGift();

            a.friendId = reader.ReadUnsignedInt64();

            a.giftId = reader.ReadUnsignedInt32();

            return a;

        }

    }



    public class get_friend_gift: NetBase

    {

        /// <summary>
        /// The whole body is one item_change_info, which must be non-null before Pack.
        /// </summary>
        public item_change_info itemchange;



        public get_friend_gift()

        {

        }

        /// <summary>
        /// Writes nothing but the nested item_change_info.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            itemchange.Pack(w);

        }



        public static get_friend_gift UnPack(ByteArray reader)

        {

            get_friend_gift a = new get_friend_gift();

            a.itemchange = item_change_info.UnPack(reader);

            return a;

        }

    }



    //赠送礼物request

    public class resv_gift: NetBase

    {

        public gift_info[] gift; //一般1 增加昵称礼物2个

        /// <summary>
        /// shipId follows the variable-length gift list.
        /// </summary>
        public ulong shipId;



        public resv_gift()

        {

        }

        /// <summary>
        /// gift must be non-null; the list is written before shipId.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)gift.Length);

            for (int i = 0; i < gift.Length; i++)

            {

                gift[i].Pack(w);

            }

            w.WriteUnsignedInt64(shipId);

        }



        /// <summary>
        /// Reads the list first so the reader lands on shipId.
        /// </summary>
        public static resv_gift UnPack(ByteArray reader)

        {

            resv_gift a = new resv_gift();

            ushort giftCount = reader.ReadUnsignedInt16();

            a.gift = new gift_info[giftCount];

            for (int i = 0; i < giftCount; i++)

            {

                a.gift[i] = gift_info.UnPack(reader);

            }

            a.shipId = reader.ReadUnsignedInt64();

            return a;

        }

    }



    public class gift_success_info: NetBase

    {

        /// <summary>
        /// ship is written before itemchange; both must be non-null because their Pack is called
        /// directly.
        /// </summary>
        public warship_info ship;

        public item_change_info itemchange;



        public gift_success_info()

        {

        }

        public override void Pack(ByteArray w)

        {

            ship.Pack(w);

            itemchange.Pack(w);

        }



        /// <summary>
        /// warship_info.UnPack must consume exactly its own bytes for item_change_info.UnPack to
        /// start in the right place.
        /// </summary>
        public static gift_success_info UnPack(ByteArray reader)

        {

            gift_success_info a = new gift_success_info();

            a.ship = warship_info.UnPack(reader);

            a.itemchange = item_change_info.UnPack(reader);

            return a;

        }

    }



    public class Message_info: NetBase

    {

        public ulong friendId;

        public long messageTime;

        public string message;

        public uint headIcon;//头像

        public int headskin;

        public string nickName;

        /// <summary>
        /// The trailing bool is the last field in both Pack and UnPack.
        /// </summary>
        public bool leavemessagestatus;



        public Message_info()

        {

        }

        /// <summary>
        /// Holds two strings, message and nickName, so headIcon, headskin and the trailing bool
        /// have no fixed offsets; only friendId and messageTime, the first 16 bytes, are fixed.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt64(friendId);

            w.WriteInt64(messageTime);

            w.WriteUTF(message);

            w.WriteUnsignedInt(headIcon);

            w.WriteInt32(headskin);

            w.WriteUTF(nickName);

            w.WriteBoolean(leavemessagestatus);

        }



        /// <summary>
        /// Reads in Pack's order: friendId, time, message, headIcon, headskin, nickName, bool.
        /// </summary>
        public static Message_info UnPack(ByteArray reader)

        {

            Message_info a = new Message_info();

            a.friendId = reader.ReadUnsignedInt64();

            a.messageTime = reader.ReadInt64();

            a.message = reader.ReadUTFBytes();

            a.headIcon = reader.ReadUnsignedInt32();

            a.headskin = reader.ReadInt32();

            a.nickName = reader.ReadUTFBytes();

            a.leavemessagestatus = reader.ReadBoolean();

            return a;

        }

    }



    public class get_LeaveMessage_info: NetBase

    {

        public Message_info[] Messages;

        /// <summary>
        /// One byte (0–255), written separately after the list; nothing here ties it to
        /// Messages.Length.
        /// </summary>
        public byte leaveMessageNuum;

        public ulong id;



        public get_LeaveMessage_info()

        {

        }

        /// <summary>
        /// Messages must be non-null; the list comes first, then the one-byte count field, then the
        /// 64-bit id.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)Messages.Length);

            for (int i = 0; i < Messages.Length; i++)

            {

                Messages[i].Pack(w);

            }

            w.WriteUnsignedInt8(leaveMessageNuum);

            w.WriteUnsignedInt64(id);

        }



        /// <summary>
        /// Reads the list fully before leaveMessageNuum and id, matching Pack.
        /// </summary>
        public static get_LeaveMessage_info UnPack(ByteArray reader)

        {

            get_LeaveMessage_info a = new get_LeaveMessage_info();

            ushort MessagesCount = reader.ReadUnsignedInt16();

            a.Messages = new Message_info[MessagesCount];

            for (int i = 0; i < MessagesCount; i++)

            {

                a.Messages[i] = Message_info.UnPack(reader);

            }

            a.leaveMessageNuum = reader.ReadUnsignedInt8();

            a.id = reader.ReadUnsignedInt64();

            return a;

        }

    }



    public class message: NetBase

    {

        public ulong friendId;

        public string desc;



        public message()

        {

        }

        /// <summary>
        /// Writes the 64-bit friendId, then desc as a UTF string.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt64(friendId);

            w.WriteUTF(desc);

        }



        /// <summary>
        /// Reads friendId then desc.
        /// </summary>
        public static message UnPack(ByteArray reader)

        {

            message a = new message();

            a.friendId = reader.ReadUnsignedInt64();

            a.desc = reader.ReadUTFBytes();

            return a;

        }

    }



    public class remove_friend_and_blacklist : NetBase

    {

        public ulong friendUid;

        /// <summary>
        /// Sent as a single byte after the 64-bit uid; nothing here restricts it to the values
        /// noted beside it.
        /// </summary>
        public byte friendStatus;//好友状态 1黑名单   3好友



        public remove_friend_and_blacklist()

        {

        }

        /// <summary>
        /// Packs 9 bytes: 8 for friendUid, 1 for friendStatus.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt64(friendUid);

            w.WriteUnsignedInt8(friendStatus);

        }



        public static remove_friend_and_blacklist UnPack(ByteArray reader)

        {

            remove_friend_and_blacklist a = new remove_friend_and_blacklist();

            a.friendUid = reader.ReadUnsignedInt64();

            a.friendStatus = reader.ReadUnsignedInt8();

            return a;

        }

    }



    //NPvP匹配成功服务器返回struct

    public class npvp_match_info: NetBase

    {

        //自己的舰船

        public construction_info[] constructions;//建筑

        /// <summary>
        /// ships and shipsEnemy share warship_info, so only their order in the stream separates own
        /// ships from the opponent's.
        /// </summary>
        public warship_info[] ships;//舰船

        public warship_info[] shipsEnemy;//对方舰船

        public string nickname;//昵称

        public int baserating;//评分

        public int level;//等级

        public uint headicon;//头像

        public int nPvPTicket;//门票

        public long nPvPTicketRestore;

        public int nPvPTimes;//今日已完成

        public item_info[] items;//背包物品



        public npvp_match_info()

        {

        }

        /// <summary>
        /// Writes three lists (constructions, ships, shipsEnemy), then the nickname and profile
        /// scalars, then items last; all four arrays must be non-null.
        /// </summary>
        public override void Pack(ByteArray w)

        {

            w.WriteUnsignedInt16((ushort)constructions.Length);

            for (int i = 0; i < constructions.Length; i++)

            {

                constructions[i].Pack(w);

            }

            w.WriteUnsignedInt16((ushort)ships.Length);

            for (int i = 0; i < ships.Length; i++)

            {

                ships[i].Pack(w);

            }

            w.WriteUnsignedInt16((ushort)shipsEnemy.Length);

            for (int i = 0; i < shipsEnemy.Length; i++)

            {

                shipsEnemy[i].Pack(w);

            }

            w.WriteUTF(nickname);

            w.WriteInt32(baserating);

            w.WriteInt32(level);

            w.WriteUnsignedInt(headicon);

            w.WriteInt32(nPvPTicket);

            w.WriteInt64(nPvPTicketRestore);

            w.WriteInt32(nPvPTimes);

            w.WriteUnsignedInt16((ushort)items.Length);

            for (int i = 0; i < items.Length; i++)

            {

                items[i].Pack(w);

            }

        }



        /// <summary>
        /// Mirrors Pack: three lists, nickname, the six scalars, then the item list; a mismatch in
        /// any nested type's length shifts every field after it.
        /// </summary>
        public static npvp_match_info UnPack(ByteArray reader)

        {

            npvp_match_info a = new npvp_match_info();

            ushort constructionsCount = reader.ReadUnsignedInt16();

            a.constructions = new construction_info[constructionsCount];

            for (int i = 0; i < constructionsCount; i++)

            {

                a.constructions[i] = construction_info.UnPack(reader);

            }

            ushort shipsCount = reader.ReadUnsignedInt16();

            a.ships = new warship_info[shipsCount];

            for (int i = 0; i < shipsCount; i++)

            {

                a.ships[i] = warship_info.UnPack(reader);

            }

            ushort shipsEnemyCount = reader.ReadUnsignedInt16();

            a.shipsEnemy = new warship_info[shipsEnemyCount];

            for (int i = 0; i < shipsEnemyCount; i++)

            {

                a.shipsEnemy[i] = warship_info.UnPack(reader);

            }

            a.nickname = reader.ReadUTFBytes();

            a.baserating = reader.ReadInt32();

            a.level = reader.ReadInt32();

            a.headicon = reader.ReadUnsignedInt32();

            a.nPvPTicket = reader.ReadInt32();

            a.nPvPTicketRestore = reader.ReadInt64();

            a.nPvPTimes = reader.ReadInt32();

            ushort itemsCount = reader.ReadUnsignedInt16();

            a.items = new item_info[itemsCount];

            for (int i = 0; i < itemsCount; i++)

            {

                a.items[i] = item_info.UnPack(reader);

            }

            return a;

        }

    }
}
