/*
 * Defines item_change_info, the aggregate of many kinds of change a message can carry, and the
 * small dormgift_info record it lists. item_change_info packs thirteen length-prefixed arrays one
 * after another, each as a ushort count followed by its elements' own Pack output, and UnPack
 * rebuilds them in the same fixed order. Many other messages embed an item_change_info, so any
 * change to this order or to one of the element types changes their layout too.
 */
namespace NetProto.Proto
{
    /// <summary>
    /// Nothing marks the sections, so each array's position alone identifies it, and the reader
    /// depends on every count being exact.
    /// </summary>
    public class item_change_info : NetBase
    {
        /// <summary>
        /// Every array field must be non-null, even when empty, because Pack reads Length from each
        /// one; an empty array costs only its zero count.
        /// </summary>
        public res_change[] res;
        public warship_change[] warship;
        public newWeapon_info[] weapon;
        public equipment_change[] equipment;
        public gift_info[] gift;
        public item_info[] item;
        public accessories_info[] accessories;
        public weapon_dev_info[] wepon_dev;
        public ship_res_info[] ship_res;
        public dormgift_info[] dormGift;
        /// <summary>
        /// weaponskin, shipskin and girlskin all hold skin_info, so only their place in the
        /// sequence tells them apart.
        /// </summary>
        public skin_info[] weaponskin;
        public skin_info[] shipskin;
        public skin_info[] girlskin;

        public item_change_info() { }

        public override void Pack(ByteArray w)
        {
            // The ushort cast keeps the low 16 bits of Length, so each array must stay at or below
            // 65535 elements for the count to match the elements that follow.
            w.WriteUnsignedInt16((ushort)res.Length);
            for (int i=0; i<res.Length; i++) 
            {
                res[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)warship.Length);
            for (int i=0; i<warship.Length; i++) 
            {
                warship[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)weapon.Length);
            for (int i=0; i<weapon.Length; i++) 
            {
                // weapon holds newWeapon_info elements rather than weapon_change, and wepon_dev
                // holds weapon_dev_info; each element writes its own layout through its Pack.
                weapon[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)equipment.Length);
            for (int i=0; i<equipment.Length; i++) 
            {
                equipment[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)gift.Length);
            for (int i=0; i<gift.Length; i++) 
            {
                gift[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)item.Length);
            for (int i=0; i<item.Length; i++) 
            {
                item[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)accessories.Length);
            for (int i=0; i<accessories.Length; i++) 
            {
                accessories[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)wepon_dev.Length);
            for (int i=0; i<wepon_dev.Length; i++) 
            {
                wepon_dev[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)ship_res.Length);
            for (int i=0; i<ship_res.Length; i++) 
            {
                ship_res[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)dormGift.Length);
            for (int i=0; i<dormGift.Length; i++) 
            {
                dormGift[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)weaponskin.Length);
            for (int i=0; i<weaponskin.Length; i++) 
            {
                weaponskin[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)shipskin.Length);
            for (int i=0; i<shipskin.Length; i++) 
            {
                shipskin[i].Pack(w);
            }
            w.WriteUnsignedInt16((ushort)girlskin.Length);
            for (int i=0; i<girlskin.Length; i++) 
            {
                girlskin[i].Pack(w);
            }

        }

        /// <summary>
        /// Reads the thirteen arrays in the exact order Pack writes them; for example, a stream
        /// whose first count is 2 yields two res_change records before the warship count is read.
        /// </summary>
        public static item_change_info UnPack(ByteArray reader)
        {
            item_change_info data = new item_change_info();
            // Each section allocates an array of the count just read and fills every slot, so a
            // zero count gives an empty array rather than null.
            ushort res_len = reader.ReadUnsignedInt16();
            data.res = new res_change[res_len];
            for (int i=0; i<res_len; i++)
            {
                data.res[i] = res_change.UnPack(reader);
            }
            ushort warship_len = reader.ReadUnsignedInt16();
            data.warship = new warship_change[warship_len];
            for (int i=0; i<warship_len; i++)
            {
                data.warship[i] = warship_change.UnPack(reader);
            }
            ushort weapon_len = reader.ReadUnsignedInt16();
            data.weapon = new newWeapon_info[weapon_len];
            for (int i=0; i<weapon_len; i++)
            {
                data.weapon[i] = newWeapon_info.UnPack(reader);
            }
            ushort equipment_len = reader.ReadUnsignedInt16();
            data.equipment = new equipment_change[equipment_len];
            for (int i=0; i<equipment_len; i++)
            {
                data.equipment[i] = equipment_change.UnPack(reader);
            }
            ushort gift_len = reader.ReadUnsignedInt16();
            data.gift = new gift_info[gift_len];
            for (int i=0; i<gift_len; i++)
            {
                data.gift[i] = gift_info.UnPack(reader);
            }
            ushort item_len = reader.ReadUnsignedInt16();
            data.item = new item_info[item_len];
            for (int i=0; i<item_len; i++)
            {
                data.item[i] = item_info.UnPack(reader);
            }
            ushort accessories_len = reader.ReadUnsignedInt16();
            data.accessories = new accessories_info[accessories_len];
            for (int i=0; i<accessories_len; i++)
            {
                data.accessories[i] = accessories_info.UnPack(reader);
            }
            ushort wepon_dev_len = reader.ReadUnsignedInt16();
            data.wepon_dev = new weapon_dev_info[wepon_dev_len];
            for (int i=0; i<wepon_dev_len; i++)
            {
                data.wepon_dev[i] = weapon_dev_info.UnPack(reader);
            }
            ushort ship_res_len = reader.ReadUnsignedInt16();
            data.ship_res = new ship_res_info[ship_res_len];
            for (int i=0; i<ship_res_len; i++)
            {
                data.ship_res[i] = ship_res_info.UnPack(reader);
            }
            ushort dormGift_len = reader.ReadUnsignedInt16();
            data.dormGift = new dormgift_info[dormGift_len];
            for (int i=0; i<dormGift_len; i++)
            {
                data.dormGift[i] = dormgift_info.UnPack(reader);
            }
            // The three skin sections use the same skin_info.UnPack, so their order here must
            // match the weaponskin, shipskin, girlskin order in Pack.
            ushort weaponskin_len = reader.ReadUnsignedInt16();
            data.weaponskin = new skin_info[weaponskin_len];
            for (int i=0; i<weaponskin_len; i++)
            {
                data.weaponskin[i] = skin_info.UnPack(reader);
            }
            ushort shipskin_len = reader.ReadUnsignedInt16();
            data.shipskin = new skin_info[shipskin_len];
            for (int i=0; i<shipskin_len; i++)
            {
                data.shipskin[i] = skin_info.UnPack(reader);
            }
            // girlskin is the last section; once it is read, the whole item_change_info is
            // consumed and the enclosing message's next field begins.
            ushort girlskin_len = reader.ReadUnsignedInt16();
            data.girlskin = new skin_info[girlskin_len];
            for (int i=0; i<girlskin_len; i++)
            {
                data.girlskin[i] = skin_info.UnPack(reader);
            }

            return data;
        }

    }

    /// <summary>
    /// Holds a tid and a signed quanity with the same write calls as gift_info, item_info and
    /// res_change; item_change_info stores these in its dormGift section.
    /// </summary>
    public class dormgift_info : NetBase
    {
        public uint tid;
        public int quanity;

        public dormgift_info() { }

        public override void Pack(ByteArray w)
        {
            w.WriteUnsignedInt(tid);
            w.WriteInt32(quanity);

        }

        public static dormgift_info UnPack(ByteArray reader)
        {
            dormgift_info data = new dormgift_info();
            data.tid = reader.ReadUnsignedInt32();
            data.quanity = reader.ReadInt32();

            return data;
        }

    }

}
