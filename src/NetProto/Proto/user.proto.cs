/*
 * Message classes that turn account data into a flat byte sequence on a ByteArray and rebuild it
 * from one. Each class writes its fields in a fixed order in Pack, and reads them back in the same
 * order in its static UnPack. Nested objects are written inline by calling their own Pack or
 * UnPack, with no prefix. Arrays are written as an unsigned 16-bit count followed by their
 * elements. No field tags, lengths or versions are written, so a field is identified only by its
 * position, and Pack and UnPack of every class must stay in step with each other and with the
 * other end of the connection.
 */
namespace NetProto.Proto {
    /// <summary>
    /// The largest record here: two fixed sections, then length-prefixed lists with four more fixed
    /// sections placed between them. Packing it packs most of the other classes in this namespace,
    /// either directly or through warship_info and basic_info.
    /// </summary>
    public class user_info : NetBase
    {
        public basic_info basic;
        public res_info res;
        public construction_info[] constructions;
        public warship_info[] warships;
        public gift_info[] gift;
        public team_info[] teams;
        public item_info[] items;
        public mission_info[] missions;
        public accessories_info[] accessories;
        public check_in_info check_info;
        public pvp_base_info pvpbase;
        public newWeapon_info[] weapon_info;
        public weapon_dev_exp[] weapondevexp;
        public shop_infos shopInfos;
        public slot_info slot;
        public dormgift_info[] dormgift;
        public skin_info[] weaponskin;
        public skin_info[] shipskin;
        public skin_info[] girlskin;
        /// <summary>
        /// The constructor leaves every reference field null. UnPack assigns all of them, but an
        /// instance built by hand needs every nested object and every array assigned (an empty
        /// array is enough) before Pack. Otherwise Pack throws NullReferenceException at the first
        /// missing field.
        /// </summary>
        public user_info()
        {

        }
        /// <summary>
        /// Writes the sections in one fixed sequence. A list is a count followed by its elements,
        /// and a single object is its body alone. The sequence mixes the two kinds, so neither Pack
        /// nor UnPack can be regrouped by kind without moving every later field.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            this.basic.Pack(w);
            this.res.Pack(w);
            // The count is cast to ushort, which keeps only the low 16 bits. A list of 3 writes 3.
            // A list of 70000 writes 4464 but still emits all 70000 elements, so the reader would
            // take the extra elements as the following fields. Every list must therefore hold at
            // most 65535 entries.
            w.WriteUnsignedInt16((ushort)this.constructions.Length);
            for (int m = 0; m < this.constructions.Length; m++)
            {
                this.constructions[m].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)this.warships.Length);
            for (int m = 0; m < this.warships.Length; m++)
            {
                this.warships[m].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)this.gift.Length);
            for (int m = 0; m < this.gift.Length; m++)
            {
                this.gift[m].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)this.teams.Length);
            for (int m = 0; m < this.teams.Length; m++)
            {
                this.teams[m].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)this.items.Length);
            for (int m = 0; m < this.items.Length; m++)
            {
                this.items[m].Pack(w);
          }
          w.WriteUnsignedInt16((ushort)this.missions.Length);
          for (int m = 0; m < this.missions.Length; m++)
          {
            this.missions[m].Pack(w);
          }
          w.WriteUnsignedInt16((ushort)this.accessories.Length);
          for (int m = 0; m < this.accessories.Length; m++)
          {
            this.accessories[m].Pack(w);
          }
          // check_info and pvpbase are single objects with no count, placed between the
          // accessories list and the weapon list. UnPack reads them at the same point.
          this.check_info.Pack(w);
          this.pvpbase.Pack(w);
          w.WriteUnsignedInt16((ushort)this.weapon_info.Length);
          for (int m = 0; m < this.weapon_info.Length; m++)
          {
            this.weapon_info[m].Pack(w);
          }
          w.WriteUnsignedInt16((ushort)this.weapondevexp.Length);
          for (int m = 0; m < this.weapondevexp.Length; m++)
          {
            this.weapondevexp[m].Pack(w);
          }
          // shopInfos and slot are also written without a count, between the weapondevexp list and
          // the dormgift list.
          this.shopInfos.Pack(w);
          this.slot.Pack(w);
          w.WriteUnsignedInt16((ushort)this.dormgift.Length);
          for (int m = 0; m < this.dormgift.Length; m++)
          {
            this.dormgift[m].Pack(w);
          }
          // The three skin lists share the element type skin_info, so only their position tells
          // them apart. weaponskin, shipskin and girlskin must keep this order on both sides.
          w.WriteUnsignedInt16((ushort)this.weaponskin.Length);
          for (int m = 0; m < this.weaponskin.Length; m++)
            {
                this.weaponskin[m].Pack(w);
            }
          w.WriteUnsignedInt16((ushort)this.shipskin.Length);
          for (int m = 0; m < this.shipskin.Length; m++)
          {
            this.shipskin[m].Pack(w);
          }
          w.WriteUnsignedInt16((ushort)this.girlskin.Length);
          for (int m = 0; m < this.girlskin.Length; m++)
          {
            this.girlskin[m].Pack(w);
          }
        }
        /// <summary>
        /// Consumes one whole snapshot from the reader's current position and leaves the reader
        /// just past the girlskin list. A count of 0 yields an empty array rather than null, so an
        /// unpacked instance can be packed again without extra setup.
        /// </summary>
        public static user_info UnPack(ByteArray reader)
        {
            user_info user_ = new user_info();
            user_.basic = basic_info.UnPack(reader);
            user_.res = res_info.UnPack(reader);
            // The count fixes the array size before any element is read. For example, a count of 5
            // allocates five slots, then calls construction_info.UnPack five times in a row.
            ushort size_constructions = reader.ReadUnsignedInt16();
            user_.constructions = new construction_info[size_constructions];
            for (int i = 0; i < size_constructions; i++)
            {
                user_.constructions[i] = construction_info.UnPack(reader);
            }
            ushort size_warships = reader.ReadUnsignedInt16();
            user_.warships = new warship_info[size_warships];
            for (int i = 0; i < size_warships; i++)
            {
                user_.warships[i] = warship_info.UnPack(reader);
            }
            ushort size_gift = reader.ReadUnsignedInt16();
            user_.gift = new gift_info[size_gift];
            for (int i = 0; i < size_gift; i++)
            {
                user_.gift[i] = gift_info.UnPack(reader);
            }
            ushort size_teams = reader.ReadUnsignedInt16();
            user_.teams = new team_info[size_teams];
            for (int i = 0; i < size_teams; i++)
            {
                user_.teams[i] = team_info.UnPack(reader);
            }
            ushort size_items = reader.ReadUnsignedInt16();
            user_.items = new item_info[size_items];
            for (int i = 0; i < size_items; i++)
            {
                user_.items[i] = item_info.UnPack(reader);
            }
            ushort size_missions = reader.ReadUnsignedInt16();
            user_.missions = new mission_info[size_missions];
            for (int i = 0; i < size_missions; i++)
            {
                user_.missions[i] = mission_info.UnPack(reader);
            }
            ushort size_accessories = reader.ReadUnsignedInt16();
            user_.accessories = new accessories_info[size_accessories];
            for (int i = 0; i < size_accessories; i++)
            {
                user_.accessories[i] = accessories_info.UnPack(reader);
            }
            // Read at the same point where Pack wrote them: after the accessories list and before
            // the weapon list.
            user_.check_info = check_in_info.UnPack(reader);
            user_.pvpbase = pvp_base_info.UnPack(reader);
            ushort size_weapon_info = reader.ReadUnsignedInt16();
            user_.weapon_info = new newWeapon_info[size_weapon_info];
            for (int i = 0; i < size_weapon_info; i++)
            {
                user_.weapon_info[i] = newWeapon_info.UnPack(reader);
            }
            ushort size_weapondevexp = reader.ReadUnsignedInt16();
            user_.weapondevexp = new weapon_dev_exp[size_weapondevexp];
            for (int i = 0; i < size_weapondevexp; i++)
            {
                user_.weapondevexp[i] = weapon_dev_exp.UnPack(reader);
            }
            // These two objects are read between the weapondevexp and dormgift lists, mirroring
            // Pack.
            user_.shopInfos = shop_infos.UnPack(reader);
            user_.slot = slot_info.UnPack(reader);
            ushort size_dormgift = reader.ReadUnsignedInt16();
            user_.dormgift = new dormgift_info[size_dormgift];
            for (int i = 0; i < size_dormgift; i++)
            {
                user_.dormgift[i] = dormgift_info.UnPack(reader);
            }
            // The three skin_info lists are read in the order Pack wrote them. Swapping two of
            // them would still parse, but the contents would land in the wrong fields.
            ushort size_weaponskin = reader.ReadUnsignedInt16();
            user_.weaponskin = new skin_info[size_weaponskin];
            for (int i = 0; i < size_weaponskin; i++)
            {
                user_.weaponskin[i] = skin_info.UnPack(reader);
            }
            ushort size_shipskin = reader.ReadUnsignedInt16();
            user_.shipskin = new skin_info[size_shipskin];
            for (int i = 0; i < size_shipskin; i++)
            {
                user_.shipskin[i] = skin_info.UnPack(reader);
            }
            ushort size_girlskin = reader.ReadUnsignedInt16();
            user_.girlskin = new skin_info[size_girlskin];
            for (int i = 0; i < size_girlskin; i++)
            {
                user_.girlskin[i] = skin_info.UnPack(reader);
            }
            return user_;
        }
    }

    /// <summary>
    /// A pair of an unsigned 32-bit id and a signed 32-bit num. user_info uses it for three
    /// separate lists.
    /// </summary>
    public class skin_info : NetBase
    {
        public uint id;
        public int num;
        public skin_info()
        {

        }
        /// <summary>
        /// id goes out through WriteUnsignedInt and comes back through ReadUnsignedInt32. Any
        /// change to its width has to be made in both methods.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(id);
            w.WriteInt32(num);
        }
        public static skin_info UnPack(ByteArray reader)
        {
            skin_info skin = new skin_info();
            skin.id = reader.ReadUnsignedInt32();
            skin.num = reader.ReadInt32();
            return skin;
        }
    }
    /// <summary>
    /// Three byte-wide values, one unsigned 32-bit value and a final byte, written in declaration
    /// order. The byte fields hold 0 to 255 by their type.
    /// </summary>
    public class slot_info : NetBase
    {
        public byte shipslotnum;
        public byte repairslotnum;
        public byte fitslotnum;
		public uint shipCap;
      public byte dormRoomnum;
        public slot_info()
        {

        }
        /// <summary>
        /// shipCap sits between the byte fields rather than after them. Because fields are found by
        /// position, this interleaving has to be kept exactly in UnPack.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(this.shipslotnum);
            w.WriteUnsignedInt8(this.repairslotnum);
            w.WriteUnsignedInt8(this.fitslotnum);
			w.WriteUnsignedInt(this.shipCap);
            w.WriteUnsignedInt8(this.dormRoomnum);
        }
        public static slot_info UnPack(ByteArray reader)
        {
            slot_info slot = new slot_info();
            slot.shipslotnum= reader.ReadUnsignedInt8();
            slot.repairslotnum = reader.ReadUnsignedInt8();
            slot.fitslotnum = reader.ReadUnsignedInt8();
			slot.shipCap = reader.ReadUnsignedInt32();
          slot.dormRoomnum = reader.ReadUnsignedInt8();
            return slot;
        }

    }
    /// <summary>
    /// Combines a slot_info, a res_change, a list of warship_info and a list of signed 16-bit
    /// values.
    /// </summary>
    public class slot_item_info : NetBase
    {
        public slot_info num;
        public res_change diamond;
        public warship_info[] warship;
        /// <summary>
        /// The elements are signed 16-bit values, while the count written before them is unsigned
        /// 16-bit.
        /// </summary>
        public short[] waitingQueue;
        public slot_item_info()
        {

        }
        /// <summary>
        /// num and diamond are written first with no prefix, so both must be non-null. The two
        /// lists follow, each with its own count.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            this.num.Pack(w);
            this.diamond.Pack(w);
            w.WriteUnsignedInt16((ushort)this.warship.Length);
            for (int m = 0; m < this.warship.Length; m++)
            {
                this.warship[m].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)this.waitingQueue.Length);
            for (int m = 0; m < this.waitingQueue.Length; m++)
            {
                // Each entry goes out through WriteInt16 and is read back with ReadInt16. For
                // example, a queue of 2 and 4 gives the count 2 followed by the values 2 and 4.
                w.WriteInt16(this.waitingQueue[m]);
            }
        }
        /// <summary>
        /// Rebuilds the record in the order Pack wrote it: the slot section, the res_change
        /// section, the warship list, then the queue.
        /// </summary>
        public static slot_item_info UnPack(ByteArray reader)
        {
            slot_item_info slot = new slot_item_info();
            slot.num = slot_info.UnPack(reader);
            slot.diamond = res_change.UnPack(reader);
            ushort size_warship = reader.ReadUnsignedInt16();
            slot.warship = new warship_info[size_warship];
            for (int i = 0; i < size_warship; i++)
            {
                slot.warship[i] = warship_info.UnPack(reader);
            }
            ushort size_waitingQueue = reader.ReadUnsignedInt16();
            slot.waitingQueue = new short[size_waitingQueue];
            for (int i = 0; i < size_waitingQueue; i++)
            {
                slot.waitingQueue[i] = reader.ReadInt16();
            }
            return slot;
        }

    }
	
	/// <summary>
	/// A long run of scalar fields, two strings and several lists of primitive values, all written
	/// in the single order below.
	/// </summary>
	public class basic_info : NetBase
	{
		public ulong id;
		public string nickName;
		public uint headIcon;
		public ushort newbie;
		public long createTime;
		public uint goldCap;
		public uint fuelCap;
		public uint materialCap;
		/// <summary>
		/// guide_node holds unsigned 32-bit values. Pack writes them with WriteUnsignedInt and
		/// UnPack reads them with ReadUnsignedInt32.
		/// </summary>
		public uint[] guide_node;
		public byte keeponline;
		public int playerRiseLevel;
		public int playerRiseExp;
		public shipbookstatusinfo[] pickingStatus;
		public handbook[] shiphandbook;
		public byte defaultRoom;
		public int baseRating;
		public int nPvPTicket;
		public long nPvPTicketRestore;
		public int nPvpScore;
		public int rank;
		public int nPvPTimes;
		public long attackedTime;
		public long creatPlayerTime;
		/// <summary>
		/// shipopentask, sciamachyTimes and waitingQueue are lists of bare numbers rather than
		/// objects. Each element is written directly by the matching ByteArray call.
		/// </summary>
		public int[] shipopentask;
		public ulong functionunlock;
		public ushort[] sciamachyTimes;
		public int sharenums;
		public long sharetime;
		public int rechangeTimes;
		public int totalRechange;
		public long monthcardTime;
		public string thirdAccount;
		public short[] waitingQueue;
    public int headIconSkin;
		public basic_info()
		{

		}
		/// <summary>
		/// Every array field must be non-null here, because .Length is read before each list is
		/// written.
		/// </summary>
		public override void Pack(ByteArray w)
		{
			w.WriteUnsignedInt64(this.id);
			// nickName and thirdAccount are the only text fields. WriteUTF writes them and
			// ReadUTFBytes reads them back at the same positions, so those two ByteArray methods
			// have to agree on how a string is framed.
			w.WriteUTF(this.nickName);
			w.WriteUnsignedInt(this.headIcon);
			w.WriteUnsignedInt16(this.newbie);
			w.WriteInt64(this.createTime);
			w.WriteUnsignedInt(this.goldCap);
			w.WriteUnsignedInt(this.fuelCap);
			w.WriteUnsignedInt(this.materialCap);
			// Same count rule as the other lists: the length is cast to ushort, so more than 65535
			// entries would desynchronise the reader.
			w.WriteUnsignedInt16((ushort)this.guide_node.Length);
			for (int m = 0; m < this.guide_node.Length; m++)
			{
				w.WriteUnsignedInt(this.guide_node[m]);
			}
			w.WriteUnsignedInt8(this.keeponline);
			w.WriteInt32(this.playerRiseLevel);
			w.WriteInt32(this.playerRiseExp);
			w.WriteUnsignedInt16((ushort)this.pickingStatus.Length);
			for (int m = 0; m < this.pickingStatus.Length; m++)
			{
				this.pickingStatus[m].Pack(w);
			}
			w.WriteUnsignedInt16((ushort)this.shiphandbook.Length);
			for (int m = 0; m < this.shiphandbook.Length; m++)
			{
				this.shiphandbook[m].Pack(w);
			}
			// defaultRoom is a single byte, followed by a block of signed 32-bit and 64-bit
			// fields. The width of each field in this block has to match between the write and the
			// read.
			w.WriteUnsignedInt8(this.defaultRoom);
			w.WriteInt32(this.baseRating);
			w.WriteInt32(this.nPvPTicket);
			w.WriteInt64(this.nPvPTicketRestore);
			w.WriteInt32(this.nPvpScore);
			w.WriteInt32(this.rank);
			w.WriteInt32(this.nPvPTimes);
			w.WriteInt64(this.attackedTime);
			w.WriteInt64(this.creatPlayerTime);
			w.WriteUnsignedInt16((ushort)this.shipopentask.Length);
			for (int m = 0; m < this.shipopentask.Length; m++)
			{
				w.WriteInt32(this.shipopentask[m]);
			}
			// functionunlock is one unsigned 64-bit value, written by WriteUnsignedInt64 and read
			// by ReadUnsignedInt64, between the shipopentask and sciamachyTimes lists.
			w.WriteUnsignedInt64(this.functionunlock);
			w.WriteUnsignedInt16((ushort)this.sciamachyTimes.Length);
			// The elements have the same unsigned 16-bit width as the count. For example, values 7
			// and 9 give three 16-bit values in a row: 2, 7, 9.
			for (int m = 0; m < this.sciamachyTimes.Length; m++)
			{
				w.WriteUnsignedInt16(this.sciamachyTimes[m]);
			}
			w.WriteInt32(this.sharenums);
			w.WriteInt64(this.sharetime);
			w.WriteInt32(this.rechangeTimes);
			w.WriteInt32(this.totalRechange);
			w.WriteInt64(this.monthcardTime);
			// thirdAccount is the second string and comes right after monthcardTime. Its position
			// has to match the ReadUTFBytes call in UnPack.
			w.WriteUTF(this.thirdAccount);
			w.WriteUnsignedInt16((ushort)this.waitingQueue.Length);
			for (int m = 0; m < this.waitingQueue.Length; m++){
				w.WriteInt16(this.waitingQueue[m]);
			}
            // headIconSkin is the last field. UnPack reads no length or version, so a field added
            // after it must be added to both sides together, or the reader will leave bytes unread
            // or read past the record.
            w.WriteInt32(this.headIconSkin);
		}
		/// <summary>
		/// Reads the fields in the exact order Pack wrote them. Each list is rebuilt by reading its
		/// count, allocating an array of that size, then reading that many elements.
		/// </summary>
		public static basic_info UnPack(ByteArray reader)
		{
			basic_info basic_ = new basic_info();
			basic_.id = reader.ReadUnsignedInt64();
			basic_.nickName = reader.ReadUTFBytes();
			basic_.headIcon = reader.ReadUnsignedInt32();
			basic_.newbie = reader.ReadUnsignedInt16();
			basic_.createTime = reader.ReadInt64();
			basic_.goldCap = reader.ReadUnsignedInt32();
			basic_.fuelCap = reader.ReadUnsignedInt32();
			basic_.materialCap = reader.ReadUnsignedInt32();
			// A count of 0 produces an empty uint array, so guide_node is never null after UnPack.
			ushort size_guide_node = reader.ReadUnsignedInt16();
			basic_.guide_node = new uint[size_guide_node];
			for (int i = 0; i < size_guide_node; i++)
			{
				basic_.guide_node[i] = reader.ReadUnsignedInt32();
			}
			basic_.keeponline = reader.ReadUnsignedInt8();
			basic_.playerRiseLevel = reader.ReadInt32();
			basic_.playerRiseExp = reader.ReadInt32();
			ushort size_pickingStatus = reader.ReadUnsignedInt16();
			basic_.pickingStatus = new shipbookstatusinfo[size_pickingStatus];
			for (int i = 0; i < size_pickingStatus; i++)
			{
				basic_.pickingStatus[i] = shipbookstatusinfo.UnPack(reader);
			}
			// handbook elements are read with handbook.UnPack, which reads three fixed-width
			// fields each time.
			ushort size_shiphandbook = reader.ReadUnsignedInt16();
			basic_.shiphandbook = new handbook[size_shiphandbook];
			for (int i = 0; i < size_shiphandbook; i++)
			{
				basic_.shiphandbook[i] = handbook.UnPack(reader);
			}
			basic_.defaultRoom = reader.ReadUnsignedInt8();
			basic_.baseRating = reader.ReadInt32();
			basic_.nPvPTicket = reader.ReadInt32();
			basic_.nPvPTicketRestore = reader.ReadInt64();
			basic_.nPvpScore = reader.ReadInt32();
			basic_.rank = reader.ReadInt32();
			basic_.nPvPTimes = reader.ReadInt32();
			basic_.attackedTime = reader.ReadInt64();
			basic_.creatPlayerTime = reader.ReadInt64();
			ushort size_shipopentask = reader.ReadUnsignedInt16();
			basic_.shipopentask = new int[size_shipopentask];
			for (int i = 0; i < size_shipopentask; i++)
			{
				basic_.shipopentask[i] = reader.ReadInt32();
			}
			basic_.functionunlock = reader.ReadUnsignedInt64();
			ushort size_sciamachyTimes = reader.ReadUnsignedInt16();
			basic_.sciamachyTimes = new ushort[size_sciamachyTimes];
			for (int i = 0; i < size_sciamachyTimes; i++)
			{
				basic_.sciamachyTimes[i] = reader.ReadUnsignedInt16();
			}
			basic_.sharenums = reader.ReadInt32();
			basic_.sharetime = reader.ReadInt64();
			basic_.rechangeTimes = reader.ReadInt32();
			basic_.totalRechange = reader.ReadInt32();
			basic_.monthcardTime = reader.ReadInt64();
			// Read at the same point where Pack called WriteUTF for thirdAccount, between
			// monthcardTime and the waitingQueue list.
			basic_.thirdAccount = reader.ReadUTFBytes();
			ushort size_waitingQueue = reader.ReadUnsignedInt16();
			basic_.waitingQueue = new short[size_waitingQueue];
			for (int i = 0; i < size_waitingQueue; i++){
				basic_.waitingQueue[i] = reader.ReadInt16();
			}
            basic_.headIconSkin = reader.ReadInt32();
			return basic_;
		}
	}

    /// <summary>
    /// Three fixed-width numbers: an unsigned 32-bit shiptid and two signed 32-bit levels. Pack and
    /// UnPack use them in that order.
    /// </summary>
    public class handbook : NetBase
    {
        public uint shiptid;
        public int shiplv;
        public int upstagelv;
        public handbook()
        {

        }
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(this.shiptid);
            w.WriteInt32(this.shiplv);
            w.WriteInt32(this.upstagelv);
        }
        public static handbook UnPack(ByteArray reader)
        {
            handbook handbook_ = new handbook();
            handbook_.shiptid = reader.ReadUnsignedInt32();
            handbook_.shiplv = reader.ReadInt32();
            handbook_.upstagelv = reader.ReadInt32();
            return handbook_;
        }

    }

    /// <summary>
    /// A standalone message holding only a count-prefixed list of handbook entries.
    /// </summary>
    public class allbooks : NetBase
    {
        public handbook[] shipbook;
        public allbooks()
        {

        }
        /// <summary>
        /// Writes the count and then each entry. shipbook must be non-null and hold at most 65535
        /// entries.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)this.shipbook.Length);
            for (int m = 0; m < this.shipbook.Length; ++m)
            {
                this.shipbook[m].Pack(w);
            }
        }
        /// <summary>
        /// Reads the count, allocates an array of that size, then reads that many handbook entries.
        /// </summary>
        public static allbooks UnPack(ByteArray reader)
        {
            allbooks allbook_ = new allbooks();
            ushort size_shipbook = reader.ReadUnsignedInt16();
            allbook_.shipbook = new handbook[size_shipbook];
            for (int i = 0; i < size_shipbook; ++i)
            {
                allbook_.shipbook[i] = handbook.UnPack(reader);
            }
            return allbook_;
        }

    }

    /// <summary>
    /// Thirteen signed 32-bit values with no prefix. Since all of them have the same type, swapping
    /// two lines in Pack or UnPack would still compile and would silently exchange their values.
    /// </summary>
    public class res_info : NetBase
    {
        public int gold;
        public int fuel;
        public int material;
        public int parts;
        public int diamond;
        public int diamondtoken;
        public int ticket;
        public int weaponpoint;
        public int acsevolutionpoint;
        public int arc;
        public int merit;
        public int bullet;
	public int tacticalKernel;

        public res_info()
        {

        }
        /// <summary>
        /// Writes the counters in declaration order, with tacticalKernel last. UnPack must read
        /// them in the same order.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteInt32(this.gold);
            w.WriteInt32(this.fuel);
            w.WriteInt32(this.material);
            w.WriteInt32(this.parts);
            w.WriteInt32(this.diamond);
            w.WriteInt32(this.diamondtoken);
            w.WriteInt32(this.ticket);
            w.WriteInt32(this.weaponpoint);
            w.WriteInt32(this.acsevolutionpoint);
            w.WriteInt32(this.arc);
            w.WriteInt32(this.merit);
            w.WriteInt32(this.bullet);
	    w.WriteInt32(this.tacticalKernel);
        }
        public static res_info UnPack(ByteArray reader)
        {
            res_info res_ = new res_info();
            res_.gold = reader.ReadInt32();
            res_.fuel = reader.ReadInt32();
            res_.material = reader.ReadInt32();
            res_.parts = reader.ReadInt32();
            res_.diamond = reader.ReadInt32();
            res_.diamondtoken = reader.ReadInt32();
            res_.ticket = reader.ReadInt32();
            res_.weaponpoint = reader.ReadInt32();
            res_.acsevolutionpoint = reader.ReadInt32();
            res_.arc = reader.ReadInt32();
            res_.merit = reader.ReadInt32();
            res_.bullet = reader.ReadInt32();
	    res_.tacticalKernel = reader.ReadInt32();
            return res_;
        }

    }

    /// <summary>
    /// Three unsigned 16-bit values, tid then x then y, each in the range 0 to 65535.
    /// </summary>
    public class construction_build_info : NetBase
    {
        public ushort tid;
        public ushort x;
        public ushort y;
        public construction_build_info()
        {

        }
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16(this.tid);
            w.WriteUnsignedInt16(this.x);
            w.WriteUnsignedInt16(this.y);
        }
        public static construction_build_info UnPack(ByteArray reader)
        {
            construction_build_info construction_build = new construction_build_info();
            construction_build.tid = reader.ReadUnsignedInt16();
            construction_build.x = reader.ReadUnsignedInt16();
            construction_build.y = reader.ReadUnsignedInt16();
            return construction_build;
        }

    }

    /// <summary>
    /// Fixed-width scalars followed by two independent lists. Each list carries its own count, so
    /// the two lengths on the wire are not tied to each other.
    /// </summary>
    public class construction_info : NetBase
    {
        public ulong constructionId;
        public ushort constructionTid;
        /// <summary>
        /// constructionLv is one byte, so it holds 0 to 255. It is written with WriteUnsignedInt8
        /// and read with ReadUnsignedInt8.
        /// </summary>
        public byte constructionLv;
        public ushort constructionX;
        public ushort constructionY;
        public uint constructionStoreRes;
        public uint constructionUpgradeTime;
        public uint constructionBuildTime;
        public uint constructionRequireTime;
        public long supTime;
        public int constructionHp;
        public int constructionMaxHp;
        /// <summary>
        /// bulletlist holds signed 32-bit values and bulletendtimes holds signed 64-bit values.
        /// Neither method checks that the two lists have the same length.
        /// </summary>
        public int[] bulletlist;
        public long[] bulletendtimes;
        public construction_info()
        {

        }
        /// <summary>
        /// Writes the scalars first, then the bulletlist count and values, then the bulletendtimes
        /// count and values.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(this.constructionId);
            w.WriteUnsignedInt16(this.constructionTid);
            w.WriteUnsignedInt8(this.constructionLv);
            w.WriteUnsignedInt16(this.constructionX);
            w.WriteUnsignedInt16(this.constructionY);
            w.WriteUnsignedInt(this.constructionStoreRes);
            w.WriteUnsignedInt(this.constructionUpgradeTime);
            w.WriteUnsignedInt(this.constructionBuildTime);
            w.WriteUnsignedInt(this.constructionRequireTime);
            w.WriteInt64(this.supTime);
            w.WriteInt32(this.constructionHp);
            w.WriteInt32(this.constructionMaxHp);
            w.WriteUnsignedInt16((ushort)this.bulletlist.Length);
            for (int m = 0; m < this.bulletlist.Length; m++)
            {
                w.WriteInt32(this.bulletlist[m]);
            }
            w.WriteUnsignedInt16((ushort)this.bulletendtimes.Length);
            for (int m = 0; m < this.bulletendtimes.Length; m++)
            {
                w.WriteInt64(this.bulletendtimes[m]);
            }
        }
        /// <summary>
        /// Mirrors Pack. The two list counts are read separately, so a buffer with 2 bullets and 3
        /// end times is accepted as it is.
        /// </summary>
        public static construction_info UnPack(ByteArray reader)
        {
            construction_info construction = new construction_info();
            construction.constructionId = reader.ReadUnsignedInt64();
            construction.constructionTid = reader.ReadUnsignedInt16();
            construction.constructionLv = reader.ReadUnsignedInt8();
            construction.constructionX = reader.ReadUnsignedInt16();
            construction.constructionY = reader.ReadUnsignedInt16();
            construction.constructionStoreRes = reader.ReadUnsignedInt32();
            construction.constructionUpgradeTime = reader.ReadUnsignedInt32();
            construction.constructionBuildTime = reader.ReadUnsignedInt32();
            construction.constructionRequireTime = reader.ReadUnsignedInt32();
            construction.supTime = reader.ReadInt64();
            construction.constructionHp = reader.ReadInt32();
            construction.constructionMaxHp = reader.ReadInt32();
            ushort size_bulletlist = reader.ReadUnsignedInt16();
            construction.bulletlist = new int[size_bulletlist];
            for (int i = 0; i < size_bulletlist; i++)
            {
                construction.bulletlist[i] = reader.ReadInt32();
            }
            ushort size_bulletendtimes = reader.ReadUnsignedInt16();
            construction.bulletendtimes = new long[size_bulletendtimes];
            for (int i = 0; i < size_bulletendtimes; i++)
            {
                construction.bulletendtimes[i] = reader.ReadInt64();
            }
            return construction;
        }

    }

    /// <summary>
    /// A standalone message holding only a count-prefixed list of construction_info records.
    /// </summary>
    public class all_construction_info : NetBase
    {
        public construction_info[] allconstrutionInof;
        public all_construction_info()
        {

        }
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16((ushort)this.allconstrutionInof.Length);
            for (int m = 0; m < this.allconstrutionInof.Length; ++m)
            {
                this.allconstrutionInof[m].Pack(w);
            }
        }
        /// <summary>
        /// Each element is read with construction_info.UnPack, which also reads that element's own
        /// two inner lists.
        /// </summary>
        public static all_construction_info UnPack(ByteArray reader)
        {
            all_construction_info all_construction = new all_construction_info();
            ushort size_allconstrutionInof = reader.ReadUnsignedInt16();
            all_construction.allconstrutionInof = new construction_info[size_allconstrutionInof];
            for (int i = 0; i < size_allconstrutionInof; ++i)
            {
                all_construction.allconstrutionInof[i] = construction_info.UnPack(reader);
            }
            return all_construction;
        }
    }

    /// <summary>
    /// The per-ship record. It mixes integers, floats, booleans, bytes and six count-prefixed
    /// lists. Elements of some of those lists carry their own inner lists, so one bad count
    /// misreads everything after it.
    /// </summary>
    public class warship_info : NetBase
    {
        public ulong warshipId;
        public int warshipTid;
        public int warshipExp;
        public int warshipDurability;
        public int warshipSupply;
        /// <summary>
        /// warshipEvolutionExp and shipFavorite are floats, written with WriteFloat and read with
        /// ReadFloat at matching positions.
        /// </summary>
        public float warshipEvolutionExp;
        public long warshipAwakenTime;
        public long warshipRepairTime;
        public long warshipBuildTime;
        public long warshipSKillTime;
        public uint warshipIdSkillUp;
        public newWeapon_info[] warshipWeapons;
        public shipAccessories[] warshipAccessories;
        public skill_info[] skill_infos;
        public bool warship_lock;
        public uint goods;
        public uint fuel;
        public slotlv_info[] shipAcsSlotLv;
        public bool isExpedition;
        public float shipFavorite;
        /// <summary>
        /// conditionStatus is written as a count followed by one WriteBoolean per entry. It is read
        /// back the same way, with one ReadBoolean per entry.
        /// </summary>
        public bool[] conditionStatus;
        public bool favStatus;
        public long energyRestoreTime;
        public uint shipEnergy;
        public byte upstagelv;
        public int shiplv;
        public transform[] shiptransform;
        public byte transformlv;
        public byte arenaship;
        public short slotNo;
        public int shipskin;
        public int girlskin;
        /// <summary>
        /// Here weaponskin is a list of plain signed 32-bit values, unlike user_info.weaponskin,
        /// which is a list of skin_info objects.
        /// </summary>
        public int[] weaponskin;
        public bool IsDiscipline;
        public warship_info()
        {

        }
        /// <summary>
        /// Every array field must be non-null, because each list starts by reading .Length.
        /// </summary>
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(this.warshipId);
            w.WriteInt32(this.warshipTid);
            w.WriteInt32(this.warshipExp);
            w.WriteInt32(this.warshipDurability);
            w.WriteInt32(this.warshipSupply);
            w.WriteFloat(this.warshipEvolutionExp);
            w.WriteInt64(this.warshipAwakenTime);
            w.WriteInt64(this.warshipRepairTime);
            w.WriteInt64(this.warshipBuildTime);
            w.WriteInt64(this.warshipSKillTime);
            w.WriteUnsignedInt(this.warshipIdSkillUp);
            // newWeapon_info elements are written by their own Pack, so their size on the wire
            // depends on that type's layout.
            w.WriteUnsignedInt16((ushort)this.warshipWeapons.Length);
            for (int m = 0; m < this.warshipWeapons.Length; m++)
            {
                this.warshipWeapons[m].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)this.warshipAccessories.Length);
            for (int m = 0; m < this.warshipAccessories.Length; m++)
            {
                this.warshipAccessories[m].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)this.skill_infos.Length);
            for (int m = 0; m < this.skill_infos.Length; m++)
            {
                this.skill_infos[m].Pack(w);
            }
            w.WriteBoolean(this.warship_lock);
            w.WriteUnsignedInt(this.goods);
            w.WriteUnsignedInt(this.fuel);
            w.WriteUnsignedInt16((ushort)this.shipAcsSlotLv.Length);
            for (int m = 0; m < this.shipAcsSlotLv.Length; m++)
            {
                this.shipAcsSlotLv[m].Pack(w);
            }
            w.WriteBoolean(this.isExpedition);
            w.WriteFloat(this.shipFavorite);
            w.WriteUnsignedInt16((ushort)this.conditionStatus.Length);
            for (int m = 0; m < this.conditionStatus.Length; m++)
            {
                w.WriteBoolean(this.conditionStatus[m]);
            }
            w.WriteBoolean(this.favStatus);
            w.WriteInt64(this.energyRestoreTime);
            w.WriteUnsignedInt(this.shipEnergy);
            w.WriteUnsignedInt8(this.upstagelv);
            w.WriteInt32(this.shiplv);
            w.WriteUnsignedInt16((ushort)this.shiptransform.Length);
            for (int m = 0; m < this.shiptransform.Length; m++)
            {
                this.shiptransform[m].Pack(w);
            }
            w.WriteUnsignedInt8(this.transformlv);
            w.WriteUnsignedInt8(this.arenaship);
            // slotNo is a signed 16-bit value, written with WriteInt16 and read with ReadInt16.
            w.WriteInt16(this.slotNo);
            w.WriteInt32(this.shipskin);
            w.WriteInt32(this.girlskin);
            w.WriteUnsignedInt16((ushort)this.weaponskin.Length);
            for (int m = 0; m < this.weaponskin.Length; m++)
            {
                w.WriteInt32(this.weaponskin[m]);
            }
            // IsDiscipline is the last field of the record. warship_info.UnPack reads it last,
            // before returning.
            w.WriteBoolean(this.IsDiscipline);
        }
        /// <summary>
        /// Reads the fields in the same order Pack wrote them. Each list is rebuilt from its count,
        /// and nested elements are read through their own UnPack.
        /// </summary>
        public static warship_info UnPack(ByteArray reader)
        {
            warship_info warship = new warship_info();
            warship.warshipId = reader.ReadUnsignedInt64();
            warship.warshipTid = reader.ReadInt32();
            warship.warshipExp = reader.ReadInt32();
            warship.warshipDurability = reader.ReadInt32();
            warship.warshipSupply = reader.ReadInt32();
            warship.warshipEvolutionExp = reader.ReadFloat();
            warship.warshipAwakenTime = reader.ReadInt64();
            warship.warshipRepairTime = reader.ReadInt64();
            warship.warshipBuildTime = reader.ReadInt64();
            warship.warshipSKillTime = reader.ReadInt64();
            warship.warshipIdSkillUp = reader.ReadUnsignedInt32();
            ushort size_warshipWeapons = reader.ReadUnsignedInt16();
            warship.warshipWeapons = new newWeapon_info[size_warshipWeapons];
            for (int i = 0; i < size_warshipWeapons; i++)
            {
                warship.warshipWeapons[i] = newWeapon_info.UnPack(reader);
            }
            ushort size_warshipAccessories = reader.ReadUnsignedInt16();
            warship.warshipAccessories = new shipAccessories[size_warshipAccessories];
            for (int i = 0; i < size_warshipAccessories; i++)
            {
                warship.warshipAccessories[i] = shipAccessories.UnPack(reader);
            }
            ushort size_skill_infos = reader.ReadUnsignedInt16();
            warship.skill_infos = new skill_info[size_skill_infos];
            for (int i = 0; i < size_skill_infos; i++)
            {
                warship.skill_infos[i] = skill_info.UnPack(reader);
            }
            warship.warship_lock = reader.ReadBoolean();
            warship.goods = reader.ReadUnsignedInt32();
            warship.fuel = reader.ReadUnsignedInt32();
            ushort size_shipAcsSlotLv = reader.ReadUnsignedInt16();
            warship.shipAcsSlotLv = new slotlv_info[size_shipAcsSlotLv];
            for (int i = 0; i < size_shipAcsSlotLv; i++)
            {
                warship.shipAcsSlotLv[i] = slotlv_info.UnPack(reader);
            }
            // isExpedition and shipFavorite come after the accessory slot list and before
            // conditionStatus, matching their positions in Pack.
            warship.isExpedition = reader.ReadBoolean();
            warship.shipFavorite = reader.ReadFloat();
            ushort size_conditionStatus = reader.ReadUnsignedInt16();
            warship.conditionStatus = new bool[size_conditionStatus];
            for (int i = 0; i < size_conditionStatus; i++)
            {
                warship.conditionStatus[i] = reader.ReadBoolean();
            }
            warship.favStatus = reader.ReadBoolean();
            warship.energyRestoreTime = reader.ReadInt64();
            warship.shipEnergy = reader.ReadUnsignedInt32();
            warship.upstagelv = reader.ReadUnsignedInt8();
            warship.shiplv = reader.ReadInt32();
            ushort size_shiptransform = reader.ReadUnsignedInt16();
            warship.shiptransform = new transform[size_shiptransform];
            for (int i = 0; i < size_shiptransform; i++)
            {
                warship.shiptransform[i] = transform.UnPack(reader);
            }
            warship.transformlv = reader.ReadUnsignedInt8();
            warship.arenaship = reader.ReadUnsignedInt8();
            warship.slotNo = reader.ReadInt16();
            warship.shipskin = reader.ReadInt32();
            warship.girlskin = reader.ReadInt32();
            // The skin values are read as plain Int32 values, matching the WriteInt32 calls in
            // Pack.
            ushort size_weaponskin = reader.ReadUnsignedInt16();
            warship.weaponskin = new int[size_weaponskin];
            for (int i = 0; i < size_weaponskin; i++)
            {
                warship.weaponskin[i] = reader.ReadInt32();
            }
            warship.IsDiscipline = reader.ReadBoolean();
            return warship;
        }

    }


    /// <summary>
    /// Two single bytes, module then lv, each in the range 0 to 255.
    /// </summary>
    public class transform : NetBase
    {
        public byte module;
        public byte lv;
        public transform()
        {

        }
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt8(this.module);
            w.WriteUnsignedInt8(this.lv);
        }
        public static transform UnPack(ByteArray reader)
        {
            transform transform_ = new transform();
            transform_.module = reader.ReadUnsignedInt8();
            transform_.lv = reader.ReadUnsignedInt8();
            return transform_;
        }

    }

    /// <summary>
    /// An unsigned 16-bit pos followed by a one-byte slotlv.
    /// </summary>
    public class slotlv_info : NetBase
    {
        public ushort pos;
        public byte slotlv;
        public slotlv_info()
        {

        }
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16(this.pos);
            w.WriteUnsignedInt8(this.slotlv);
        }
        public static slotlv_info UnPack(ByteArray reader)
        {
            slotlv_info slotlv_ = new slotlv_info();
            slotlv_.pos = reader.ReadUnsignedInt16();
            slotlv_.slotlv = reader.ReadUnsignedInt8();
            return slotlv_;
        }

    }


    /// <summary>
    /// An unsigned 32-bit skillId followed by a one-byte skillLv. Pack and UnPack handle them in
    /// that order.
    /// </summary>
    public class skill_info : NetBase
    {
        public uint skillId;
        public byte skillLv;
        public skill_info()
        {

        }
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(this.skillId);
            w.WriteUnsignedInt8(this.skillLv);
        }
        public static skill_info UnPack(ByteArray reader)
        {
            skill_info skill = new skill_info();
            skill.skillId = reader.ReadUnsignedInt32();
            skill.skillLv = reader.ReadUnsignedInt8();
            return skill;
        }

    }

    /// <summary>
    /// An unsigned 64-bit weaponid followed by an unsigned 32-bit weapontid.
    /// </summary>
    public class shipWeapon : NetBase
    {
        public ulong weaponid;
        public uint weapontid;
        public shipWeapon()
        {

        }
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt64(this.weaponid);
            w.WriteUnsignedInt(this.weapontid);
        }
        public static shipWeapon UnPack(ByteArray reader)
        {
            shipWeapon weaponid_ = new shipWeapon();
            weaponid_.weaponid = reader.ReadUnsignedInt64();
            weaponid_.weapontid = reader.ReadUnsignedInt32();
            return weaponid_;
        }

    }

    /// <summary>
    /// pos comes before acs_id here, the reverse of shipWeapon, where the id comes first. Each
    /// class keeps its own order in both Pack and UnPack.
    /// </summary>
    public class shipAccessories : NetBase
    {
        public ushort pos;
        public ulong acs_id;
        public shipAccessories()
        {

        }
        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt16(this.pos);
            w.WriteUnsignedInt64(this.acs_id);
        }
        public static shipAccessories UnPack(ByteArray reader)
        {
            shipAccessories shipAccessories_ = new shipAccessories();
            shipAccessories_.pos = reader.ReadUnsignedInt16();
            shipAccessories_.acs_id = reader.ReadUnsignedInt64();
            return shipAccessories_;
        }

    }
}
