using System;
using System.IO;
using System.Linq;
using GameServer;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json.Linq;
using Xunit;

// The arena, the port raid with its battle log and replay, and the simulation as two players past the
// tutorial use them (the host with a touch file; both accounts made once for the class and put back
// before each test), then the server stand-in's rules they rest on, asked through the client's own
// link in this process.
public class PvpTests : IClassFixture<PvpTests.Players>
{
    private const string Hunter = "hunter";
    private const string Quarry = "quarry";

    // One installed app with two players past the tutorial: Nelson, who fights, and Tromp, the other
    // account the server keeps, who is fought.
    public class Players : IDisposable
    {
        public readonly string Dir = PlayerRun.Install();
        public readonly string[] Files;
        public readonly string[] Fresh;

        public Players()
        {
            Files = new[] { PlayerRun.NewPlayerPastTheTutorial(Dir, Quarry, "Tromp"), PlayerRun.NewPlayerPastTheTutorial(Dir, Hunter, "Nelson") };
            Fresh = Files.Select(System.IO.File.ReadAllText).ToArray();
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }

    private readonly Players players;

    public PvpTests(Players players)
    {
        this.players = players;
        for (int i = 0; i < players.Files.Length; i++)
        {
            File.WriteAllText(players.Files[i], players.Fresh[i]);
        }
    }

    // Tromp fields one ship of his in arena type 0 (team 201): the Fubuki of level 1.
    private void QuarryFieldsHisWeakestShip()
    {
        JObject account = JObject.Parse(File.ReadAllText(players.Files[0]));
        JToken fubuki = account["user"]["warships"].First(w => (int)w["warshipTid"] == 1001 && (int)w["shiplv"] == 1);
        account["user"]["teams"].First(t => (int)t["teamNo"] == 201)["warshipConfig"] = new JArray(new JObject { ["warshipId"] = fubuki["warshipId"], ["position"] = 1 });
        File.WriteAllText(players.Files[0], account.ToString());
    }

    [Fact]
    public void ArenaFightAgainstAnotherAccountIsWonAndRaisesTheScore()
    {
        QuarryFieldsHisWeakestShip();
        const string pool = "PVPFormationTeam/BGGroup2/ScrollView/ScrollRect/ItemParent/";
        const string cards = "BattleUI/combat_leftdown/CardGroup/";
        string[] screens = PlayerRun.Screens(PlayerRun.InTheHub(players.Dir, Hunter,
            "click CampUI/Right_btn/01", "wait 2s", "click SallyUI/View/Arena", "wait 3s",
            "click PVPChoose/xingdongdian/clip/clipmain/add", "wait 1s", "click AddActionPanel/warn/useup/Button2", "wait 1s", "print",
            "click PVPChoose/rightBtns/btnIn", "wait 2s", "click PVPFormationTeam/rightBtns/btnMatch", "wait 1s", "print",
            // Laffey (cost 3) leads, the Fubuki of level 12 (cost 2) follows: the 5 actions a fight may take.
            "click PVPFormationTeam/BGGroup1/1/kapai_button_item/Button", "wait 2s", "click " + pool + "3/kapai_button_item", "wait 2s",
            "click PVPFormationTeam/BGGroup1/2/kapai_button_item/Button", "wait 2s", "click " + pool + "4/kapai_button_item", "wait 2s",
            "click PVPFormationTeam/rightBtns/btnMatch", "wait 1s", "click PVPFormationTeam/wing_tip/UPBg/BgUp/2/RightBtn", "wait 2s", "print",
            "click pvpSelect/main/0/item/bg", "until BattleUI 30", "wait 2s",
            "drag " + cards + "1/card_group/card_diban1 0 400", "wait 5s", "drag " + cards + "2/card_group/card_diban1 0 400",
            "until PvpEndingUI 120", "wait 2s", "print",
            "click PvpEndingUI/closeButton", "wait 2s", "click ShowRewardDialogUI/CloseBtn", "until PVPChoose 30", "wait 2s", "print",
            "click Content/Light/0", "wait 1s", "click PVPChoose/pvp_anniuquyu/btnAdd", "wait 1s", "print"));

        // An exercise permit buys 5 more actions for the first arena.
        Assert.Contains("PVPChoose/xingdongdian/clip/clipmain/num | text \"10/5\"", screens[0]);
        // No flagship yet: the client refuses to match.
        Assert.Contains("ShowTipsUI/0/Text | text \"请先在1号位设置旗舰\"", screens[1]);
        // The rival is the other account.
        Assert.Contains("pvpSelect/main/0/item/name/name | text \"Tromp\"", screens[2]);
        // Laffey is one of the season's bonus ships (BounsShipConfig): 10% more than the 20 of a win.
        Assert.Contains("PvpEndingUI/Victory/title/userInfo/pt/add | text \"+22\"", screens[3]);
        Assert.Contains("PvpEndingUI/Victory/lineImage2/img/lv | text \"新兵竞技场\"", screens[3]);
        // Back at the arenas: 22 points, rank 1, and the fight's 5 actions spent.
        Assert.Contains("Content/Light/score/Present/Number | text \"22\"", screens[4]);
        Assert.Contains("Content/Light/score/Rank/Number | text \"1\"", screens[4]);
        Assert.Contains("PVPChoose/xingdongdian/clip/clipmain/num | text \"5/5\"", screens[4]);
        // The season's end counts down, the first arena's steps list their rewards (the step held is
        // marked), and the season's bonus ships show with their bonus.
        Assert.Matches("PVPChoose/pvp_anniuquyu/time/num \\| text \"[0-6]天", screens[5]);
        Assert.Contains("ScrollRect/Content/0/num | text \"3阶\"", screens[5]);
        Assert.Contains("ScrollRect/Content/0/cards/16/WeaponItem/num | text \"x300\"", screens[5]);
        Assert.Contains("ScrollRect/Content/2/now", screens[5]);
        Assert.Contains("ScrollRect/Content/2/cards/6/WeaponItem/num | text \"x10\"", screens[5]);
        Assert.Contains("AddRole/frame/cards/0/kapai_button_item/name/NameTxt | text \"拉菲\"", screens[5]);
        Assert.Contains("AddRole/frame/cards/0/kapai_button_item/DB_group1/ptbg/pt | text \"+10%\"", screens[5]);
        Assert.Contains("AddRole/frame/cards/1/kapai_button_item/name/NameTxt | text \"阿贾克斯\"", screens[5]);
    }

    [Fact]
    public void RaidOnAnotherPortIsFoughtReportedAndLoggedAndItsReplayPlays()
    {
        const string log = "BattleLogUI/AttackLogPanel/ScrollView/Viewport/Content/0/AttackLogItem/";
        string[] raid = PlayerRun.Screens(PlayerRun.InTheHub(players.Dir, Hunter,
            "click CampUI/Btn_down/Btn_port", "until Port_UI/battleButton/icon 30", "wait 2s",
            "click Port_UI/battleButton/icon", "wait 1s", "click MatchUI/matchInfo/Btn/BattleButton01",
            "until EnemyPortUI/RightBtnGrid/StartBattleBtn 30", "wait 2s", "print",
            "click EnemyPortUI/RightBtnGrid/StartBattleBtn", "wait 1s", "click PortSelectPointUI/pointButton0", "wait 2s",
            "click BattleFormationUI/banmian1/ButtonBuShu", "until PortBattleEndingUI/closeButton 120", "wait 2s", "print",
            "click PortBattleEndingUI/closeButton", "until CampUI/Btn_down/Btn_port 30", "wait 2s",
            "click CampUI/Btn_down/Btn_port", "until Port_UI/rightBtns/battleLogBtn 30", "wait 2s",
            "click Port_UI/rightBtns/battleLogBtn", "wait 3s", "print",
            "click " + log + "PlayBackBtn", "until BattleUI 30", "wait 3s", "print",
            "until BattleLogUI/AttackLogPanel 60", "wait 2s", "print"));
        JObject nelson = JObject.Parse(File.ReadAllText(players.Files[1]));
        Func<string, int> kept = res => (int)nelson["user"]["res"][res] - (int)JObject.Parse(players.Fresh[1])["user"]["res"][res];
        // Tromp has research open (level 5, its unlock popup seen): its refits list the guns in his store.
        JObject tromp = JObject.Parse(File.ReadAllText(players.Files[0]));
        tromp["user"]["basic"]["playerRiseLevel"] = 5;
        tromp["user"]["basic"]["functionunlock"] = 2;
        File.WriteAllText(players.Files[0], tromp.ToString());
        string[] replay = PlayerRun.Screens(PlayerRun.InTheHub(players.Dir, Quarry,
            "click CampUI/Btn_down/Btn_port", "until Port_UI/rightBtns/battleLogBtn 30", "wait 2s",
            "click Port_UI/rightBtns/battleLogBtn", "wait 3s", "click BattleLogUI/BtnGroups/2/Button_group", "wait 2s", "print",
            "click " + log + "PlayBackBtn", "until BattleUI 30", "wait 3s", "print",
            "until BattleLogUI/AttackLogPanel 120", "wait 2s", "print",
            // A second replay plays from the log in the hub, the log closes to the hub, and the twin
            // 127mm refit lists the single 127mm guns.
            "click BattleLogUI/BtnGroups/2/Button_group", "wait 2s",
            "click " + log + "PlayBackBtn", "until BattleUI 30", "until BattleLogUI/AttackLogPanel 120", "wait 2s", "print",
            "click BattleLogUI/Title_noclose/CloseBtn", "until CampUI/Btn_down/Btn_port 10", "wait 1s", "print",
            "click CampUI/Right_btn/04", "wait 1.5s", "click WeaponReformUI/btns/1", "wait 2s", "click 11003/weapon_item", "wait 0.5s",
            "click WeaponReformDetailUI/creat/useup/icons/2", "wait 1s", "print"));

        // Tromp's port: what its three resource buildings store, of which a raid takes 30%.
        Assert.Contains("EnemyPortUI/R_resource/1/Text_in | text \"45\"", raid[0]);
        Assert.Contains("EnemyPortUI/RightBtnGrid/refreshTimes/remainTimes | text \"3/3\"", raid[0]);
        // All six buildings destroyed: the raid is won for their scores.
        Assert.Contains("PortBattleEndingUI/Victory/title/userInfo/num | text \"60.PT\"", raid[1]);
        Assert.Contains("PortBattleEndingUI/shipInfoList/shipInfo5/destoryNum | text \"100%\"", raid[1]);
        // Its loot rows: beside the gold and the fuel icons, what Nelson's account kept of each.
        Assert.Contains("PortBattleEndingUI/shipInfoList/shipInfo5/icon3 | image jinbi_s", raid[1]);
        Assert.Contains("PortBattleEndingUI/shipInfoList/shipInfo5/num3 | text \"x" + kept("gold") + "\"", raid[1]);
        Assert.Contains("PortBattleEndingUI/shipInfoList/shipInfo6/icon3 | image ranyou_s", raid[1]);
        Assert.Contains("PortBattleEndingUI/shipInfoList/shipInfo6/num3 | text \"x" + kept("fuel") + "\"", raid[1]);
        // The raid in Nelson's attack log, with what it took.
        Assert.Contains(log + "DestroyRate | text \"100%\"", raid[2]);
        Assert.Contains(log + "RewardParent/1/NumText | text \"45\"", raid[2]);
        // Its replay, opened by Nelson, plays with his own ships to its end (all buildings destroyed,
        // well before the battle time's 300 s) and returns to his attack log.
        Assert.StartsWith(" scene ReplayScene", raid[3]);
        Assert.Contains("BattleUI/BloodNode/Blood2D(Clone)/shipblood/message_group/name | text \"胡德\"", raid[3]);
        Assert.StartsWith(" scene CampScene", raid[4]);
        Assert.Contains(log + "DestroyRate | text \"100%\"", raid[4]);
        // And in Tromp's defence log, with what he lost; its replay plays in ReplayScene, its back
        // button shown, and ends in the battle log again, in the hub.
        Assert.Contains(log + "RewardParent/1/NumText | text \"-45\"", replay[0]);
        Assert.StartsWith(" scene ReplayScene", replay[1]);
        Assert.Contains("BattleUI/BloodNode/Blood2D(Clone)/buildingblood/name | text \"指挥中心\"", replay[1]);
        Assert.Contains("BattleUI/backReplay/Pause/automateBtn", replay[1]);
        Assert.StartsWith(" scene CampScene", replay[2]);
        Assert.Contains("BattleLogUI/BtnGroups/2/Button_group", replay[2]);
        // A second replay plays to its end and returns there too; closed, the log shows the hub, with
        // no battle screen left under it.
        Assert.StartsWith(" scene CampScene", replay[3]);
        Assert.Contains("BattleLogUI/BtnGroups/2/Button_group", replay[3]);
        Assert.StartsWith(" scene CampScene", replay[4]);
        Assert.Contains("CampUI/Btn_down/Btn_port", replay[4]);
        Assert.DoesNotContain("Canvas/BattleUI/", replay[4]);
        // The replays' ships leave with their weapons: the list holds his own guns, each on his ship.
        int own = tromp["user"]["warships"].SelectMany(w => w["warshipWeapons"]).Count(g => g.Type == JTokenType.Object && (int)g["weapontid"] == 2001);
        Assert.Equal(own, replay[5].Split("items/NameText | text \"127mm单...\"").Length - 1);
        Assert.Equal(own, replay[5].Split("items/haveEquip").Length - 1);
    }

    [Fact]
    public void SimulationRunIsFoughtAndReportedAndAnEmptyFleetIsRefused()
    {
        string[] screens = PlayerRun.Screens(PlayerRun.InTheHub(players.Dir, Hunter,
            "click CampUI/Right_btn/01", "wait 2s", "click SallyUI/View/Simulation", "wait 3s",
            "click sciamachyUI/level/1/props", "wait 1s", "print",
            "click sciamachyUI/billbord/3/open", "wait 3s", "click sciamachyUI/level/1/props", "wait 3s",
            "click FormationTeamUI/BGGroup1/1/kapai_button_item/Button", "wait 2s", "click ItemParent/1/kapai_button_item", "wait 2s",
            "click Sciamachy_Entrance/Image", "until BattleEndingUI 120", "wait 4s", "print",
            "click BattleEndingUI/closeButton", "wait 2s", "click ShowRewardDialogUI/CloseBtn", "until sciamachyUI 30", "wait 2s", "print"));

        // The defence drill needs the defence fleet, which has no ships yet.
        Assert.Contains("ShowTipsUI/0/Text | text \"该舰队没有舰船，无法出击\"", screens[0]);
        // The flagship drill with the first fleet, its flagship put back in her place first (the drill's
        // entrance shows again once the fleet is kept), won: each ship's experience.
        Assert.Contains("BattleEndingUI/Victory/shipInfoList/shipInfo1/info/name | text \"胡德\"", screens[1]);
        Assert.Contains("BattleEndingUI/Victory/shipInfoList/shipInfo1/info/under/exp/valueText | text \"+30\"", screens[1]);
        // Back at the drills: one of the three runs of the day spent.
        Assert.Contains("sciamachyUI/billbord/3/open/state/number | text \"2/3\"", screens[2]);
    }

    // The rules of the server stand-in's arena, raids and simulations, asked in this process by Nelson
    // of the real content (player/tables), with Tromp's account made first.
    private static ServerClient TwoPlayers()
    {
        ServerClient client = new ServerClient(Installer.FindPlayerFolder());
        client.NewPlayer(Quarry, "Tromp");
        TcpManager.Instance.CloseSocket();
        client.RestartServer();
        client.NewPlayer(Hunter, "Nelson");
        return client;
    }

    private static int Refused(ENetMsgId request, NetBase body, ENetMsgId reply)
    {
        return ServerClient.Ask(request, body, reply, error_info.UnPack).code;
    }

    private static arena_settlement_return_info ArenaFight(ulong rival, bool won)
    {
        ServerClient.Ask(ENetMsgId.arena_start_war_req, new arena_war_start { arenaType = 0, enemyid = rival }, ENetMsgId.arena_start_war_success_ack, b => 0);
        return ServerClient.Ask(ENetMsgId.arena_war_report_req, new arena_settlement { arenatype = 0, result = won },
            ENetMsgId.arena_war_report_success_ack, arena_settlement_return_info.UnPack);
    }

    [Fact]
    public void ArenaTeamsRivalsActionsAndScoresFollowTheTables()
    {
        using (TwoPlayers())
        {
            Account me = Accounts.Find(Hunter);
            Account rival = Accounts.Find(Quarry);
            warship_info laffey = me.user.warships.First(w => w.warshipTid == 1002);
            team_info team = new team_info { teamNo = 201, warshipConfig = new[] { new warship_config { warshipId = laffey.warshipId, position = 1 } } };
            ServerClient.Ask(ENetMsgId.arena_team_req, team, ENetMsgId.arena_team_success_ack, team_info.UnPack);
            team.teamNo = 202;
            Assert.Equal(Codes.ShipInAnotherArena, Refused(ENetMsgId.arena_team_req, team, ENetMsgId.arena_team_failed_ack));

            // The rival is the other player, who fields his first fleet while he has no arena team.
            arena_match_info match = ServerClient.Ask(ENetMsgId.arena_match_req, new arena_match_req_info { arenaType = 0, team = team },
                ENetMsgId.arena_match_success_ack, arena_match_info.UnPack);
            Assert.Equal(("Tromp", 4), (match.enemys.Single().enemyrolename, match.enemys.Single().enemyships.Length));

            // A fight takes the team's cost (Laffey's 3) of the 5 actions; a win scores ArenaRankConfig's
            // 20 for type 0 at step 1 and Laffey's season bonus of 10% (BounsShipConfig), its 20 merit,
            // and binds the ship to the first arena.
            arena_settlement_return_info won = ArenaFight(rival.user.basic.id, true);
            Assert.Equal((2, 22, 22, 1, 1f), (me.arena.executions[0], won.scorechange, won.arenainfo.score, won.arenainfo.rankNum, won.arenainfo.rankPercent));
            Assert.Equal((16u, 20), (won.itemchange.res.Single().tid, won.itemchange.res.Single().quanity));
            Assert.Equal(201, laffey.arenaship);
            Assert.Equal(Codes.NoArenaActions, Refused(ENetMsgId.arena_start_war_req, new arena_war_start { arenaType = 0, enemyid = rival.user.basic.id }, ENetMsgId.arena_start_war_failed_ack));
            Assert.Equal(Codes.NoArenaFight, Refused(ENetMsgId.arena_war_report_req, new arena_settlement { arenatype = 0, result = true }, ENetMsgId.arena_war_report_failed_ack));

            // A loss takes losePoint (10) and no more than the score; five fights make a round.
            me.arena.executions[0] = 20;
            Assert.Equal((-10, 12, 0), Tuple(ArenaFight(rival.user.basic.id, false)));
            Assert.Equal((-10, 2, 0), Tuple(ArenaFight(rival.user.basic.id, false)));
            Assert.Equal((-2, 0, 0), Tuple(ArenaFight(rival.user.basic.id, false)));
            ArenaFight(rival.user.basic.id, true);
            Assert.Equal(new sbyte[] { 1, 2, 3, 4, 5 }, me.arena.arenaInfo.Single().fightResult.Select(f => f.fightnum));
            Assert.Equal(1, me.arena.arenaInfo.Single().victory);
            Assert.Equal(new sbyte[] { 1 }, ArenaFight(rival.user.basic.id, false).arenainfo.fightResult.Select(f => f.fightnum));
        }
    }

    private static (int, int, int) Tuple(arena_settlement_return_info r)
    {
        return (r.scorechange, r.arenainfo.score, r.arenainfo.victory);
    }

    [Fact]
    public void RaidTakesATicketAndWhatTheDestroyedBuildingsStoreAndBothPlayersKeepItsRecordAndReplay()
    {
        using (TwoPlayers())
        {
            Account me = Accounts.Find(Hunter);
            Account rival = Accounts.Find(Quarry);
            npvp_match_info port = ServerClient.Ask(ENetMsgId.npvp_match_req, new null_struct(), ENetMsgId.npvp_match_success_ack, npvp_match_info.UnPack);
            Assert.Equal(("Tromp", 4, 3, rival.buildings.Count), (port.nickname, port.nPvPTicket, port.nPvPTimes, port.constructions.Length));
            Assert.Equal(new[] { 150, 150, 150 }, port.items.Select(i => i.quanity));
            // Leaving port again goes back to the raid under way; a search for another port takes one
            // of the three (there is only Tromp's).
            Assert.Equal("Tromp", ServerClient.Ask(ENetMsgId.npvp_query_enemy_req, new null_struct(), ENetMsgId.npvp_query_enemy_success_ack, npvp_match_info.UnPack).nickname);
            Assert.Equal(2, ServerClient.Ask(ENetMsgId.npvp_refresh_enemy_req, new null_struct(), ENetMsgId.npvp_refresh_enemy_success_ack, npvp_match_info.UnPack).nPvPTimes);

            ServerClient.Ask(ENetMsgId.npvp_fight_enemy_req, new npvp_fight_enemy { teamId = 1 }, ENetMsgId.npvp_fight_enemy_success_ack, teamId.UnPack);
            int gold = me.user.res.gold, hisGold = rival.user.res.gold;
            // Half the buildings destroyed wins; each gives its score and 30% of what it stores.
            fight_enemy_report report = new fight_enemy_report
            {
                teamId = 1,
                info_dura = new warship_durability_info[0],
                info_dura_enemy = new warship_durability_info[0],
                info_con = rival.buildings.Select((b, i) => new fight_construction { constructionId = b.constructionId, constructionHp = i % 2 == 0 ? 0 : 100 }).ToArray(),
                record = "{}",
            };
            npvp_result result = ServerClient.Ask(ENetMsgId.npvp_fight_enemy_report_req, report, ENetMsgId.npvp_fight_enemy_report_success_ack, npvp_result.UnPack);
            Assert.Equal((true, 30f, 0.5f), (result.win, result.score, result.npvpscores[0]));
            Assert.Equal((30, 1), (me.user.basic.nPvpScore, me.attackRecords.Count));
            int taken = me.user.res.gold - gold;
            Assert.Equal((45, -45), (taken, rival.user.res.gold - hisGold));
            Assert.Equal(me.attackRecords.Single().id, rival.defenseRecords.Single().id);
            Assert.Equal((byte)1, rival.defenseRecords.Single().star);

            npvp_playback replay = ServerClient.Ask(ENetMsgId.npvp_playback_req, new npvp_playback_id { time = me.attackRecords.Single().id },
                ENetMsgId.npvp_playback_success_ack, npvp_playback.UnPack);
            Assert.Equal(("{}", 4, rival.buildings.Count), (replay.record, replay.ships.Length, replay.constructions.Length));
            Assert.Equal(Codes.NoSuchRecord, ServerClient.Ask(ENetMsgId.npvp_playback_req, new npvp_playback_id { time = 1 }, ENetMsgId.npvp_playback_failed_ack, error_index.UnPack).code);
            Assert.Equal(Codes.NoRaid, Refused(ENetMsgId.npvp_fight_enemy_report_req, report, ENetMsgId.npvp_fight_enemy_report_failed_ack));

            me.user.basic.nPvPTicket = 0;
            me.user.basic.nPvPTicketRestore = 0;
            Assert.Equal(Codes.NoRaidTickets, ServerClient.Ask(ENetMsgId.npvp_match_req, new null_struct(), ENetMsgId.npvp_match_failed_ack, error_index.UnPack).code);
        }
    }

    [Fact]
    public void SimulationRunsNeedAFleetTheLevelAndRunsLeftAndAWinGivesExperienceAndTheAward()
    {
        using (TwoPlayers())
        {
            Account me = Accounts.Find(Hunter);
            sciamachy_start_info run = new sciamachy_start_info { sciamachytype = 2, sciamachyclass = 1, teamNo = 101 };
            Assert.Equal(Codes.EmptyFleet, ServerClient.Ask(ENetMsgId.start_sciamachy_req, run, ENetMsgId.error_ack, error_index.UnPack).code);
            run.teamNo = 1;
            run.sciamachyclass = 2;
            Assert.Equal(Codes.NoSuchSimulation, ServerClient.Ask(ENetMsgId.start_sciamachy_req, run, ENetMsgId.error_ack, error_index.UnPack).code);
            run.sciamachyclass = 1;
            Assert.Equal(Codes.NoSimulation, Refused(ENetMsgId.report_sciamachy_req, run, ENetMsgId.report_sciamachy_failed_ack));

            warship_info hood = me.user.warships.First(w => w.warshipTid == 1005);
            (int, int) before = (hood.shiplv, hood.warshipExp);
            int gold = me.user.res.gold;
            ServerClient.Ask(ENetMsgId.start_sciamachy_req, run, ENetMsgId.start_sciamachy_success_ack, b => 0);
            run.result = true;
            sciamachy_report_info report = ServerClient.Ask(ENetMsgId.report_sciamachy_req, run, ENetMsgId.report_sciamachy_success_ack, sciamachy_report_info.UnPack);
            // One of the flagship drill's runs; the fleet's experience; the award package's heaviest item.
            Assert.Equal(new ushort[] { 0, 0, 1 }, report.sciamachytimes);
            Assert.Equal(4, report.warships.Length);
            Assert.NotEqual(before, (hood.shiplv, hood.warshipExp));
            Assert.Equal((1u, 120, 120), (report.itemchanges.res.Single().tid, report.itemchanges.res.Single().quanity, me.user.res.gold - gold));

            me.user.basic.sciamachyTimes[2] = 3;
            Assert.Equal(Codes.NoSimulationRuns, ServerClient.Ask(ENetMsgId.start_sciamachy_req, run, ENetMsgId.error_ack, error_index.UnPack).code);
        }
    }
}
