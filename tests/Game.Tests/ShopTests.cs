/*
 * Checks mail, the warehouse and the shop in two ways. The first three tests play the installed
 * client. The Player fixture installs it once and makes one account past the tutorial, and each
 * test writes that account's saved text back before running. PlayerRun then drives the hub with a
 * list of touches, splitting the output at each print into screens for the asserts. The other
 * tests each start a ServerClient on the real content folder with a new player, send requests
 * through ServerClient.Ask, and read the server's account through Accounts.Find to check balances,
 * counts and locks.
 */
using System;
using System.IO;
using System.Linq;
using Game.Config;
using GameServer;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json.Linq;
using Xunit;

// The mail, the warehouse and the shop as a player past the tutorial uses them from the hub (the host
// with a touch file, one account made for the class and put back before each test), then the server
// stand-in's rules they rest on, asked through the client's own link in this process.
public class ShopTests : IClassFixture<ShopTests.Player>
{
    /// <summary>
    /// Account name shared by the fixture and every hub run.
    /// </summary>
    private const string Name = "purser";

    // One installed app with one player past the tutorial; each test starts from that account.
    public class Player : IDisposable
    {
        /// <summary>
        /// Installed once per class, because xUnit builds a class fixture once and hands it to each
        /// test.
        /// </summary>
        public readonly string Dir = PlayerRun.Install();
        public readonly string File;
        public readonly string Fresh;

        public Player()
        {
            // File is the path of the new account's saved data, and Fresh keeps its text as first
            // made.
            File = PlayerRun.NewPlayerPastTheTutorial(Dir, Name, "Drake");
            Fresh = System.IO.File.ReadAllText(File);
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }

    private readonly Player player;

    public ShopTests(Player player)
    {
        this.player = player;
        // Tests edit this file, so the constructor, which xUnit runs for each test, writes the
        // fresh text back first.
        File.WriteAllText(player.File, player.Fresh);
    }

    private string[] Screens(params string[] touches)
    {
        // Screens turns the hub run's output into one entry per print step, in order.
        return PlayerRun.Screens(PlayerRun.InTheHub(player.Dir, Name, touches));
    }

    [Fact]
    public void MailListIsReadItsAttachmentsTakenAndAPlainMailDeleted()
    {
        // Four prints give four screens: the list as opened, the reward after taking the
        // attachments, the mailbox after deleting, and the hub after leaving.
        string[] screens = Screens(
            "click CampUI/mail/Eye", "wait 1s", "print",
            "click MailUI/banmian1/Left_item/Mail/left_diban/list_group/1/list_di", "wait 5",
            "click MailUI/banmian1/Right_item/JiangLi_item/Button_group/Button_di", "wait 3s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 5",
            "click MailUI/banmian1/Right_item/Putong_item/Button_group/Button_di", "wait 1s", "print",
            "click MailUI/Title_noclose/But_back", "wait 1s", "print");

        // The kept mails, the first one opened (and so read) and the other marked for its attachments.
        Assert.Contains("list_group/0/list_di/Text_biaoti | text \"欢迎来到港区\"", screens[0]);
        Assert.Contains("list_group/1/list_di/Text_biaoti | text \"新任补给\"", screens[0]);
        // The num_group node on the second mail is what marks it as having attachments.
        Assert.Contains("list_group/1/list_di/num_group", screens[0]);
        Assert.Contains("Putong_item/Text_neirong | text \"指挥官，欢迎就任！", screens[0]);
        Assert.Contains("Label_item1/Button_group/Text_biaoji | text \"1\"", screens[0]);
        // Taken: the reward shows what the server gave.
        Assert.Contains("items(Clone)/text_num_name | text \"燃油\"", screens[1]);
        Assert.Contains("items(Clone)/text_num_name | text \"燃油补给箱\"", screens[1]);
        // 500 matches each resource attachment that the server-side mail test below finds in this
        // mail.
        Assert.Contains("items(Clone)/text_num | text \"500\"", screens[1]);
        // Deleted: the mailbox is empty.
        Assert.Contains("MailUI/No_item/Text | text \"暂无邮件\"", screens[2]);
        Assert.DoesNotContain("list_group/0/list_di", screens[2]);
        // The hub's fuel and steel rose by the attachments; no mail flag is left.
        Assert.Contains("CampUI/R_resource/Res/ResourceItemUI/1/Text_in | text \"2500\"", screens[3]);
        Assert.Contains("CampUI/R_resource/Res/ResourceItemUI/2/Text_in | text \"2500\"", screens[3]);
        Assert.DoesNotContain("CampUI/mail/Eye/tishi", screens[3]);
    }

    [Fact]
    public void WarehouseUsesItemsOpensABoxAndLocksAndDismantlesAccessories()
    {
        // The saved account is edited before the run: items becomes three of 23001 and one of
        // 23003, under the stored field name quanity.
        JObject account = JObject.Parse(File.ReadAllText(player.File));
        account["user"]["items"] = JArray.FromObject(new[] { new { tid = 23001, quanity = 3 }, new { tid = 23003, quanity = 1 } });
        File.WriteAllText(player.File, account.ToString());
        const string props = "ResWareHouseUI/diban_mian/ScrollView/ScrollRect/ItemParent/";
        const string accessories = "ResWareHouseUI/diban_mian/ScrollViewAccessories/ScrollRect/ItemParent/";

        // Nine prints, in order: the props page, the rewards of the crates and of the box, the
        // tips after the lock and an empty dismantle, and the parts reward. Then come the
        // accessories left, the weapons page, the steel reward and the weapons left.
        string[] screens = Screens(
            "click CampUI/Btn_down/Btn_warehouse", "wait 1s", "print",
            "click " + props + "1/items/BtnFrame", "wait 2",
            "click ResWareHouseUI/DismantleHarvestDialog/4/Bth/middleBtn", "wait 3s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 1s",
            "click " + props + "0/items/BtnFrame", "wait 2",
            "click ResWareHouseUI/DismantleHarvestDialog/4/Bth/LetlBtn", "wait 3s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 1s",
            "click ResWareHouseUI/PageTable/4", "wait 1s",
            "click " + accessories + "0/items/imageLock", "wait 2",
            "click ResWareHouseUI/diban_mian/RightButton/btnDisassemby", "wait 1s",
            "click ResWareHouseUI/diban_mian/RightButton/btnSure", "wait 2", "print",
            "click " + accessories + "0/items/BtnFrame", "click " + accessories + "1/items/BtnFrame",
            "click ResWareHouseUI/diban_mian/RightButton/btnSure", "wait 1s",
            "click ResWareHouseUI/DismantleHarvestDialog/2/useup/Button2", "wait 3s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 1s",
            "click ResWareHouseUI/diban_mian/RightButton/btnCancel", "wait 1s", "print",
            "click ResWareHouseUI/PageTable/3", "wait 1s", "print",
            "click " + props + "1/items/lock", "wait 2",
            "click ResWareHouseUI/diban_mian/RightButton/btnDisassemby", "wait 1s",
            "click " + props + "0/items/BtnFrame", "click ResWareHouseUI/diban_mian/RightButton/btnSure", "wait 1s",
            "click ResWareHouseUI/DismantleHarvestDialog/2/useup/Button2", "wait 3s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 1s",
            "click ResWareHouseUI/diban_mian/RightButton/btnCancel", "wait 1s", "print");

        Assert.Contains(props + "1/items/NameText | text \"燃油补给箱\"", screens[0]);
        Assert.Contains(props + "1/items/NumText | text \"×3\"", screens[0]);
        Assert.Contains(props + "0/items/NameText | text \"随机补给箱\"", screens[0]);
        // Three crates used at once, then the box opened: what each gave.
        Assert.Contains("items(Clone)/text_num | text \"1500\"", screens[1]);
        Assert.Contains("items(Clone)/text_num_name | text \"金币\"", screens[2]);
        Assert.Contains("items(Clone)/text_num | text \"800\"", screens[2]);
        // The lock is set, and dismantling with nothing chosen is refused.
        Assert.Contains("ShowTipsUI/0/Text | text \"已锁定，锁定后无法拆解\"", screens[3]);
        // Tips stack by index, so the second tip is the refusal that follows the lock tip.
        Assert.Contains("ShowTipsUI/1/Text | text \"请先选择要拆解的物品\"", screens[3]);
        Assert.DoesNotContain("九一式穿甲弹", screens[3]);
        // Two boilers dismantled for their parts; the locked shell stays.
        Assert.Contains("items(Clone)/text_num_name | text \"舰装零件\"", screens[4]);
        // Two boilers at 2 parts each, the rate the server test below checks.
        Assert.Contains("items(Clone)/text_num | text \"4\"", screens[4]);
        Assert.Contains(accessories + "0/items/name/txt | text \"九一式穿甲弹\"", screens[5]);
        Assert.DoesNotContain("高温高压锅炉", screens[5]);
        // The weapons off the ships, best first: the 40mm gun is locked, and the lowest, the carrier
        // fighters, dismantled for their steel.
        Assert.Contains(props + "0/items/NameText | text \"610mm四联装鱼雷\"", screens[6]);
        Assert.Contains(props + "1/items/NameText | text \"40mm博福斯机炮\"", screens[6]);
        Assert.Contains(props + "2/items/NameText | text \"舰载战斗机\"", screens[6]);
        Assert.Contains(props + "3/items/NameText | text \"四联装533mm鱼雷\"", screens[6]);
        Assert.Contains(props + "5/items/NameText | text \"单装120mm炮\"", screens[6]);
        Assert.Contains("items(Clone)/text_num_name | text \"钢材\"", screens[7]);
        Assert.Contains("items(Clone)/text_num | text \"10\"", screens[7]);
        Assert.Contains(props + "1/items/NameText | text \"40mm博福斯机炮\"", screens[8]);
        Assert.DoesNotContain("舰载战斗机", screens[8]);
        // After the run the saved account is read back: tid 41001 is gone, and tid 2007 keeps
        // weaponlock set.
        JToken weapons = JObject.Parse(File.ReadAllText(player.File))["user"]["weapon_info"];
        Assert.DoesNotContain(weapons, w => (int)w["weapontid"] == 41001);
        Assert.True((bool)weapons.Single(w => (int)w["weapontid"] == 2007)["weaponlock"]);
    }

    [Fact]
    public void ShopSellsDiamondGoodsRefusesTooFewDiamondsAndTakesNoRealMoney()
    {
        // 60 diamonds more for Fubuki's dress, bought first, so the goods below start from 100.
        JObject account = JObject.Parse(File.ReadAllText(player.File));
        // diamondtoken is raised to 160 in the saved account before the run starts.
        account["user"]["res"]["diamondtoken"] = 160;
        File.WriteAllText(player.File, account.ToString());
        const string goods = "Shop_UI/ScrollView/Viewport/ItemContent/";
        // Seven prints, in order: the dress shop's ship cards, the result after the change, and
        // the dress page in the dock. Then come the shop reopened on its real-money tab, the offer
        // after confirming a diamond pack, the balance after buying fuel, and the balance after
        // the crates and the refused resource pack.
        string output = PlayerRun.InTheHub(player.Dir, Name,
            "click CampUI/Btn_down/Btn_shop", "wait 2s", "click PublicNoticeUI/btn", "wait 1s",
            "click Shop_UI/Label_group/Label_item4/Button_group", "until " + goods + "0/items/4/name/Text_name 10",
            "click " + goods + "0/items", "wait 2", "click Shop_UI/PopPanel/Frame/Button/Confirm",
            "until RecruitShipUI/changeClothes 10", "click RecruitShipUI/changeClothes", "wait 1s",
            "click ChangeRole/ScrollView/ScrollRect/ItemParent/0/kapai_button_item", "wait 2", "print",
            "click RecruitShipUI/ChangeRole/ChangeBtn", "wait 1s", "print",
            "click Shop_UI/Title_noclose/But_back", "wait 2s", "click CampUI/Btn_down/Btn_dock", "wait 2s",
            "click ItemParent/3/kapai_button_item", "wait 2s", "click UINode/changeClothes/Image",
            "until SkinUI/down/Items/1/raycast 10", "wait 1s", "print",
            "click SkinUI/Title/BackBtn", "wait 2s", "click CharacterDetailsUI/Title/BackBtn", "wait 2s",
            "click WarehouseUI/Top/Close", "wait 2s",
            "click CampUI/Btn_down/Btn_shop", "wait 2s", "click PublicNoticeUI/btn", "wait 1s", "print",
            "click " + goods + "1/items", "wait 2", "click Shop_UI/PopPanel/Frame/Button/Confirm", "wait 1s", "print",
            "click Shop_UI/PopPanel/Frame/Button/Cancel", "wait 2",
            "click Shop_UI/Label_group/Label_item2/Button_group", "wait 1s",
            "click " + goods + "0/items", "wait 2", "click Shop_UI/PopPanel/Frame/Button/Confirm", "wait 3s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 1s",
            "click " + goods + "2/items", "wait 2", "click Shop_UI/PopPanel/Frame/Button/Confirm", "wait 3s",
            "click ShowRewardDialogUI/CloseBtn", "wait 1s",
            "click " + goods + "1/items", "wait 2", "click Shop_UI/PopPanel/Frame/Button/Confirm", "wait 2", "print");
        // The whole output is kept alongside the screens, because the store's log line is checked
        // in it.
        string[] screens = PlayerRun.Screens(output);

        // The dress bought in the dress shop is worn from its reveal by the Fubuki picked there (the
        // cards name each ship with its level): the reveal closes with the tip, and her dresses show
        // it in use.
        Assert.Contains("ItemParent/0/kapai_button_item/text | text \"Lv.12\"", screens[0]);
        // Card 0's level text and card 1's name show that the cards carry both; card 0 is the one
        // selected.
        Assert.Contains("ItemParent/1/kapai_button_item/Text | text \"吹雪\"", screens[0]);
        Assert.Contains("ItemParent/0/kapai_button_item/select", screens[0]);
        Assert.DoesNotContain("RecruitShipUI", screens[1]);
        Assert.Contains("ShowTipsUI/0/Text | text \"换装成功\"", screens[1]);
        Assert.Contains("SkinUI/voice/name | text \"夏日泳装\"", screens[2]);
        Assert.Contains("SkinUI/down/Items/1/shiyong", screens[2]);
        Assert.Contains("SkinUI/downBtns/com_btn2/use | text \"使用中\"", screens[2]);
        // The real-money tab: the month card and the diamond packs in yuan.
        Assert.Contains(goods + "0/items/1/message/num | text \"300\"", screens[3]);
        Assert.Contains(goods + "1/items/price/num/num1/ChargeNum | text \"¥6\"", screens[3]);
        Assert.Contains("Shop_UI/Res/Diamond/Text | text \"100\"", screens[3]);
        // The store took no payment: the offer stays open and nothing was granted.
        Assert.Contains("Unity IAP stand-in: no payment is taken here; the purchase of gp.diamond.60 fails", output);
        // The offer dialog is still open at 60, and no buyMask appears.
        Assert.Contains("Shop_UI/PopPanel/Frame/1/name/num | text \"60\"", screens[4]);
        Assert.DoesNotContain("buyMask", screens[4]);
        Assert.Contains("Shop_UI/Res/Diamond/Text | text \"100\"", screens[4]);
        // 1000 fuel for 30 diamonds.
        Assert.Contains("items(Clone)/text_num | text \"1000\"", screens[5]);
        Assert.Contains("Res/CloneRes/ResourceItemUI/1/Text_in | text \"3000\"", screens[5]);
        // 100 - 30 = 70.
        Assert.Contains("Shop_UI/Res/Diamond/Text | text \"70\"", screens[5]);
        // Five crates for 50 more; then 80 for the resource pack is more than the 20 left (the run's
        // second tip).
        Assert.Contains("Shop_UI/Res/Diamond/Text | text \"20\"", screens[6]);
        // 70 - 50 = 20 is less than the 80 the pack costs, so the tip shows and the offer stays at
        // its price.
        Assert.Contains("ShowTipsUI/1/Text | text \"钻石不足\"", screens[6]);
        Assert.Contains("Shop_UI/PopPanel/Frame/price/ChargeNum | text \"80\"", screens[6]);
    }

    // The rules of the server stand-in's shop, warehouse and mail, asked in this process by a new
    // player of the real content (player/tables).
    private static ServerClient NewPlayer(string name)
    {
        // Installer.FindPlayerFolder names the real content folder; the caller's using disposes
        // the client, which stops its server.
        ServerClient client = new ServerClient(Installer.FindPlayerFolder());
        client.NewPlayer(name, name);
        return client;
    }

    private static buy_resp Buy(uint good, int num)
    {
        // Buy waits only for the success ack. The handler registered here takes a failure reply
        // without effect, so a refused buy fails the test at Run's 10 s timeout.
        NetCore.Instance.RegisterHandler(ENetMsgId.buy_shop_failed_ack, data => null);
        return ServerClient.Ask(ENetMsgId.buy_shop_req, new buy_info { id = good, num = num }, ENetMsgId.buy_shop_success_ack, buy_resp.UnPack);
    }

    private static int BuyRefused(uint good, int num)
    {
        // Waits for the failure ack instead of the success one and returns its code.
        return ServerClient.Ask(ENetMsgId.buy_shop_req, new buy_info { id = good, num = num }, ENetMsgId.buy_shop_failed_ack, error_index.UnPack).code;
    }

    [Fact]
    public void BuyingSpendsFreeDiamondsFirstKeepsTheCountAndRefusesRealMoneyTheLimitAndTooLittle()
    {
        using (NewPlayer("buyer"))
        {
            // Accounts.Find gives the server's own account object for the name, so the test sets
            // balances on it and reads them back after each request.
            Account a = Accounts.Find("buyer");
            // 50 paid diamonds (tid 6); the free ones (diamondtoken, tid 5) are what the new
            // player got, 100 as the later numbers show.
            a.user.res.diamond = 50;

            // Good 202 costs 80, all taken from the 100 free diamonds, and gives 1000 each of
            // resources 1, 2 and 3; its count becomes 1.
            buy_resp pack = Buy(202, 1);
            Assert.Equal(new[] { (5u, -80), (1u, 1000), (2u, 1000), (3u, 1000) }, pack.itemChange.res.Select(r => (r.tid, r.quanity)));
            Assert.Equal(1, pack.shopInfo.num);
            // 20 free and 50 paid left: 30 takes the free ones first.
            buy_resp fuel = Buy(201, 1);
            Assert.Equal(new[] { (5u, -20), (6u, -10), (2u, 1000) }, fuel.itemChange.res.Select(r => (r.tid, r.quanity)));
            Assert.Equal((0, 40), (a.user.res.diamondtoken, a.user.res.diamond));
            // The purchase count goes on from the one kept.
            Assert.Equal(2, Buy(201, 1).shopInfo.num);

            // 202 needs 80 again, but only 10 paid diamonds remain.
            Assert.Equal(Codes.NotEnoughCurrency, BuyRefused(202, 1));
            // Three more of 202, with one already bought, are refused as sold out.
            Assert.Equal(Codes.GoodSoldOut, BuyRefused(202, 3));
            // Good 11 is refused outright, whatever the balance.
            Assert.Equal(Codes.PurchaseRefused, BuyRefused(11, 1));
            Assert.Equal(Codes.NoSuchGood, BuyRefused(9999, 1));
            // None of the refusals spent diamonds or raised 202's count.
            Assert.Equal((0, 10, 1), (a.user.res.diamondtoken, a.user.res.diamond, a.user.shopInfos.infos.Single(i => i.id == 202).num));
        }
    }

    private static open_box_info Use(uint item, int num, uint arena = 0)
    {
        // specialExtend carries arena as its only entry, 0 unless the caller gives one; the reply
        // awaited is the box success ack.
        return ServerClient.Ask(ENetMsgId.use_item_req, new use_item { itemid = item, itemnum = num, specialExtend = new[] { arena } },
            ENetMsgId.use_box_succuess_ack, open_box_info.UnPack);
    }

    [Fact]
    public void BoxesGiveTheirContentsOrTheHeaviestPackageEntryAndTicketsAddArenaActions()
    {
        using (NewPlayer("opener"))
        {
            Account a = Accounts.Find("opener");
            // Items are set directly: 3 crates (23001), 1 random box (23003), 2 of 23004 and 2
            // tickets (23006).
            a.user.items = new[] { new item_info { tid = 23001, quanity = 3 }, new item_info { tid = 23003, quanity = 1 },
                new item_info { tid = 23004, quanity = 2 }, new item_info { tid = 23006, quanity = 2 } };

            // Two crates at 500 fuel each: the item change takes 2, and the fuel change is 1000.
            open_box_info crates = Use(23001, 2);
            Assert.Equal(0, crates.errorcode);
            Assert.Equal((23001u, -2), (crates.itemChange.item[0].tid, crates.itemChange.item[0].quanity));
            Assert.Equal((2u, 1000), (crates.itemChange.res[0].tid, crates.itemChange.res[0].quanity));
            // The random box's package weighs gold most.
            open_box_info box = Use(23003, 1);
            Assert.Equal((1u, 800), (box.itemChange.res[0].tid, box.itemChange.res[0].quanity));
            // Gold goes from 2000 to 2000 + 800 = 2800, with one crate and no box left.
            Assert.Equal((2800, 1, 0), (a.user.res.gold, a.Res(23001), a.Res(23003)));

            // Only one crate and no box remain, so both requests ask for too many. The refusal
            // still arrives as use_box_succuess_ack, with its code in errorcode.
            Assert.Equal(Codes.NotEnoughItems, Use(23001, 2).errorcode);
            Assert.Equal(Codes.NotEnoughItems, Use(23003, 1).errorcode);
            // 23004 is held (2 of them) but is not usable.
            Assert.Equal(Codes.ItemNotUsable, Use(23004, 1).errorcode);
            // The refused uses took nothing.
            Assert.Equal((1, 2), (a.Res(23001), a.Res(23004)));

            // Tickets (ExpItemConfig) add their value to the arena specialExtend names.
            int[] before = a.arena.executions.ToArray();
            // specialExtend {1} picks executions[1]; the two tickets add 10 to it and leave the
            // other entries as they were.
            item_change_info used = ServerClient.Ask(ENetMsgId.use_item_req, new use_item { itemid = 23006, itemnum = 2, specialExtend = new uint[] { 1 } },
                ENetMsgId.use_item_success_ack, item_change_info.UnPack);
            Assert.Equal((23006u, -2), (used.item[0].tid, used.item[0].quanity));
            Assert.Equal(new[] { before[0], before[1] + 10, before[2] }, a.arena.executions);
        }
    }

    [Fact]
    public void AccessoriesDismantleAllOrNothingForTheirItemsAndALockSwitches()
    {
        using (NewPlayer("breaker"))
        {
            Account a = Accounts.Find("breaker");
            // acs_id values in the order the server holds them, so ids[2] is the single 23102.
            ulong[] ids = a.user.accessories.Select(x => x.acs_id).ToArray();
            Assert.Equal(new uint[] { 23101, 23101, 23102 }, a.user.accessories.Select(x => x.acs_tid));

            // The lock request is sent without waiting for its reply; the dismantle request that
            // follows relies on it being handled first over the same link.
            NetCore.Instance.Send(ENetMsgId.accessories_lock_req, new entity_id { id = ids[2] });
            error_info refused = ServerClient.Ask(ENetMsgId.accessories_disintegration_req, new entity_id_array { ids = new[] { ids[0], ids[2] } },
                ENetMsgId.accessories_disintegration_failed_ack, error_info.UnPack);
            // With ids[2] locked, the whole request is refused and all three accessories stay, so
            // ids[0] isn't dismantled either.
            Assert.Equal(Codes.AccessoryInUse, refused.code);
            Assert.Equal(3, a.user.accessories.Length);
            // An unknown id (999) refuses the whole request in the same all-or-nothing way.
            Assert.Equal(Codes.NoSuchAccessory, ServerClient.Ask(ENetMsgId.accessories_disintegration_req, new entity_id_array { ids = new[] { ids[0], 999UL } },
                ENetMsgId.accessories_disintegration_failed_ack, error_info.UnPack).code);

            item_change_info gained = ServerClient.Ask(ENetMsgId.accessories_disintegration_req, new entity_id_array { ids = new[] { ids[0], ids[1] } },
                ENetMsgId.accessories_disintegration_success_ack, item_change_info.UnPack);
            // Each boiler gives 2 parts and 100 gold.
            Assert.Equal(new[] { (23004u, 2), (23004u, 2) }, gained.item.Select(i => (i.tid, i.quanity)));
            Assert.Equal(new[] { (1u, 100), (1u, 100) }, gained.res.Select(r => (r.tid, r.quanity)));
            // 23004 reaches 4, and gold goes from 2000 to 2200.
            Assert.Equal((4, 2200), (a.Res(23004), a.user.res.gold));
            Assert.Equal(ids[2], a.user.accessories.Single().acs_id);

            // A second lock request on the same id unlocks it, so ids[2] now dismantles.
            NetCore.Instance.Send(ENetMsgId.accessories_lock_req, new entity_id { id = ids[2] });
            ServerClient.Ask(ENetMsgId.accessories_disintegration_req, new entity_id_array { ids = new[] { ids[2] } },
                ENetMsgId.accessories_disintegration_success_ack, item_change_info.UnPack);
            Assert.Empty(a.user.accessories);
        }
    }

    [Fact]
    public void MailIsNamedByItsPlaceKeptReadAndLeavesWithItsAttachmentsTaken()
    {
        using (NewPlayer("reader"))
        {
            Account a = Accounts.Find("reader");
            // A new player starts with two mails, at places 0 and 1.
            Assert.Equal(new uint[] { 1703001, 1723001 }, a.mails.Select(m => m.titleId));

            // Reading place 1 is sent without waiting; its effect is checked after the next reply.
            // Place 2 does not exist with only two mails.
            NetCore.Instance.Send(ENetMsgId.mail_read_req, new auto_id { id = 1 });
            Assert.Equal(Codes.NoSuchMail, ServerClient.Ask(ENetMsgId.mail_handle_req, new auto_id { id = 2 }, ENetMsgId.mail_handle_faild_ack, error_info.UnPack).code);
            // Only the mail at place 1 became read.
            Assert.True(a.mails[1].status);
            Assert.False(a.mails[0].status);

            mail_info taken = ServerClient.Ask(ENetMsgId.mail_handle_req, new auto_id { id = 1 }, ENetMsgId.mail_handle_succeed_ack, mail_info.UnPack);
            Assert.True(taken.isok);
            Assert.Equal(new[] { (2u, 500), (3u, 500) }, taken.items.res.Select(r => (r.tid, r.quanity)));
            Assert.Equal(new[] { (23001u, 3), (23003u, 1) }, taken.items.item.Select(i => (i.tid, i.quanity)));
            // Fuel goes from 2000 to 2500, and three crates are now held.
            Assert.Equal((2500, 3), (a.user.res.fuel, a.Res(23001)));
            // The welcome mail is the only one left, now at place 0; taking it just deletes it.
            Assert.Equal(1703001u, a.mails.Single().titleId);
            mail_info deleted = ServerClient.Ask(ENetMsgId.mail_handle_req, new auto_id { id = 0 }, ENetMsgId.mail_handle_succeed_ack, mail_info.UnPack);
            // The welcome mail has no attachments, so its reply carries an empty res list.
            Assert.Empty(deleted.items.res);
            Assert.Empty(a.mails);
        }
    }
}
