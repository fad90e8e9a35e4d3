using System;
using System.IO;
using System.Linq;
using Game.Config;
using NetProto.Proto;
using Newtonsoft.Json.Linq;
using Xunit;

// The home port (BuildingPortScene) reached from the hub's port button: buildings picked by a tap on
// the map (the screen points are where the port's camera shows them), repaired, built, finished at
// once for diamonds, upgraded, harvested, and an upgrade the client refuses.
public class PortTests : IDisposable
{
    private readonly string dir = PlayerRun.Install();

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    [Fact]
    public void BuildingsAreRepairedBuiltUpgradedAndHarvested()
    {
        string file = PlayerRun.NewPlayerPastTheTutorial(dir, "captain", "Nelson");

        string output = PlayerRun.InTheHub(dir, "captain",
            "click CampUI/Btn_down/Btn_port", "until Port_UI/buildingButton/button 30", "wait 2s",
            // The oil well was hit: a tap picks it and it is repaired.
            "tap 530 433", "wait 10", "click BuildingUI/BuildGroupGrid/RepairButton", "wait 1s", "print",
            // A gold store from the building list, placed and confirmed, then finished for diamonds.
            "tap 1100 650", "wait 10", "click Port_UI/buildingButton/button", "wait 2s",
            "click BuildingListUI/ScrollView/ScrollRect/ItemParent/1/itemRoot", "wait 1s",
            "click BuildingUI/ComfirmBuild/ConfirmButton", "wait 2s", "tap 700 355", "wait 10", "print",
            "click BuildingUI/BuildGroupGrid/AccelerateButton", "wait 10", "print",
            "click BuildingDetailUI/AccelerateInfo/AccelerateButton", "wait 1s", "print",
            // The gold mine's upgrade takes 20 s; its new level shows once that time has passed.
            "tap 1100 650", "wait 10", "tap 583 396", "wait 10", "click BuildingUI/BuildGroupGrid/UpgradeButton", "wait 10",
            "click BuildingDetailUI/UpgradeInfo/UpgradeButton", "wait 2s", "print",
            // The command centre's upgrade view, opened while the gold mine's upgrade runs.
            "tap 1100 650", "wait 10", "tap 812 396", "wait 10", "click BuildingUI/BuildGroupGrid/UpgradeButton", "wait 10", "print",
            "click BuildingDetailUI/CloseButton", "wait 10",
            "wait 20s", "tap 1100 650", "wait 10", "tap 583 396", "wait 10", "print",
            // What the gold mine piled up is collected.
            "tap 1100 650", "wait 10", "click BuildingUI/BubbleRoot/BubbleGrid/BubbleResource", "wait 10", "print",
            // The command centre's upgrade costs more than the port has.
            "tap 812 396", "wait 10", "click BuildingUI/BuildGroupGrid/UpgradeButton", "wait 10",
            "click BuildingDetailUI/UpgradeInfo/UpgradeButton", "wait 10", "print",
            // Back in the hub, the quick harvest of the fuel and the steel.
            "tap 1100 650", "wait 10", "click Port_UI/Title_noclose/CloseBtn", "wait 3s", "click CampUI/quick/Eye", "wait 10",
            "click QuickEnterUI/left/top/res/2", "wait 1s", "click QuickEnterUI/left/top/res/3", "wait 1s",
            "click QuickEnterUI/bg1", "wait 10", "print");

        // What each screen print shows, in order: the repair runs for 23 s; the new gold store takes
        // 45 s, 2 diamonds to finish now; the gold mine's upgrade runs; the command centre's upgrade
        // view (below); the gold mine at level 2; the harvest's gain; the refusal's tip; the hub's bar
        // after the quick harvest (below).
        string[][] shown =
        {
            new[] { "InfoPlane(Clone)/Name | text \"油井\"", "InfoPlane(Clone)/TimeText | text \"00:00:23\"" },
            new[] { "InfoPlane(Clone)/Name | text \"金库\"", "InfoPlane(Clone)/TimeText | text \"00:00:4" },
            new[] { "BuildingDetailUI/AccelerateInfo/ResNum | text \"2\"" },
            new[] { "InfoPlane(Clone)/Name | text \"金库\"", "InfoPlane(Clone)/TimeText | text \"--:--\"" },
            new[] { "InfoPlane(Clone)/Name | text \"金矿\"", "InfoPlane(Clone)/TimeText | text \"00:00:1" },
            new[] { "BuildingDetailUI/NameText | text \"指挥中心\"" },
            new[] { "InfoPlane(Clone)/Name/LVText | text \"Lv.2\"" },
            new[] { "BubbleResourceGet/root/Text | text \"+" },
            new[] { "GlobalRoot/Canvas1/ShowTipsUI/0/Text | text \"资源不足\"" },
            new[] { "GlobalRoot/Canvas/CampUI/R_resource/Res/ResourceItemUI/0/Text_in" },
        };
        string[] screens = PlayerRun.Screens(output);
        Assert.Equal(shown.Length, screens.Length);
        for (int i = 0; i < shown.Length; i++)
        {
            Assert.All(shown[i], line => Assert.Contains(line, screens[i]));
        }
        // No timer of its own runs, so its view shows no time row.
        Assert.DoesNotContain("BuildingDetailUI/AttrDescription/TimeValueText", screens[5]);
        // The refused upgrade never reaches the server.
        Assert.Single(output.Split("SEND construction_upgrade_req").Skip(1));
        // The hub's bar shows what the port's and the quick harvest left in the kept account.
        Assert.Equal(3, output.Split("RECV construction_harvest_succeed_ack").Length - 1);
        JObject res = (JObject)JObject.Parse(File.ReadAllText(file))["user"]["res"];
        string[] kept = { "gold", "fuel", "material" };
        for (int i = 0; i < kept.Length; i++)
        {
            Assert.Contains("CampUI/R_resource/Res/ResourceItemUI/" + i + "/Text_in | text \"" + res[kept[i]] + "\"", screens[9]);
        }
    }

    [Fact]
    public void AFinishedDefenceInstituteOpensTheDefenceFleetWithTheSlotsItsLevelUnlocks()
    {
        PlayerRun.NewPlayerPastTheTutorial(dir, "captain", "Nelson");

        string output = PlayerRun.InTheHub(dir, "captain",
            "click CampUI/Btn_down/Btn_port", "until Port_UI/buildingButton/button 30", "wait 2s",
            "click Port_UI/buildingButton/button", "wait 2s", "click BuildingListUI/classifyGroup/classify3", "wait 1s",
            "click BuildingListUI/ScrollView/ScrollRect/ItemParent/0/itemRoot", "wait 1s",
            "click BuildingUI/ComfirmBuild/ConfirmButton", "wait 2s", "tap 709 352", "wait 10",
            "click BuildingUI/BuildGroupGrid/AccelerateButton", "wait 10",
            "click BuildingDetailUI/AccelerateInfo/AccelerateButton", "wait 1s", "tap 1100 650", "wait 10", "print",
            "click Port_UI/rightBtns/defend", "wait 2s", "print");

        string[] screens = PlayerRun.Screens(output);
        // Miscellaneous 49 opens two of the six slots at institute level 1.
        Assert.Contains("GlobalRoot/Canvas/Port_UI/rightBtns/defend/num | text \"0/2\"", screens[0]);
        Assert.Contains("GuideTeamUI/BGGroup1/2/kapai_button_item/empty/add", screens[1]);
        Assert.DoesNotContain("GuideTeamUI/BGGroup1/3/kapai_button_item/empty/add", screens[1]);
        Assert.Contains("GuideTeamUI/BGGroup1/3/kapai_button_item/empty/lock", screens[1]);
    }

    // The port of a new player as the client keeps it: the command centre, one engineering bay (one
    // build crew) and a gold mine, with the starting stock.
    private static BuildingProfile NewPort(out BuildingProfile mine)
    {
        PlayerRun.ReadTables("ConstructionConfig", "ConstructionAttrConfig", "ConstructionCombatConfig", "ConstConfig", "TranslationConfig");
        UserManager.Instance.ClearUsersData();
        UserManager.Instance.PlayerLevel = 1;
        UserManager.Instance.AddResDic(1, 2000);
        UserManager.Instance.AddResDic(3, 2000);
        BuildingProfile hq = Building(1, 10100, 5000);
        Building(2, 10200, 2000);
        mine = Building(3, 10300, 1500);
        return hq;
    }

    private static BuildingProfile Building(ulong id, ushort type, int hp)
    {
        BuildingProfile building = new BuildingProfile(new construction_info { constructionId = id, constructionTid = type, constructionLv = 1, constructionHp = hp });
        UserManager.Instance.AddConstruction(building);
        return building;
    }

    [Fact]
    public void AnUpgradeNeedsTheResourcesAFreeCrewAndFullHealth()
    {
        BuildingController controller = new BuildingController();
        BuildingProfile mine;
        BuildingProfile hq = NewPort(out mine);

        Assert.True(controller.IsCanUpgrade(mine));
        // The command centre's level 2 costs 3000 gold and steel.
        Assert.False(controller.IsCanUpgrade(hq));
        mine.CurrentHp = 900;
        Assert.False(controller.IsCanUpgrade(mine));
        mine.CurrentHp = mine.MaxHp;
        // The one crew is busy with another building's upgrade.
        hq.UpgradeLeftTime = 60;
        Assert.False(controller.IsCanUpgrade(mine));
    }

    [Fact]
    public void StorageLimitsAndRepairCostsFollowTheTables()
    {
        BuildingController controller = new BuildingController();
        BuildingProfile mine;
        NewPort(out mine);

        // Without a gold store the limit is ConstResourceCapacity1; a finished store replaces it.
        Assert.Equal(5000, UserManager.Instance.GetGoldNumLimit());
        BuildingProfile store = Building(4, 10400, 1500);
        store.BuildTLeftime = 45;
        Assert.Equal(5000, UserManager.Instance.GetGoldNumLimit());
        store.BuildTLeftime = 0;
        Assert.Equal(8000, UserManager.Instance.GetGoldNumLimit());

        // At 60% health the repair takes (1 - 0.6) of the base 50 a resource and of 60 s (in floats, so
        // just under 20 and 24, cut to whole numbers).
        mine.CurrentHp = 900;
        Assert.Equal(new[] { 19, 19, 19 }, controller.GetRepairResNum(mine).ToArray());
        Assert.Equal(23u, mine.RepairMaxTime);
    }
}
