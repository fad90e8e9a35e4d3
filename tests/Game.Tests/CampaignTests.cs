using System;
using System.IO;
using System.Linq;
using GameServer;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json.Linq;
using Xunit;

// Fleets, the campaign and its battle, and the auto-sortie as a player past the tutorial meets them
// from the hub (the host with a touch file, one account made for the class and put back before each
// test), then the server stand-in's rules for fleets, sorties and auto-sorties, asked through the
// client's own link in this process.
public class CampaignTests : IClassFixture<CampaignTests.Player>
{
    private const string Name = "admiral";

    public class Player : IDisposable
    {
        public readonly string Dir = PlayerRun.Install();
        public readonly string File;
        public readonly string Fresh;

        public Player()
        {
            File = PlayerRun.NewPlayerPastTheTutorial(Dir, Name, "Nelson");
            Fresh = System.IO.File.ReadAllText(File);
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }

    private readonly Player player;

    public CampaignTests(Player player)
    {
        this.player = player;
        File.WriteAllText(player.File, player.Fresh);
    }

    [Fact]
    public void FleetTwoTakesShipsOfNoOtherFleetAndAFormation()
    {
        string[] screens = PlayerRun.Screens(PlayerRun.InTheHub(player.Dir, Name,
            "click CampUI/Right_btn/02", "until FormationTeamUI/BGGroup1/1/kapai_button_item/Button 20", "wait 1s", "print",
            "click Viewport/Content/2/Button_group", "wait 1s",
            "click FormationTeamUI/BGGroup1/1/kapai_button_item/Button", "wait 2s",
            "click ItemParent/1/kapai_button_item", "wait 1s", "print",
            "click ItemParent/5/kapai_button_item", "wait 2s",
            "click FormationTeamUI/BGGroup1/2/kapai_button_item/Button", "wait 2s",
            "click ItemParent/7/kapai_button_item", "wait 2s",
            "click ChooseFormationUI/zhenxing2", "wait 1s", "print"));

        // Fleet 1 as the account starts: Hood leads.
        Assert.Contains("FormationTeamUI/BGGroup1/1/kapai_button_item/Name_bg/NameText | text \"胡德\"", screens[0]);
        // Hood sails in fleet 1 already.
        Assert.Contains("ShowTipsUI/0/Text | text \"该舰船已在其他舰队中\"", screens[1]);

        JObject account = JObject.Parse(File.ReadAllText(player.File));
        JToken two = account["user"]["teams"].Single(t => (int)t["teamNo"] == 2);
        long[] ships = two["warshipConfig"].Select(c => (long)c["warshipId"]).ToArray();
        long[] one = account["user"]["teams"].Single(t => (int)t["teamNo"] == 1)["warshipConfig"].Select(c => (long)c["warshipId"]).ToArray();
        // Two ships picked, neither of fleet 1; the second formation.
        Assert.Equal(2, ships.Distinct().Count());
        Assert.Empty(ships.Intersect(one));
        Assert.Equal(1, (int)two["formationNo"]);
    }

    [Fact]
    public void TheLevelsRecordSailsByItselfThenASortieFightsItsBattleToVictory()
    {
        // 1-2's record as its first clear would leave it: three points in five seconds for 40 gold and
        // 30 fuel. 1-1's goals are met, which opens 1-2, but 1-1 has no record yet.
        JObject account = JObject.Parse(File.ReadAllText(player.File));
        account["disciplines"]["disciplineinfos"] = JArray.FromObject(new[] { new
        {
            DisciplineLevelid = 10102, DisciplineTeamId = 1, DisciplineTime = 5,
            DisciplineItem = new[] { new { tid = 1, quanity = 40 }, new { tid = 2, quanity = 30 } },
            DisciplinePath = new[] { 1010201, 1010202, 1010203 }, DisciplineEndTime = 0,
            DisciplineQiangdu = 1200.0, DisciplineShipCostEnergy = 12,
        } });
        account["missionTasks"]["type"] = JArray.FromObject(new[] { new
        {
            id = 10101, type = new[] { new { id = 1010101, progress = 3 }, new { id = 1010102, progress = 1 } },
        } });
        File.WriteAllText(player.File, account.ToString());
        string[] campaign = { "click CampUI/Right_btn/01", "wait 1s", "click SallyUI/View/Campaign", "until LevelChapterUI/levelList/10101 20" };
        string[] toLevel = campaign.Append("click LevelChapterUI/levelList/10102").ToArray();

        // The auto-sortie comes first, with no battle before it in this run of the program.
        string output = PlayerRun.InTheHub(player.Dir, Name, toLevel.Concat(new[]
        {
            "until ChapterLevelInfoUI/Btns/btn_start_zl 10", "wait 1s", "print",
            "click ChapterLevelInfoUI/Btns/btn_start_zl", "wait 1s",
            "click ZiLvUI/Center/btns/btn_0", "until BattleFormationUI/banmian1/ButtonBuShu 10", "wait 1s",
            "click BattleFormationUI/banmian1/ButtonBuShu", "wait 2s", "print",
            "click ZiLvUI/Center/btn_start_zl", "wait 1s", "print",
            "until ZilvEndingUI/closeButton 20", "wait 4s", "print",
            "click ZilvEndingUI/closeButton", "wait 1s", "click ChapterLevelInfoUI/Title/CloseBtn", "wait 1s",
            "click LevelChapterUI/title/closeButton", "until CampUI/Btn_down/Btn_port 30", "wait 1s",
        }).Concat(campaign).Concat(new[]
        {
            "click LevelChapterUI/levelList/10101", "until ChapterLevelInfoUI/Btns/btn_go 10", "wait 1s",
            "click ChapterLevelInfoUI/Btns/btn_go", "wait 2s",
            "click CampaignPointUI/PointParent/1010101", "until BattleFormationUI/banmian1/ButtonBuShu 10",
            "click Viewport/Content/2/Button_group", "wait 1s", "click BattleFormationUI/banmian1/ButtonBuShu", "wait 1s", "print",
            "click Viewport/Content/1/Button_group", "wait 1s", "click BattleFormationUI/banmian1/ButtonBuShu", "wait 2s", "print",
            "click CampaignPointUI/PointParent/1010102", "until BattleUI/view 30", "wait 2s", "print",
            // Paused, the battle's clock stands while its dialog is up; going on starts it again.
            "click BattleUI/combat_rightup/Pause/pauseBtn", "wait 2s", "print",
            "click ToolTipBoxUI/BtnGroup/2/RightBtn", "wait 2s", "print",
            "until BattleEndingUI/closeButton 60", "wait 6s", "print",
            "click BattleEndingUI/closeButton", "wait 2s", "print",
            // On to the level's end, its first clear: the fleet comes home to the level list, and the
            // level offers its auto-sortie at once; it is started, then called back.
            "click ShowRewardDialogUI/CloseBtn", "until CampaignPointUI/Close/CloseBtn 30", "wait 1s",
            "click CampaignPointUI/PointParent/1010103", "until BattleUI/view 30", "until BattleEndingUI/closeButton 60", "wait 2s",
            "click BattleEndingUI/closeButton", "wait 2s", "click ShowRewardDialogUI/CloseBtn",
            "until LevelChapterUI/levelList/10101 30", "click LevelChapterUI/levelList/10101",
            "until ChapterLevelInfoUI/Btns/btn_start_zl 10", "wait 1s", "print",
            "click ChapterLevelInfoUI/Btns/btn_start_zl", "wait 1s",
            "click ZiLvUI/Center/btns/btn_0", "until BattleFormationUI/banmian1/ButtonBuShu 10", "wait 1s",
            "click BattleFormationUI/banmian1/ButtonBuShu", "wait 2s", "click ZiLvUI/Center/btn_start_zl", "wait 1s", "print",
            "click ChapterLevelInfoUI/Btns/btn_stop_zl/btn", "wait 1s", "click ChapterLevelInfoUI/Title/CloseBtn", "wait 1s",
            // Then 1-2's record sails, and its report comes before the hub is seen again.
            "click LevelChapterUI/levelList/10102", "until ChapterLevelInfoUI/Btns/btn_go 10", "wait 1s", "click ChapterLevelInfoUI/Btns/btn_go",
            "until CampaignPointUI/Close/CloseBtn 10", "wait 1s", "click CampaignPointUI/Close/CloseBtn",
            "until LevelChapterUI/levelList/10102 10", "wait 1s", "click LevelChapterUI/levelList/10102",
            "until ChapterLevelInfoUI/Btns/btn_start_zl 10", "wait 1s",
            "click ChapterLevelInfoUI/Btns/btn_start_zl", "wait 1s",
            "click ZiLvUI/Center/btns/btn_0", "until BattleFormationUI/banmian1/ButtonBuShu 10", "wait 1s",
            "click BattleFormationUI/banmian1/ButtonBuShu", "wait 2s",
            "click ZiLvUI/Center/btn_start_zl", "until ZilvEndingUI/closeButton 20", "wait 4s",
            "click ZilvEndingUI/closeButton", "wait 1s", "click ChapterLevelInfoUI/Title/CloseBtn", "wait 1s",
            "click LevelChapterUI/title/closeButton", "until CampUI/Btn_down/Btn_port 30", "wait 2s", "print",
            "click CampUI/Right_btn/02", "until FormationTeamUI/Title_noclose/CloseBtn 20", "wait 1s",
            "click FormationTeamUI/Title_noclose/CloseBtn", "until CampUI/Btn_down/Btn_port 20", "wait 2s", "print",
        }).ToArray());
        string[] screens = PlayerRun.Screens(output);

        // The level: its goals and the auto-sortie start offered by the record.
        Assert.Contains("ChapterLevelInfoUI/Left/Title/text | text \"群岛水道\"", screens[0]);
        Assert.Contains("ChapterLevelInfoUI/Left/Goals/1/txt | text \"击沉任意敌舰4艘\"", screens[0]);
        Assert.Contains("ChapterLevelInfoUI/Btns/btn_start_zl", screens[0]);
        // The auto-sortie: the record and the fleet, then under way, then its report: each ship's level
        // and the experience its three points' five enemies gave, as the server keeps them.
        Assert.Contains("ZiLvUI/Center/Text/text_title | text \"群岛水道  1-2\"", screens[1]);
        Assert.Contains("ZiLvUI/Center/Text/text_wzxh | text \"40\"", screens[1]);
        Assert.Contains("ZiLvUI/Center/btns/btn_0 | image head_max_1005", screens[1]);
        Assert.Contains("ChapterLevelInfoUI/Btns/btn_stop_zl/btn | image campaign_btn_stop", screens[2]);
        string report = "ZilvEndingUI/Victory/shipInfoList/";
        Assert.Contains(report + "shipInfo1/info/name | text \"胡德\"", screens[3]);
        Assert.Contains(report + "shipInfo1/info/levelText | text \"Lv.20\"", screens[3]);
        Assert.Contains(report + "shipInfo1/info/under/exp/valueText | text \"+100\"", screens[3]);
        Assert.Contains(report + "shipInfo4/info/name | text \"拉菲\"", screens[3]);
        Assert.Contains(report + "shipInfo4/info/under/exp/valueText | text \"+100\"", screens[3]);
        Assert.Contains("ChapterLevelInfoUI/Btns/btn_start_zl", screens[3]);
        // Fleet 2 has no ships to sail with; no box stands over the map.
        Assert.Contains("ShowTipsUI/0/Text | text \"舰队中没有舰船\"", screens[4]);
        Assert.DoesNotContain("ToolTipBoxUI", screens[4]);
        // The resource bar rolls up to what the auto-sortie brought back: 80 gold and 50 fuel.
        Assert.Contains("CampaignPointUI/Res/CloneRes/ResourceItemUI/0/Text_in | text \"2080\"", screens[5]);
        Assert.Contains("CampaignPointUI/Res/CloneRes/ResourceItemUI/0/Text_out | text \"+80\"", screens[5]);
        Assert.Contains("CampaignPointUI/Res/CloneRes/ResourceItemUI/1/Text_max | text \"/5000\"", screens[5]);
        // The battle on the engine stand-in: the fleet's cards.
        Assert.Contains("=== screen: scene PVEScene", output);
        Assert.Contains("card_group", screens[6]);
        // The top right panel and auto after the tutorial; the pause dialog and its buttons.
        Assert.Contains("BattleUI/combat_rightup/Pause/pauseBtn | image battle_btn_pause", screens[6]);
        Assert.Contains("BattleUI/automateBattle/Pause/automateBtn | image battle_btn_auto", screens[6]);
        Assert.Contains("ToolTipBoxUI/MessageGroup/2/Text | text \"战斗已暂停。撤退将结束本场战斗并判定为失败，是否撤退？\"", screens[7]);
        Assert.Contains("ToolTipBoxUI/BtnGroup/2/LeftBtn/Text | text \"撤退\"", screens[7]);
        Assert.Contains("ToolTipBoxUI/BtnGroup/2/RightBtn/Text | text \"继续\"", screens[7]);
        Assert.Equal(Clock(screens[6]), Clock(screens[7]));
        Assert.DoesNotContain("ToolTipBoxUI", screens[8]);
        Assert.NotEqual(Clock(screens[7]), Clock(screens[8]));
        // Won: the commander at level 1 with 60 of the 100 the next level needs, no level-up; the ships
        // with what the server gave.
        Assert.Contains("BattleEndingUI/Victory/title/userInfo/name | text \"Nelson\"", screens[9]);
        Assert.Contains("BattleEndingUI/Victory/title/userInfo/level/valueText | text \"Lv.1\"", screens[9]);
        Assert.Contains("BattleEndingUI/Victory/title/userInfo/exp/valueText | text \"+60\"", screens[9]);
        Assert.DoesNotContain("userInfo/levelUp", screens[9]);
        Assert.Contains("BattleEndingUI/Victory/shipInfoList/shipInfo1/info/name | text \"胡德\"", screens[9]);
        Assert.Contains("shipInfo1/info/under/exp/valueText | text \"+40\"", screens[9]);
        Assert.Contains("ShowRewardDialogUI", screens[10]);
        // Right after 1-1's first clear its level offers the auto-sortie, which starts.
        Assert.Contains("ChapterLevelInfoUI/Left/Title/text | text \"港口外海\"", screens[11]);
        Assert.Contains("ChapterLevelInfoUI/Btns/btn_start_zl", screens[11]);
        Assert.Contains("ChapterLevelInfoUI/Btns/btn_stop_zl/btn | image campaign_btn_stop", screens[12]);

        account = JObject.Parse(File.ReadAllText(player.File));
        JToken[] records = account["disciplines"]["disciplineinfos"].ToArray();
        Assert.Equal(new[] { 10102, 10101 }, records.Select(r => (int)r["DisciplineLevelid"]));
        Assert.All(records, r => Assert.Equal(0, (long)r["DisciplineEndTime"]));
        Assert.Equal(new[] { 1010101, 1010102, 1010103 }, records[1]["DisciplinePath"].Select(p => (int)p));
        Assert.False((bool)account["user"]["teams"].Single(t => (int)t["teamNo"] == 1)["IsDiscipline"]);
        Assert.Contains(3, account["user"]["missions"].Single(m => (int)m["id"] == 10101)["pointRecord"].Select(p => (int)p));
        Assert.Equal(120, (int)account["user"]["basic"]["playerRiseExp"]);
        // Hood: 100 from each of the run's two auto-sorties of 1-2 and 40 from each battle.
        Assert.Equal(280, (int)account["user"]["warships"].Single(w => (int)w["warshipTid"] == 1005)["warshipExp"]);
        // Back in the hub after the battle and that auto-sortie, and again after the fleet screen: the
        // bar, built new, shows gold, fuel and steel as the account keeps them, with their icons.
        JToken res = account["user"]["res"];
        string bar = "CampUI/R_resource/Res/ResourceItemUI/";
        foreach (string hub in new[] { screens[13], screens[14] })
        {
            Assert.Contains(bar + "0/icon_resource | image jinbi_s", hub);
            Assert.Contains(bar + "0/Text_in | text \"" + (int)res["gold"] + "\"", hub);
            Assert.Contains(bar + "1/icon_resource | image ranyou_s", hub);
            Assert.Contains(bar + "1/Text_in | text \"" + (int)res["fuel"] + "\"", hub);
            Assert.Contains(bar + "2/icon_resource | image gangcai_s", hub);
            Assert.Contains(bar + "2/Text_in | text \"" + (int)res["material"] + "\"", hub);
        }
        Assert.DoesNotContain("FormatException", output);
    }

    // The battle's clock on a printed screen: the lines of BattleUI's countdown digits.
    private static string Clock(string screen)
    {
        return string.Join("\n", screen.Split('\n').Where(line => line.Contains("countdown/Text")));
    }

    // The rules, asked in this process by a new player of the real content (player/tables).
    private static ServerClient NewPlayer(string name)
    {
        ServerClient client = new ServerClient(Installer.FindPlayerFolder());
        client.NewPlayer(name, name);
        return client;
    }

    private static int Refused(ENetMsgId request, NetBase body, ENetMsgId replyId)
    {
        return replyId == ENetMsgId.error_ack
            ? ServerClient.Ask(request, body, replyId, error_index.UnPack).code
            : ServerClient.Ask(request, body, replyId, error_info.UnPack).code;
    }

    private static team_info Fleet(byte teamNo, params ulong[] ships)
    {
        return new team_info
        {
            teamNo = teamNo,
            warshipConfig = ships.Select((id, i) => new warship_config { warshipId = id, position = (byte)(i + 1) }).ToArray(),
        };
    }

    [Fact]
    public void AShipSailsInOneFleetOnlyButMayAlsoDefendThePort()
    {
        using (NewPlayer("fleets"))
        {
            Account a = Accounts.Find("fleets");
            ulong hood = a.user.teams.Single(t => t.teamNo == 1).warshipConfig[0].warshipId;
            ulong spare = a.user.warships.Select(w => w.warshipId).First(id => a.user.teams.All(t => t.warshipConfig.All(c => c.warshipId != id)));

            Assert.Equal(Codes.ShipInAnotherFleet, Refused(ENetMsgId.team_set_req, Fleet(2, spare, hood), ENetMsgId.team_set_faild_ack));
            Assert.Equal(Codes.NoSuchShip, Refused(ENetMsgId.team_set_req, Fleet(2, 12345), ENetMsgId.team_set_faild_ack));
            Assert.Empty(a.user.teams.Single(t => t.teamNo == 2).warshipConfig);

            ServerClient.Ask(ENetMsgId.team_set_req, Fleet(2, spare), ENetMsgId.team_set_succeed_ack, team_info.UnPack);
            ServerClient.Ask(ENetMsgId.defend_team_set_req, Fleet(101, hood), ENetMsgId.team_set_succeed_ack, team_info.UnPack);
            Assert.Equal(new[] { spare }, a.user.teams.Single(t => t.teamNo == 2).warshipConfig.Select(c => c.warshipId));
            Assert.Equal(new[] { hood }, a.user.teams.Single(t => t.teamNo == 101).warshipConfig.Select(c => c.warshipId));
        }
    }

    [Fact]
    public void ASortieFollowsItsRouteAndAnAutoSortieNeedsARecordShipsAndSupplies()
    {
        using (NewPlayer("sailor"))
        {
            Account a = Accounts.Find("sailor");
            NetCore.Instance.RegisterHandler(ENetMsgId.role_exp_increase, data => null);
            NetCore.Instance.RegisterHandler(ENetMsgId.warship_exp_increase, data => null);
            NetCore.Instance.RegisterHandler(ENetMsgId.update_ship_favorability_notify, data => null);

            Assert.Equal(Codes.NoSortie, Refused(ENetMsgId.battle_attack_req, new battle_attack_info { teamNo = 1, missionId = 1010102 }, ENetMsgId.battle_attack_faild_ack));
            // Fired off, the fleet's ships take in ammunition for gold at the start.
            foreach (warship_config c in a.user.teams.Single(t => t.teamNo == 1).warshipConfig)
            {
                a.user.warships.Single(w => w.warshipId == c.warshipId).goods = 0;
            }
            int gold = a.Res(1);
            item_change_info supplied = ServerClient.Ask(ENetMsgId.battle_group_req, new battle_group { teamId = 1, pointId = 1010101, autoSupply = true },
                ENetMsgId.battle_group_succeed_ack, item_change_info.UnPack);
            Assert.Equal(4, supplied.ship_res.Length);
            Assert.True(a.Res(1) < gold);
            // 1-1's end is two points away.
            Assert.Equal(Codes.NotOnTheRoute, Refused(ENetMsgId.battle_attack_req, new battle_attack_info { teamNo = 1, missionId = 1010103 }, ENetMsgId.battle_attack_faild_ack));
            ServerClient.Ask(ENetMsgId.battle_attack_req, new battle_attack_info { teamNo = 1, missionId = 1010102 }, ENetMsgId.battle_attack_succeed_ack, item_change_info.UnPack);
            war_report won = ServerClient.Ask(ENetMsgId.battle_report_req, new battle_report_info { result = true, durability = new warship_durability_info[0], shipsWeapon = new shipweaponair[0] },
                ENetMsgId.battle_report_succeed_ack, war_report.UnPack);
            Assert.Equal(new uint[] { 1 }, won.itemchange.res.Select(r => r.tid));
            Assert.Equal(new ushort[] { 2 }, a.user.missions.Single(m => m.id == 10101).pointRecord);

            discipline_info one = new discipline_info { levelid = 10101, teamid = 1, qiangdu = 1000 };
            Assert.Equal(Codes.NoSuchLevel, Refused(ENetMsgId.start_discipline_req, one, ENetMsgId.error_ack));
            a.disciplines.disciplineinfos = new[] { new disciplineData_info
            {
                DisciplineLevelid = 10101, DisciplineTeamId = 1, DisciplineTime = 600,
                DisciplineItem = new[] { new item_info { tid = 1, quanity = 40 } }, DisciplinePath = new[] { 1010101, 1010102, 1010103 },
            } };
            Assert.Equal(Codes.FleetEmptyText, Refused(ENetMsgId.start_discipline_req, new discipline_info { levelid = 10101, teamid = 2 }, ENetMsgId.error_ack));
            gold = a.Res(1);
            a.AddRes(1, 30 - gold);
            Assert.Equal(Codes.NoSupplies, Refused(ENetMsgId.start_discipline_req, one, ENetMsgId.error_ack));
            a.AddRes(1, gold - 30);

            discipline_return started = ServerClient.Ask(ENetMsgId.start_discipline_req, one, ENetMsgId.start_discipline_Success_ack, discipline_return.UnPack);
            Assert.True(started.dinfo.DisciplineEndTime > DateTimeOffset.Now.ToUnixTimeSeconds() + 500);
            Assert.True(a.user.teams.Single(t => t.teamNo == 1).IsDiscipline);
            Assert.Equal(gold - 40, a.Res(1));
            Assert.Equal(Codes.FleetAway, Refused(ENetMsgId.start_discipline_req, one, ENetMsgId.error_ack));

            ServerClient.Ask(ENetMsgId.cancel_discipline_req, one, ENetMsgId.cancel_discipline_Success_ack, discipline_return.UnPack);
            Assert.Equal(gold, a.Res(1));
            Assert.False(a.user.teams.Single(t => t.teamNo == 1).IsDiscipline);
            Assert.Equal(0, a.disciplines.disciplineinfos[0].DisciplineEndTime);
            Assert.Equal(Codes.NoSortie, Refused(ENetMsgId.cancel_discipline_req, one, ENetMsgId.error_ack));
        }
    }
}
