using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// One new account past the tutorial, made once through the login and role creation (as HubTests makes
// it) and copied for each dock test, so that each starts from the ships a new commander is given.
public class DockAccount : IDisposable
{
    public readonly string Dir = PlayerRun.Install();

    public DockAccount()
    {
        PlayerRun.Run(Dir, 3000, DockTests.Login().Concat(new[]
        {
            "until CreatRoleUI/Panel/SetName/ConfirmBtn 20",
            "type CreatRoleUI/Panel/SetName/Input Nelson",
            "click CreatRoleUI/Panel/SetName/ConfirmBtn",
            "wait 2s",
        }).ToArray());
        string file = Path.Combine(Dir, "PlayerData", "Server", "admiral.json");
        JObject account = JObject.Parse(File.ReadAllText(file));
        account["user"]["basic"]["guide_node"] = new JArray(1, 2, 3, 4);
        account["user"]["check_info"]["checkInDays"] = new JArray(Enumerable.Range(101, 7));
        File.WriteAllText(file, account.ToString());
    }

    public void Dispose()
    {
        Directory.Delete(Dir, true);
    }
}

// The dock (the warehouse's ships and their details, skills, accessories, weapons, dresses and stages;
// the dock's building, enhancing and dismantling; the repair docks) as the commander uses it from the
// hub, with the ships seeded for a new account (Fubuki, Laffey, Ajax, Prinz Eugen, Hood and two fresh
// copies). Each test is one run of the app.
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

    // The touches of the account login (EditLoginUI) and the server's confirm (ServiceUI).
    internal static string[] Login()
    {
        return new[]
        {
            "until EditLoginUI/LoginPanel/BtnLogin 60",
            "type EditLoginUI/LoginPanel/UserName/Input admiral",
            "type EditLoginUI/LoginPanel/Key/Input secret",
            "click EditLoginUI/LoginPanel/BtnLogin",
            "wait 1s",
            "click ServiceUI/Handle/ConfirmBtn",
            "until CampUI/Btn_down/Btn_port 30",
            "wait 1s",
        };
    }

    // Logs in and plays the touches, given as one string with a '; ' between commands.
    private string Play(string touches)
    {
        string[] commands = touches.Split(new[] { "; " }, StringSplitOptions.RemoveEmptyEntries);
        return PlayerRun.Run(dir, 6000, Login().Concat(commands).ToArray());
    }

    [Fact]
    public void ShipsAreListedWithTheirDetailsAndASkillAndAStageAreRaised()
    {
        string output = Play(
            "click CampUI/Btn_down/Btn_dock; wait 2s; print; click ItemParent/0/kapai_button_item; wait 2s; "
            + "print; click CharacterDetailsUI/LeftBtn/skill; wait 2s; click 40101/slotRoot/slot; wait 1s; "
            + "click upgrade/affirmButton; wait 7s; click CharacterSkillUpgradeUI/title/BackBtn; wait 2s; print; "
            + "click CharacterDetailsUI/Title/BackBtn; wait 2s; click ItemParent/3/kapai_button_item; wait 2s; "
            + "click CharacterDetailsUI/LeftBtn/peopleActive; wait 2s; click BtnItem0/empty_add/add/add_button; "
            + "wait 2s; click item/Btn; wait 1s; hold ActiveSlider/FingterBtn/img 2s; wait 2s; print");

        Assert.Contains("WarehouseUI/Capacity/TextNum | text \"7/100\"", output);
        Assert.Contains("ItemParent/0/kapai_button_item/Name_bg/NameText | text \"胡德\"", output);
        Assert.Contains("ItemParent/3/kapai_button_item/Name_bg/NameText | text \"吹雪\"", output);
        int before = output.IndexOf("skill01/state01/Name | text \"皇家荣耀 Lv.1\"");
        int after = output.IndexOf("skill01/state01/Name | text \"皇家荣耀 Lv.2\"");
        Assert.True(before > 0 && after > before, "the skill went from Lv.1 to Lv.2");
        Assert.Contains("PeoPleActiveUI/Left/name | text \"吹雪\"", output);
        Assert.Contains("PeoPleActiveUI/Left/curJie | text \"1阶\"", output);
        Assert.Contains("PeoPleActiveUI/Left/AttriGroup/101/curvalue | text \"406\"", output);
    }

    [Fact]
    public void AnAccessoryIsFittedAndEnhancedAWeaponRefittedAndADressWorn()
    {
        string output = Play(
            "click CampUI/Btn_down/Btn_dock; wait 2s; click ItemParent/0/kapai_button_item; wait 2s; "
            + "click Attachments/Items/item1/1; wait 2s; click ItemParent/1/state01; wait 2s; "
            + "click CharacterDetailsUI/LeftBtn/accessoryEnchance; wait 2s; click BTN/BtnEnhance; wait 2s; "
            + "click BTN/BtnEnhance; wait 2s; print; click CharacterDetailsUI/LeftBtn/reform; wait 2s; "
            + "click WeaponPanel/Frame/Sub; wait 2s; click Viewport/Content/2/WeaponPit; wait 1s; "
            + "click ItemParent/0/WeaponItem; wait 1s; click WeaponPit/btnFit; wait 1s; "
            + "click WeaponPanel/Title_noclose/CloseBtn; wait 2s; click btns/btnSure; wait 2s; print; "
            + "click WeaponPanel/Title_noclose/CloseBtn; wait 2s; click UINode/changeClothes/Image; wait 3s; "
            + "click Items/1/raycast; wait 1s; click downBtns/com_btn2; wait 2s; print");

        Assert.Contains("RECV accessories_fit_succeed_ack", output);
        Assert.Contains("FittingGridItem0/Normal/strLvName/strLv | text \"+2\"", output);
        Assert.Contains("WarShipFittingSlotStrUI/Res/Text_in | text \"7\"", output);
        Assert.Contains("ReformUI/WeaponPanel/Frame/resource/Text_in | text \"1976\"", output);
        Assert.Contains("SkinUI/voice/name | text \"皇家礼装\"", output);
        Assert.Contains("ShowTipsUI/0/Text | text \"换装成功\"", output);
    }

    [Fact]
    public void AShipIsDismantledAnotherEnhancedWithOneAndAnEmptyDismantleRefused()
    {
        string output = Play(
            "click CampUI/Right_btn/03; wait 2s; click DockUI/BtnGroups/4/Button_group; wait 2s; "
            + "click diban2/Button_build; wait 0.5s; print; "
            + "click ItemParent/kapai_button_item5_Dismantle_plus(Clone)/kapai_button_item; wait 2s; "
            + "click ItemParent/6/kapai_button_item; click select_ok/Button_ok; wait 2s; "
            + "click DockDismantleUI/choose; wait 0.5s; click diban2/Button_build; wait 1s; "
            + "click ToolTipBoxUI/BtnGroup/2/RightBtn; wait 2s; print; wait 2s; click ShowRewardDialogUI/CloseBtn; "
            + "wait 2s; click DockUI/BtnGroups/3/Button_group; wait 2s; click Empty/ShipBg; wait 2s; "
            + "click ItemParent/0/kapai_button_item; wait 2s; click Btns/Add; wait 2s; "
            + "click ItemParent/2/kapai_button_item; wait 1s; click select_ok/Button_ok; wait 2s; "
            + "click Btns/BtnEnhance; wait 1s; click ToolTipBoxUI/BtnGroup/2/RightBtn; wait 3s; print; "
            + "click DockUI/Title_noclose/CloseBtn; wait 2s; click CampUI/Btn_down/Btn_dock; wait 2s; print");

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
        Assert.Contains("WarehouseUI/Capacity/TextNum | text \"5/100\"", output);
    }

    [Fact]
    public void AShipIsBuiltAndAcceptedWhileADamagedOneIsRepaired()
    {
        string output = Play(
            "click CampUI/Right_btn/03; wait 2s; click ScrollRect/ItemParent/0; wait 1s; "
            + "click PutIntoInfo/Button_build; wait 1s; print; click DockUI/Title_noclose/CloseBtn; wait 2s; "
            + "click CampUI/Right_btn/05; wait 2s; click ItemParent/0/Bigkapai_group2/new_item; wait 2s; "
            + "click ItemParent/0/kapai_button_item; click select_ok/Button_ok; wait 1s; print; "
            + "click item/Button_group1; wait 13s; print; click ItemParent/1/Bigkapai_group2/new_item; wait 1s; "
            + "print; click DockRepairUI/Title_noclose/CloseBtn; wait 2s; click CampUI/Right_btn/03; wait 2s; "
            + "click ScrollRect/ItemParent/0; wait 3s; print");

        Assert.Contains("DockBuildUI/PanelOneParent/ScrollView/ScrollRect/ItemParent/0/normal/time | text \"00:00:10\"", output);
        // Ajax, short of 60 energy: 11 seconds in a repair dock.
        Assert.Contains("DockShipItemRepairUI/ScrollView/ScrollRect/ItemParent/0/kapai_button_item/Name/NameTxt | text \"阿贾克斯\"", output);
        Assert.Contains("DockRepairPopupUI/item/message_group_up/right/Text_right1 | text \"00:00:11\"", output);
        Assert.Contains("FinishPromptEffectUI/Text_prompt | text \"修理完成\"", output);
        // No ship is short of energy now: the client's own check refuses the empty dock.
        Assert.Contains("ShowTipsUI/0/Text | text \"没有需要修理的舰船\"", output);
        Assert.Contains("RECV ship_accept_succeed_ack", output);
        Assert.Contains("RecruitShipUI/ShipInfo/nameE | text \"Fubuki\"", output);
        Assert.Contains("RecruitShipUI/ShipInfo/message_left/duihuakuang/duihuakuang/jianzhong/Text_name | text \"吹雪\"", output);
    }
}
