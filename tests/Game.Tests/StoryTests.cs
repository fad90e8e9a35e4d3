using System;
using System.IO;
using System.Linq;
using GameServer;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json.Linq;
using Xunit;

// The new player's path: role creation and its intro (plot 801), the story scene (plot 802), the
// tutorial battle guided step by step (GuideUI), the retreat (plot 804), the base (plot 805) and the
// hub's guided sortie; the guide nodes the server keeps decide where a later login goes.
public class StoryTests : IDisposable
{
    private const string Card = "BattleUI/combat_leftdown/CardGroup/1/card_group/card_diban1";

    private readonly string dir = PlayerRun.Install();

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    // Lines of a story: each shown whole with a touch on the background, then the next button.
    private static string[] Lines(int count)
    {
        return Enumerable.Repeat(new[] { "until StoryUI/NextButton 20", "click StoryUI/BGButton", "click StoryUI/NextButton" }, count).SelectMany(t => t).ToArray();
    }

    [Fact]
    public void NewPlayerGoesFromTheIntroThroughTheGuidedTutorialBattleToTheHubAndLogsBackIntoIt()
    {
        string[] toTheBattle = PlayerRun.Login("cadet").Concat(new[]
        {
            "until CreatRoleUI/Panel/SetName/ConfirmBtn 20",
            "type CreatRoleUI/Panel/SetName/Input Nelson",
            "click CreatRoleUI/Panel/SetName/ConfirmBtn",
            "until CreatRoleUI/Panel04/finger/finger 10",
            "hold CreatRoleUI/Panel04/finger/finger 4",
            "until StoryUI/BGButton 20",
            "click StoryUI/BGButton",
            "print",
            "click StoryUI/NextButton",
        }).Concat(Lines(5)).Concat(Lines(4)).Concat(new[]
        {
            // The choice: a touch on the background does not pass it; the second answer does.
            "until StoryUI/Stage/TextBox/Choice/1 20",
            "click StoryUI/BGButton",
            "wait 1s",
            "print",
            "click StoryUI/Stage/TextBox/Choice/1",
            "click StoryUI/BGButton",
            "print",
            "click StoryUI/NextButton",
        }).Concat(Lines(1)).Concat(new[]
        {
            // The battle: the guide points at the first ship's card; the second card is not taken.
            "until " + Card + "/ButtonHint 40",
            "click BattleUI/combat_leftdown/CardGroup/2/card_group/card_diban1",
            "wait 1s",
            "print",
            "click " + Card,
            "wait 1s",
            "print",
        }).ToArray();
        // Back after a restart, the battle goes on from the guide's last kept step: the retreat.
        string[] toTheHub = PlayerRun.Login("cadet").Concat(new[]
        {
            "until StoryUI/Stage/TextBox/Dialog/contentText 40",
            "wait 1.5s",
            "print",
            "until CampUI/Right_btn/01/ButtonHint 60",
            "print",
            "click CampUI/Right_btn/01",
            "wait 1s",
            "print",
        }).ToArray();

        string output = PlayerRun.Run(dir, 6000, toTheBattle);
        string[] battle = Screens(output);
        Assert.Contains("StoryUI/Stage/TextBox/VoiceOver/contentText | text \"公元2041年，一支来历不明的舰队自深海现身，切断了各大洋的航线。\"", battle[0]);
        // Each option shows its text.
        Assert.Contains("StoryUI/Stage/TextBox/Choice/0/Text | text \"全舰出击，迎击敌舰！\"", battle[1]);
        Assert.Contains("StoryUI/Stage/TextBox/Choice/1/Text | text \"先派侦察机确认敌情。\"", battle[1]);
        Assert.StartsWith("scene StoryScene", battle[2]);
        Assert.Contains("StoryUI/Stage/TextBox/Dialog/contentText | text \"侦察机回报……是深海舰队！没有时间了，必须马上出击！\"", battle[2]);
        Assert.StartsWith("scene PVEScene", battle[3]);
        Assert.Contains(Card + "/ButtonHint | image guide_hand", battle[3]);
        Assert.Contains("GuideUI/DesRoot/TalkFrame/Text | text \"指挥官，点击舰船卡片，选中雪风！\"", battle[3]);
        // The tapped card's ship is selected, and no tap throws.
        Assert.DoesNotContain("ButtonHint", battle[4]);
        Assert.Contains("CardGroup/1/card_group/choose | image battle_card_choose", battle[4]);
        Assert.DoesNotContain("Exception", output);
        Assert.Equal(new[] { 1, 2, 3 }, GuideNodes());

        string[] hub = Screens(PlayerRun.Run(dir, 6000, toTheHub));
        Assert.StartsWith("scene PVEScene", hub[0]);
        Assert.Contains("StoryUI/Stage/TextBox/Dialog/nameText | text \"贝尔法斯特\"", hub[0]);
        Assert.StartsWith("scene CampScene", hub[1]);
        Assert.Contains("CampUI/Right_btn/01/ButtonHint | image guide_hand", hub[1]);
        // The sortie opens; the step's reward (500 fuel) came from the server.
        Assert.Contains("GlobalRoot/Canvas/SallyUI", hub[2]);
        Assert.Contains("CampUI/R_resource/Res/ResourceItemUI/1/Text_in | text \"2500\"", hub[2]);
        // The sortie step ends the tutorial at node 119, past the nodes up to which a battle hides
        // its pause and auto (BattleUI: 113) and a battle's break is the guide's (118).
        Assert.Equal(new[] { 1, 2, 3, 119 }, GuideNodes());

        string again = PlayerRun.Run(dir, 3000, PlayerRun.Login("cadet").Concat(new[] { "until CampUI/Btn_down/Btn_port 30", "print" }).ToArray());

        Assert.Contains("=== screen: scene CampScene", again);
        Assert.DoesNotContain("StoryUI", again);
    }

    private static item_change_info StepReward(int step)
    {
        return ServerClient.Ask(ENetMsgId.new_user_guide_req, new auto_id { id = step }, ENetMsgId.new_user_guide_success_ack, item_change_info.UnPack);
    }

    private static int[] Record(params int[] nodes)
    {
        return ServerClient.Ask(ENetMsgId.record_guide_node_req, new entity_array { tid = nodes }, ENetMsgId.record_guide_node_success_ack, entity_array.UnPack).tid;
    }

    // The server stand-in's rules for the guide, asked in this process by a new player of the real
    // content: a step's reward once, nothing for a step without one, each recorded node kept once.
    [Fact]
    public void AStepsRewardComesOnceAndEachRecordedGuideNodeIsKeptOnceInOrder()
    {
        using (ServerClient client = new ServerClient(Installer.FindPlayerFolder()))
        {
            // A new commander's ships are made with their skills (WarshipConfig.SkillList reads the game's tables).
            PlayerRun.ReadTables("SkillConfig");
            client.NewPlayer("rules", "Drake");
            Account a = Accounts.Find("rules");
            // The tutorial battle's first two places are taken by ships a new commander has.
            Assert.Subset(a.user.warships.Select(w => w.warshipTid).ToHashSet(), new[] { 1011, 1032 }.ToHashSet());

            Assert.Equal(new[] { (2u, 500), (3u, 500) }, StepReward(33).res.Select(r => (r.tid, r.quanity)));
            Assert.Empty(StepReward(33).res);
            Assert.Empty(StepReward(3).res);
            Assert.Empty(StepReward(999).res);
            Assert.Equal((2500, 2500), (a.user.res.fuel, a.user.res.material));

            // A node sent again (the client resends those it has not had confirmed) is kept once.
            Assert.Equal(new[] { 2 }, Record(2));
            Assert.Equal(new[] { 2, 3 }, Record(2, 3));
            Assert.Equal(new uint[] { 1, 2, 3 }, a.user.basic.guide_node);
        }
    }

    private static string[] Screens(string output)
    {
        return output.Split("=== screen: ").Skip(1).ToArray();
    }

    // The guide nodes the server keeps for the account.
    private int[] GuideNodes()
    {
        string file = Path.Combine(dir, "PlayerData", "Server", "cadet.json");
        return JObject.Parse(File.ReadAllText(file))["user"]["basic"]["guide_node"].Values<int>().ToArray();
    }
}
