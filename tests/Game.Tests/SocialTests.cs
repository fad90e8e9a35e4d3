/*
 * Tests the friends, chat, ranking, handbook and personal-info features in two ways. `SocialTests`
 * drives the client by scripted clicks through `PlayerRun.InTheHub` and checks the printed
 * screens, and it also calls three controllers directly against loaded tables. `SocialServerTests`
 * talks to a server started in this process over raw framed TCP messages. The `Players` fixture
 * builds one install with two accounts for the whole class, and each `SocialTests` instance copies
 * it into a fresh temporary folder, so changes made by one test are never seen by another. Runs
 * inside one test share that copy, so later runs see what earlier ones saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json.Linq;
using Xunit;

// Friends, chat, the ranking, the handbook and the commander's page as two players past the tutorial
// reach them from the hub: Nelson (captain, player 1) and Drake (mate, player 2), made once for the
// class; each test runs on its own copy of their app and the server's accounts.
public class SocialTests : IClassFixture<SocialTests.Players>, IDisposable
{
    /// <summary>
    /// xUnit makes this once for the class, before the first test, and disposes it after the last,
    /// so the two accounts are created only once however many tests run.
    /// </summary>
    public class Players : IDisposable
    {
        /// <summary>
        /// The folder every test copies from; the constructor fills it with both accounts before
        /// any test constructor reads it.
        /// </summary>
        public readonly string Dir = PlayerRun.Install();

        public Players()
        {
            // The friend-list rows and ranking order asserted below assume these two accounts
            // exactly as made here, captain before mate.
            PlayerRun.NewPlayerPastTheTutorial(Dir, "captain", "Nelson");
            PlayerRun.NewPlayerPastTheTutorial(Dir, "mate", "Drake");
        }

        public void Dispose()
        {
            // Removes the shared install recursively once every test of the class has finished
            // with it.
            Directory.Delete(Dir, true);
        }
    }

    /// <summary>
    /// A unique folder per test instance; the "N" format gives 32 hex digits with no hyphens.
    /// Nothing creates it here: the constructor makes it, with its subfolders, as files are copied
    /// in.
    /// </summary>
    private readonly string dir = Path.Combine(Path.GetTempPath(), "player-run-" + Guid.NewGuid().ToString("N"));

    public SocialTests(Players players)
    {
        // Copies every file at any depth and keeps its relative layout. Only files are copied, so
        // a folder left empty in the fixture does not appear in the copy.
        foreach (string file in Directory.GetFiles(players.Dir, "*", SearchOption.AllDirectories))
        {
            // Maps a fixture path to the same relative place under this test's folder. For
            // example, `Dir/PlayerData/Server/captain.json` becomes
            // `dir/PlayerData/Server/captain.json`.
            string copy = Path.Combine(dir, Path.GetRelativePath(players.Dir, file));
            // Folders must exist before `File.Copy`; creating one that already exists does
            // nothing.
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            // Copies without overwrite, which is safe only because the folder starts empty.
            File.Copy(file, copy);
        }
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    // The nth screen print of a run.
    private static string Screen(string output, int n)
    {
        // Split leaves the text before the first print at index 0, so the nth screen is piece n+1.
        // For example, "log=== screen A=== end of screen=== screen B=== end of screen" gives
        // ["log", " A…", " B…"], and n=1 yields " B". An n past the last print throws
        // `IndexOutOfRangeException`.
        string screen = output.Split("=== screen")[n + 1];
        // Cuts the screen at its end marker. If the marker is missing, `IndexOf` returns -1 and
        // `Substring` throws.
        return screen.Substring(0, screen.IndexOf("=== end of screen", StringComparison.Ordinal));
    }

    [Fact]
    public void AFriendFoundByNameIsAskedAcceptedAndChattedWithFromTheOtherAccount()
    {
        // Drake's run has two prints: screen 0 after an empty search and a search for "Nobody",
        // screen 1 after finding Nelson and pressing Add.
        string asked = PlayerRun.InTheHub(dir, "mate",
            "click CampUI/Btn_down/Btn_friend", "wait 1s", "click FriendUI/Label_group/Label_item2/Button_group", "wait 1s",
            "click FriendUI/Panel/Add/Find/FindBtn", "type FriendUI/Panel/Add/Find/InputField Nobody",
            "click FriendUI/Panel/Add/Find/FindBtn", "wait 0.5s", "print",
            "type FriendUI/Panel/Add/Find/InputField Nelson", "click FriendUI/Panel/Add/Find/FindBtn", "wait 0.5s",
            "click FriendUI/Panel/Add/Viewport/ItemGroup/1/Item/Btns/Add", "wait 0.5s", "print");
        // Nelson's run reads the request Drake's run left in the copied server accounts. Screen 0
        // shows the applications tab; screen 1 follows accepting Drake, opening the friends tab
        // and sending a message.
        string accepted = PlayerRun.InTheHub(dir, "captain",
            "click CampUI/Btn_down/Btn_friend", "wait 1s", "click FriendUI/Label_group/Label_item3/Button_group", "wait 1s", "print",
            "click FriendUI/Panel/Apply/Viewport/ItemGroup/2/Item/Btns/Pass", "wait 0.5s",
            "click FriendUI/Label_group/Label_item1/Button_group", "wait 1s",
            "click FriendUI/Panel/Friend/Viewport/ItemGroup/2/Item/Btns/Talk", "wait 0.5s",
            "type FriendChatUI/ViewRoot/InputFieldBg/InputField Meet me at the port.", "click FriendChatUI/ViewRoot/InputFieldBg/SendButton",
            "wait 0.5s", "print");
        // Drake's third run has three prints: the friend list on opening, the chat with Nelson,
        // and the list after deleting him and confirming in the tooltip box.
        string read = PlayerRun.InTheHub(dir, "mate",
            "click CampUI/Btn_down/Btn_friend", "wait 1s", "print", "click FriendUI/Panel/Friend/Viewport/ItemGroup/1/Item/Btns/Talk", "wait 0.5s", "print",
            "click FriendChatUI/closeButton", "wait 1s", "click FriendUI/Panel/Friend/Viewport/ItemGroup/1/Item/Btns/Delect", "wait 0.5s",
            "click ToolTipBoxUI/BtnGroup/2/RightBtn", "wait 0.5s", "print");

        // An empty name is refused by the client, a name no one has by the server.
        Assert.Contains("ShowTipsUI/0/Text | text \"请输入要搜索的提督名字\"", Screen(asked, 0));
        // Both tips appear in screen 0 as indexes 0 and 1, because no print came between the empty
        // search and the search for "Nobody".
        Assert.Contains("ShowTipsUI/1/Text | text \"找不到该玩家\"", Screen(asked, 0));
        Assert.Contains("FriendUI/Panel/Add/Viewport/ItemGroup/1/Item/Name | text \"Nelson\"", Screen(asked, 1));
        Assert.Contains("ShowTipsUI/2/Text | text \"好友申请已发送\"", Screen(asked, 1));
        Assert.Contains("FriendUI/Panel/Apply/Viewport/ItemGroup/2/Item/Name | text \"Drake\"", Screen(accepted, 0));
        Assert.Contains("FriendUI/Panel/Friend/Viewport/ItemGroup/2/Item/Name | text \"Drake\"", Screen(accepted, 1));
        // The count reads 1 of 30 once the accepted friend is on the list.
        Assert.Contains("FriendUI/Inform/inform_warpten/Text/Num | text \"1/30\"", Screen(accepted, 1));
        Assert.Contains("content/FriendSelfMessage/content/text | text \"Meet me at the port.\"", Screen(accepted, 1));
        // Drake was away: the message waited for him and marks Nelson's row.
        Assert.Contains("FriendUI/Panel/Friend/Viewport/ItemGroup/1/Item/Btns/Talk/Tip", Screen(read, 0));
        Assert.Contains("content/FriendOtherMessage/titile/playerName | text \"Nelson\"", Screen(read, 1));
        Assert.Contains("content/FriendOtherMessage/content/text | text \"Meet me at the port.\"", Screen(read, 1));
        // Drake deletes Nelson: the row goes and the count follows at once.
        Assert.DoesNotContain("FriendUI/Panel/Friend/Viewport/ItemGroup/1/Item", Screen(read, 2));
        Assert.Contains("FriendUI/Inform/inform_warpten/Text/Num | text \"0/30\"", Screen(read, 2));
    }

    [Fact]
    public void AChatMessageIsSentAndShownInTheChatAndOnTheHub()
    {
        // The first send is pressed with an empty field and should raise only the tip. Screen 0 is
        // the chat window, and screen 1 is the hub after closing it.
        string output = PlayerRun.InTheHub(dir, "captain",
            "click CampUI/Chat", "wait 1s", "click ChatUI/viewRoot/inputFieldBg/sendButton", "wait 0.2s",
            "type ChatUI/viewRoot/inputFieldBg/inputField Hello, fleet!", "click ChatUI/viewRoot/inputFieldBg/sendButton", "wait 0.5s",
            "print", "click ChatUI/closeButton", "wait 1s", "print");

        Assert.Contains("ShowTipsUI/0/Text | text \"请输入聊天内容\"", Screen(output, 0));
        Assert.Contains("ChatUI/viewRoot/messageScrollView/scrollView/content/1/titile/playerName | text \"Nelson\"", Screen(output, 0));
        Assert.Contains("ChatUI/viewRoot/messageScrollView/scrollView/content/1/content/text | text \"Hello, fleet!\"", Screen(output, 0));
        // The hub's channel line joins the sender and the text with the full-width colon.
        Assert.Contains("CampUI/ChaLine/channel/content | text \"Nelson：Hello, fleet!\"", Screen(output, 1));
        // Splitting on the marker and skipping the first piece leaves one piece for each request
        // sent. Single therefore proves exactly one request went out, and the empty send sent
        // none.
        Assert.Single(output.Split("SEND send_chat_message_req").Skip(1));
    }

    [Fact]
    public void TheRankingListsTheAccountsByTheirHandbooks()
    {
        // The run has a single print, so the whole output is searched without `Screen`.
        string output = PlayerRun.InTheHub(dir, "mate", "click CampUI/rank/Eye", "wait 1s", "print");

        // Both have the dock's six starting ship types and the tutorial's two (of the ten open ones); the tie goes by id.
        Assert.Contains("RankUI/Items/title/type | text \"档案收集榜\"", output);
        Assert.Contains("RankUI/Items/Scroll View/Viewport/Content/0/Group/NameText | text \"Nelson\"", output);
        Assert.Contains("RankUI/Items/Scroll View/Viewport/Content/0/Group/DataText | text \"8/10\"", output);
        Assert.Contains("RankUI/Items/Scroll View/Viewport/Content/1/Group/NameText | text \"Drake\"", output);
        // Drake's own row gives place 2, matching his index 1 in the list above.
        Assert.Contains("RankUI/MYRank/Group/RankText | text \"第2名\"", output);
    }

    [Fact]
    public void TheHandbookShowsTheShipsOwnedAndAGroupAwardIsTakenOnce()
    {
        // The run makes five prints. Screen 0 follows clicking ship item 5 and screen 1 Hood's
        // detail page. Screen 2 follows taking the first group award and clicking it again, and
        // screen 3 the refused second award. Screen 4 is the hub after closing both handbook
        // windows.
        string output = PlayerRun.InTheHub(dir, "captain",
            "click CampUI/Btn_down/Btn_handbook", "wait 1s",
            "click IllustratedPersonUI/ShipItems/ScrollView/ScrollRect/ItemParent/5/kapai_button_item", "wait 0.5s", "print",
            "click IllustratedPersonUI/roleInfo", "click IllustratedPersonUI/ShipItems/ScrollView/ScrollRect/ItemParent/4/kapai_button_item",
            "wait 1s", "print", "click IllustrateCharacterDetailUI/Title/BackBtn", "wait 1s",
            "click IllustratedHandbookFrameUI/BtnGroups/dangAn", "wait 1s",
            "click IllustratedHandbookUI/PanelTwo/RewardBtns/1", "click IllustratedHandbookUI/PanelTwo/reward/frame/SureBtn", "wait 0.5s",
            "click IllustratedHandbookUI/PanelTwo/RewardBtns/1", "print",
            "click IllustratedHandbookUI/PanelTwo/ScrollView/ScrollRect/ItemParent/1/kapai_button_item", "wait 0.2s",
            "click IllustratedHandbookUI/PanelTwo/RewardBtns/2", "click IllustratedHandbookUI/PanelTwo/reward/frame/SureBtn", "wait 0.2s",
            "print", "click IllustratedHandbookUI/PanelTwo/Title_noclose/CloseBtn", "wait 0.2s",
            "click IllustratedHandbookFrameUI/Title_noclose/CloseBtn", "wait 1s", "print");

        // Shared path prefix of the ship items on the person page.
        string items = "IllustratedPersonUI/ShipItems/ScrollView/ScrollRect/ItemParent/";
        Assert.Contains(items + "4/kapai_button_item/NameTxt | text \"胡德\"", Screen(output, 0));
        Assert.Contains(items + "4/kapai_button_item/DB_group1/icon | image head_max_1005", Screen(output, 0));
        Assert.DoesNotContain(items + "4/kapai_button_item/DB_group1/notget", Screen(output, 0));
        Assert.Contains(items + "5/kapai_button_item/DB_group1/notget", Screen(output, 0));
        Assert.Contains("IllustratedPersonUI/collection/personNum | text \"8/9\"", Screen(output, 0));
        // Haifeng, not owned, says how she is had.
        Assert.Contains("IllustratedPersonUI/roleInfo/frame/name | text \"海风\"", Screen(output, 0));
        Assert.Contains("IllustratedPersonUI/roleInfo/frame/info | text \"活动奖励\\n\"", Screen(output, 0));
        // Hood's page: her names, her endurance graded against the fleet's average, her skill.
        Assert.Contains("IllustrateCharacterDetailUI/TitleUp/Name | text \"胡德\"", Screen(output, 1));
        Assert.Contains("IllustrateCharacterDetailUI/TitleUp/NameE | text \"Hood\"", Screen(output, 1));
        Assert.Contains("InfoPanel/Items/item1/lv | image collection_S", Screen(output, 1));
        Assert.Contains("HuaJalvelor02 (1)/skill01/state01/Name | text \"皇家荣耀Lv.1\"", Screen(output, 1));
        // The destroyer pair's first goal (both owned) is taken; its button opens nothing more.
        Assert.Contains("PanelTwo/RewardBtns/1/get/Text | text \"已领取\"", Screen(output, 2));
        Assert.DoesNotContain("PanelTwo/reward/frame", Screen(output, 2));
        // The cruisers' average level (15) is short of 20: the client refuses to ask.
        Assert.Contains("ShowTipsUI/0/Text | text \"尚未达成领取条件\"", Screen(output, 3));
        // The run makes one award request in all: the repeat click on the taken award and the
        // refused second award reach the server with nothing.
        Assert.Single(output.Split("SEND ship_book_arward_req").Skip(1));
        // The hub's first resource shows the same gold the saved account holds below.
        Assert.Contains("CampUI/R_resource/Res/ResourceItemUI/0/Text_in | text \"2500\"", Screen(output, 4));
        // The server keeps the goal taken and the gold it gave.
        JObject account = JObject.Parse(File.ReadAllText(Path.Combine(dir, "PlayerData", "Server", "captain.json")));
        // Single asserts exactly one taken entry. Its id and its single pos are both 1, the same
        // pair the server test asks for with id 1, num 1.
        JToken taken = account["user"]["basic"]["pickingStatus"].Single();
        Assert.Equal(new[] { 1, 1 }, new[] { (int)taken["id"], (int)taken["pos"].Single() });
        Assert.Equal(2500, (int)account["user"]["res"]["gold"]);
    }

    [Fact]
    public void TheSecretaryAndASettingAreKeptAndLeavingReturnsToTheLoginScreen()
    {
        // Screen 0 is the role list; screen 1 follows choosing entry 0, changing it and switching
        // the skip setting. The run then exits, confirms, and waits through "until" for the login
        // button, with 20 passed as its limit, before printing screen 2.
        string changed = PlayerRun.InTheHub(dir, "captain",
            "click CampUI/Head/headBtn", "wait 1s", "click PersonalInfoUI/ChangeRoleBtn", "wait 0.5s", "print",
            "click PersonalInfoUI/ChangeRole/ScrollView/Viewport/Content/0/Content", "click PersonalInfoUI/ChangeRole/ChangeBtn", "wait 2s",
            "click PersonalInfoUI/BtnGroup/1/Button_group/But_Label", "click PersonalInfoUI/GameSetting/skipRole/Huakuai", "wait 0.2s", "print",
            "click PersonalInfoUI/ExitBtn", "click PersonalInfoUI/fottUIDtWarn/frame/btn_ok", "until EditLoginUI/LoginPanel/BtnLogin 20", "print");
        // A second run on the same copy begins with a print, so screen 0 is the hub exactly as it
        // opens after the earlier change.
        string again = PlayerRun.InTheHub(dir, "captain",
            "print", "click CampUI/Head/headBtn", "wait 1s", "click PersonalInfoUI/BtnGroup/1/Button_group/But_Label", "wait 0.2s", "print");

        // The Live2D secretary first, then the ships owned by stars: Hood (5 stars) is the second.
        Assert.Contains("ChangeRole/ScrollView/Viewport/Content/1/Content/Text | text \"胡德\"", Screen(changed, 0));
        Assert.Contains("PersonalInfoUI/GameSetting/skipRole/OFF", Screen(changed, 1));
        // The Live2D secretary's model and motions load and play without a fault.
        Assert.DoesNotContain("Exception", changed);
        // Each print begins with ": scene" and the scene name right after the split marker, so
        // this places screen 2 on the login scene.
        Assert.StartsWith(": scene LoginScene", Screen(changed, 2));
        Assert.Contains("EditLoginUI/LoginPanel/BtnLogin", Screen(changed, 2));
        // Choosing entry 0, the Live2D secretary, set the head that the hub still shows in the new
        // run.
        Assert.Contains("CampUI/Head/Head/head | image head_max_90001", Screen(again, 0));
        Assert.Contains("PersonalInfoUI/GameSetting/skipRole/OFF", Screen(again, 1));
        Assert.DoesNotContain("PersonalInfoUI/GameSetting/skipRole/on", Screen(again, 1));
    }

    [Fact]
    public void TheOwnPlaceIsAPlaceOnTheBoardAShareBelowItOrNone()
    {
        // The expected tips are translated text, so the translation table is loaded before the
        // controller builds them.
        PlayerRun.ReadTables("TranslationConfig");
        RankingController controller = new RankingController();
        // The board as listed: uid 7 in place 1 and uid 3 in place 2.
        rank_info[] listed = { new rank_info { uid = 7, ranking = 1 }, new rank_info { uid = 3, ranking = 2 } };
        string tip;
        EMYRank place;

        // Asked for a player on the board (uid 3, place 2): the tip names the place, and the case
        // is `InTop`.
        controller.GetMYRankTip(listed, new rank_info { uid = 3, ranking = 2, rankNum = 60 }, out tip, out place);
        Assert.Equal(new object[] { "第2名", EMYRank.InTop }, new object[] { tip, place });
        // Asked for a player off the board, in place 51 of 60: the expected 85% equals 51 / 60 =
        // 0.85, and the case is `InSection`.
        controller.GetMYRankTip(listed, new rank_info { uid = 9, ranking = 51, rankNum = 60 }, out tip, out place);
        Assert.Equal(new object[] { "排名前85%", EMYRank.InSection }, new object[] { tip, place });
        // A default `rank_info` carries no place at all and falls to `Out`.
        controller.GetMYRankTip(listed, new rank_info(), out tip, out place);
        Assert.Equal(new object[] { "未上榜", EMYRank.Out }, new object[] { tip, place });
    }

    [Fact]
    public void TheHandbookFiltersPickShipTypesAndStarsAndAllPassesEverything()
    {
        PlayerRun.ReadTables("ShipCollectionConfig");
        // `GetConfigList` is cast element by element into a typed list that the filters take.
        List<ShipCollectionConfig> all = DataCenter.Instance.GetConfigList<ShipCollectionConfig>().Cast<ShipCollectionConfig>().ToList();
        IllustratedPersonController controller = new IllustratedPersonController();
        // Sorted ids make each comparison ignore the order the filters return.
        Func<IEnumerable<ShipCollectionConfig>, int[]> ids = list => list.Select(c => c.figureId).OrderBy(id => id).ToArray();

        // Cruisers are the light and the heavy ones; the rarity buttons count from one star.
        Assert.Equal(new[] { 1003, 1004, 1032 }, ids(controller.GetShipListByShipType(all, new List<EnumCollectShipType> { EnumCollectShipType.Cruiser })));
        Assert.Equal(new[] { 1002, 1004, 1011 }, ids(controller.GetShipListByRarityType(all, new List<EnumCollectRarityType> { EnumCollectRarityType.Crack })));
        // The All filter must return the same set of ships as the full table.
        Assert.Equal(ids(all), ids(controller.GetShipListByShipType(all, new List<EnumCollectShipType> { EnumCollectShipType.All })));
        // No ship in the loaded table falls on the linkage page.
        Assert.Empty(controller.GetShipListByPageType(all, EnumPersonType.Linkage));
    }

    [Fact]
    public void AFriendsLastLoginShowsInMinutesHoursOrDays()
    {
        PlayerRun.ReadTables("TranslationConfig");
        FriendController controller = new FriendController();

        // The inputs are seconds. Twenty seconds still reads as one minute; 3599 s, one second
        // short of an hour, gives 59 minutes.
        Assert.Equal("1分钟前", controller.TimeConvert(20));
        Assert.Equal("59分钟前", controller.TimeConvert(3599));
        // One second short of a day, 86399 s, stays in hours as 23.
        Assert.Equal("23小时前", controller.TimeConvert(24 * 3600 - 1));
        // 259205 s is three days and five seconds, shown as 3 days.
        Assert.Equal("3天前", controller.TimeConvert(3 * 24 * 3600 + 5));
    }
}

// The server stand-in's rules for friends, chat, the handbook's awards and the head icon, with two
// players online at once: each a link of its own to the server in this process, left in clear (no seed
// exchange), the requests packed with the client's own message classes.
public class SocialServerTests : IDisposable
{
    /// <summary>
    /// Each test gets its own install, server and two live links, so no state carries between
    /// tests.
    /// </summary>
    private readonly string dir = PlayerRun.Install();
    private readonly GameServer.Server server;
    private readonly Player nelson;
    private readonly Player drake;

    public SocialServerTests()
    {
        // Accounts are saved under `PlayerData/Server` in this test's folder, where the last test
        // reads `captain.json`.
        server = GameServer.Server.Start(Installer.FindPlayerFolder(), Path.Combine(dir, "PlayerData"));
        nelson = new Player(server, "captain", "Nelson");
        drake = new Player(server, "mate", "Drake");
    }

    public void Dispose()
    {
        // The players go first: each waits for the server to close its link, so their last
        // requests are handled before the server stops and the folder is deleted.
        nelson.Dispose();
        drake.Dispose();
        server.Stop();
        Directory.Delete(dir, true);
    }

    private sealed class Player : IDisposable
    {
        private readonly TcpClient client;
        private readonly NetworkStream stream;

        // A new player: the login creates the account, then the role is named.
        public Player(GameServer.Server server, string name, string nickname)
        {
            // Connects over loopback to the server's link port.
            client = new TcpClient("127.0.0.1", server.LinkPort);
            stream = client.GetStream();
            // A five-second limit makes a reply that never arrives fail the test with an
            // `IOException` rather than hang it.
            stream.ReadTimeout = 5000;
            // The login and the naming are both sent before any reply is read. The login's
            // snapshot gives the new uid, and only then is the naming's acknowledgement awaited.
            Send(ENetMsgId.user_login_req, new user_login_info { userid = name, token = "token" });
            Send(ENetMsgId.user_reg_req, new user_reg_info { nickname = nickname, headIcon = 1076 });
            // The snapshot carries the uid as text, which is parsed into the id that later
            // requests address.
            Id = ulong.Parse(user_snapshot.UnPack(new ByteArray(Until(ENetMsgId.user_login_succeed_ack))).uid);
            Until(ENetMsgId.user_reg_succeed_ack);
        }

        public ulong Id { get; private set; }

        public void Send(ENetMsgId id, NetBase message)
        {
            ByteArray w = new ByteArray();
            // `Defaults.Fill` runs on the message before packing. The packed bytes become the body
            // of one frame.
            GameServer.Defaults.Fill(message).Pack(w);
            byte[] body = w.Data();
            // The frame is a two-byte big-endian length, then the two-byte message id, then the
            // body. The length counts the id plus the body. For example, a 10-byte body with id
            // 0x0123 gives 00 0C 01 23 and then the body. Only a body up to 65533 bytes fits the
            // two-byte length.
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)((body.Length + 2) >> 8);
            frame[1] = (byte)(body.Length + 2);
            frame[2] = (byte)((short)id >> 8);
            frame[3] = (byte)(short)id;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            stream.Write(frame, 0, frame.Length);
        }

        // The body of the next reply or push with one of the ids (others before it are passed over),
        // and which id it was.
        public byte[] Until(params ENetMsgId[] ids)
        {
            ENetMsgId got;
            // Drops the id of the frame that matched, for callers that already know which one they
            // waited for.
            return Until(out got, ids);
        }

        public byte[] Until(out ENetMsgId got, params ENetMsgId[] ids)
        {
            // Frames with ids not asked for are read and thrown away. A reply skipped here while
            // waiting for another can't be awaited later.
            while (true)
            {
                byte[] header = new byte[2];
                // `ReadExactly` throws `EndOfStreamException` if the server closes the link
                // mid-frame, and the read timeout applies to each read.
                stream.ReadExactly(header, 0, 2);
                byte[] frame = new byte[(header[0] << 8) | header[1]];
                stream.ReadExactly(frame, 0, frame.Length);
                // The first two bytes of the frame are the id, big-endian, read as a short to
                // match how `Send` wrote it.
                got = (ENetMsgId)(short)((frame[0] << 8) | frame[1]);
                if (ids.Contains(got))
                {
                    // Returns the body without the id, ready for the message class's `UnPack`.
                    return frame.Skip(2).ToArray();
                }
            }
        }

        // The failure code of a reply that must be the failure (error_index or error_info).
        public int Refused(ENetMsgId ok, ENetMsgId fail)
        {
            ENetMsgId got;
            byte[] body = Until(out got, ok, fail);
            // Fails the test if the success reply came instead of the failure.
            Assert.Equal(fail, got);
            // The failure body is read as `error_index` whichever failure id arrived.
            return error_index.UnPack(new ByteArray(body)).code;
        }

        // Ends the link once the server has read it to its end: by then its last request is handled
        // and the account saved.
        public void Dispose()
        {
            // Shutting down sending tells the server this side is finished while the socket can
            // still read.
            client.Client.Shutdown(SocketShutdown.Send);
            byte[] rest = new byte[4096];
            // Discards any pushes still queued until `Read` returns 0, which means the server has
            // closed its side. A server that never closes makes `Read` throw after the five-second
            // timeout.
            while (stream.Read(rest, 0, rest.Length) > 0)
            {
            }
            client.Close();
        }
    }

    [Fact]
    public void FriendRequestsGoBetweenTwoPlayersAndAreRefusedWhereTheRulesSay()
    {
        nelson.Send(ENetMsgId.send_friend_request_req, new entity_id { id = nelson.Id });
        // Asking oneself is refused with this code.
        Assert.Equal(99271, nelson.Refused(ENetMsgId.send_friend_request_success_ask, ENetMsgId.send_friend_request_fail_ask));

        // A request reaches Drake at once; taken back, it can no longer be accepted.
        nelson.Send(ENetMsgId.send_friend_request_req, new entity_id { id = drake.Id });
        // Nelson's success reply is awaited first, so the notice Drake reads next is the one this
        // request caused.
        nelson.Until(ENetMsgId.send_friend_request_success_ask);
        Assert.Equal("Nelson", friend_info.UnPack(new ByteArray(drake.Until(ENetMsgId.friend_request_notify))).nickName);
        nelson.Send(ENetMsgId.cancel_send_friend_request_req, new entity_id { id = drake.Id });
        drake.Until(ENetMsgId.push_cancel_send_friend_request_notify);
        drake.Send(ENetMsgId.accept_friend_request_req, new entity_id { id = nelson.Id });
        // After the cancel notice, Drake's accept is refused with this code.
        Assert.Equal(99274, drake.Refused(ENetMsgId.is_accept_friend_request_success_ask, ENetMsgId.is_accept_friend_request_fail_ask));

        // Asked again and accepted: friends on both lists, the asker told.
        nelson.Send(ENetMsgId.send_friend_request_req, new entity_id { id = drake.Id });
        drake.Until(ENetMsgId.friend_request_notify);
        drake.Send(ENetMsgId.accept_friend_request_req, new entity_id { id = nelson.Id });
        // The accept reply carries a friend status of 1.
        Assert.Equal(1, friend_info.UnPack(new ByteArray(drake.Until(ENetMsgId.is_accept_friend_request_success_ask))).friendStatus);
        Assert.Equal("Drake", friend_info.UnPack(new ByteArray(nelson.Until(ENetMsgId.push_accept_success_info_notify))).nickName);
        nelson.Send(ENetMsgId.send_friend_request_req, new entity_id { id = drake.Id });
        // Asking someone already a friend is refused with a code of its own.
        Assert.Equal(99273, nelson.Refused(ENetMsgId.send_friend_request_success_ask, ENetMsgId.send_friend_request_fail_ask));

        // Blocked, Drake is off Nelson's list and takes no request from him.
        drake.Send(ENetMsgId.push_user_into_blacklist_req, new entity_id { id = nelson.Id });
        nelson.Until(ENetMsgId.add_friend_blacklist_notify);
        nelson.Send(ENetMsgId.all_friend_info_req, new null_struct());
        // After Drake blocks him, Nelson's friend list comes back empty.
        Assert.Empty(all_friend_info.UnPack(new ByteArray(nelson.Until(ENetMsgId.all_friend_info_success_ask))).friendInfo);
        nelson.Send(ENetMsgId.send_friend_request_req, new entity_id { id = drake.Id });
        // Blocked, the request is refused with yet another code.
        Assert.Equal(99101, nelson.Refused(ENetMsgId.send_friend_request_success_ask, ENetMsgId.send_friend_request_fail_ask));
    }

    [Fact]
    public void AChannelMessageReachesEveryPlayerOnlineAndFriendChatOnlyAFriend()
    {
        nelson.Send(ENetMsgId.send_chat_message_req, new chat_message_info { type = 7, send_ctx = "Fleet, report." });

        // The success acknowledgement echoes the channel, 7, as a `byte_id`.
        Assert.Equal(7, byte_id.UnPack(new ByteArray(nelson.Until(ENetMsgId.send_chat_message_success_ack))).id);
        // Nelson gets his own message back as well, so both links wait for the same notice.
        foreach (Player player in new[] { nelson, drake })
        {
            msg message = msg.UnPack(new ByteArray(player.Until(ENetMsgId.msg_new_notify)));
            Assert.Equal(7, message.type);
            // The body is matched as JSON text, so these substrings depend on its exact field
            // names and spacing.
            Assert.Contains("\"UserName\":\"Nelson\"", message.body);
            Assert.Contains("\"Msg\":\"Fleet, report.\"", message.body);
        }
        // Channel 100 addressed by `chat_id`: with a fresh server these two are not friends, so
        // the message is refused.
        nelson.Send(ENetMsgId.send_chat_message_req, new chat_message_info { type = 100, chat_id = drake.Id, send_ctx = "Psst." });
        Assert.Equal(99278, nelson.Refused(ENetMsgId.send_chat_message_success_ack, ENetMsgId.send_chat_message_failed_ack));
        // The notices' channel (200) is the server's own.
        nelson.Send(ENetMsgId.send_chat_message_req, new chat_message_info { type = 200, send_ctx = "[Android]Free diamonds" });
        Assert.Equal(99277, nelson.Refused(ENetMsgId.send_chat_message_success_ack, ENetMsgId.send_chat_message_failed_ack));
    }

    [Fact]
    public void AwardsAndTheHeadIconFollowWhatThePlayerOwnsAndCancellingLogsOut()
    {
        // The cruisers' average level (10, 15, 20) is short of 20; the destroyers' pair is owned, once.
        nelson.Send(ENetMsgId.ship_book_arward_req, new plot_info { id = 2, num = 2 });
        nelson.Until(ENetMsgId.ship_book_award_failed_ack);
        nelson.Send(ENetMsgId.ship_book_arward_req, new plot_info { id = 1, num = 1 });
        res_change gold = item_change_info.UnPack(new ByteArray(nelson.Until(ENetMsgId.ship_book_award_success_ack))).res.Single();
        // The success reply holds exactly one resource change, resource 1 by 500.
        Assert.Equal(new[] { 1, 500 }, new[] { (int)gold.tid, gold.quanity });
        nelson.Send(ENetMsgId.ship_book_arward_req, new plot_info { id = 1, num = 1 });
        nelson.Until(ENetMsgId.ship_book_award_failed_ack);

        // 海风 (1076) is only the starting head; Hood (1005) is owned, the Live2D secretary (90001) free.
        nelson.Send(ENetMsgId.user_set_head_icon_req, new replace_ship_headicon { headicon = 1076 });
        // The head given at naming (1076) is still refused as a choice.
        Assert.Equal(99281, nelson.Refused(ENetMsgId.user_set_head_icon_success_ack, ENetMsgId.user_set_head_icon_failed_ack));
        nelson.Send(ENetMsgId.user_set_head_icon_req, new replace_ship_headicon { headicon = 1005, headiconskin = 3 });
        // Hood with skin 3 is refused with the same code, though Hood alone is accepted below.
        Assert.Equal(99281, nelson.Refused(ENetMsgId.user_set_head_icon_success_ack, ENetMsgId.user_set_head_icon_failed_ack));
        foreach (int head in new[] { 1005, 90001 })
        {
            nelson.Send(ENetMsgId.user_set_head_icon_req, new replace_ship_headicon { headicon = head });
            // Each accepted head is echoed back in the success reply.
            Assert.Equal(head, replace_ship_headicon.UnPack(new ByteArray(nelson.Until(ENetMsgId.user_set_head_icon_success_ack))).headicon);
        }

        // A guest's cancellation logs the link out; the account stays with the head last set.
        nelson.Send(ENetMsgId.cancellation_account_req, new Generic_info { generic = "captain" });
        nelson.Until(ENetMsgId.cancellation_account_success_ack);
        nelson.Send(ENetMsgId.user_set_head_icon_req, new replace_ship_headicon { headicon = 1005 });
        // After cancelling, a request gets a general `error_ack` with this code instead of either
        // head reply; the ok id is passed only to stop the wait.
        Assert.Equal(99002, nelson.Refused(ENetMsgId.user_set_head_icon_success_ack, ENetMsgId.error_ack));
        // The saved account, read while the link is still open, keeps the last head accepted,
        // 90001.
        Assert.Contains("\"headIcon\": 90001", File.ReadAllText(Path.Combine(dir, "PlayerData", "Server", "captain.json")));
    }
}
