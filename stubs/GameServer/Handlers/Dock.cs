// Stands in for the game server's dock: the player's ships (user.warships) and what the dock does to
// them (WarehouseUI, CharacterDetailsUI, DockRepairUI, DockEnchanceUI, DockDismantleUI ...), computed
// from the request, the kept ships and the client's own tables (WarshipConfig, WarshipAttrConfig ...).
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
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
        /// with its default weapon (WarshipConfig.weaponConfig; the array index is the slot).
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
            info.warshipWeapons = (ship.BindDataArray ?? new WeaponBindData[0]).Select(slot => NewWeapon(a, slot.weaponId)).ToArray();
            return info;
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
