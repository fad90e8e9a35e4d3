using System;
using System.Linq;
using GameServer;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json.Linq;
using Xunit;

// Research from the hub: weapon refits (WeaponReformUI, WeaponReformDetailUI, WeaponSelectUI,
// WeaponInfoUI) and accessory development with its records (the dock's ResearchBuild tab,
// CommonBuildRecord); then the server stand-in's research rules asked through the client's own link.
[Collection("commanders")]
public class ResearchTests(Commanders commanders)
{
    [Fact]
    public void TwoGunsRefitIntoATwinMountAndAGunTakenOffAShipGoesIntoTheNext()
    {
        // screens[n] is the dump taken at the n-th "print", so screens[0] through screens[6]
        // follow the seven prints in order. The final btnSure click and its wait have no print, so
        // their effect is checked only through the saved account.
        string[] screens = commanders.AdaInTheHub(
            "click CampUI/Right_btn/04", "wait 1.5s", "click WeaponReformUI/btns/1", "wait 2s",
            "click 11002/weapon_item", "wait 0.5s", "click WeaponReformDetailUI/creat/useup/cancelButton", "wait 3s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 1s", "click 11003/weapon_item", "wait 0.5s", "print",
            "click WeaponReformDetailUI/creat/useup/icons/2", "wait 1s",
            "click WeaponSelectUI/diban_group/ScrollView/ScrollRect/ItemParent/0/items/BtnFrame", "wait 0.5s", "print",
            "click WeaponInfoUI/warn/useup/Button2", "wait 1s", "print",
            "click WeaponReformDetailUI/creat/useup/cancelButton", "wait 3s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 1s", "click WeaponReformUI/Main/Labels/2", "wait 2s",
            "click 21002/weapon_item", "wait 0.5s", "click WeaponReformDetailUI/creat/useup/cancelButton", "wait 3s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 1s", "click WeaponReformUI/Title_noclose/But_back", "wait 2s",
            "click CampUI/Btn_down/Btn_dock", "wait 2s", "click ItemParent/0/kapai_button_item", "wait 2s",
            "click CharacterDetailsUI/LeftBtn/reform", "wait 2s", "click WeaponPanel/Frame/Sub", "wait 2s",
            "click Viewport/Content/2/WeaponPit", "wait 1s", "click ItemParent/1/WeaponItem", "wait 1s",
            "click WeaponPit/btnFit", "wait 1s", "click WeaponPanel/Title_noclose/CloseBtn", "wait 2s", "print",
            "click btns/btnSure", "wait 2s");

        // The refit tree of the small guns; the two single 120mm guns make the twin 120mm.
        Assert.Contains("leftLabels/Scroll View/Viewport/Content/90110/label/Text | text \"小口径主炮\"", screens[0]);
        Assert.Contains("Content/Line/1_1-2_1 | image weapon_reform_link", screens[0]);
        // The reward label is clipped with "...", so the check matches the clipped text rather
        // than the gun's full name.
        Assert.Contains("ShowRewardDialogUI/Cards/cards_Single/04/items(Clone)/text_num_name | text \"双联120m...\"", screens[0]);
        // The twin 127mm wants the twin 120mm (there), a single 127mm (none off a ship) and 200 steel.
        Assert.Contains("WeaponReformDetailUI/creat/property/title | text \"双联127mm炮\"", screens[1]);
        // Icon 1 shows a use count of 1 because the twin 120mm made just before is free. Icon 2
        // shows only its add button because no single 127mm is off a ship.
        Assert.Contains("WeaponReformDetailUI/creat/useup/icons/1/num/useNum | text \"1\"", screens[1]);
        Assert.Contains("WeaponReformDetailUI/creat/useup/icons/2/add_button | image weapon_refit_add", screens[1]);
        Assert.Contains("WeaponReformDetailUI/creat/useup/txtLess | text \"材料不足\"", screens[1]);
        Assert.Contains("WeaponReformDetailUI/creat/useup/icons/3/num/useNum | text \"200\"", screens[1]);
        // The single 127mm guns are all on ships: taking Fubuki's off is asked first.
        Assert.Contains("ItemParent/0/items/haveEquip | image weapon_have_equip", screens[2]);
        // The rich-text color tags are part of the label's text, so the expected string carries
        // them word for word, together with the ship's name and level.
        Assert.Contains("WeaponInfoUI/warn/property/txt1 | text \"该武器装备在<color=#82B3ECFF>吹雪</color>（Lv.<color=#82B3ECFF>12</color>）上，确定要卸下吗？\"", screens[2]);
        Assert.Contains("WeaponInfoUI/warn/useup/Button2/Text | text \"卸下\"", screens[2]);
        // Taken off, it fills the slot, and the refit can go.
        Assert.Contains("WeaponReformDetailUI/creat/useup/icons/2/T | image weapon_t_bg", screens[3]);
        Assert.Contains("WeaponReformDetailUI/creat/useup/cancelButton/Text | text \"改造\"", screens[3]);
        Assert.Contains("ShowRewardDialogUI/Cards/cards_Single/04/items(Clone)/text_num_name | text \"双联127m...\"", screens[4]);
        // The AA tab: the single 25mm AA gun and 100 steel make the triple mount.
        Assert.Contains("leftLabels/Scroll View/Viewport/Content/90210/label/Text | text \"防空炮\"", screens[5]);
        Assert.Contains("ShowRewardDialogUI/Cards/cards_Single/04/items(Clone)/text_num_name | text \"三联25mm...\"", screens[5]);
        // The triple mount (second in her AA slot's list, after the twin 127mm) fitted to Hood for
        // 60 steel, and kept in that slot.
        Assert.Contains("ReformUI/ReformListPanel/Panel/AccelerateInfo/ResNum | text \"60\"", screens[6]);
        // The weapon panel's CloseBtn and the later btnSure leave no screen that shows the slot,
        // so Hood's slot 2 is checked in the account the client saved.
        JToken hood = commanders.Kept(0)["user"]["warships"].First(w => (int)w["warshipTid"] == 1005);
        // 21002 is the triple mount made on the AA tab earlier in this run, so the refit's product
        // is what ended up in the slot.
        Assert.Equal(21002, (int)hood["warshipWeapons"][2]["weapontid"]);
    }

    [Fact]
    public void AnAccessoryIsDevelopedSpedUpAndReceivedAndItsRecordCollected()
    {
        // The first "down" click lowers one resource below the minimum before the first build,
        // which gives screens[0]. The "up" click restores it for the build that succeeds. Eight
        // prints fill screens[0] through screens[7].
        string[] screens = commanders.AdaInTheHub(
            "click CampUI/Right_btn/03", "wait 1.5s", "click DockUI/BtnGroups/5/Button_group", "wait 1.5s",
            "click ItemParent/0/Bigkapai_group1", "wait 0.5s",
            "click consume_group1/number_group2/down", "click BuildInfo/PutIntoInfo/Button_build", "wait 0.5s", "print",
            "click consume_group1/number_group2/up", "click BuildInfo/PutIntoInfo/Button_build", "wait 1.5s", "print",
            "click ItemParent/2/Bigkapai_group1/all_shadow", "wait 0.5s", "click ToolTipBoxUI/BtnGroup/2/RightBtn", "wait 1s",
            "click ItemParent/3/Bigkapai_group1/all_shadow", "wait 0.5s", "click ToolTipBoxUI/BtnGroup/2/RightBtn", "wait 1s",
            "click ItemParent/0/Bigkapai_group1", "wait 0.5s", "print",
            "click ToolTipBoxUI/BtnGroup/2/RightBtn", "wait 0.5s", "print",
            "until RecruitShipUI/ShipInfo/message_left/duihuakuang2/duihuakuang/Text_name 10", "print",
            "click ItemParent/1/Bigkapai_group1", "wait 0.5s", "click BuildInfo/PutIntoInfo/Button_data", "wait 1s",
            "click Content/0/Content/icon_shoucang", "wait 0.5s", "click biaoqian_group/Toggle2", "wait 0.5s", "print",
            "click DockUI/Title_noclose/CloseBtn", "wait 2s", "click CampUI/Btn_down/Btn_dock", "wait 2s",
            "click ItemParent/0/kapai_button_item", "wait 2s", "print",
            "click Attachments/Items/item1/1", "wait 2s", "print");

        const string slip = "ResearchBuild/BuildList/ScrollView/ScrollRect/ItemParent/0/Bigkapai_group1/";
        // 20 fuel is under the least; 30 of each goes: 30 s on the first slip.
        Assert.Contains("ShowTipsUI/0/Text | text \"每种资源至少投入30，且不能超过现有数量\"", screens[0]);
        // The countdown can tick once or twice between the build and the print, so either 29 or 28
        // seconds is accepted.
        Assert.Matches("xianshi_group2/kp_view_9/Text \\| text \"00:00:(29|28)\"", screens[1]);
        Assert.Contains(slip + "But_group2/0/Image/resource_di/Text_numb | text \"x1\"", screens[1]);
        // The third slip bought for the 100 diamonds, the fourth (200) refused.
        Assert.Contains("ItemParent/2/Bigkapai_group1/But_group1/2/Image/Text | text \"开始开发\"", screens[2]);
        Assert.Contains("ItemParent/3/Bigkapai_group1/all_shadow/Text | text \"槽位未解锁\"", screens[2]);
        // The tip's index under ShowTipsUI is not fixed, because earlier tips may still be shown,
        // so any single digit is accepted.
        Assert.Matches("ShowTipsUI/\\d/Text \\| text \"钻石不足\"", screens[2]);
        // Buying the third slip spent all 100 diamonds, so the 200 for the fourth could not be
        // paid. The account keeps 3 slips and 0 diamonds.
        Assert.Equal((3, 0), ((int)commanders.Kept(0)["user"]["slot"]["fitslotnum"], (int)commanders.Kept(0)["user"]["res"]["diamondtoken"]));
        // A speed-up asked for on the slip, then the accessory received.
        Assert.Contains("ToolTipBoxUI/BtnGroup/2/RightBtn/Text | text \"确定\"", screens[2]);
        Assert.Contains("RecruitShipUI/LetterAni/letter_yz_anim/letter_open2/Text_name | text \"高压锅炉\"", screens[3]);
        // The letter's clip ends by itself: the letter is gone and the info panel shows the boiler.
        Assert.DoesNotContain("letter_yz_anim", screens[4]);
        // The "until" step waits up to 10 for this label, so by then the letter's clip has
        // finished on its own. The label's color tags are matched word for word.
        Assert.Contains("RecruitShipUI/ShipInfo/message_left/duihuakuang2/duihuakuang/Text_name | text \"<color=#B0EDF6>高压锅炉</color>\"", screens[4]);
        // The record (Ada's 30/30/30, the boiler), collected and shown under the collections.
        Assert.Contains("CommonBuildRecord/Table/ScrollView/Viewport/Content/0/BuilderName | text \"Ada\"", screens[5]);
        Assert.Contains("Content/0/Resources/icon_ranliao/Text_number2 | text \"30\"", screens[5]);
        Assert.Contains("Content/0/Content/Ship/Name | text \"高压锅炉\"", screens[5]);
        Assert.Contains("Content/0/Content/icon_shoucang_active | image record_collect_on", screens[5]);
        // Exactly one collection is saved, the one made by the icon_shoucang click.
        Assert.Single(commanders.Kept(0)["accessoryCollections"]);
        // With the boiler in her store, a ship's details page still shows the ship.
        Assert.Contains("CharacterDetailsUI/UINode/TitleUp/Name | text \"胡德\"", screens[6]);
        Assert.Contains("CharacterDetailsUI/UINode/TitleUp/Type | text \"战列\"", screens[6]);
        // The exact fighting power is not pinned, only that it is a positive number without a
        // leading zero. The parentheses in the node name are escaped for the regex.
        Assert.Matches("CharacterDetailsUI/UINode/TitleUp/Battle/FigthtCapacityText \\(1\\) \\| text \"[1-9][0-9]*\"", screens[6]);
        Assert.Contains("CharacterDetailsUI/UINode/TitleUp/Blood/Text | text \"Lv.20\"", screens[6]);
        // Her fire-control slot's picker lists the boiler with its attribute, masked for a battleship.
        const string boiler = "ResearchShowAllAccessoriesUI/ScrollView/ScrollRect/ItemParent/1/state01/";
        Assert.Contains("ResearchShowAllAccessoriesUI/screen_group/ButtonGroup/accessNumObj/accessNum | text \"1\"", screens[7]);
        Assert.Contains(boiler + "name/txt | text \"高压锅炉\"", screens[7]);
        Assert.Contains(boiler + "Info/01 | text \"闪避\"", screens[7]);
        Assert.Contains(boiler + "Info/01/txt | text \"+5\"", screens[7]);
        Assert.Contains(boiler + "mask | image", screens[7]);
        Assert.DoesNotContain("button_Cancel", screens[7]);
    }

    /// <summary>
    /// Sends a refit request that is expected to fail and returns the error code from the failed
    /// ack. Because the ids are params, a test can pass one gun or the same gun twice.
    /// </summary>
    private static int RefitRefused(uint tid, params ulong[] weapons)
    {
        return ServerClient.Refused(ENetMsgId.weapon_refit_req, new weapon_refit { weapontid = tid, weaponids = weapons }, ENetMsgId.weapon_refit_failed_ack);
    }

    private static weaponModify Refit(uint tid, params ulong[] weapons)
    {
        return ServerClient.Ask(ENetMsgId.weapon_refit_req, new weapon_refit { weapontid = tid, weaponids = weapons },
            ENetMsgId.weapon_refit_success_ack, weaponModify.UnPack);
    }

    /// <summary>
    /// The payload names steel "material", so callers pass gold, fuel and steel in that order.
    /// </summary>
    private static acs_make_payload Put(int gold, int fuel, int steel)
    {
        return new acs_make_payload { gold = gold, fuel = fuel, material = steel };
    }

    /// <summary>
    /// Makes an accessory with the minimum 30 of each resource and returns the first accessory in
    /// the reply's item change. It serves steps where only the accessory's id matters.
    /// </summary>
    private static accessories_info Make()
    {
        return ServerClient.Ask(ENetMsgId.accessories_make_req, Put(30, 30, 30), ENetMsgId.accessories_make_success_ack, item_change_info.UnPack).accessories[0];
    }

    private static int MakeRefused(acs_make_payload put)
    {
        return ServerClient.Refused(ENetMsgId.accessories_make_req, put, ENetMsgId.accessories_make_failed_ack);
    }

    /// <summary>
    /// On success the reply carries the received accessory itself, so callers can read its finish
    /// time.
    /// </summary>
    private static accessories_info Receive(ulong id)
    {
        return ServerClient.Ask(ENetMsgId.accessories_recieve_req, new entity_id { id = id }, ENetMsgId.accessories_recieve_success_ack, accessories_info.UnPack);
    }

    private static int ReceiveRefused(ulong id)
    {
        return ServerClient.Refused(ENetMsgId.accessories_recieve_req, new entity_id { id = id }, ENetMsgId.accessories_recieve_failed_ack);
    }

    /// <summary>
    /// Returns the collected records, which tests check after collecting or removing one.
    /// </summary>
    private static build_record_info[] Collections()
    {
        return ServerClient.Ask(ENetMsgId.get_collect_acs_info_req, new null_struct(), ENetMsgId.get_collect_acs_success_ack, build_records.UnPack).record;
    }

    [Fact]
    public void RefitsUseFreeWeaponsAndMaterialsAndAccessoriesTakeResourcesADrawingAndTime()
    {
        using (ServerClient client = new ServerClient(Installer.FindPlayerFolder()))
        {
            client.NewPlayer("smith", "Smith");
            Account a = Accounts.Find("smith");
            // Adding the difference from the current amount sets resources 1 to 3 to exactly 1000,
            // whatever a new player starts with. The later totals of 900 and 700 count down from
            // that.
            for (uint res = 1; res <= 3; res++)
            {
                a.AddRes(res, 1000 - a.Res(res));
            }

            // Refits: a refit the table has, each weapon once, unlocked, off any ship; the materials held.
            ulong[] guns = a.user.weapon_info.Where(w => w.weapontid == 11001).Select(w => w.weaponid).ToArray();
            // The fresh player owns exactly two 11001 guns, which is what the 11002 refit
            // consumes.
            Assert.Equal(2, guns.Length);
            // Asking for 11001 itself as the target fails with NoSuchRefit, because 11001 has no
            // refit row.
            Assert.Equal(Codes.NoSuchRefit, RefitRefused(11001, guns));
            Assert.Equal(Codes.RefitWeaponsShort, RefitRefused(11002, guns[0]));
            // The same id sent twice still counts as one weapon, so the refit is short.
            Assert.Equal(Codes.RefitWeaponsShort, RefitRefused(11002, guns[0], guns[0]));
            a.user.weapon_info.Single(w => w.weaponid == guns[1]).weaponlock = true;
            // A locked gun does not count toward the refit. The lock is cleared again straight
            // after.
            Assert.Equal(Codes.RefitWeaponsShort, RefitRefused(11002, guns));
            a.user.weapon_info.Single(w => w.weaponid == guns[1]).weaponlock = false;
            // Leaving 50 of resource 3 is below the 100 the refit takes, so the materials check
            // fails. The 950 is added back before the refit that succeeds.
            a.AddRes(3, -950);
            Assert.Equal(Codes.RefitMaterialsShort, RefitRefused(11002, guns));
            a.AddRes(3, 950);
            weaponModify twin = Refit(11002, guns);
            Assert.Equal(11002u, twin.weapon.weapontid);
            Assert.Equal(new[] { (1u, -100), (3u, -100) }, twin.itemchange.res.Select(r => (r.tid, r.quanity)));
            // Both source guns are consumed and gone from the weapon list.
            Assert.DoesNotContain(a.user.weapon_info, w => guns.Contains(w.weaponid));
            Assert.Equal((900, 900), (a.Res(1), a.Res(3)));

            // A gun on a ship is taken off first (once), then refits.
            warship_info fubuki = a.user.warships.First(w => w.warshipTid == 1001);
            byte slot = (byte)Array.FindIndex(fubuki.warshipWeapons, w => w.weapontid == 2001);
            ulong gun = fubuki.warshipWeapons[slot].weaponid;
            // The single 127mm still fitted to Fubuki does not count, so the refit is short until
            // the gun is removed.
            Assert.Equal(Codes.RefitWeaponsShort, RefitRefused(11003, twin.weapon.weaponid, gun));
            item_change_info off = ServerClient.Ask(ENetMsgId.remove_shipweapon_req, new weaponship { shipid = fubuki.warshipId, index = slot },
                ENetMsgId.remove_shipweapon_success_ack, item_change_info.UnPack);
            Assert.Equal(gun, off.weapon.Single().weaponid);
            // The emptied slot keeps weapon id 0, so removing from it again is refused with
            // NoWeaponThere.
            Assert.Equal(0ul, fubuki.warshipWeapons[slot].weaponid);
            Assert.Equal(Codes.NoWeaponThere, ServerClient.Refused(ENetMsgId.remove_shipweapon_req, new weaponship { shipid = fubuki.warshipId, index = slot },
                ENetMsgId.remove_shipweapon_failed_ack));
            Assert.Equal(11003u, Refit(11003, twin.weapon.weaponid, gun).weapon.weapontid);
            // 900 minus the 200 that 11003 takes leaves 700 of resource 3.
            Assert.Equal(700, a.Res(3));

            // Accessories: 30 to 999 of each resource held and a drawing; the heaviest of the row is made,
            // done in its 30 s, on one of the two slips.
            Assert.Equal(Codes.ResourcesShort, MakeRefused(Put(30, 20, 30)));
            // 1000 is above both the 999 cap and the 700 of resource 3 still held.
            Assert.Equal(Codes.ResourcesShort, MakeRefused(Put(30, 30, 1000)));
            // Unequal amounts of 30, 40 and 50 let the record check at 590 tell the three
            // resources apart.
            item_change_info made = ServerClient.Ask(ENetMsgId.accessories_make_req, Put(30, 40, 50), ENetMsgId.accessories_make_success_ack, item_change_info.UnPack);
            accessories_info boiler = made.accessories.Single();
            Assert.Equal((6101u, 30L), (boiler.acs_tid, boiler.acs_finish_make_time));
            // One drawing, item 5002, is taken along with the three resources.
            Assert.Equal(new[] { (1u, -30), (2u, -40), (3u, -50), (5002u, -1) }, made.res.Select(r => (r.tid, r.quanity)));
            Assert.Equal(Codes.AccessoryNotDone, ReceiveRefused(boiler.acs_id));
            // An id that was never made gives NoAccessoryMade, which is distinct from
            // AccessoryNotDone for one still in progress.
            Assert.Equal(Codes.NoAccessoryMade, ReceiveRefused(boiler.acs_id + 1000));
            accessories_info second = Make();
            // The boiler and the second accessory fill the two slips, so a third build is refused.
            Assert.Equal(Codes.SlipsFull, MakeRefused(Put(30, 30, 30)));

            // A speed-up finishes it at once; it is received once.
            accessories_clearcd_response fast = ServerClient.Ask(ENetMsgId.accessories_clearcd_req, new entity_id { id = boiler.acs_id },
                ENetMsgId.accessories_clearcd_success_ack, accessories_clearcd_response.UnPack);
            // The speed-up costs one of item 5004.
            Assert.Equal((5004u, -1), (fast.itemchange.res[0].tid, fast.itemchange.res[0].quanity));
            // Received straight after the speed-up, the accessory reports a finish time of 0.
            // Receiving it a second time finds nothing made.
            Assert.Equal(0, Receive(boiler.acs_id).acs_finish_make_time);
            Assert.Equal(Codes.NoAccessoryMade, ReceiveRefused(boiler.acs_id));
            // The other one, its time over, needs none.
            a.accessoryDone[second.acs_id] = DateTimeOffset.Now.ToUnixTimeSeconds() - 1;
            Receive(second.acs_id);
            // Subtracting the held amount brings drawings to zero whatever the count was. One
            // drawing is then added back for the next build.
            a.AddRes(5002, -a.Res(5002));
            Assert.Equal(Codes.NoDrawing, MakeRefused(Put(30, 30, 30)));
            a.AddRes(5002, 1);
            accessories_info third = Make();
            // Speed-up items are zeroed the same way, so the third accessory's speed-up is
            // refused.
            a.AddRes(5004, -a.Res(5004));
            Assert.Equal(Codes.NoSpeedUp, ServerClient.Refused(ENetMsgId.accessories_clearcd_req, new entity_id { id = third.acs_id }, ENetMsgId.accessories_clearcd_failed_ack));

            // The records, newest first, each with its accessory and what was put in; collected once,
            // then removed.
            build_record_info[] records = ServerClient.Ask(ENetMsgId.acs_build_record_req, new null_struct(),
                ENetMsgId.acs_build_record_success_ack, build_records.UnPack).record;
            // The three records are the boiler, the second accessory and the third.
            Assert.Equal(3, records.Length);
            build_record_info first = records.Single(r => r.uid == boiler.acs_id);
            Assert.Equal(("Smith", 6101u), (first.builderName, first.tid));
            Assert.Equal(new[] { 30, 40, 50 }, first.costRes.Select(c => c.quanity));
            // The same record is collected twice, yet Collections still holds only one, so a
            // duplicate collect adds nothing.
            for (int i = 0; i < 2; i++)
            {
                ServerClient.Ask(ENetMsgId.collect_acs_info_req, first, ENetMsgId.collect_acs_info_success_ack, data => true);
            }
            Assert.Equal(boiler.acs_id, Collections().Single().uid);
            // Removing the collection by the accessory's id leaves the list empty.
            ServerClient.Ask(ENetMsgId.remove_acs_collect_req, new entity_id { id = boiler.acs_id }, ENetMsgId.remove_acs_collect_success_ack, data => true);
            Assert.Empty(Collections());
        }
    }
}
