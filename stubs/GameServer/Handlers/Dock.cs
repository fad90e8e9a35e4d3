// Stands in for the game server's dock: the player's ships (user.warships) and what the dock does to
// them (WarehouseUI, CharacterDetailsUI, DockRepairUI, DockEnchanceUI, DockDismantleUI ...), computed
// from the request, the kept ships and the client's own tables (WarshipConfig, WarshipAttrConfig ...).
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int NoSuchShip = 99181;
        public const int NotEnough = 99182;
        public const int ShipLevelTooLow = 99183;
        public const int ShipBusy = 99184;
        public const int MaxLevel = 99185;
        public const int NotRepairing = 99186;
        // The client's own texts for a resupply: no plane held, the hangars full.
        public const int NoPlanes = 79007;
        public const int HangarsFull = 79008;
    }

    public partial class Account
    {
        /// <summary>
        /// When each ship's running skill upgrade ends (unix seconds, by ship id); the ship's
        /// warshipIdSkillUp names the slot and warshipSKillTime the seconds left.
        /// </summary>
        public Dictionary<ulong, long> skillUpgradeEnds = new Dictionary<ulong, long>();

        /// <summary>
        /// When each ship in a repair dock comes out (unix seconds, by ship id); the ship's
        /// warshipRepairTime holds the seconds left.
        /// </summary>
        public Dictionary<ulong, long> repairEnds = new Dictionary<ulong, long>();

        /// <summary>
        /// When each ship short of energy and out of the repair docks regains her next one (unix
        /// seconds, by ship id); the ship's energyRestoreTime holds the seconds left.
        /// </summary>
        public Dictionary<ulong, long> energyNext = new Dictionary<ulong, long>();

        public warship_info Ship(ulong id)
        {
            return user.warships.FirstOrDefault(w => w.warshipId == id);
        }

        /// <summary>
        /// Whether a fleet (user.teams) holds the ship.
        /// </summary>
        public bool InFleet(ulong id)
        {
            return user.teams.Any(t => t.warshipConfig.Any(c => c.warshipId == id));
        }
    }

    internal static class Dock
    {
        /// <summary>
        /// A ship's hit points at a level as the client computes them without bonuses
        /// (WarShipProfile.GetMaxHp): WarshipAttrConfig.maxHp * (1 + (level - 1) * ConstLvHP).
        /// </summary>
        internal static int MaxHp(int tid, int level)
        {
            WarshipConfig ship = Tables.Get<WarshipConfig>(tid);
            WarshipAttrConfig attr = ship == null ? null : Tables.Get<WarshipAttrConfig>((int)ship.attrId);
            float perLevel = Tables.Const("ConstLvHP")?.value ?? 0;
            return attr == null ? 0 : (int)(attr.maxHp * (1 + (level - 1) * perLevel));
        }

        /// <summary>
        /// The ship's skills (WarshipConfig.skillId) from the server's own tables: WarshipConfig.SkillList
        /// looks them up in the client's DataCenter, which a server apart from the client has not read.
        /// </summary>
        internal static List<SkillConfig> Skills(WarshipConfig ship)
        {
            string ids = ship.skillId == null || ship.skillId == "null" ? "[]" : ship.skillId.Replace("\"", string.Empty);
            return LitJson.JsonMapper.ToObject<List<int>>(ids).Where(id => id != 0).Select(Tables.Get<SkillConfig>).Where(k => k != null).ToList();
        }

        /// <summary>
        /// A new weapon of the account (WeaponConfig id).
        /// </summary>
        internal static newWeapon_info NewWeapon(Account a, int tid)
        {
            return new newWeapon_info { weaponid = a.NewId(), weapontid = (uint)tid };
        }

        /// <summary>
        /// A new ship of the account at the start of her level (warshipExp counts the experience within
        /// the level): full hit points, full supplies (WarshipConfig.supplyCapacity at this level, as
        /// WarShipProfile.Ammo/Oil compute it), full energy, unlocked, each weapon slot with its default
        /// weapon (WarshipConfig.weaponConfig; the array index is the slot) and its first skill learnt,
        /// as the client makes a new ship (WarShipData.AddWarShipChange).
        /// </summary>
        internal static warship_info NewShip(Account a, int tid, int level)
        {
            WarshipConfig ship = Tables.Get<WarshipConfig>(tid);
            float supply = level / 20f + ship.star / 2f;
            warship_info info = Defaults.New<warship_info>();
            info.warshipId = a.NewId();
            info.warshipTid = tid;
            info.shiplv = level;
            info.warshipDurability = MaxHp(tid, level);
            info.goods = (uint)(supply * ship.SupplyCapacityNum.goods);
            info.fuel = (uint)(supply * ship.SupplyCapacityNum.oil);
            info.shipEnergy = (uint)ship.MaxEnergy;
            SkillConfig first = Skills(ship).FirstOrDefault();
            if (first != null)
            {
                info.skill_infos = new[] { new skill_info { skillId = (uint)first.skillSlot, skillLv = 1 } };
            }
            info.warshipWeapons = (ship.BindDataArray ?? new WeaponBindData[0]).Select(slot => NewWeapon(a, slot.weaponId)).ToArray();
            return info;
        }

        /// <summary>
        /// Brings the account's timers up to now: the slips (ShipBuild.Settle); a repair whose time is
        /// over leaves its dock (Repaired), one still running gets its seconds left; a skill upgrade whose time is over raises its slot
        /// one level (a slot not yet there starts at level 1), as the client's CharacterSkillUpgradeEvent
        /// and CompleteSlotUpgrade do; one still running gets its seconds left. A ship short of energy
        /// and not repairing regains one every EnergyTime[0] seconds, as the client's EnergyRepairEvent
        /// counts down her energyRestoreTime from the login (a ship repairing gets -1, the client's pause).
        /// </summary>
        internal static void Settle(Account a)
        {
            ShipBuild.Settle(a);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (KeyValuePair<ulong, long> end in a.repairEnds.ToList())
            {
                warship_info ship = a.Ship(end.Key);
                if (ship == null || end.Value <= now)
                {
                    Repaired(a, ship, end.Key);
                }
                else
                {
                    ship.warshipRepairTime = end.Value - now;
                }
            }
            foreach (KeyValuePair<ulong, long> end in a.skillUpgradeEnds.ToList())
            {
                warship_info ship = a.Ship(end.Key);
                if (ship == null)
                {
                    a.skillUpgradeEnds.Remove(end.Key);
                }
                else if (end.Value <= now)
                {
                    skill_info slot = ship.skill_infos.FirstOrDefault(k => k.skillId == ship.warshipIdSkillUp);
                    if (slot == null)
                    {
                        ship.skill_infos = ship.skill_infos.Append(new skill_info { skillId = ship.warshipIdSkillUp, skillLv = 1 }).ToArray();
                    }
                    else
                    {
                        slot.skillLv++;
                    }
                    ship.warshipIdSkillUp = 0;
                    ship.warshipSKillTime = 0;
                    a.skillUpgradeEnds.Remove(end.Key);
                }
                else
                {
                    ship.warshipSKillTime = end.Value - now;
                }
            }
            foreach (warship_info ship in a.user.warships)
            {
                WarshipConfig config = Tables.Get<WarshipConfig>(ship.warshipTid);
                bool repairing = a.repairEnds.ContainsKey(ship.warshipId);
                if (config == null || repairing || (int)ship.shipEnergy >= config.MaxEnergy)
                {
                    a.energyNext.Remove(ship.warshipId);
                    ship.energyRestoreTime = repairing ? -1 : 0;
                    continue;
                }
                long step = config.EneryTimeList[0];
                long next = a.energyNext.GetValueOrDefault(ship.warshipId, now + step);
                for (; next <= now && (int)ship.shipEnergy < config.MaxEnergy; next += step)
                {
                    ship.shipEnergy++;
                }
                a.energyNext[ship.warshipId] = next;
                ship.energyRestoreTime = next - now;
            }
        }

        /// <summary>
        /// Takes each cost (item id, count) from the account if it has them all and returns the changes
        /// as the client adds them; null, taking nothing, if one falls short.
        /// </summary>
        internal static res_change[] Pay(Account a, IEnumerable<Item> costs)
        {
            List<Item> list = costs.Where(c => c.itemcnt > 0).ToList();
            if (list.Any(c => a.Res((uint)c.itemid) < c.itemcnt))
            {
                return null;
            }
            return list.Select(c => a.AddRes((uint)c.itemid, -c.itemcnt)).ToArray();
        }

        /// <summary>
        /// ship_skill_upgrade_req (CharacterSkillUpgradeController): activates or raises a skill slot
        /// (SkillUpgradeConfig; the request's skillId is the slot) by the client's own rules
        /// (CharacterSkillUpgradePanelController.CanUpgradeActive): ship level and star, the slot's
        /// maximum, no other upgrade running, and the cost of the slot's next level (a skill slot pays
        /// its skill's consumption, an attribute slot its itemId/itemQuantity). The upgrade then runs
        /// for upgradeTime[level] seconds; the reply carries the ship upgrading and the costs.
        /// </summary>
        [Handler(ENetMsgId.ship_skill_upgrade_req)]
        private static void SkillUpgrade(Session s, byte[] body)
        {
            ship_skill_info req = ship_skill_info.UnPack(new ByteArray(body));
            Settle(s.Account);
            warship_info ship = s.Account.Ship(req.shipId);
            WarshipConfig config = ship == null ? null : Tables.Get<WarshipConfig>(ship.warshipTid);
            SkillUpgradeConfig slot = Tables.Get<SkillUpgradeConfig>((int)req.skillId);
            if (config == null || slot == null || !config.SlotList.Contains(slot.id))
            {
                s.Fail(ENetMsgId.ship_skill_upgrade_failed_ack, Codes.NoSuchShip);
                return;
            }
            int level = ship.skill_infos.Where(k => k.skillId == slot.id).Select(k => (int)k.skillLv).FirstOrDefault();
            Item cost;
            if (slot.slotType == 1 || slot.slotType == 2)
            {
                SkillUpgradeConsumption use = Skills(config).ElementAtOrDefault(slot.attrType)?.ConsumptionList.ElementAtOrDefault(level);
                cost = use == null ? new Item() : new Item((int)use.itemid, use.itemquantity);
            }
            else
            {
                cost = new Item((int)slot.ItemIdList.ElementAtOrDefault(level), slot.ItemQuantityList.ElementAtOrDefault(level));
            }
            int code = ship.shiplv < slot.level || config.star < slot.star ? Codes.ShipLevelTooLow
                : level >= slot.slotMaxLevel ? Codes.MaxLevel
                : ship.warshipIdSkillUp != 0 ? Codes.ShipBusy
                : 0;
            res_change[] paid = code == 0 ? Pay(s.Account, new[] { cost }) : null;
            if (paid == null)
            {
                s.Fail(ENetMsgId.ship_skill_upgrade_failed_ack, code == 0 ? Codes.NotEnough : code);
                return;
            }
            long time = slot.UpgradeTimeList.ElementAtOrDefault(level);
            ship.warshipIdSkillUp = (uint)slot.id;
            ship.warshipSKillTime = time;
            s.Account.skillUpgradeEnds[ship.warshipId] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + time;
            s.Send(ENetMsgId.ship_skill_upgrade_success_ack, new warship_change_succeed { itemchange = new item_change_info { res = paid }, warship = ship });
        }

        /// <summary>
        /// accessories_fit_req (CharacterDetailsController.SendAccessoryFitReq): puts the accessory into the
        /// ship's slot pos (the one there before comes off), or empties the slot when acs_id is 0. The
        /// slot must be open at the ship's level (WarshipFittingConfig.fittingConfig) and of the
        /// accessory's type (FittingConfig.type, as the picker lists them); an accessory fitted to
        /// another ship first comes off that one. The reply carries the ship and every accessory moved.
        /// </summary>
        [Handler(ENetMsgId.accessories_fit_req)]
        private static void FitAccessory(Session s, byte[] body)
        {
            acs_fit_payload req = acs_fit_payload.UnPack(new ByteArray(body));
            Account a = s.Account;
            warship_info ship = a.Ship(req.ship_id);
            WarshipConfig config = ship == null ? null : Tables.Get<WarshipConfig>(ship.warshipTid);
            WarshipFittingConfig slots = config == null ? null : Tables.Get<WarshipFittingConfig>(config.materialsInfoId);
            accessories_info acs = a.user.accessories.FirstOrDefault(x => x.acs_id == req.acs_id);
            FittingConfig acsConfig = acs == null ? null : Tables.Get<FittingConfig>((int)acs.acs_tid);
            if (slots == null || req.pos < 1 || req.pos > slots.AccessoriesSlotList.Count || (req.acs_id != 0 && acsConfig == null))
            {
                s.Fail(ENetMsgId.accessories_fit_faild_ack, Codes.NoSuchShip);
                return;
            }
            int code = ship.shiplv < slots.AccessoriesSlotList[req.pos - 1].level ? Codes.ShipLevelTooLow
                : acsConfig != null && acsConfig.type != req.pos ? Codes.NoSuchShip
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.accessories_fit_faild_ack, code);
                return;
            }
            List<accessories_info> moved = new List<accessories_info>();
            foreach (shipAccessories old in ship.warshipAccessories.Where(x => x.pos == req.pos).ToList())
            {
                moved.AddRange(a.user.accessories.Where(x => x.acs_id == old.acs_id));
            }
            if (acs != null && acs.acs_fit != 0)
            {
                warship_info other = a.Ship(acs.acs_fit);
                if (other != null)
                {
                    other.warshipAccessories = other.warshipAccessories.Where(x => x.acs_id != acs.acs_id).ToArray();
                }
            }
            moved.ForEach(x => x.acs_fit = 0);
            ship.warshipAccessories = ship.warshipAccessories.Where(x => x.pos != req.pos).ToArray();
            if (acs != null)
            {
                acs.acs_fit = ship.warshipId;
                moved.Add(acs);
                ship.warshipAccessories = ship.warshipAccessories.Append(new shipAccessories { pos = req.pos, acs_id = acs.acs_id }).ToArray();
            }
            s.Send(ENetMsgId.accessories_fit_succeed_ack, new acs_fit_response { ship_info = ship, acs_infos = moved.Distinct().ToArray() });
        }

        /// <summary>
        /// accessories_evolution_req (WarShipFittingSlotStrUI): raises the enhancement of the ship's slot
        /// pos one level by the client's rules (WarShipFittingSlotStrController.IsCanStrFittingSlot): the
        /// slot open and holding an accessory, the ship level the next level needs (MiscellaneousConfig 33),
        /// below the slot's maximum, and the slot's material for this level (WarshipFittingConfig
        /// FittingGrid, one entry a level) paid.
        /// </summary>
        [Handler(ENetMsgId.accessories_evolution_req)]
        private static void EnhanceSlot(Session s, byte[] body)
        {
            acs_fit_payload req = acs_fit_payload.UnPack(new ByteArray(body));
            warship_info ship = s.Account.Ship(req.ship_id);
            WarshipConfig config = ship == null ? null : Tables.Get<WarshipConfig>(ship.warshipTid);
            WarshipFittingConfig slots = config == null ? null : Tables.Get<WarshipFittingConfig>(config.materialsInfoId);
            if (slots == null || req.pos < 1 || req.pos > slots.AccessoriesSlotList.Count)
            {
                s.Fail(ENetMsgId.accessories_evolution_failed_ack, Codes.NoSuchShip);
                return;
            }
            slotlv_info slot = ship.shipAcsSlotLv.FirstOrDefault(x => x.pos == req.pos);
            int level = slot == null ? 0 : slot.slotlv;
            List<int> limits = Tables.Get<MiscellaneousConfig>(33)?.Condition2List ?? new List<int>();
            List<Item> materials = new[] { slots.MaterialsList1, slots.MaterialsList2, slots.MaterialsList3, slots.MaterialsList4, slots.MaterialsList5 }[req.pos - 1];
            AccessoriesSlot open = slots.AccessoriesSlotList[req.pos - 1];
            int code = ship.shiplv < open.level || (level < limits.Count && ship.shiplv < limits[level]) ? Codes.ShipLevelTooLow
                : !ship.warshipAccessories.Any(x => x.pos == req.pos) ? Codes.NoSuchShip
                : level >= open.maxStrLv || level >= materials.Count ? Codes.MaxLevel
                : 0;
            res_change[] paid = code == 0 ? Pay(s.Account, new[] { materials[level] }) : null;
            if (paid == null)
            {
                s.Fail(ENetMsgId.accessories_evolution_failed_ack, code == 0 ? Codes.NotEnough : code);
                return;
            }
            if (slot == null)
            {
                slot = new slotlv_info { pos = req.pos };
                ship.shipAcsSlotLv = ship.shipAcsSlotLv.Append(slot).ToArray();
            }
            slot.slotlv++;
            s.Send(ENetMsgId.accessories_evolution_success_ack, new warship_change_succeed { itemchange = new item_change_info { res = paid }, warship = ship });
        }

        /// <summary>
        /// weapon_fit_req (ReformController.SendReformWarShip): each changed slot (posid) of the ship
        /// gets the weapon named (from the warehouse or from another ship's slot), or is emptied when
        /// the id is 0; a weapon taken off goes to the warehouse. The slot must take the weapon
        /// (WeaponSlot.CanEquip: size, aircraft in air slots only), the ship's weapons must stay within
        /// its load (WarshipAttrConfig.load), and each new weapon costs its first equip consumption's
        /// count of the reform material (ConstConfig RemouldConsumption), as ChangeWeaponSlot.Consume
        /// counts it.
        /// </summary>
        [Handler(ENetMsgId.weapon_fit_req)]
        private static void FitWeapons(Session s, byte[] body)
        {
            newWeapon_fit req = newWeapon_fit.UnPack(new ByteArray(body));
            Account a = s.Account;
            warship_info ship = a.Ship(req.shipid);
            WarshipConfig config = ship == null ? null : Tables.Get<WarshipConfig>(ship.warshipTid);
            WeaponBindData[] slots = config == null ? null : config.BindDataArray;
            if (slots == null || req.weapons.Any(w => w.posid >= slots.Length))
            {
                s.Fail(ENetMsgId.weapon_fit_faild_ack, Codes.NoSuchShip);
                return;
            }
            newWeapon_info[] fitted = Enumerable.Range(0, slots.Length)
                .Select(i => i < ship.warshipWeapons.Length && ship.warshipWeapons[i] != null && ship.warshipWeapons[i].weaponid != 0 ? ship.warshipWeapons[i] : null).ToArray();
            List<newWeapon_info> freed = new List<newWeapon_info>();
            int cost = 0;
            foreach (weaponinfo change in req.weapons)
            {
                newWeapon_info weapon = change.weaponid == 0 ? null : FindWeapon(a, change.weaponid);
                WeaponConfig weaponConfig = weapon == null ? null : Tables.Get<WeaponConfig>((int)weapon.weapontid);
                WeaponBindData slot = slots[change.posid];
                bool air = weaponConfig != null && (weaponConfig.type >= 4 && weaponConfig.type <= 6);
                if (change.weaponid != 0 && (weaponConfig == null || weaponConfig.size > slot.size || air != (slot.isAir == 1)))
                {
                    s.Fail(ENetMsgId.weapon_fit_faild_ack, Codes.NoSuchShip);
                    return;
                }
                newWeapon_info old = fitted[change.posid];
                if (weapon != null && (old == null || old.weaponid != weapon.weaponid) && weaponConfig.EquipConsumption != null && weaponConfig.EquipConsumption.Length > 0)
                {
                    cost += weaponConfig.EquipConsumption[0].itemcnt;
                }
                if (old != null)
                {
                    freed.Add(old);
                }
                fitted[change.posid] = weapon;
            }
            uint load = (uint)fitted.Where(w => w != null).Sum(w => (long)(Tables.Get<WeaponConfig>((int)w.weapontid)?.load ?? 0));
            WarshipAttrConfig attr = Tables.Get<WarshipAttrConfig>((int)config.attrId);
            int material = (int)(Tables.Const("RemouldConsumption")?.value ?? 0);
            res_change[] paid = attr == null || load > attr.load ? null : Pay(a, new[] { new Item(material, cost) });
            if (paid == null)
            {
                s.Fail(ENetMsgId.weapon_fit_faild_ack, attr == null || load > attr.load ? Codes.NoSuchShip : Codes.NotEnough);
                return;
            }
            foreach (newWeapon_info weapon in fitted.Where(w => w != null))
            {
                TakeWeapon(a, weapon.weaponid);
            }
            a.user.weapon_info = a.user.weapon_info.Concat(freed.Where(w => !fitted.Contains(w))).ToArray();
            ship.warshipWeapons = fitted.Select(w => w ?? new newWeapon_info()).ToArray();
            s.Send(ENetMsgId.weapon_fit_succeed_ack, new item_change_info { res = paid });
        }

        /// <summary>
        /// manual_supply_weapon_bullet_req (ReformUI's resupply): each fitted air slot of the carrier is
        /// filled up to its hangar (WarshipAttrConfig.garage shared out over the air slots as
        /// WarshipConfig.GetWeaponSlots does) from the planes in stock, one for one, as far as they go.
        /// Refused as the client refuses it, with its texts: the hangars full, no plane held. There is no
        /// failure reply: a refusal is an error_ack.
        /// </summary>
        [Handler(ENetMsgId.manual_supply_weapon_bullet_req)]
        private static void SupplyPlanes(Session s, byte[] body)
        {
            entity_id req = entity_id.UnPack(new ByteArray(body));
            Account a = s.Account;
            warship_info ship = a.Ship(req.id);
            WarshipConfig config = ship == null ? null : Tables.Get<WarshipConfig>(ship.warshipTid);
            WarshipAttrConfig attr = config == null ? null : Tables.Get<WarshipAttrConfig>((int)config.attrId);
            if (attr == null)
            {
                s.Fail(ENetMsgId.error_ack, Codes.NoSuchShip);
                return;
            }
            WeaponBindData[] slots = config.BindDataArray ?? new WeaponBindData[0];
            newWeapon_info[] air = Enumerable.Range(0, slots.Length).Where(i => slots[i].isAir == 1)
                .Select(i => i < ship.warshipWeapons.Length ? ship.warshipWeapons[i] : null).ToArray();
            int[] room = air.Select((w, n) => w == null || w.weaponid == 0 ? 0
                : attr.garage / air.Length + (n < attr.garage % air.Length ? 1 : 0) - w.weaponbullet).ToArray();
            int held = a.Res(Port.Planes);
            int code = room.Sum() <= 0 ? Codes.HangarsFull : held <= 0 ? Codes.NoPlanes : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.error_ack, code);
                return;
            }
            int used = 0;
            for (int n = 0; n < air.Length; n++)
            {
                int fill = Math.Max(0, Math.Min(room[n], held - used));
                if (fill > 0)
                {
                    air[n].weaponbullet += fill;
                    used += fill;
                }
            }
            s.Send(ENetMsgId.manual_supply_weapon_bullet_success_ack, new warship_change_succeed
            {
                itemchange = new item_change_info { res = new[] { a.AddRes(Port.Planes, -used) } },
                warship = ship,
            });
        }

        /// <summary>
        /// The weapon with this id, in the warehouse or in a ship's slot, or null.
        /// </summary>
        private static newWeapon_info FindWeapon(Account a, ulong id)
        {
            return a.user.weapon_info.Concat(a.user.warships.SelectMany(w => w.warshipWeapons)).FirstOrDefault(w => w != null && w.weaponid == id);
        }

        /// <summary>
        /// Takes the weapon out of the warehouse or out of the ship slot it is in (the slot is left empty).
        /// </summary>
        private static void TakeWeapon(Account a, ulong id)
        {
            a.user.weapon_info = a.user.weapon_info.Where(w => w.weaponid != id).ToArray();
            foreach (warship_info ship in a.user.warships)
            {
                for (int i = 0; i < ship.warshipWeapons.Length; i++)
                {
                    if (ship.warshipWeapons[i] != null && ship.warshipWeapons[i].weaponid == id)
                    {
                        ship.warshipWeapons[i] = new newWeapon_info();
                    }
                }
            }
        }

        /// <summary>
        /// wear_ship_skin_req (SkinController.SendShipSkinReq): each ship named wears the dress
        /// (GirlSkinConfig) and ship skin (ShipSkinConfig) given, 0 being the ship's own look; a skin
        /// must be the player's (user.girlskin, user.shipskin) and made for that ship. There is no
        /// failure reply: a refusal is an error_ack.
        /// </summary>
        [Handler(ENetMsgId.wear_ship_skin_req)]
        private static void WearSkin(Session s, byte[] body)
        {
            ship_skin_info req = ship_skin_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            List<warship_info> ships = req.shipid.Select(a.Ship).ToList();
            GirlSkinConfig dress = Tables.Get<GirlSkinConfig>(req.girlskin);
            ShipSkinConfig skin = Tables.Get<ShipSkinConfig>(req.shipskin);
            bool owned = (req.girlskin == 0 || (dress != null && a.user.girlskin.Any(k => k.id == req.girlskin)))
                && (req.shipskin == 0 || (skin != null && a.user.shipskin.Any(k => k.id == req.shipskin)));
            if (ships.Count == 0 || ships.Contains(null) || !owned
                || ships.Any(w => (dress != null && dress.shipId != w.warshipTid) || (skin != null && skin.shipId != w.warshipTid)))
            {
                s.Fail(ENetMsgId.error_ack, Codes.NoSuchShip);
                return;
            }
            foreach (warship_info ship in ships)
            {
                ship.girlskin = req.girlskin;
                ship.shipskin = req.shipskin;
            }
            s.Send(ENetMsgId.wear_ship_skin_success_ack, new ships_info { ships = ships.ToArray() });
        }

        /// <summary>
        /// wear_weapon_skin_req (SkinController.SendWeaponSkinReq): the ship wears the weapon skin
        /// (WeaponSkinConfig) in the slot of its weapon type (subscript, the type less one), 0 being the
        /// weapons' own look; a skin must be the player's (user.weaponskin) and made for that type. The
        /// reply is the ship, as wear_ship_skin_req's; a refusal is an error_ack.
        /// </summary>
        [Handler(ENetMsgId.wear_weapon_skin_req)]
        private static void WearWeaponSkin(Session s, byte[] body)
        {
            weapon_skin_info req = weapon_skin_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            warship_info ship = a.Ship(req.shipid);
            WeaponSkinConfig skin = Tables.Get<WeaponSkinConfig>(req.weaponskin);
            bool owned = req.weaponskin == 0
                || (skin != null && skin.weaponType == req.subscript + 1 && a.user.weaponskin.Any(k => k.id == req.weaponskin));
            if (ship == null || req.subscript < 0 || req.subscript > 3 || !owned)
            {
                s.Fail(ENetMsgId.error_ack, Codes.NoSuchShip);
                return;
            }
            // A ship not dressed yet has no slots: one for each of the four weapon types.
            if (ship.weaponskin.Length < 4)
            {
                ship.weaponskin = ship.weaponskin.Concat(new int[4 - ship.weaponskin.Length]).ToArray();
            }
            ship.weaponskin[req.subscript] = req.weaponskin;
            s.Send(ENetMsgId.wear_weapon_skin_success_ack, new ships_info { ships = new[] { ship } });
        }

        /// <summary>
        /// Ships given up (upgrade stage, enhancing, dismantling): their weapons go to the warehouse and
        /// their accessories come off, as the client does (WarShipData.RemovePeopleWarsh), and they leave
        /// the account. Each ship given up must be the player's, unlocked, not in a fleet and not the
        /// ship they go into.
        /// </summary>
        internal static bool GiveUp(Account a, IEnumerable<ulong> ids, ulong keep)
        {
            List<warship_info> ships = ids.Distinct().Select(a.Ship).ToList();
            if (ships.Contains(null) || ships.Any(w => w.warshipId == keep || w.warship_lock || a.InFleet(w.warshipId)))
            {
                return false;
            }
            foreach (warship_info ship in ships)
            {
                a.user.weapon_info = a.user.weapon_info.Concat(ship.warshipWeapons.Where(w => w != null && w.weaponid != 0)).ToArray();
                foreach (accessories_info acs in a.user.accessories.Where(x => x.acs_fit == ship.warshipId))
                {
                    acs.acs_fit = 0;
                }
                a.skillUpgradeEnds.Remove(ship.warshipId);
            }
            a.user.warships = a.user.warships.Except(ships).ToArray();
            return true;
        }

        /// <summary>
        /// warship_upgrade_stage_req (PeoPleActiveController): raises the ship one stage
        /// (WarshipAdvanceConfig tid*100 + stage, as PeoPleActiveUI builds the id) when she has the level
        /// the stage needs and the copies of her given up are as many as it consumes.
        /// </summary>
        [Handler(ENetMsgId.warship_upgrade_stage_req)]
        private static void UpgradeStage(Session s, byte[] body)
        {
            upgrade_stage req = upgrade_stage.UnPack(new ByteArray(body));
            Account a = s.Account;
            warship_info ship = a.Ship(req.shipId);
            WarshipAdvanceConfig next = ship == null ? null : Tables.Get<WarshipAdvanceConfig>(ship.warshipTid * 100 + ship.upstagelv + 1);
            int code = next == null ? Codes.MaxLevel
                : ship.shiplv < next.needLev ? Codes.ShipLevelTooLow
                : req.reshipids.Distinct().Count() != next.consume || req.reshipids.Any(id => a.Ship(id)?.warshipTid != ship.warshipTid) ? Codes.NotEnough
                : 0;
            if (code != 0 || !GiveUp(a, req.reshipids, ship.warshipId))
            {
                s.Fail(ENetMsgId.warship_upgrade_stage_failed_ack, code == 0 ? Codes.ShipBusy : code);
                return;
            }
            ship.upstagelv++;
            s.Send(ENetMsgId.warship_upgrade_stage_success_ack, new warship_change_succeed { warship = ship });
        }

        /// <summary>
        /// warship_evolution_req (DockEnchanceController.StartEnhance): the ship takes in the ships given
        /// for her, as DockEnchanceController.EnhancedValue previews it: each one (a DogShip gives none)
        /// brings star^ConstStrNum4 * (L^-ConstStrNum1 + ConstStrNum2 / L + ConstStrNum3) enhancement
        /// points, L being the enhancement level reached so far plus one, ConstStrNum points making a
        /// level; the level stops at the ship's own level (WarShipProfile.NextEvolutionExp). The ships
        /// given go as GiveUp gives them up; the reply carries the ship and the ships gone.
        /// </summary>
        [Handler(ENetMsgId.warship_evolution_req)]
        private static void Enhance(Session s, byte[] body)
        {
            warship_evolution_info req = warship_evolution_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            warship_info ship = a.Ship(req.id);
            List<warship_info> foods = (req.type ?? new ulong[0]).Distinct().Select(a.Ship).ToList();
            float perLevel = Tables.Const("ConstStrNum")?.value ?? 100;
            float[] c = Enumerable.Range(1, 4).Select(i => Tables.Const("ConstStrNum" + i)?.value ?? 0).ToArray();
            int code = ship == null || foods.Count == 0 || foods.Contains(null) ? Codes.NoSuchShip
                : ship.warshipEvolutionExp >= ship.shiplv * perLevel ? Codes.MaxLevel
                : 0;
            float level = ship == null ? 0 : ship.warshipEvolutionExp / perLevel, gained = 0;
            List<warship_change> gone = new List<warship_change>();
            foreach (warship_info food in code == 0 ? foods : new List<warship_info>())
            {
                WarshipConfig config = Tables.Get<WarshipConfig>(food.warshipTid);
                gone.Add(new warship_change { id = food.warshipId, tid = (uint)food.warshipTid, quanity = -1 });
                if (config == null || config.Class == ShipType.DogShip)
                {
                    continue;
                }
                int at = (int)(level + 1);
                float points = (float)(Math.Pow(config.star, c[3]) * (Math.Pow(at, -c[0]) + c[1] / at + c[2]));
                gained += points;
                level += points / perLevel;
            }
            if (code != 0 || !GiveUp(a, req.type, ship.warshipId))
            {
                s.Fail(ENetMsgId.warship_evolution_faild_ack, code == 0 ? Codes.ShipBusy : code);
                return;
            }
            ship.warshipEvolutionExp = Math.Min(ship.warshipEvolutionExp + gained, ship.shiplv * perLevel);
            s.Send(ENetMsgId.warship_evolution_succeed_ack, new warship_change_succeed { itemchange = new item_change_info { warship = gone.ToArray() }, warship = ship });
        }

        /// <summary>
        /// warship_disintegration_req (DockDismantleController.SendWarShipDismantleReq): dismantles the
        /// ships for their returns (WarshipConfig.dismantle), as DockDismantleUI.GetRewardRes sums them;
        /// with isremoveweapon their unlocked weapons are dismantled too, for WeaponConfig.dismantle
        /// (DockDismantleUI.CaculateDisHarvest), and the rest of the weapons go to the warehouse as
        /// GiveUp gives them up (none of the ships locked or in a fleet, as GetNeedDismantleList offers
        /// them). The reply is the change: the returns and the ships gone.
        /// </summary>
        [Handler(ENetMsgId.warship_disintegration_req)]
        private static void Dismantle(Session s, byte[] body)
        {
            remove_warship req = remove_warship.UnPack(new ByteArray(body));
            Account a = s.Account;
            List<warship_info> ships = (req.ids ?? new ulong[0]).Distinct().Select(a.Ship).ToList();
            if (ships.Count == 0 || ships.Contains(null) || !GiveUp(a, req.ids, 0))
            {
                s.Fail(ENetMsgId.warship_disintegration_fail_ack, ships.Count == 0 || ships.Contains(null) ? Codes.NoSuchShip : Codes.ShipBusy);
                return;
            }
            List<Item> returns = ships.SelectMany(w => Tables.Get<WarshipConfig>(w.warshipTid)?.DismantleList ?? new List<Item>()).ToList();
            if (req.isremoveweapon)
            {
                List<newWeapon_info> scrapped = ships.SelectMany(w => w.warshipWeapons).Where(w => w != null && w.weaponid != 0 && !w.weaponlock).ToList();
                returns.AddRange(scrapped.SelectMany(w => Tables.Get<WeaponConfig>((int)w.weapontid)?.DismantleItem ?? new Item[0]));
                a.user.weapon_info = a.user.weapon_info.Except(scrapped).ToArray();
            }
            res_change[] got = returns.GroupBy(r => r.itemid).Select(g => a.AddRes((uint)g.Key, g.Sum(r => r.itemcnt))).ToArray();
            warship_change[] gone = ships.Select(w => new warship_change { id = w.warshipId, tid = (uint)w.warshipTid, quanity = -1 }).ToArray();
            s.Send(ENetMsgId.warship_disintegration_success_ack, new item_change_info { res = got, warship = gone });
        }

        /// <summary>
        /// The seconds a dock repair of the ship takes and what it costs (gold, fuel, steel), as
        /// DockRepairPopupUI.ShowUI computes them from the energy she lacks (WarshipConfig.MaxEnergy
        /// less shipEnergy): the time gap * (max(gap / ConstRepairEnergy1, ConstRepairEnergy2) +
        /// ConstRepairEnergy3) * (1 + level * ConstRepairlv) * repairExpend * EnergyTime[1], the
        /// resources gap * repairExpend * (1 + level^2 * ConstEnergyRatio) times ConstReply1..3.
        /// </summary>
        internal static float RepairSeconds(warship_info ship, float[] cost)
        {
            WarshipConfig config = Tables.Get<WarshipConfig>(ship.warshipTid);
            if (config == null)
            {
                return 0;
            }
            Func<string, float> c = key => Tables.Const(key)?.value ?? 0;
            float gap = Math.Max(0, config.MaxEnergy - (int)ship.shipEnergy);
            float resource = gap * config.repairExpend * (1 + ship.shiplv * ship.shiplv * c("ConstEnergyRatio"));
            for (int i = 0; i < 3; i++)
            {
                cost[i] += resource * c("ConstReply" + (i + 1));
            }
            long total = config.EneryTimeList != null && config.EneryTimeList.Count > 1 ? config.EneryTimeList[1] : 0;
            float divisor = c("ConstRepairEnergy1");
            return gap * (Math.Max(divisor == 0 ? 0 : gap / divisor, c("ConstRepairEnergy2")) + c("ConstRepairEnergy3"))
                * (1 + ship.shiplv * c("ConstRepairlv")) * config.repairExpend * total;
        }

        /// <summary>
        /// A ship out of her repair dock: full energy and full hit points (as DockRepairEvent.Complete
        /// and DockController's quick repair make her on the client).
        /// </summary>
        private static void Repaired(Account a, warship_info ship, ulong id)
        {
            a.repairEnds.Remove(id);
            if (ship != null)
            {
                ship.shipEnergy = (uint)(Tables.Get<WarshipConfig>(ship.warshipTid)?.MaxEnergy ?? (int)ship.shipEnergy);
                ship.warshipDurability = MaxHp(ship.warshipTid, ship.shiplv);
                ship.warshipRepairTime = 0;
            }
        }

        /// <summary>
        /// warship_repair_req (DockRepairController.SendWarShipRepairReq, from DockRepairPopupUI): puts
        /// the ships into free repair docks (user.slot.repairslotnum less the ships repairing) for the
        /// time and cost RepairSeconds gives (as DockRepairUI offers them: lacking energy, not
        /// repairing, not away on a commission). The reply carries the costs and the ships with their
        /// seconds left; a quick repair then asks warship_clearcd_req for each.
        /// </summary>
        [Handler(ENetMsgId.warship_repair_req)]
        private static void Repair(Session s, byte[] body)
        {
            entity_id_array req = entity_id_array.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            List<warship_info> ships = (req.ids ?? new ulong[0]).Distinct().Select(a.Ship).ToList();
            int code = ships.Count == 0 || ships.Contains(null) ? Codes.NoSuchShip
                : ships.Any(w => a.repairEnds.ContainsKey(w.warshipId) || w.isExpedition || (int)w.shipEnergy >= (Tables.Get<WarshipConfig>(w.warshipTid)?.MaxEnergy ?? 0)) ? Codes.ShipBusy
                : ships.Count > a.user.slot.repairslotnum - a.repairEnds.Count ? Codes.NotEnough
                : 0;
            float[] cost = new float[3];
            List<long> seconds = ships.Select(w => w == null ? 0 : (long)RepairSeconds(w, cost)).ToList();
            res_change[] paid = code == 0 ? Pay(a, Enumerable.Range(0, 3).Select(i => new Item(i + 1, (int)cost[i]))) : null;
            if (paid == null)
            {
                s.Fail(ENetMsgId.warship_repair_faild_ack, code == 0 ? Codes.NotEnough : code);
                return;
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            for (int i = 0; i < ships.Count; i++)
            {
                ships[i].warshipRepairTime = seconds[i];
                a.repairEnds[ships[i].warshipId] = now + seconds[i];
            }
            s.Send(ENetMsgId.warship_repair_succeed_ack, new warships_change_succeed { itemchange = new item_change_info { res = paid }, warships = ships.ToArray() });
        }

        /// <summary>
        /// warship_clearcd_req (DockController.SendWarShipClearcdReq): type 3 (EnumDockSpeedUp.Repair)
        /// ends a ship's repair at once for one quick-repair tool (item 5005), as DockRepairUI asks for
        /// it; type 5 (EnumDockSpeedUp.Build) ends a ship's build for one quick-build item (5004), as
        /// DockBuildUI asks for it, and she waits for acceptance. The reply carries the item used and
        /// the ship.
        /// </summary>
        [Handler(ENetMsgId.warship_clearcd_req)]
        private static void ClearCooldown(Session s, byte[] body)
        {
            warship_clearcd_info req = warship_clearcd_info.UnPack(new ByteArray(body));
            Account a = s.Account;
            Settle(a);
            warship_info ship = a.Ship(req.id);
            bool build = req.type == (byte)EnumDockSpeedUp.Build;
            ShipOnSlip slip = ShipBuild.Building(a, ship);
            int code = ship == null || build && slip == null ? Codes.NoSuchShip
                : !build && (req.type != 3 || !a.repairEnds.ContainsKey(ship.warshipId)) ? Codes.NotRepairing : 0;
            res_change[] paid = code == 0 ? Pay(a, new[] { new Item(build ? ShipBuild.QuickBuild : 5005, 1) }) : null;
            if (paid == null)
            {
                s.Fail(ENetMsgId.warship_clearcd_faild_ack, code != 0 ? code : build ? Codes.NoSpeedUp : Codes.NotEnough);
                return;
            }
            if (build)
            {
                ShipBuild.Finish(slip, ship);
            }
            else
            {
                Repaired(a, ship, ship.warshipId);
            }
            s.Send(ENetMsgId.warship_clearcd_succeed_ack, new warship_change_succeed { itemchange = new item_change_info { res = paid }, warship = ship });
        }

        /// <summary>
        /// open_repair_by_diamon_req (DockRepairUI, a locked dock): one more repair dock, up to
        /// MiscellaneousConfig 17's count, for the price MiscellaneousConfig 15 lists for it (the
        /// entry at the docks open less two, as the client reads it).
        /// </summary>
        [Handler(ENetMsgId.open_repair_by_diamon_req)]
        private static void BuyRepairDock(Session s, byte[] body)
        {
            Account a = s.Account;
            MiscellaneousConfig limit = Tables.Get<MiscellaneousConfig>(17);
            List<Item> prices = Tables.Get<MiscellaneousConfig>(15)?.itemList ?? new List<Item>();
            int opened = a.user.slot.repairslotnum;
            bool full = limit == null || opened >= limit.itemId || opened - 2 < 0 || opened - 2 >= prices.Count;
            res_change[] paid = full ? null : Pay(a, new[] { prices[opened - 2] });
            if (paid == null)
            {
                s.Fail(ENetMsgId.open_repair_by_failed_ack, full ? Codes.MaxLevel : Codes.NoDiamonds);
                return;
            }
            a.user.slot.repairslotnum++;
            s.Send(ENetMsgId.open_repair_success_ack, new slot_item_info { num = a.user.slot, diamond = paid[0] });
        }

        /// <summary>
        /// warchip_lock_req (WarehouseController.SendLockReq and the other lock buttons): locks the ship,
        /// or unlocks a locked one; a locked ship is never given up (GiveUp). The client turns
        /// its own lock on the reply.
        /// </summary>
        [Handler(ENetMsgId.warchip_lock_req)]
        private static void Lock(Session s, byte[] body)
        {
            entity_id req = entity_id.UnPack(new ByteArray(body));
            warship_info ship = s.Account.Ship(req.id);
            if (ship == null)
            {
                s.Fail(ENetMsgId.warchip_lock_faild_ack, Codes.NoSuchShip);
                return;
            }
            ship.warship_lock = !ship.warship_lock;
            s.Send(ENetMsgId.warchip_lock_success_ack, req);
        }

        /// <summary>
        /// A new commander's ships: the destroyers Fubuki (1001) and Laffey (1002), the light cruiser Ajax
        /// (1003, back from a fight at 40% of her hit points and energy, for the repair docks), the heavy
        /// cruiser Prinz Eugen (1004), the battlecruiser Hood (1005), two fresh ships (Fubuki, Ajax)
        /// to enhance with or dismantle, and the carrier Ark Royal (1006).
        /// </summary>
        [NewAccount]
        private static void SeedShips(Account a)
        {
            int[][] ships = { new[] { 1001, 12 }, new[] { 1002, 8 }, new[] { 1003, 10 }, new[] { 1004, 15 }, new[] { 1005, 20 }, new[] { 1001, 1 }, new[] { 1003, 1 }, new[] { 1006, 1 } };
            a.user.warships = a.user.warships.Concat(ships.Where(s => Tables.Get<WarshipConfig>(s[0]) != null).Select(s => NewShip(a, s[0], s[1]))).ToArray();
            warship_info ajax = a.user.warships.FirstOrDefault(w => w.warshipTid == 1003);
            if (ajax != null)
            {
                ajax.warshipDurability = ajax.warshipDurability * 2 / 5;
                ajax.shipEnergy = ajax.shipEnergy * 2 / 5;
            }
        }

        /// <summary>
        /// Spare weapons in the warehouse, to refit ships with (ReformUI): a 610mm quadruple torpedo
        /// mount (2006) and a 40mm Bofors (2007).
        /// </summary>
        [NewAccount]
        private static void SeedWeapons(Account a)
        {
            a.user.weapon_info = a.user.weapon_info.Concat(new[] { 2006, 2007 }.Where(w => Tables.Get<WeaponConfig>(w) != null).Select(w => NewWeapon(a, w))).ToArray();
        }

        /// <summary>
        /// Hood's dress uniform (GirlSkinConfig 100501) and hull paint (ShipSkinConfig 100501) and a gun
        /// skin (WeaponSkinConfig 300001) are in the wardrobe.
        /// </summary>
        [NewAccount]
        private static void SeedSkins(Account a)
        {
            if (Tables.Get<GirlSkinConfig>(100501) != null)
            {
                a.user.girlskin = a.user.girlskin.Append(new skin_info { id = 100501, num = 1 }).ToArray();
            }
            if (Tables.Get<ShipSkinConfig>(100501) != null)
            {
                a.user.shipskin = a.user.shipskin.Append(new skin_info { id = 100501, num = 1 }).ToArray();
            }
            if (Tables.Get<WeaponSkinConfig>(300001) != null)
            {
                a.user.weaponskin = a.user.weaponskin.Append(new skin_info { id = 300001, num = 1 }).ToArray();
            }
        }

        /// <summary>
        /// Materials for the dock's work: 10 accessory-slot parts (1801), 5 skill chips (1802), 3
        /// build papers (5001) and 3 quick-repair tools (5005).
        /// </summary>
        [NewAccount]
        private static void SeedItems(Account a)
        {
            a.AddRes(1801, 10);
            a.AddRes(1802, 5);
            a.AddRes(5001, 3);
            a.AddRes(5005, 3);
        }

        /// <summary>
        /// Room for 100 ships, two building slips, two repair docks and two accessory slips.
        /// </summary>
        [NewAccount]
        private static void SeedSlots(Account a)
        {
            a.user.slot.shipCap = 100;
            a.user.slot.shipslotnum = 2;
            a.user.slot.repairslotnum = 2;
            a.user.slot.fitslotnum = 2;
        }
    }
}
