/*
 * Tests sign-in, event rewards, the event chapter and the task book in two ways: through
 * PlayerRun.InTheHub, which runs the player host on a script of touches and waits and returns what
 * it printed, and directly over NetCore to a Server started in this process. Player set-up runs
 * Connect, then NewPlayer, then edits the account and calls Save, which stores it and closes both
 * link and server before the host run starts its own. After the run, Kept starts the server again
 * on the same PlayerData folder to read what was stored. Screens splits the host's output so that
 * screens[n] is the n-th "print" of the script.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using Xunit;

// Events, sign-in and tasks: the jobs as a player does them (the host run with touches from the hub), and
// the server stand-in's rules they rest on, asked over the client's own link (NetCore) to the server in
// this process. Each test's player is made in this process: logged in with the token EditLoginUI's
// password "secret" gives, its role made, past the tutorial.
public class ActivityTests : IDisposable
{
    /// <summary>
    /// Sent as the login token in every Connect; user_login_succeed_ack is the only reply Expect
    /// accepts for it.
    /// </summary>
    private const string Token = "secretYOUR_PASSWORD_SUFFIX";

    /// <summary>
    /// xUnit makes a new instance for each test, so each test installs into its own folder, which
    /// Dispose deletes recursively.
    /// </summary>
    private readonly string dir = PlayerRun.Install();
    /// <summary>
    /// Set by Connect and Kept and cleared by Disconnect; null while no server runs.
    /// </summary>
    private Server server;

    public void Dispose()
    {
        // Stops the link and any server still running, including one Kept started, before the
        // folder holding PlayerData is deleted.
        Disconnect();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void FirstVisitOfTheDaySignsInAndTheSeventhDayGivesTheSignedDaysReward()
    {
        Account player = NewPlayer("signer");
        // Moving the creation time back six days of 86400 seconds makes today day 7 of the cycle
        // (id 107), just as three days back makes it day 4 (104) in the direct sign-in test.
        player.user.basic.creatPlayerTime -= 6 * 86400;
        // Six days already signed: with today's sign-in that makes the seven the signed-days
        // reward 201 needs.
        player.user.check_info.checkInDays = new ushort[] { 101, 102, 103, 104, 105, 106 };
        Save(player);

        // Waits up to 30 seconds for the activity frame's tabs, then prints three screens: the
        // sign-in reward dialog, the signed-days reward dialog, and the frame once both are
        // closed. Switching to tab 2 and back to tab 1 reopens sign-in, which must not send a
        // second sign-in.
        string output = PlayerRun.InTheHub(dir, "signer", "until ActivityFramUI/BtnGroups 30", "wait 4s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 4s", "print", "click ShowRewardDialogUI/CloseBtn", "wait 1s", "print",
            "click Tab/2/Button_group/But_Label", "wait 1s", "click Tab/1/Button_group/But_Label", "wait 1s");

        // Today is day 7: its 50 diamonds, then, with 7 days signed, the signed-days reward's 100.
        string[] screens = Screens(output);
        Assert.Contains("SignInItem7/done | image", screens[0]);
        Assert.Contains("calculateDays | text \"本月已签到7天\"", screens[0]);
        Assert.Contains("text_num_name | text \"钻石\"", screens[0]);
        Assert.Contains("text_num | text \"50\"", screens[0]);
        Assert.Contains("text_num | text \"100\"", screens[1]);
        // screens[2] shows the signed-days reward as taken and no reward dialog left open.
        Assert.Contains("RewardIconBg/havegetI | image", screens[2]);
        Assert.DoesNotContain("ShowRewardDialogUI", screens[2]);
        // Back on the sign-in tab, today is signed: no second sign-in is asked for.
        Assert.Single(Regex.Matches(output, "SEND user_check_in_req"));
        // Kept restarts the server on the same data, so these checks read what the host run left
        // stored: day 107 signed and reward 201 marked as taken.
        Account kept = Kept("signer");
        Assert.Contains((ushort)107, kept.user.check_info.checkInDays);
        Assert.Equal(new byte[] { 201 }, kept.user.check_info.accumulatedcheckInSatatus);
    }

    [Fact]
    public void ActivityFrameShowsItsTabsGivesAnEventRewardReadsANoticeRefusesACodeAndLeadsToTheShop()
    {
        // With every cycle day signed, the first visit shows no sign-in dialog, so the script can
        // start with a touch in the hub.
        SignedInToday(NewPlayer("eventer"));

        // The script prints seven screens: the frame's tabs, day 1 of the seven-day login with its
        // reward dialog, the taken day after a second touch, a notice, the refused code, the shop
        // reached from first pay, and the first-pay tab after leaving the shop.
        string output = PlayerRun.InTheHub(dir, "eventer", "click CampUI/active", "wait 1s", "print",
            "click Tab/3/Button_group/But_Label", "wait 1s", "click SevenReward0/CellBg/Button", "wait 4s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 1s", "click SevenReward0/CellBg/Button", "wait 1s", "print",
            "click Tab/2/Button_group/But_Label", "wait 1s", "click ItemParent/0", "wait 1s", "print",
            "click Tab/4/Button_group/But_Label", "wait 1s", "type ExchangePagesUI/The_input SPRING2026",
            "click ExchangePagesUI/Change_button", "wait 0.5s", "print",
            "click Tab/5/Button_group/But_Label", "wait 1s", "click FirstPayUI/1", "wait 2s", "print", "click PublicNoticeUI/btn",
            "wait 1s", "click ItemContent/1/items", "wait 1s", "click PopPanel/Frame/Button/Confirm", "wait 2s",
            "click Shop_UI/Title_noclose/But_back", "wait 2s", "print");

        string[] screens = Screens(output);
        Assert.Contains("Tab/1/Button_group/name | text \"每日签到\"", screens[0]);
        Assert.Contains("Tab/3/Button_group/name | text \"七日登录\"", screens[0]);
        Assert.Contains("Tab/14/Button_group/name | text \"海鸥登录\"", screens[0]);
        // Day 1 of the seven-day login: its 1000 gold, then the day shows as taken; the second touch of
        // a taken day sends nothing.
        Assert.Contains("SevenReward0/CellBg/Button/Text | text \"领取\"", screens[1]);
        Assert.Contains("text_num_name | text \"金币\"", screens[1]);
        Assert.Contains("text_num | text \"1000\"", screens[1]);
        Assert.Contains("SevenReward0/CellBg/Button/Text | text \"已领取\"", screens[2]);
        Assert.Single(Regex.Matches(output, "SEND receive_activity_req"));
        // screens[3] is the notice opened from tab 2's first item.
        Assert.Contains("NoticeUI/ShowItem/title | text \"停服维护公告\"", screens[3]);
        Assert.Contains("NoticeUI/ShowItem/down/bg1/Text_neirong | text \"指挥官们好：\\n本周四", screens[3]);
        Assert.Contains("ShowTipsUI/0/Text | text \"兑换码无效\"", screens[4]);
        // First pay: its button leads to the shop (with its purchase notice); a diamond pack bought there
        // is not paid, so the tab still leads to the shop and no diamond came.
        Assert.Contains("Canvas/Shop_UI/Label_group/Label_item1/Button_group/Text | text \"钻石\"", screens[5]);
        Assert.Contains("PublicNoticeUI/text/text_title | text \"购买须知\"", screens[5]);
        // This line is logged by StandInStore.InitiatePurchase when the diamond pack is bought in
        // the shop; the failure comes back on the next frame, so no diamond arrives.
        Assert.Contains("no payment is taken here; the purchase of gp.diamond.60 fails", output);
        // Back from the shop, the first-pay tab still shows its first state and no second one, as
        // nothing was paid.
        Assert.Contains("FirstPayUI/1 | image", screens[6]);
        Assert.DoesNotContain("FirstPayUI/2", screens[6]);
        Account kept = Kept("eventer");
        // Activity 3 records only index 0, the day taken once even though it was touched twice.
        Assert.Equal(new[] { 0 }, kept.activityRewards[3]);
        // No recharge was counted and resource 6 stays at 0 after the unpaid purchase.
        Assert.Equal(0, kept.user.basic.totalRechange);
        Assert.Equal(100, kept.Res(5));
        Assert.Equal(0, kept.Res(6));
    }

    [Fact]
    public void EventChapterBattleIsFoughtReportedAndItsScienceItemsGoToTheResearchDrive()
    {
        SignedInToday(NewPlayer("breaker"));

        // Waits up to 60 seconds for the battle's end screen; the "wait 8s" after closing the
        // reward dialog leaves room for the return from ActivityScene to CampScene that screens[2]
        // checks.
        string output = PlayerRun.InTheHub(dir, "breaker", "click CampUI/active", "wait 1s", "click Tab/11/Button_group/But_Label", "wait 1s",
            "click IceActionUI/Zone1/JumpKey", "wait 2s", "print", "click levelList/4010201", "wait 1s", "click btn/btnPaiQian", "wait 2s",
            "click banmian1/ButtonBuShu", "until BattleEndingUI/closeButton 60", "wait 3s", "click BattleEndingUI/closeButton", "wait 3s", "print",
            "click ShowRewardDialogUI/CloseBtn", "wait 8s", "print", "click ActivityBreakIceMap/sciencePoint", "wait 2s",
            "click ScientificResearchUI/Btn/tijiao", "wait 2s", "print");

        // The IceAction tab's jump opens the event chapter; the boss point's fight is won and reported,
        // its 20 science items come, and back on the chapter they go to the research drive.
        string[] screens = Screens(output);
        Assert.Contains("ActivityBreakIceMap/levelList/4010101/name | text \"冰海前哨\"", screens[0]);
        Assert.Contains("ActivityBreakIceMap/levelList/4010201/nameBoss | image", screens[0]);
        Assert.Contains("=== screen: scene ActivityScene", screens[1]);
        Assert.Contains("BattleEndingUI/Victory/title/userInfo/name | text \"breaker\"", screens[1]);
        Assert.Contains("text_num_name | text \"科研资料\"", screens[1]);
        Assert.Contains("text_num | text \"20\"", screens[1]);
        Assert.Contains("=== screen: scene CampScene", screens[2]);
        Assert.Contains("ActivityBreakIceMap/sciencePoint/num | text \"20\"", screens[2]);
        Assert.Contains("ScientificResearchUI/keyanAll/pointNum | text \"20\"", screens[3]);
        Assert.Contains("ScientificResearchUI/rank/my/ranknum/1 | image", screens[3]);
        Assert.Single(Regex.Matches(output, "SEND Team_Fighting_Report_War_req"));
        Account kept = Kept("breaker");
        // Exactly one fight is recorded on node 40102, matching the single
        // Team_Fighting_Report_War_req sent.
        Assert.Equal(1, kept.warzoneNodes[40102].zhanShaTimes);
        // The 20 items handed in at the research drive become 20 contribution, and resource 21 is
        // back to 0 afterwards.
        Assert.Equal(20, kept.contribution);
        Assert.Equal(0, kept.Res(21));
    }

    [Fact]
    public void TaskBookGivesADoneTasksAwardOnce()
    {
        SignedInToday(NewPlayer("tasker"));

        // The two award touches come with no wait between them, so the single task_get_award_req
        // checked below shows TaskUI dropping the second touch.
        string output = PlayerRun.InTheHub(dir, "tasker", "click CampUI/Btn_down/Btn_task", "wait 2s", "print",
            "click ItemParent/0/task_tiao/button_group1/button_linqu", "click ItemParent/0/task_tiao/button_group1/button_linqu",
            "wait 4s", "print", "click ShowRewardDialogUI/CloseBtn", "wait 1s", "print");

        string[] screens = Screens(output);
        Assert.Contains("ItemParent/0/task_tiao/Text_1 | text \"每日签到\"", screens[0]);
        Assert.Contains("ItemParent/0/task_tiao/button_group1/button_linqu", screens[0]);
        // Two quick touches of the award button: one request (TaskUI waits a second between them).
        Assert.Single(Regex.Matches(output, "SEND task_get_award_req"));
        Assert.Contains("text_num_name | text \"活动印章\"", screens[1]);
        // After the award, the sign-in task has moved from the first row to the second, greyed
        // out.
        Assert.Contains("ItemParent/1/task_tiao/Text_1 | text \"每日签到\"", screens[2]);
        Assert.Contains("ItemParent/1/task_tiao/black | image", screens[2]);
        // The task's award is 10 stamps, resource 2101, the same id the stamp exchange spends.
        Assert.Equal(10, Kept("tasker").Res(2101));
    }

    [Fact]
    public void SignInIsOnceADayMakeUpOnlyForAMissedDayAndTheSignedDaysRewardOnceWithEnoughDays()
    {
        // player is the very account the in-process server works on: editing it changes what the
        // next request sees, and its resources show a reward as soon as the reply arrives.
        Account player = Connect("signer");
        player.user.basic.creatPlayerTime -= 3 * 86400;

        // Day 4 of the cycle: 20 diamonds.
        res_change today = item_change_info.UnPack(Expect(ENetMsgId.user_check_in_req, new null_struct(), ENetMsgId.user_check_in_success_ack, ENetMsgId.user_check_in_fail_ack)).res.Single();
        Assert.Equal(5u, today.tid);
        Assert.Equal(20, today.quanity);
        Assert.Contains((ushort)104, player.user.check_info.checkInDays);
        Assert.Equal(Codes.SignedInToday, Refused(ENetMsgId.user_check_in_req, new null_struct(), ENetMsgId.user_check_in_fail_ack, ENetMsgId.user_check_in_success_ack));
        // Made up: a missed day before today, not today nor a day to come.
        Assert.Equal(Codes.NoMakeUpSignIn, Refused(ENetMsgId.retroactive_req, new checkIn_id { id = 105 }, ENetMsgId.retroactive_failed_ack, ENetMsgId.retroactive_success_ack));
        Assert.Equal(Codes.NoMakeUpSignIn, Refused(ENetMsgId.retroactive_req, new checkIn_id { id = 104 }, ENetMsgId.retroactive_failed_ack, ENetMsgId.retroactive_success_ack));
        // Day 102 was missed, so it is made up and gives its reward, resource 2.
        item_change_info madeUp = item_change_info.UnPack(Expect(ENetMsgId.retroactive_req, new checkIn_id { id = 102 }, ENetMsgId.retroactive_success_ack, ENetMsgId.retroactive_failed_ack));
        Assert.Equal(2u, madeUp.res.Single().tid);
        // Only days 102 and 104 are signed so far, fewer than the seven reward 201 needs.
        Assert.Equal(Codes.GoalNotReached, Refused(ENetMsgId.get_checkin_item_req, new byte_id { id = 201 }, ENetMsgId.get_checkin_item_failed_ack, ENetMsgId.get_checkin_item_success_ack));

        // Setting all seven days on the live account meets the goal without further sign-ins.
        player.user.check_info.checkInDays = new ushort[] { 101, 102, 103, 104, 105, 106, 107 };
        int diamonds = player.Res(5);
        Expect(ENetMsgId.get_checkin_item_req, new byte_id { id = 201 }, ENetMsgId.get_checkin_item_success_ack, ENetMsgId.get_checkin_item_failed_ack);
        Assert.Equal(diamonds + 100, player.Res(5));
        // A second request for the same reward is refused as taken.
        Assert.Equal(Codes.RewardTaken, Refused(ENetMsgId.get_checkin_item_req, new byte_id { id = 201 }, ENetMsgId.get_checkin_item_failed_ack, ENetMsgId.get_checkin_item_success_ack));
    }

    [Fact]
    public void EventRewardsNeedTheirGoalOnceEachAndAnExchangeCostsItsStamps()
    {
        Account player = Connect("eventer");

        // Commander level 1: the level-1 reward once, not the level-5 one nor one past the last goal.
        Expect(ENetMsgId.receive_activity_req, new activity_info { activityId = 13, index = 0 }, ENetMsgId.receive_activity_success_ack, ENetMsgId.receive_activity_failed_ack);
        Assert.Equal(Codes.RewardTaken, Refused(ENetMsgId.receive_activity_req, new activity_info { activityId = 13, index = 0 }, ENetMsgId.receive_activity_failed_ack, ENetMsgId.receive_activity_success_ack));
        Assert.Equal(Codes.GoalNotReached, Refused(ENetMsgId.receive_activity_req, new activity_info { activityId = 13, index = 1 }, ENetMsgId.receive_activity_failed_ack, ENetMsgId.receive_activity_success_ack));
        Assert.Equal(Codes.NoSuchReward, Refused(ENetMsgId.receive_activity_req, new activity_info { activityId = 13, index = 3 }, ENetMsgId.receive_activity_failed_ack, ENetMsgId.receive_activity_success_ack));
        Assert.Equal(Codes.ActivityNotRunning, Refused(ENetMsgId.receive_activity_req, new activity_info { activityId = 99, index = 0 }, ENetMsgId.receive_activity_failed_ack, ENetMsgId.receive_activity_success_ack));
        // First pay: nothing is ever paid here.
        Assert.Equal(Codes.GoalNotReached, Refused(ENetMsgId.receive_activity_req, new activity_info { activityId = 5, index = 0 }, ENetMsgId.receive_activity_failed_ack, ENetMsgId.receive_activity_success_ack));

        // The stamp exchange: 10 stamps for 3000 gold, only with the stamps.
        Assert.Equal(Codes.GoalNotReached, Refused(ENetMsgId.receive_activity_req, new activity_info { activityId = 6, index = 0 }, ENetMsgId.receive_activity_failed_ack, ENetMsgId.receive_activity_success_ack));
        // 15 stamps, so the 10-stamp exchange succeeds and leaves 5.
        player.AddRes(2101, 15);
        int gold = player.Res(1);
        item_change_info change = item_change_info.UnPack(Expect(ENetMsgId.receive_activity_req, new activity_info { activityId = 6, index = 0 }, ENetMsgId.receive_activity_success_ack, ENetMsgId.receive_activity_failed_ack));
        // The reply reports the spent stamps as a change of -10 on item 2101.
        Assert.Equal(-10, change.item.Single(i => i.tid == 2101).quanity);
        Assert.Equal(5, player.Res(2101));
        Assert.Equal(gold + 3000, player.Res(1));

        activity exchange = activity.UnPack(Expect(ENetMsgId.get_one_activity_req, new auto_id { id = 6 }, ENetMsgId.get_one_activity_success_ack, ENetMsgId.get_one_activity_failed_ack));
        // The exchange records index 0 as done once, and its first parameter reads 5, the stamps
        // left.
        Assert.Equal(new[] { 0 }, exchange.activityCompleteRecord);
        Assert.Equal(5, exchange.activityParams[0].paraminfo[0].paramNum);
    }

    [Fact]
    public void TaskAwardsNeedTheTaskDoneAndDailyTasksComeBackNextDay()
    {
        Account player = Connect("tasker");
        // With no other reply ids given, only the success ack sets the data; any other reply is
        // not caught, and Await fails with a timeout after 10 seconds.
        Expect(ENetMsgId.get_activity_info_req, new null_struct(), ENetMsgId.get_activity_info_success_ack);

        Assert.Equal(Codes.TaskNotDone, Refused(ENetMsgId.task_get_award_req, new task_id { id = 2102 }, ENetMsgId.task_get_award_failed_ack, ENetMsgId.task_get_award_success_ack));
        // Task 2104 is done for a new player and gives 500 of resource 2; its state turns to
        // finished.
        task_award_response award = task_award_response.UnPack(Expect(ENetMsgId.task_get_award_req, new task_id { id = 2104 }, ENetMsgId.task_get_award_success_ack, ENetMsgId.task_get_award_failed_ack));
        Assert.Equal(500, award.item_change.res.Single(r => r.tid == 2).quanity);
        Assert.Equal((byte)TaskStateType.FinishTaskStateType, award.task_info.info.Single(t => t.taskId == 2104).status);
        Assert.Equal(Codes.TaskAwardTaken, Refused(ENetMsgId.task_get_award_req, new task_id { id = 2104 }, ENetMsgId.task_get_award_failed_ack, ENetMsgId.task_get_award_success_ack));

        // taskAwards keeps the day each award was taken as "yyyy-MM-dd"; dating it yesterday makes
        // the daily task claimable again in the next task list.
        player.taskAwards[2104] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
        task_list book = task_list.UnPack(Expect(ENetMsgId.task_info_list_req, new null_struct(), ENetMsgId.task_info_list_success_ack));
        Assert.Equal((byte)TaskStateType.AwardTaskStateType, book.info.Single(t => t.taskId == 2104).status);
    }

    // A new player made in this process (login, role, past the tutorial); the link stays open.
    private Account NewPlayer(string name)
    {
        Account player = Connect(name);
        // Registers the role; only user_reg_succeed_ack is accepted as the reply.
        Expect(ENetMsgId.user_reg_req, new user_reg_info { nickname = name, headIcon = 1076 }, ENetMsgId.user_reg_succeed_ack);
        // Marks the tutorial nodes as passed so the host run opens straight into the hub.
        player.user.basic.guide_node = new uint[] { 1, 2, 3, 119 };
        return player;
    }

    // Every day of the sign-in cycle signed, so the first visit opens the hub itself.
    private void SignedInToday(Account player)
    {
        player.user.check_info.checkInDays = new ushort[] { 101, 102, 103, 104, 105, 106, 107 };
        Save(player);
    }

    private void Save(Account player)
    {
        // Stores the edited account, then closes the link and server so the host run starts its
        // own connection.
        Accounts.Save(player);
        Disconnect();
    }

    // The account as the server kept it after the host's run.
    private Account Kept(string name)
    {
        // Starts a new server on the same PlayerData without connecting; Dispose stops it through
        // Disconnect.
        server = Server.Start(Installer.FindPlayerFolder(), Path.Combine(dir, "PlayerData"));
        return Accounts.Find(name);
    }

    private static string[] Screens(string output)
    {
        // Singleline lets "." cross lines and the lazy ".*?" stops each match at its own end
        // marker, so every printed screen is one element, in print order.
        return Regex.Matches(output, "=== screen:.*?=== end of screen", RegexOptions.Singleline).Select(m => m.Value).ToArray();
    }

    // The server stand-in in this process and the client's link to it, logged in as name.
    private Account Connect(string name)
    {
        // Resets the loop as Disconnect does, so each connection starts from a fresh loop.
        PlayerLoop.Reset();
        server = Server.Start(Installer.FindPlayerFolder(), Path.Combine(dir, "PlayerData"));
        bool seeded = false;
        // The seed ack marks the link as ready; "|=" keeps the flag true once it is set, whatever
        // message arrives later.
        NetCore.Instance._afterRecvHook = id => seeded |= id == ENetMsgId.get_seed_ack;
        NetCore.Instance.Connect("127.0.0.1", server.LinkPort);
        Await(() => seeded);
        // Login is sent only after the seed ack; Defaults.Fill supplies the login fields not set
        // here.
        Expect(ENetMsgId.user_login_req, Defaults.Fill(new user_login_info { userid = name, token = Token }), ENetMsgId.user_login_succeed_ack);
        // The account the server now holds for this name, shared with the server in this process.
        return Accounts.Find(name);
    }

    private void Disconnect()
    {
        NetCore.Instance.Close();
        if (server != null)
        {
            server.Stop();
            server = null;
        }
        PlayerLoop.Reset();
    }

    // Sends a request and waits for its reply; the body of the expected one (the others fail the test).
    private static ByteArray Expect(ENetMsgId request, NetBase body, ENetMsgId reply, params ENetMsgId[] others)
    {
        ENetMsgId got = 0;
        ByteArray data = null;
        // A handler for the expected reply and for each listed other reply; whichever arrives
        // first records its id and bytes, and Assert.Equal then fails the test if it was not the
        // expected one.
        foreach (ENetMsgId id in others.Append(reply))
        {
            NetCore.Instance.RegisterHandler(id, bytes =>
            {
                got = id;
                data = new ByteArray(bytes);
                // The handler's answer is null; the test only needs the id and the bytes.
                return null;
            });
        }
        NetCore.Instance.Send(request, body);
        Await(() => data != null);
        Assert.Equal(reply, got);
        return data;
    }

    // The failure code a refused request gets (error_index).
    private static int Refused(ENetMsgId request, NetBase body, ENetMsgId failure, ENetMsgId success)
    {
        // Expects the failure ack, with the success ack as the one that would fail the test, and
        // reads the code it carries.
        return error_index.UnPack(Expect(request, body, failure, success)).code;
    }

    private static void Await(Func<bool> done)
    {
        // Ten seconds from the first check; Assert.True fails with "timed out" once that has
        // passed.
        DateTime end = DateTime.UtcNow.AddSeconds(10);
        while (!done())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            // Dispatch runs the registered handlers on this thread, so the flags and data they set
            // are read here without locking; the 2 ms sleep keeps the loop from spinning.
            NetCore.Instance.Dispatch();
            System.Threading.Thread.Sleep(2);
        }
    }
}
