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
    }

    public partial class Account
    {
        /// <summary>
        /// When each ship's running skill upgrade ends (unix seconds, by ship id); the ship's
        /// warshipIdSkillUp names the slot and warshipSKillTime the seconds left.
        /// </summary>
        public Dictionary<ulong, long> skillUpgradeEnds = new Dictionary<ulong, long>();

        public warship_info Ship(ulong id)
        {
            return user.warships.FirstOrDefault(w => w.warshipId == id);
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
        /// A new weapon of the account (WeaponConfig id).
        /// </summary>
        internal static newWeapon_info NewWeapon(Account a, int tid)
        {
            return new newWeapon_info { weaponid = a.NewId(), weapontid = (uint)tid };
        }

        /// <summary>
        /// A new ship of the account: full hit points, full supplies (WarshipConfig.supplyCapacity at
        /// this level, as WarShipProfile.Ammo/Oil compute it), full energy, unlocked, each weapon slot
        /// with its default weapon (WarshipConfig.weaponConfig; the array index is the slot) and its first
        /// skill learnt, as the client makes a new ship (WarShipData.AddWarShipChange).
        /// </summary>
        internal static warship_info NewShip(Account a, int tid, int level)
        {
            WarshipConfig ship = Tables.Get<WarshipConfig>(tid);
            float supply = level / 20f + ship.star / 2f;
            warship_info info = Defaults.New<warship_info>();
            info.warshipId = a.NewId();
            info.warshipTid = tid;
            info.shiplv = level;
            info.warshipExp = (int)(Tables.Get<WarshipLevelConfig>(level)?.levelExp ?? 0);
            info.warshipDurability = MaxHp(tid, level);
            info.goods = (uint)(supply * ship.SupplyCapacityNum.goods);
            info.fuel = (uint)(supply * ship.SupplyCapacityNum.oil);
            info.shipEnergy = (uint)ship.MaxEnergy;
            if (ship.SkillList != null && ship.SkillList.Count > 0)
            {
                info.skill_infos = new[] { new skill_info { skillId = (uint)ship.SkillList[0].skillSlot, skillLv = 1 } };
            }
            info.warshipWeapons = (ship.BindDataArray ?? new WeaponBindData[0]).Select(slot => NewWeapon(a, slot.weaponId)).ToArray();
            return info;
        }

        /// <summary>
        /// Brings the account's timers up to now: a skill upgrade whose time is over raises its slot
        /// one level (a slot not yet there starts at level 1), as the client's CharacterSkillUpgradeEvent
        /// and CompleteSlotUpgrade do; one still running gets its seconds left.
        /// </summary>
        internal static void Settle(Account a)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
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
                SkillUpgradeConsumption use = config.SkillList[slot.attrType].ConsumptionList.ElementAtOrDefault(level);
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
        /// A new commander's ships: the destroyers Fubuki (1001) and Laffey (1002), the light cruiser Ajax
        /// (1003, back from a fight at 40% of her hit points), the heavy cruiser Prinz Eugen (1004), the
        /// battlecruiser Hood (1005), and two fresh ships (Fubuki, Ajax) to enhance with or dismantle.
        /// </summary>
        [NewAccount]
        private static void SeedShips(Account a)
        {
            int[][] ships = { new[] { 1001, 12 }, new[] { 1002, 8 }, new[] { 1003, 10 }, new[] { 1004, 15 }, new[] { 1005, 20 }, new[] { 1001, 1 }, new[] { 1003, 1 } };
            a.user.warships = a.user.warships.Concat(ships.Where(s => Tables.Get<WarshipConfig>(s[0]) != null).Select(s => NewShip(a, s[0], s[1]))).ToArray();
            warship_info ajax = a.user.warships.FirstOrDefault(w => w.warshipTid == 1003);
            if (ajax != null)
            {
                ajax.warshipDurability = ajax.warshipDurability * 2 / 5;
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
        /// Materials for the dock's work: 10 accessory-slot parts (1801) and 5 skill chips (1802).
        /// </summary>
        [NewAccount]
        private static void SeedItems(Account a)
        {
            a.AddRes(1801, 10);
            a.AddRes(1802, 5);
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
