using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json.Linq;
using Xunit;

// One new account past the tutorial, made once (PlayerRun.NewPlayerPastTheTutorial) and copied for
// each dock test, so that each starts from the ships a new commander is given.
public class DockAccount : IDisposable
{
    public readonly string Dir = PlayerRun.Install();

    public DockAccount()
    {
        PlayerRun.NewPlayerPastTheTutorial(Dir, "admiral", "Nelson");
    }

    public void Dispose()
    {
        Directory.Delete(Dir, true);
    }
}

// The dock (the warehouse's ships and their details, skills, accessories, weapons, dresses and stages;
// the dock's building, enhancing and dismantling; the repair docks) as the commander uses it from the
// hub, with the ships seeded for a new account (Fubuki, Laffey, Ajax, Prinz Eugen, Hood, two fresh
// copies, the carrier Ark Royal, and the tutorial's Yukikaze and Belfast). Each test is one run of the app.
public class DockTests : IClassFixture<DockAccount>, IDisposable
{
    private readonly string dir = Path.Combine(Path.GetTempPath(), "dock-run-" + Guid.NewGuid().ToString("N"));

    public DockTests(DockAccount account)
    {
        Copy(account.Dir, dir);
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    private static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
        {
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        }
        foreach (string sub in Directory.GetDirectories(from))
        {
            Copy(sub, Path.Combine(to, Path.GetFileName(sub)));
        }
    }

    // Fubuki at level 30 for her second stage (two copies), with seven copies of her (901 to 907)
    // besides the fresh one, in the kept account; the fresh copy.
    private static JToken SeedFubukiForHerSecondStageWithEightCopies(string kept)
    {
        JObject account = JObject.Parse(File.ReadAllText(kept));
        JArray ships = (JArray)account["user"]["warships"];
        JToken fubuki = ships.Single(w => (int)w["warshipTid"] == 1001 && (int)w["shiplv"] == 12);
        fubuki["shiplv"] = 30;
        fubuki["upstagelv"] = 1;
        JToken copy = ships.Single(w => (int)w["warshipTid"] == 1001 && (int)w["shiplv"] == 1);
        for (int i = 1; i <= 7; i++)
        {
            JToken more = copy.DeepClone();
            more["warshipId"] = 900 + i;
            more["warshipWeapons"] = new JArray();
            ships.Add(more);
        }
        File.WriteAllText(kept, account.ToString());
        return copy;
    }

    // Logs in and plays the touches, given as one string with a '; ' between commands.
    private string Play(string touches)
    {
        return PlayerRun.InTheHub(dir, "admiral", touches.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries));
    }

    [Fact]
    public void ShipsAreListedWithTheirDetailsAndASkillAndAStageAreRaised()
    {
        string output = Play(
            "click CampUI/Btn_down/Btn_dock; wait 2s; print; click ShowType/Button; wait 0.5s; click ShowTypePanel/5; wait 1s; print; "
            + "click ShowType/Button; wait 0.5s; click ShowTypePanel/0; wait 2s; click ItemParent/0/kapai_button_item; wait 2s; "
            + "click CharacterDetailsUI/left_item/renwu/Btn; wait 0.5s; print; click CharacterDetailsUI/LeftBtn/zoom_but; wait 1s; "
            + "print; click CharacterDetailsViewUI/zoom_but; wait 1s; "
            + "click CharacterDetailsUI/LeftBtn/skill; wait 2s; click 40101/slotRoot/slot; wait 1s; "
            + "click upgrade/affirmButton; wait 7s; click CharacterSkillUpgradeUI/title/BackBtn; wait 2s; print; "
            + "click CharacterDetailsUI/Title/BackBtn; wait 2s; click ItemParent/3/kapai_button_item; wait 2s; "
            + "click CharacterDetailsUI/LeftBtn/peopleActive; wait 2s; click BtnItem0/empty_add/add/add_button; "
            + "wait 2s; click item/Btn; wait 1s; hold ActiveSlider/FingterBtn/img 2s; wait 2s; print");

        Assert.Contains("WarehouseUI/Capacity/TextNum | text \"10/100\"", output);
        Assert.Contains("ItemParent/0/kapai_button_item/Name_bg/NameText | text \"胡德\"", output);
        Assert.Contains("ItemParent/3/kapai_button_item/Name_bg/NameText | text \"吹雪\"", output);
        // A filter with no ships (light carriers) shows no card and drops the mask, so clicks pass.
        string filtered = PlayerRun.Screens(output)[1];
        Assert.DoesNotContain("ItemParent/0/kapai_button_item", filtered);
        Assert.DoesNotContain("WarehouseUI/Mask", filtered);
        // A tap on Hood says one of her lines; the zoom shows her large with her description, and its
        // close returns to her details, where the skill is raised.
        Assert.Matches("CharacterDetailsUI/UINode/Voice/Text \\| text \"(胡德在此，为您效劳。|指挥官，来一杯红茶吗？)\"", output);
        Assert.Contains("CharacterDetailsViewUI/info/Info/info1 | text \"海军上将级战列巡洋舰胡德，皇家海军的荣耀。\"", output);
        int before = output.IndexOf("skill01/state01/Name | text \"皇家荣耀 Lv.1\"");
        int after = output.IndexOf("skill01/state01/Name | text \"皇家荣耀 Lv.2\"");
        Assert.True(before > 0 && after > before, "the skill went from Lv.1 to Lv.2");
        Assert.Contains("PeoPleActiveUI/Left/name | text \"吹雪\"", output);
        Assert.Contains("PeoPleActiveUI/Left/curJie | text \"1阶\"", output);
        Assert.Contains("PeoPleActiveUI/Left/AttriGroup/101/curvalue | text \"406\"", output);
    }

    [Fact]
    public void AStageTakesTheCopiesPickedAfterTheListScrolledAndNotOneTakenOffBefore()
    {
        // Eight copies in the list of six cells, the last two (906, 907) shown once it scrolls.
        string kept = Path.Combine(dir, "PlayerData", "Server", "admiral.json");
        JToken copy = SeedFubukiForHerSecondStageWithEightCopies(kept);
        // The fresh copy picked, the list scrolled past her cell, she is taken off again, 906 and 907 picked.
        string output = Play(
            "click CampUI/Btn_down/Btn_dock; wait 2s; click ItemParent/3/kapai_button_item; wait 2s; "
            + "click CharacterDetailsUI/LeftBtn/peopleActive; wait 3s; click Content/" + copy["warshipId"] + "/item/Btn; wait 1s; "
            + "drag Content/903/item/Btn -200 0; wait 1s; print; click BtnItem0/empty_add/add/add_button; wait 2s; "
            + "click Content/906/item/Btn; wait 1s; click Content/907/item/Btn; wait 1s; hold ActiveSlider/FingterBtn/img 2s; wait 2s");

        // Her cell now shows 906, not picked; the stage takes 906 and 907 and leaves her.
        Assert.Contains("Content/906/item/Btn", PlayerRun.Screens(output)[0]);
        Assert.DoesNotContain("Content/906/item/HLImg", PlayerRun.Screens(output)[0]);
        Assert.Contains("RECV warship_upgrade_stage_success_ack", output);
        JArray ships = (JArray)JObject.Parse(File.ReadAllText(kept))["user"]["warships"];
        Assert.Equal(2, (int)ships.Single(w => (int)w["shiplv"] == 30)["upstagelv"]);
        Assert.Equal(new ulong[] { (ulong)copy["warshipId"], 901, 902, 903, 904, 905 },
            ships.Where(w => (int)w["warshipTid"] == 1001 && (int)w["shiplv"] == 1).Select(w => (ulong)w["warshipId"]).ToArray());
    }

    [Fact]
    public void ACopyLockedInTheStageListMovesToItsEndAndEachCopyShowsOnceAcrossTheScroll()
    {
        string kept = Path.Combine(dir, "PlayerData", "Server", "admiral.json");
        JToken copy = SeedFubukiForHerSecondStageWithEightCopies(kept);
        // 903 picked and 901 locked in the open list, then the list scrolled to its end.
        string output = Play(
            "click CampUI/Btn_down/Btn_dock; wait 2s; click ItemParent/3/kapai_button_item; wait 2s; "
            + "click CharacterDetailsUI/LeftBtn/peopleActive; wait 3s; click Content/903/item/Btn; wait 1s; "
            + "click Content/901/item/UnLockImg; wait 1s; print; "
            + "drag Content/903/item/Btn -200 0; wait 1s; print");

        // Locked 901 sorts last: the first six cells show the fresh copy and 902 to 906, the end 907
        // and 901, each copy once.
        string shown = string.Join("\n", PlayerRun.Screens(output));
        foreach (ulong id in new ulong[] { (ulong)copy["warshipId"], 901, 902, 903, 904, 905, 906, 907 })
        {
            Assert.Single(Regex.Matches(shown, "Content/" + id + "/item/Btn\\b"));
        }
        Assert.Contains("Content/901/item/LockImg", PlayerRun.Screens(output)[1]);
        // The highlight stays with picked 903 in the cell that shows her now.
        Assert.Equal("Content/903/item/HLImg", Regex.Match(PlayerRun.Screens(output)[0], "Content/\\d+/item/HLImg").Value);
        Assert.Single(Regex.Matches(shown, "/item/HLImg"));
        Assert.Contains("RECV warchip_lock_success_ack", output);
    }

    [Fact]
    public void AShipLockedFromTheRefitListShowsAClosedLock()
    {
        string output = Play(
            "click CampUI/Btn_down/Btn_dock; wait 2s; click ItemParent/0/kapai_button_item; wait 2s; "
            + "click CharacterDetailsUI/LeftBtn/reform; wait 2s; click WeaponPanel/Frame/WeaponPitSelectMask; wait 1s; "
            + "click WeaponPanel/Frame/btn_change; wait 2s; click ItemParent/0/kapai_button_item/LockImg; wait 1s");

        // The installed app has no OutCombat_all atlas, so the log names each lock icon asked of it:
        // the ten unlocked ships' open ones, then the newly locked ship's closed one.
        Assert.Contains("RECV warchip_lock_success_ack", output);
        Assert.Equal("comm_btn_t_suo_close", Regex.Matches(output, "do not have sprite (comm_btn_t_suo_\\w+)").Last().Groups[1].Value);
    }

    [Fact]
    public void AWeaponIsRefittedADressWornAndAnAccessoryFittedAndEnhanced()
    {
        // A batch of five planes that the aircraft works finished before this login, for the carrier's resupply.
        string kept = Path.Combine(dir, "PlayerData", "Server", "admiral.json");
        JObject account = JObject.Parse(File.ReadAllText(kept));
        JToken works = account["buildings"].Single(b => (int)b["constructionTid"] == 15000);
        works["bulletlist"] = new JArray(5);
        works["bulletendtimes"] = new JArray(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60);
        File.WriteAllText(kept, account.ToString());
        ulong fighters = account["user"]["weapon_info"].Where(w => (int)w["weapontid"] == 41001).Select(w => (ulong)w["weaponid"]).Single();
        string output = Play(
            "click CampUI/Btn_down/Btn_dock; wait 2s; click ItemParent/0/kapai_button_item; wait 2s; "
            + "click CharacterDetailsUI/LeftBtn/reform; wait 2s; click WeaponPanel/Frame/Sub; wait 2s; "
            + "click Viewport/Content/2/WeaponPit; wait 1s; click ItemParent/0/WeaponItem; wait 1s; "
            + "click WeaponPit/btnFit; wait 1s; click WeaponPanel/Title_noclose/CloseBtn; wait 2s; "
            + "click btns/btnSure; wait 2s; print; click WeaponPanel/Title_noclose/CloseBtn; wait 2s; "
            + "click UINode/changeClothes/Image; wait 3s; click Items/1/raycast; wait 1s; "
            + "click downBtns/com_btn2; wait 2s; print; click SkinUI/Title/BackBtn; wait 2s; "
            + "click CharacterDetailsUI/Title/BackBtn; wait 2s; click ItemParent/7/kapai_button_item; wait 2s; "
            + "click CharacterDetailsUI/LeftBtn/reform; wait 2s; click WeaponPanel/Frame/Main; wait 2s; "
            + "click Viewport/Content/1/WeaponPit; wait 1s; click ItemParent/0/WeaponItem; wait 1s; "
            + "click WeaponPit/btnFit; wait 1s; click WeaponPanel/Title_noclose/CloseBtn; wait 2s; "
            + "click btns/btnSure; wait 2s; click WeaponPanel/Frame/Main; wait 2s; click Viewport/btn_buch; wait 2s; print; "
            + "click Viewport/btn_buch; wait 1s; print; click WeaponPanel/Title_noclose/CloseBtn; wait 2s; "
            + "click CharacterDetailsUI/Title/BackBtn; wait 2s; click ItemParent/3/kapai_button_item; wait 2s; "
            + "click Attachments/Items/item2/2; wait 2s; click ItemParent/1/state01; wait 1s; "
            + "click ToolTipBoxUI/BtnGroup/2/RightBtn; wait 2s; click CharacterDetailsUI/LeftBtn/accessoryEnchance; "
            + "wait 2s; click Content/FittingGridItem1; wait 1s; click BTN/BtnEnhance; wait 2s; "
            + "click BTN/BtnEnhance; wait 2s; print");

        // Hood's 40mm Bofors into her second slot for 24 steel.
        Assert.Contains("ReformUI/WeaponPanel/Frame/resource/Text_in | text \"1976\"", output);
        Assert.Contains("SkinUI/voice/name | text \"皇家礼装\"", output);
        Assert.Contains("ShowTipsUI/0/Text | text \"换装成功\"", output);
        // The new commander's carrier fighters into Ark Royal's air slot for 30 steel; her resupply
        // takes the five planes the works finished into her hangar of 20, then, with none left, is refused.
        Assert.Contains("ReformUI/WeaponPanel/Frame/resource/Text_in | text \"1946\"", output);
        Assert.Contains("Content/1/WeaponPit/many_planes/txt/num | text \"5\"", output);
        Assert.Matches("ShowTipsUI/\\d/Text \\| text \"舰载机不足\"", output);
        account = JObject.Parse(File.ReadAllText(kept));
        JToken air = account["user"]["warships"].Single(w => (int)w["warshipTid"] == 1006)["warshipWeapons"][0];
        Assert.Equal((fighters, 5), ((ulong)air["weaponid"], (int)air["weaponbullet"]));
        Assert.Equal(0, (int)account["user"]["res"]["bullet"]);
        // A boiler into Fubuki's engine slot, the slot enhanced twice (3 of the 10 slot parts).
        Assert.Contains("RECV accessories_fit_succeed_ack", output);
        Assert.Contains("FittingGridItem1/Normal/strLvName/strLv | text \"+2\"", output);
        Assert.Contains("WarShipFittingSlotStrUI/Res/Text_in | text \"7\"", output);
    }

    [Fact]
    public void ALockedShipIsNotOfferedForDismantlingAnotherIsDismantledOneEnhancedAndAnEmptyDismantleRefused()
    {
        string output = Play(
            "click CampUI/Btn_down/Btn_dock; wait 2s; click ItemParent/6/kapai_button_item/LockImg; wait 1s; "
            + "click WarehouseUI/Top/Close; wait 2s; "
            + "click CampUI/Right_btn/03; wait 2s; until DockUI/BtnGroups/4/Button_group 20; click DockUI/BtnGroups/4/Button_group; wait 2s; "
            + "until diban2/Button_build 20; click diban2/Button_build; wait 0.5s; print; "
            + "click ItemParent/kapai_button_item5_Dismantle_plus(Clone)/kapai_button_item; wait 2s; print; "
            + "click ItemParent/4/kapai_button_item; click select_ok/Button_ok; wait 2s; "
            + "click DockDismantleUI/choose; wait 0.5s; click diban2/Button_build; wait 1s; "
            + "click ToolTipBoxUI/BtnGroup/2/RightBtn; wait 2s; print; wait 2s; click ShowRewardDialogUI/CloseBtn; "
            + "wait 2s; click DockUI/Title_noclose/CloseBtn; wait 2s; click CampUI/Btn_down/Btn_dock; wait 2s; print; "
            + "click ItemParent/6/kapai_button_item/LockImg; wait 1s; click WarehouseUI/Top/Close; wait 2s; click CampUI/Right_btn/03; "
            + "wait 2s; click DockUI/BtnGroups/3/Button_group; wait 2s; click Empty/ShipBg; wait 2s; "
            + "click ItemParent/0/kapai_button_item; wait 2s; click Btns/Add; wait 2s; "
            + "click ItemParent/3/kapai_button_item; wait 1s; click select_ok/Button_ok; wait 2s; "
            + "click Btns/BtnEnhance; wait 1s; click ToolTipBoxUI/BtnGroup/2/RightBtn; wait 3s; print; "
            + "click DockUI/BtnGroups/6/Button_group; wait 2s; click ResearchDismantle/banmian1_dismantle/diban2/Button_build; "
            + "click ResearchDismantle/banmian1_dismantle/help_but/help_but; wait 0.5s; print; click HelpTipsUI/close_button; "
            + "click ResearchDismantle/banmian1_dismantle/diban2/ScrollView/ScrollRect/ItemParent/0/state03; wait 1.5s; "
            + "print; click ResearchShowAllAccessoriesUI/ScrollView/ScrollRect/ItemParent/0/state01; click select_OK/Button_ok; "
            + "wait 1s; click ResearchDismantle/banmian1_dismantle/diban2/ScrollView/ScrollRect/ItemParent/1/state01; wait 1s; print; "
            + "click ResearchDismantle/banmian1_dismantle/diban2/ScrollView/ScrollRect/ItemParent/0/state03; wait 1.5s; "
            + "click ResearchShowAllAccessoriesUI/ScrollView/ScrollRect/ItemParent/0/state01; click select_OK/Button_ok; "
            + "wait 1s; click ResearchDismantle/banmian1_dismantle/diban2/Button_build; wait 2s; print; "
            + "click ShowRewardDialogUI/CloseBtn; wait 1s; "
            + "click DockUI/Title_noclose/CloseBtn; wait 2s; click CampUI/Btn_down/Btn_dock; wait 2s; print");

        // Belfast, locked from the warehouse, is not offered for dismantling (Fubuki moves up); she is
        // unlocked from the warehouse before the enhancement.
        string[] screens = PlayerRun.Screens(output);
        Assert.DoesNotContain("贝尔法斯特", screens[1]);
        Assert.Contains("DockShipItemUI/ScrollView/ScrollRect/ItemParent/4/kapai_button_item/Name/NameTxt | text \"吹雪\"", screens[1]);
        Assert.Contains("ItemParent/6/kapai_button_item/Name_bg/NameText | text \"贝尔法斯特\"", screens[3]);
        Assert.Equal(2, output.Split("RECV warchip_lock_success_ack").Length - 1);
        Assert.DoesNotContain("\"warship_lock\": true", File.ReadAllText(Path.Combine(dir, "PlayerData", "Server", "admiral.json")));
        // The empty dismantle is refused by the client's own check, before any request.
        int refused = output.IndexOf("ShowTipsUI/0/Text | text \"请先选择要拆解的舰船\"");
        Assert.True(refused > 0 && refused < output.IndexOf("SEND warship_disintegration_req"));
        // Fubuki (level 1) with her weapons: 30 gold, 24 fuel, 36 + 28 steel.
        Assert.Contains("CostRes/icon_resource3/Text | text \"64\"", output);
        Assert.Contains("RECV warship_disintegration_success_ack", output);
        Assert.Contains("ShowRewardDialogUI/Cards/cards_Single/05/items(Clone)/text_num | text \"64\"", output);
        // Hood takes in Ajax (level 1, 3 stars): 108 enhancement points, her armour up.
        Assert.Contains("One/Selected/Up/Name | text \"胡德\"", output);
        Assert.Contains("One/Selected/Up/expUp/num1 | text \"108\"", output);
        Assert.Contains("One/Selected/Up/Info/4/CurNum | text \"181\"", output);
        Assert.Contains("WarehouseUI/Capacity/TextNum | text \"8/100\"", output);
        // The accessory dismantle tab: its help, the accessories not fitted to pick from, and a boiler
        // dismantled: the client's own check refuses the empty one, then it leaves the store for its
        // return (2 parts, 100 gold).
        Assert.Contains("ResearchDismantle/HelpTipsUI/Scroll View/Viewport/Content/Text_wenben | text \"拆解配件回收资源，已装备的配件不能拆解\"", output);
        Assert.Matches("ShowTipsUI/\\d/Text \\| text \"请先选择要拆解的配件\"", output);
        Assert.Contains("ResearchShowAllAccessoriesUI/ScrollView/ScrollRect/ItemParent/2/state01/name/txt | text \"九一式穿甲弹\"", output);
        // The boiler picked, then taken off again: its yield is no longer counted.
        Assert.Contains("CostRes/icon_resource2/resNum2 | text \"_ _\"", screens[7]);
        Assert.Contains("RECV accessories_disintegration_success_ack", output);
        Assert.Contains("items(Clone)/text_num_name | text \"舰装零件\"", output);
        JObject kept = JObject.Parse(File.ReadAllText(Path.Combine(dir, "PlayerData", "Server", "admiral.json")));
        Assert.Equal(new[] { 23101, 23102 }, kept["user"]["accessories"].Select(a => (int)a["acs_tid"]).ToArray());
        Assert.Equal(2, (int)kept["user"]["items"].Single(i => (int)i["tid"] == 23004)["quanity"]);
    }

    [Fact]
    public void ShipsAreBuiltByBatchAndAloneRecordedSpedUpAndAcceptedAndADamagedOneIsRepaired()
    {
        string output = Play(
            "click CampUI/Right_btn/03; wait 2s; click DockBuildUI/PanelOneParent/Button_buildNum; wait 1s; "
            + "drag right/resource/icon1/slide/Slider 35 0; wait 1s; drag right/resource/icon1/slide/Slider 4 0; wait 1s; "
            + "click right/choose/3; wait 1s; click right/choose/3; wait 1s; "
            + "click right/btn1/btnCreat; wait 1s; print; click right/choose/2; wait 1s; print; "
            + "click right/btn1/btnCreat; wait 1s; print; click DockBuildUI/PanelOneParent/Button_complete; wait 1s; "
            + "click ScrollRect/ItemParent/0; wait 1s; click PutIntoInfo/Button_build; wait 1s; print; "
            + "click ScrollRect/ItemParent/0; wait 1s; click ToolTipBoxUI/BtnGroup/2/RightBtn; wait 1s; "
            + "click ScrollRect/ItemParent/2; wait 0.5s; print; click ToolTipBoxUI/BtnGroup/2/LeftBtn; wait 0.5s; "
            + "click DockUI/BtnGroups/1/Button_group; click DockUI/BtnGroups/4/Button_group; wait 1s; "
            + "click DockBuildUI/PanelOneParent/Button_buildNum; wait 1s; click right/btn2/btnRecord; wait 1s; print; "
            + "click Content/0/Content/icon_shoucang; wait 0.5s; click biaoqian_group/Toggle2; wait 0.5s; print; "
            + "click Content/0/Content/icon_shoucang; wait 0.5s; print; click biaoqian_group/close_item; wait 0.5s; "
            + "click DockBuildNumUI/Title_noclose/CloseBtn; wait 1s; print; click DockUI/Title_noclose/CloseBtn; wait 2s; "
            + "click CampUI/Right_btn/05; wait 2s; click ItemParent/0/Bigkapai_group2/new_item; wait 2s; "
            + "click ItemParent/0/kapai_button_item; click select_ok/Button_ok; wait 1s; print; "
            + "click item/Button_group1; wait 13s; print; click ItemParent/1/Bigkapai_group2/new_item; wait 1s; "
            + "print; click DockRepairUI/Title_noclose/CloseBtn; wait 2s; click CampUI/Right_btn/03; wait 2s; "
            + "click ScrollRect/ItemParent/0; wait 3s; print; click DockUI/BtnGroups/5/Button_group; wait 2s; print");

        string[] screens = PlayerRun.Screens(output);
        // The gold slider dragged to its fifth step (450 a ship; the screen takes no step while its arrows still
        // move, so the finger moves on once they stand). Three slips of the four offered, two open: the server
        // refuses the batch, and two then go. A second tap on the chosen slip changes nothing and
        // leaves the slips and the build button answering.
        Assert.Contains("DockBuildNumUI/left/num1 | text \"1350\"", screens[0]);
        Assert.Contains("ShowTipsUI/0/Text | text \"舰船正在进行其他工作\"", screens[0]);
        Assert.Contains("DockBuildNumUI/left/num1 | text \"900\"", screens[1]);
        Assert.Contains("DockBuildUI/PanelOneParent/ScrollView/ScrollRect/ItemParent/1/normal/time | text \"00:00:10\"", screens[2]);
        // Both finished for one quick-build item, then one built alone on a slip of her own.
        Assert.Contains("RECV batch_complete_success_ack", output);
        Assert.Contains("DockBuildUI/PanelOneParent/ScrollView/ScrollRect/ItemParent/0/normal/time | text \"00:00:10\"", screens[3]);
        // Sped up two seconds into her ten for the other quick-build item: done at once.
        Assert.Contains("DockBuildUI/PanelOneParent/ScrollView/ScrollRect/ItemParent/0/normal/confirm | text \"建造完成\"", screens[4]);
        // A locked slip asks for its 100 diamonds first; cancelled, nothing is spent.
        Assert.Contains("ToolTipBoxUI/MessageGroup/2/Text | text \"花费100钻石解锁槽位？\"", screens[4]);
        string kept = File.ReadAllText(Path.Combine(dir, "PlayerData", "Server", "admiral.json"));
        Assert.Contains("\"shipslotnum\": 2", kept);
        Assert.Contains("\"diamondtoken\": 100", kept);
        // The records, newest first: hers (30 of each), then the batch's two; 900 + 30 gold gone.
        Assert.Contains("DockBuildNumUI/R_resource/Res/ResourceItemUI/0/Text_in | text \"1070\"", screens[5]);
        Assert.Contains("Content/0/Resources/icon_jinbi/Text_number1 | text \"30\"", screens[5]);
        Assert.Contains("Content/2/BuilderName | text \"Nelson\"", screens[5]);
        Assert.Contains("Content/2/Resources/icon_jinbi/Text_number1 | text \"450\"", screens[5]);
        Assert.Contains("Content/2/Content/Ship/Name | text \"吹雪\"", screens[5]);
        // Hers collected shows alone under the collections, then leaves them.
        Assert.Contains("Content/0/Content/icon_shoucang_active | image record_collect_on", screens[6]);
        Assert.DoesNotContain("Content/1/BuilderName", screens[6]);
        Assert.DoesNotContain("Content/0/BuilderName", screens[7]);
        // A tap on the dismantle tab while the build tab's animation runs switches nothing: back from
        // the records, the dock still shows the build tab.
        Assert.Contains("DockUI/Build/DockBuildUI/PanelOneParent/Button_buildNum", screens[8]);
        Assert.DoesNotContain("DockDismantleUI", screens[8]);
        // Both quick-build items used, the batch's and hers.
        Assert.Contains("ResearchBuild/inform_item/Text_CreateNum | text \"0\"", screens[screens.Length - 1]);
        // Ajax, short of 60 energy: 11 seconds in a repair dock.
        Assert.Contains("DockShipItemRepairUI/ScrollView/ScrollRect/ItemParent/0/kapai_button_item/Name/NameTxt | text \"阿贾克斯\"", output);
        Assert.Contains("DockRepairPopupUI/item/message_group_up/right/Text_right1 | text \"00:00:11\"", output);
        Assert.Contains("FinishPromptEffectUI/Text_prompt | text \"修理完成\"", output);
        // No ship is short of energy now: the client's own check refuses the empty dock.
        Assert.Matches("ShowTipsUI/\\d/Text \\| text \"没有需要修理的舰船\"", output);
        Assert.Contains("RECV ship_accept_succeed_ack", output);
        Assert.Contains("RecruitShipUI/ShipInfo/nameE | text \"Fubuki\"", output);
        Assert.Contains("RecruitShipUI/ShipInfo/message_left/duihuakuang/duihuakuang/jianzhong/Text_name | text \"吹雪\"", output);
    }
}

// The server stand-in's dock rules, asked over the client's own link (ServerClient) by a new player made
// in this process, the kept ships looked at on the server's side.
public class DockServerTests : IDisposable
{
    private readonly ServerClient client = new ServerClient(Installer.FindPlayerFolder());
    private readonly Account player;

    public DockServerTests()
    {
        client.NewPlayer("rules", "Nelson");
        player = Accounts.Find("rules");
    }

    public void Dispose()
    {
        client.Dispose();
    }

    // Sends the request and waits for one more of reply or refusal; whether it was the reply.
    private bool Ask(ENetMsgId request, NetBase body, ENetMsgId reply, ENetMsgId refusal)
    {
        int before = client.Received.Count(id => id == reply || id == refusal);
        NetCore.Instance.Send(request, body);
        ServerClient.Run(() => client.Received.Count(id => id == reply || id == refusal) > before);
        return client.Received.Last(id => id == reply || id == refusal) == reply;
    }

    private warship_info Ship(int tid, int level)
    {
        return player.user.warships.First(w => w.warshipTid == tid && w.shiplv == level);
    }

    [Fact]
    public void ShipsGivenUpForEnhanceOrDismantleAreNeitherLockedNorInAFleetNorTheShipItselfAndLeaveTheirWeapons()
    {
        warship_info hood = Ship(1005, 20), fubuki = Ship(1001, 12), copy = Ship(1001, 1), ajax = Ship(1003, 1);
        copy.warship_lock = true;
        Assert.False(Ask(ENetMsgId.warship_disintegration_req, new remove_warship { ids = new[] { copy.warshipId, ajax.warshipId } },
            ENetMsgId.warship_disintegration_success_ack, ENetMsgId.warship_disintegration_fail_ack));
        Assert.False(Ask(ENetMsgId.warship_evolution_req, new warship_evolution_info { id = hood.warshipId, type = new[] { hood.warshipId } },
            ENetMsgId.warship_evolution_succeed_ack, ENetMsgId.warship_evolution_faild_ack));
        // Fubuki (level 12) is in the first fleet.
        Assert.False(Ask(ENetMsgId.warship_evolution_req, new warship_evolution_info { id = hood.warshipId, type = new[] { fubuki.warshipId } },
            ENetMsgId.warship_evolution_succeed_ack, ENetMsgId.warship_evolution_faild_ack));
        Assert.Equal(10, player.user.warships.Length);
        Assert.Equal(0f, hood.warshipEvolutionExp);

        // Dismantled without her weapons: Fubuki's returns (36 steel), her 3 weapons to the warehouse.
        copy.warship_lock = false;
        int steel = player.Res(3), weapons = player.user.weapon_info.Length;
        Assert.True(Ask(ENetMsgId.warship_disintegration_req, new remove_warship { ids = new[] { copy.warshipId } },
            ENetMsgId.warship_disintegration_success_ack, ENetMsgId.warship_disintegration_fail_ack));
        Assert.Null(player.Ship(copy.warshipId));
        Assert.Equal(steel + 36, player.Res(3));
        Assert.Equal(weapons + 3, player.user.weapon_info.Length);

        // Hood takes in Ajax (3 stars): 3^2 * (1^-0.5 + 10 / 1 + 1) = 108 points; Ajax's weapons to the warehouse.
        Assert.True(Ask(ENetMsgId.warship_evolution_req, new warship_evolution_info { id = hood.warshipId, type = new[] { ajax.warshipId } },
            ENetMsgId.warship_evolution_succeed_ack, ENetMsgId.warship_evolution_faild_ack));
        Assert.Equal(108f, hood.warshipEvolutionExp);
        Assert.Null(player.Ship(ajax.warshipId));
        Assert.Equal(weapons + 6, player.user.weapon_info.Length);

        // Out of her fleet, dismantled with her weapons: 36 steel and her weapons' 10 + 12 + 6.
        player.user.teams = new team_info[0];
        Assert.True(Ask(ENetMsgId.warship_disintegration_req, new remove_warship { ids = new[] { fubuki.warshipId }, isremoveweapon = true },
            ENetMsgId.warship_disintegration_success_ack, ENetMsgId.warship_disintegration_fail_ack));
        Assert.Equal(steel + 36 + 36 + 28, player.Res(3));
        Assert.Equal(weapons + 6, player.user.weapon_info.Length);
    }

    [Fact]
    public void RepairsTakeTheClientsTimeAndCostOnlyShipsShortOfEnergyAndAToolEndsOne()
    {
        warship_info hood = Ship(1005, 20), ajax = Ship(1003, 10);
        Assert.False(Ask(ENetMsgId.warship_repair_req, new entity_id_array { ids = new[] { hood.warshipId } },
            ENetMsgId.warship_repair_succeed_ack, ENetMsgId.warship_repair_faild_ack));
        Assert.False(Ask(ENetMsgId.warship_clearcd_req, new warship_clearcd_info { id = ajax.warshipId, type = 3 },
            ENetMsgId.warship_clearcd_succeed_ack, ENetMsgId.warship_clearcd_faild_ack));
        Assert.Equal(3, player.Res(5005));

        // 60 energy short at level 10: 60 * 0.003 * 1.1 * 60 = 11.88 s; 60 * (1 + 100 * 0.01) = 120 resource.
        int gold = player.Res(1), fuel = player.Res(2), steel = player.Res(3);
        Assert.True(Ask(ENetMsgId.warship_repair_req, new entity_id_array { ids = new[] { ajax.warshipId } },
            ENetMsgId.warship_repair_succeed_ack, ENetMsgId.warship_repair_faild_ack));
        Assert.Equal(11, ajax.warshipRepairTime);
        Assert.Equal(new[] { gold - 60, fuel - 36, steel - 24 }, new[] { player.Res(1), player.Res(2), player.Res(3) });
        Assert.False(Ask(ENetMsgId.warship_repair_req, new entity_id_array { ids = new[] { ajax.warshipId } },
            ENetMsgId.warship_repair_succeed_ack, ENetMsgId.warship_repair_faild_ack));

        Assert.True(Ask(ENetMsgId.warship_clearcd_req, new warship_clearcd_info { id = ajax.warshipId, type = 3 },
            ENetMsgId.warship_clearcd_succeed_ack, ENetMsgId.warship_clearcd_faild_ack));
        Assert.Equal(2, player.Res(5005));
        Assert.Equal(100u, ajax.shipEnergy);
        Assert.Equal(0, ajax.warshipRepairTime);
        Assert.Empty(player.repairEnds);
    }
}
