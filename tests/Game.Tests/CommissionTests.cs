using System;
using System.IO;
using System.Linq;
using GameServer;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json.Linq;
using Xunit;

// Two players past the tutorial in one installed app, friends of each other, Ada at level 5 (the
// research opens there): the commission, dormitory and research jobs run from the hub with them, each
// test from their kept accounts as they were made.
public class Commanders : IDisposable
{
    public readonly string Dir = PlayerRun.Install();
    private readonly string[] files;
    private readonly string[] fresh;

    public Commanders()
    {
        files = new[] { PlayerRun.NewPlayerPastTheTutorial(Dir, "ada", "Ada"), PlayerRun.NewPlayerPastTheTutorial(Dir, "bob", "Bob") };
        JObject[] accounts = files.Select(f => JObject.Parse(File.ReadAllText(f))).ToArray();
        accounts[0]["user"]["basic"]["playerRiseLevel"] = 5;
        // She has seen research's unlock popup (UnlockEffectConfig 1, bit 1), which would cover the hub.
        accounts[0]["user"]["basic"]["functionunlock"] = 2;
        SecondFleet(accounts[0]);
        for (int i = 0; i < 2; i++)
        {
            JObject other = (JObject)accounts[1 - i]["user"]["basic"];
            ((JArray)accounts[i]["friends"]).Add(new JObject
            {
                ["id"] = other["id"], ["nickName"] = other["nickName"], ["headIcon"] = other["headIcon"],
                ["playerRiseLv"] = other["playerRiseLevel"], ["lastLoginTime"] = other["createTime"], ["friendStatus"] = 1,
            });
        }
        fresh = accounts.Select(a => a.ToString()).ToArray();
    }

    // A new commander's second fleet is empty: Ajax (the first light cruiser) sails in it.
    public static void SecondFleet(JObject account)
    {
        JToken ajax = account["user"]["warships"].First(w => (int)w["warshipTid"] == 1003);
        JToken second = account["user"]["teams"].Single(t => (int)t["teamNo"] == 2);
        second["warshipConfig"] = new JArray(new JObject { ["warshipId"] = ajax["warshipId"], ["position"] = 1 });
    }

    public static void SecondFleet(Account account)
    {
        warship_info ajax = account.user.warships.First(w => w.warshipTid == 1003);
        account.user.teams.Single(t => t.teamNo == 2).warshipConfig = new[] { new warship_config { warshipId = ajax.warshipId, position = 1 } };
    }

    // Puts the accounts back as they were made, then logs Ada into the hub and runs the touches; the
    // screens printed, in order.
    public string[] AdaInTheHub(params string[] touches)
    {
        for (int i = 0; i < files.Length; i++)
        {
            File.WriteAllText(files[i], fresh[i]);
        }
        string output = PlayerRun.InTheHub(Dir, "ada", touches);
        return output.Split("=== screen:").Skip(1).Select(s => s.Split("=== end of screen")[0]).ToArray();
    }

    // An account as the server kept it after the last run: 0 Ada, 1 Bob.
    public JObject Kept(int account)
    {
        return JObject.Parse(File.ReadAllText(files[account]));
    }

    public void Dispose()
    {
        Directory.Delete(Dir, true);
    }
}

[CollectionDefinition("commanders")]
public class CommandersCollection : ICollectionFixture<Commanders>
{
}

// Commissions (SallyUI, CommissionUI, CommissionTeamUI, CommissionFinishUI) from the hub, then the
// server stand-in's commission rules asked through the client's own link.
[Collection("commanders")]
public class CommissionTests(Commanders commanders)
{
    [Fact]
    public void FleetSentOnACommissionComesBackWithItsRewardAndAnotherIsCalledBack()
    {
        string[] screens = commanders.AdaInTheHub(
            "click CampUI/Right_btn/01", "wait 1s", "click SallyUI/View/Commission", "wait 1.5s", "print",
            "click WarZoneTaskInfoItem/BtnGroup/ExecuteBtn", "wait 1.5s", "click CommissionTeamUI/ButtonGroup/Sure", "wait 1.5s", "print",
            "click IconContent/WarZoneTaskIcon(Clone)/Normal", "wait 0.5s", "click WarZoneTaskInfoItem/BtnGroup/ExecuteBtn", "wait 1.5s",
            "click CommissionTeamUI/ButtonGroup/Sure", "wait 0.3s", "print",
            "click Viewport/Content/2/Button_group", "wait 0.5s", "click CommissionTeamUI/ButtonGroup/Sure", "wait 1.5s",
            "click WarZoneTaskInfoItem/BtnGroup/CancleBtn", "wait 0.5s", "click ToolTipBoxUI/BtnGroup/2/RightBtn", "wait 1s", "print",
            "until CommissionFinishUI/FX_weituo_03 30", "print", "until ShowRewardDialogUI/CloseBtn 10", "wait 0.5s", "print");

        // The opened zone and its tasks; the locked one shows its lock.
        Assert.Contains("Button_group/Text | text \"近海海域\"", screens[0]);
        Assert.Contains("Button_group/lock | image", screens[0]);
        Assert.Contains("Normal/Name | text \"港口警戒\"", screens[0]);
        Assert.Contains("WarZoneTaskInfoItem/TimeGroup/Time | text \"00:00:15\"", screens[0]);
        // The first fleet is away on it, Hood leading.
        Assert.Contains("Execute/JianDui/Team | text \"第1舰队\"", screens[1]);
        Assert.Contains("Execute/Role/role | image head_max_1005", screens[1]);
        Assert.Contains("WarZoneTaskInfoItem/BtnGroup/CancleBtn", screens[1]);
        // A fleet already away is refused by the client itself.
        Assert.Contains("ShowTipsUI/0/Text | text \"舰船正在远征中\"", screens[2]);
        Assert.Contains("ButtonGroup/Sure/False", screens[2]);
        // The second fleet was sent and called back: no fleet away on that task any more.
        Assert.DoesNotContain("Execute/JianDui/Team | text \"第2舰队\"", screens[3]);
        Assert.Contains("Normal/Name | text \"演习巡航\"", screens[3]);
        // Back after 15 s: the finish banner, then the reward as the client adds it.
        Assert.Contains("FX_weituo_03/TextGroup (1)/Text_2 (1) | text \"第一舰队\"", screens[4]);
        Assert.Contains("FX_weituo_03/TextGroup (1)/Text (1) | text \"委托完成\"", screens[4]);
        Assert.Contains("text_num_name | text \"金币\"", screens[5]);
        Assert.Contains("text_num | text \"60\"", screens[5]);
        Assert.Contains("CommissionUI/R_resource/Res/ResourceItemUI/0/Text_in | text \"2060\"", screens[5]);
    }

    private static execute_warzone_task Execute(byte pos, byte team)
    {
        return new execute_warzone_task { warzone_id = 1, pos = pos, team = team };
    }

    private static execute_warzone_task_success Send(byte pos, byte team)
    {
        return ServerClient.Ask(ENetMsgId.expedition_execute_warzone_task_req, Execute(pos, team),
            ENetMsgId.expedition_execute_warzone_task_success_ack, execute_warzone_task_success.UnPack);
    }

    private static int SendRefused(byte pos, byte team)
    {
        return ServerClient.Refused(ENetMsgId.expedition_execute_warzone_task_req, Execute(pos, team), ENetMsgId.expedition_execute_warzone_task_failed_ack);
    }

    private static expedition_reward Reward(byte team)
    {
        return ServerClient.Ask(ENetMsgId.accept_expedition_reward_req, new teamId { Id = team },
            ENetMsgId.accept_expedition_reward_success_ack, expedition_reward.UnPack);
    }

    private static bool RewardRefused(byte team)
    {
        return ServerClient.Ask(ENetMsgId.accept_expedition_reward_req, new teamId { Id = team },
            ENetMsgId.accept_expedition_reward_failed_ack, data => true);
    }

    private static warzone_task[] Tasks(uint zone)
    {
        return ServerClient.Ask(ENetMsgId.expedition_warzone_task_req, new warzone_id { id = zone },
            ENetMsgId.expedition_warzone_task_success_ack, warzone_info.UnPack).task_info;
    }

    [Fact]
    public void FleetsGoOnlyWhereTheyMeetATaskAndComeBackWithItsAwardsAndTheNextTask()
    {
        using (ServerClient client = new ServerClient(Installer.FindPlayerFolder()))
        {
            client.NewPlayer("planner", "Drake");
            Account a = Accounts.Find("planner");
            Commanders.SecondFleet(a);

            // Level 1 opens the first zone only; its positions hold the first task of each list.
            Assert.Equal(new uint[] { 1 }, ServerClient.Ask(ENetMsgId.expedition_unlock_info_req, new null_struct(),
                ENetMsgId.expedition_unlock_info_ack, warzone_unlock.UnPack).id);
            Assert.Equal(new uint[] { 1101, 1104, 1102 }, Tasks(1).Select(t => t.task));
            Assert.Equal(Codes.NoSuchCommission, ServerClient.Refused(ENetMsgId.expedition_warzone_task_req, new warzone_id { id = 2 }, ENetMsgId.expedition_warzone_task_failed_ack));

            // The second fleet is one ship: too few for the convoy (two ships); no fleet 9.
            Assert.Equal(Codes.CommissionConditions, SendRefused(2, 2));
            Assert.Equal(Codes.FleetEmpty, SendRefused(0, 9));
            long sent = DateTimeOffset.Now.ToUnixTimeSeconds();
            execute_warzone_task_success away = Send(0, 1);
            Assert.InRange(away.time - sent, 14, 16);
            team_info first = a.user.teams.Single(t => t.teamNo == 1);
            Assert.True(first.isExpedition);
            Assert.All(a.user.warships.Where(w => first.warshipConfig.Any(c => c.warshipId == w.warshipId)), w => Assert.True(w.isExpedition));
            Assert.Equal(Codes.FleetOnCommission, SendRefused(1, 1));
            Assert.Equal(Codes.CommissionBusy, SendRefused(0, 2));
            Assert.True(RewardRefused(1));

            // Called back: the task stays, the fleet is home; only its own fleet calls it back.
            Send(1, 2);
            Assert.Equal(Codes.NoSuchCommission, ServerClient.Refused(ENetMsgId.cancel_expedition_task_req,
                new cancel_expedition_task { warzone_id = 1, pos = 1, team_id = 1 }, ENetMsgId.cancel_expedition_task_failed_ack));
            ServerClient.Ask(ENetMsgId.cancel_expedition_task_req, new cancel_expedition_task { warzone_id = 1, pos = 1, team_id = 2 },
                ENetMsgId.cancel_expedition_task_success_ack, cancel_expedition_task.UnPack);
            Assert.False(a.user.teams.Single(t => t.teamNo == 2).isExpedition);
            Assert.Equal(0, Tasks(1)[1].team);

            // Its time up: told at the next unlock query, shown with no fleet, rewarded once.
            a.warZoneTasks[1][0].time = sent - 1;
            Assert.Equal(new byte[] { 1 }, ServerClient.Ask(ENetMsgId.expedition_unlock_info_req, new null_struct(),
                ENetMsgId.expedition_execute_complete_notify, GroupTeamID.UnPack).Id);
            Assert.Equal(0, Tasks(1)[0].team);
            int gold = a.Res(1);
            expedition_reward reward = Reward(1);
            Assert.Equal(new[] { (1u, 60), (2u, 60) }, reward.item.res.Select(r => (r.tid, r.quanity)));
            Assert.Equal((1u, (byte)0, 1101u), (reward.warzone_id, reward.pos, reward.newTask));
            Assert.Equal(gold + 60, a.Res(1));
            Assert.False(first.isExpedition);
            Assert.True(RewardRefused(1));

            // A position with two tasks goes on to the other one.
            Send(2, 1);
            a.warZoneTasks[1][2].time = sent - 1;
            Assert.Equal(1103u, Reward(1).newTask);
        }
    }
}
