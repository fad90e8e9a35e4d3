// Stands in for the game server's shop (ShopController.cs): goods bought with diamonds or another
// in-game currency by the client's own ShopConfig, the purchase counts it keeps for each account
// (user.shopInfos, as login hands them over), and the exchange shops. Goods priced in real money
// (priceType 0) are sold only through the platform store, whose receipts are never verified here
// (Purchase.cs): buy_shop_req refuses them.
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
        public const int NoSuchGood = 99241;
        public const int GoodSoldOut = 99242;
        public const int NotEnoughCurrency = 99243;
        public const int LevelTooLow = 99244;
    }

    internal static class Shop
    {
        // Item ids of the free and the paid diamonds; free ones are spent first.
        private const uint FreeDiamond = 5;
        private const uint PaidDiamond = 6;
        // sortType of the first exchange shop (ShopUI's tabs above 100).
        private const int FirstExchangeShop = 101;

        /// <summary>
        /// num of a good for price (priceoff applied to the unit price as the client does, or the rate
        /// of the coupon used, one coupon spent), paid in the good's priceType (diamonds: free, then
        /// paid); the commodities go to the player (a dress, GirlSkinConfig, into the wardrobe) and
        /// the good's purchase count rises by num.
        /// </summary>
        [Handler(ENetMsgId.buy_shop_req)]
        private static void Buy(Session s, byte[] body)
        {
            buy_info buy = buy_info.UnPack(new ByteArray(body));
            ShopConfig good = Tables.Get<ShopConfig>((int)buy.id);
            Account a = s.Account;
            int bought = Bought(a, buy.id);
            int code = good == null || buy.num < 1 ? Codes.NoSuchGood
                : good.priceType == 0 ? Codes.PurchaseRefused
                : a.user.basic.playerRiseLevel < good.levelLimit ? Codes.LevelTooLow
                : good.limitType != 0 && bought + buy.num > good.limitNum ? Codes.GoodSoldOut
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.buy_shop_failed_ack, code);
                return;
            }
            ShopConfig.CouponItem? coupon = good.CouponList.Where(c => c.ItemId == buy.coupons && a.Res((uint)c.ItemId) > 0)
                .Select(c => (ShopConfig.CouponItem?)c).FirstOrDefault();
            int unit = good.priceoff < 1f ? (int)(good.price * good.priceoff)
                : coupon.HasValue ? (int)(good.price * coupon.Value.coupon)
                : (int)good.price;
            List<Item> cost = Pay(a, (uint)good.priceType, unit * buy.num);
            if (cost == null)
            {
                s.Fail(ENetMsgId.buy_shop_failed_ack, Codes.NotEnoughCurrency);
                return;
            }
            if (coupon.HasValue && good.priceoff >= 1f)
            {
                cost.Add(new Item(coupon.Value.ItemId, -1));
            }
            cost.AddRange(good.CommodityList.Where(c => Tables.Get<GirlSkinConfig>(c.ItemId) == null).Select(c => new Item(c.ItemId, c.ItemQuantity * buy.num)));
            skin_info[] dresses = good.CommodityList.Where(c => Tables.Get<GirlSkinConfig>(c.ItemId) != null).Select(c => new skin_info { id = (uint)c.ItemId, num = 1 }).ToArray();
            a.user.girlskin = a.user.girlskin.Concat(dresses).ToArray();
            shop_info count = Count(a, buy.id, bought + buy.num);
            item_change_info change = a.Change(cost);
            change.girlskin = dresses;
            s.Send(ENetMsgId.buy_shop_success_ack, new buy_resp { itemChange = change, shopInfo = count });
        }

        /// <summary>
        /// The exchange shops (every ShopConfig sortType above 100, with the goods of that sortType and
        /// the seconds left until they renew at midnight) and every purchase count kept.
        /// </summary>
        [Handler(ENetMsgId.get_reward_req)]
        private static void ExchangeShops(Session s, byte[] body)
        {
            DateTimeOffset now = DateTimeOffset.Now;
            long renew = (long)(now.Date.AddDays(1) - now.DateTime).TotalSeconds;
            shop[] shops = Tables.List<ShopConfig>().Where(g => g.sortType >= FirstExchangeShop).GroupBy(g => g.sortType)
                .Select(g => new shop { shoptype = (sbyte)g.Key, shoptime = renew, shopArrayList = g.Select(c => (uint)c.id).ToArray() })
                .ToArray();
            s.Send(ENetMsgId.get_reward_success_ack, new reward_shop_info { shops = shops, shoprecords = s.Account.user.shopInfos.infos });
        }

        /// <summary>
        /// The items that pay amount in currency (negative counts), or null when the player has too
        /// little.
        /// </summary>
        private static List<Item> Pay(Account a, uint currency, int amount)
        {
            if (currency != FreeDiamond)
            {
                return a.Res(currency) < amount ? null : new List<Item> { new Item((int)currency, -amount) };
            }
            int free = Math.Min(a.Res(FreeDiamond), amount);
            if (free + a.Res(PaidDiamond) < amount)
            {
                return null;
            }
            return new List<Item> { new Item((int)FreeDiamond, -free), new Item((int)PaidDiamond, free - amount) }
                .Where(i => i.itemcnt != 0).ToList();
        }

        private static int Bought(Account a, uint good)
        {
            shop_info kept = a.user.shopInfos.infos.FirstOrDefault(i => i.id == good);
            return kept == null ? 0 : kept.num;
        }

        private static shop_info Count(Account a, uint good, int num)
        {
            shop_info kept = a.user.shopInfos.infos.FirstOrDefault(i => i.id == good);
            if (kept == null)
            {
                kept = new shop_info { id = good };
                a.user.shopInfos.infos = a.user.shopInfos.infos.Append(kept).ToArray();
            }
            kept.num = num;
            return kept;
        }
    }
}
