/*
 * Drives the dormitory twice. The first test plays a fixed script of clicks, taps and waits in
 * Ada's hub session, then checks the printed screens and both kept accounts. The second test asks
 * the server's handlers directly through ServerClient for a new player, and changes the account
 * between requests to reach each refusal. Order matters in the second test: resources are set
 * before rooms open, the room count is pushed back to force a refusal, and the friend entry is
 * added before any message can go through.
 */
using System;
using System.Linq;
using GameServer;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json.Linq;
using Xunit;

// The dormitory (DormitoryMYUI, DormitoryInterUI, DormitoryHUDUI, DormitoryVisitUI, DormitoryFriendUI,
// DormitoryDoMessageUI) from the hub's sea button, then the server stand-in's dormitory rules asked
// through the client's own link.
[Collection("commanders")]
public class DormitoryTests(Commanders commanders)
{
    [Fact]
    public void ShipsTakeGiftsAndFavourRoomsOpenForDiamondsAndAFriendsRoomTakesAMessage()
    {
        // Each "print" adds one entry to screens, so the seven prints give screens[0] to
        // screens[6] in script order.
        string[] screens = commanders.AdaInTheHub(
            "click CampUI/Btn_down/Btn_sea", "wait 1s", "tap 266 235", "wait 1s",
            "click DormitoryInterUI/left/2", "wait 0.5s", "click Content/0/gift", "wait 3.5s", "print",
            "click DormitoryHUDUI/DormitoryFavorHUD", "wait 3.5s", "print",
            "tap 640 650", "wait 0.5s", "click DormitoryMYUI/SelectDormButton", "wait 0.3s", "click Viewport/Content/1/Button", "wait 0.5s",
            "click ToolTipBoxUI/BtnGroup/2/RightBtn", "wait 1s", "click Viewport/Content/1/Button", "wait 1s", "print",
            "click DormitoryMYUI/SelectDormButton", "wait 0.3s", "click Viewport/Content/2/Button", "wait 0.5s",
            "click ToolTipBoxUI/BtnGroup/2/RightBtn", "wait 0.5s", "print",
            "click LeftButtons/SetDefaultDormButton", "wait 0.3s", "click frame/select/1", "click frame/confirmButton", "wait 1s",
            "click LeftButtons/VisitButton", "wait 1s", "print",
            "click Content/0/VisitButton", "wait 2s", "print",
            "click LeftButtons/DoMessageButton", "wait 0.5s", "type down/MessageInputField/InputField 你好，来看看你的舰队",
            "click down/SendButton", "wait 1s", "print");

        // Hood, tapped in room 1, takes a chocolate: 5 favour of the first 50.
        Assert.Contains("DormitoryMYUI/Title/num | text \"1号宿舍\"", screens[0]);
        Assert.Contains("DormitoryInterUI/ShipInfo/name | text \"胡德\"", screens[0]);
        Assert.Contains("DormitoryInterUI/ShipInfo/close/num | text \"5/50\"", screens[0]);
        Assert.Contains("Content/0/gift/item/icon/num | text \"2\"", screens[0]);
        Assert.Contains("Content/0/gift/item/name | text \"巧克力\"", screens[0]);
        // The favour gathered in the room (a full store, 100) brings Hood to the top.
        Assert.Contains("DormitoryInterUI/ShipInfo/close/txt | text \"亲密\"", screens[1]);
        Assert.Contains("DormitoryInterUI/ShipInfo/close/num | text \"100/100\"", screens[1]);
        // Room 2 opened for 100 diamonds and shown; room 3's 200 are more than the rest.
        Assert.Contains("DormitoryMYUI/Title/num | text \"2号宿舍\"", screens[2]);
        // In screens[3] the room picker's entry still names room 2, so the refused purchase did
        // not change the room shown.
        Assert.Contains("ShowTipsUI/0/Text | text \"钻石不足\"", screens[3]);
        Assert.Contains("Content/1/Button/choose/num | text \"2号宿舍\"", screens[3]);
        // The friends to visit, Bob's room, the message sent.
        Assert.Contains("FriendGroup/Scroll View/Viewport/Content/0/Info/NameText | text \"Bob\"", screens[4]);
        Assert.Contains("DormitoryFriendUI/UserInfo/name | text \"Bob的宿舍\"", screens[5]);
        Assert.Contains("ToolTipBoxUI/MessageGroup/2/Text | text \"留言成功\"", screens[6]);

        // Kept: Ada's room 2 opened and made the default, Hood's favour; Bob has the message.
        JObject ada = commanders.Kept(0);
        // Kept(0) reads Ada's saved account and Kept(1) reads Bob's, after the client session has
        // ended.
        Assert.Equal(2, (int)ada["user"]["slot"]["dormRoomnum"]);
        Assert.Equal(2, (int)ada["user"]["basic"]["defaultRoom"]);
        // Single fails the test unless exactly one of Ada's ships has tid 1005.
        Assert.Equal(100f, ((JArray)ada["user"]["warships"]).Where(w => (int)w["warshipTid"] == 1005).Select(w => (float)w["shipFavorite"]).Single());
        // Single also proves Bob holds exactly one message, so the send was not repeated.
        JToken left = ((JArray)commanders.Kept(1)["leaveMessages"]).Single();
        Assert.Equal(("Ada", "你好，来看看你的舰队"), ((string)left["nickName"], (string)left["message"]));
    }

    /// <summary>
    /// Sends the open-room request with no body and decodes the success reply into the new room
    /// count and the diamond change.
    /// </summary>
    private static slot_item_info OpenRoom()
    {
        return ServerClient.Ask(ENetMsgId.open_restRoom_req, new null_struct(), ENetMsgId.open_restRoom_success_ack, slot_item_info.UnPack);
    }

    /// <summary>
    /// Builds a one-entry gift request of count items of tid for the given ship id.
    /// </summary>
    private static resv_gift Gift(ulong ship, uint tid, int count)
    {
        return new resv_gift { shipId = ship, gift = new[] { new gift_info { tid = tid, quanity = count } } };
    }

    /// <summary>
    /// Always asks for room 1's favour, the room Hood is checked in below.
    /// </summary>
    private static warship_info TakeFavour(ulong ship)
    {
        return ServerClient.Ask(ENetMsgId.receive_favorability_req, new get_favo { id = ship, roomid = 1 },
            ENetMsgId.receive_favorability_success_ack, warship_info.UnPack);
    }

    private static message Message(ulong friend, string text)
    {
        return new message { friendId = friend, desc = text };
    }

    [Fact]
    public void RoomsGiftsFavourAndMessagesKeepToTheirRules()
    {
        // The client is disposed when the test ends; between requests the test reads and edits the
        // server's Account object directly.
        using (ServerClient client = new ServerClient(Installer.FindPlayerFolder()))
        {
            client.NewPlayer("keeper", "Kay");
            Account a = Accounts.Find("keeper");
            Commanders.SecondFleet(a);

            // Rooms: free diamonds pay while they cover the price, then paid ones; eight rooms at most.
            a.AddRes(5, 150 - a.Res(5));
            // Resource 5 is topped up to 150 and resource 6 to 10000 by adding the difference. The
            // second room's 100 comes from resource 5 and leaves 50. That no longer covers the
            // third room's 200, so the third room is paid from resource 6.
            a.AddRes(6, 10000 - a.Res(6));
            slot_item_info second = OpenRoom();
            Assert.Equal((2, 5u, -100), ((int)second.num.dormRoomnum, second.diamond.tid, second.diamond.quanity));
            slot_item_info third = OpenRoom();
            Assert.Equal((3, 6u, -200), ((int)third.num.dormRoomnum, third.diamond.tid, third.diamond.quanity));
            // Only three rooms are open, so room 4 cannot be made the default.
            Assert.Equal(Codes.RoomLocked, ServerClient.Refused(ENetMsgId.set_default_dormRoom_req, new byte_id { id = 4 }, ENetMsgId.set_default_dormRoom_failed_ack));
            // The reply body is ignored; the account change on the next line is what is checked.
            ServerClient.Ask(ENetMsgId.set_default_dormRoom_req, new byte_id { id = 3 }, ENetMsgId.set_default_dormRoom_success_ack, data => true);
            Assert.Equal(3, a.user.basic.defaultRoom);
            // Each OpenRoom raises the server's dormRoomnum by one, so the loop ends at eight.
            while (a.user.slot.dormRoomnum < 8)
            {
                OpenRoom();
            }
            Assert.Equal(Codes.RoomsAllOpen, ServerClient.Refused(ENetMsgId.open_restRoom_req, new null_struct(), ENetMsgId.open_restRoom_failed_ack));
            // Resource 6 is emptied and the count set back to 2, so the room limit cannot be the
            // reason and only the price can refuse the next open.
            a.AddRes(6, -a.Res(6));
            a.user.slot.dormRoomnum = 2;
            Assert.Equal(Codes.NoDiamonds, ServerClient.Refused(ENetMsgId.open_restRoom_req, new null_struct(), ENetMsgId.open_restRoom_failed_ack));

            // Gifts: only those held, to a ship of the player; favour stops at the last limit (100).
            warship_info hood = a.user.warships.Single(w => w.warshipTid == 1005);
            // Four of 7101 and one of 7103 are more than the player holds.
            Assert.Equal(Codes.NotEnoughGifts, ServerClient.Refused(ENetMsgId.resv_gift_req, Gift(hood.warshipId, 7101, 4), ENetMsgId.resv_gift_failed_ack));
            Assert.Equal(Codes.NotEnoughGifts, ServerClient.Refused(ENetMsgId.resv_gift_req, Gift(hood.warshipId, 7103, 1), ENetMsgId.resv_gift_failed_ack));
            // 999999 is no ship of this player.
            Assert.Equal(Codes.ShipNotInRoom, ServerClient.Refused(ENetMsgId.resv_gift_req, Gift(999999, 7101, 1), ENetMsgId.resv_gift_failed_ack));
            // The experience is read before the gift so the gain can be checked.
            int exp = hood.warshipExp;
            gift_success_info given = ServerClient.Ask(ENetMsgId.resv_gift_req, Gift(hood.warshipId, 7102, 2),
                ENetMsgId.resv_gift_success_ack, gift_success_info.UnPack);
            // Two of 7102 give 20 favour and 40 experience, that is 10 favour and 20 experience
            // each.
            Assert.Equal((20f, exp + 40), (given.ship.shipFavorite, given.ship.warshipExp));
            Assert.Equal((7102u, -2), (given.itemchange.dormGift[0].tid, given.itemchange.dormGift[0].quanity));
            // The player's stock of 7102 drops to zero, so both gifts held were used.
            Assert.Equal(0, a.user.dormgift.Single(d => d.tid == 7102).quanity);

            // The room's favour: a full store at first, then nothing until an hour has gathered one.
            Assert.Equal(100f, TakeFavour(hood.warshipId).shipFavorite);
            // A second take straight after the first is refused, since nothing has gathered yet.
            Assert.Equal(Codes.NoFavourYet, ServerClient.Refused(ENetMsgId.receive_favorability_req, new get_favo { id = hood.warshipId, roomid = 1 },
                ENetMsgId.receive_favorability_failed_ack));
            // The first ship of team 2 is not in room 1, so its favour cannot be taken.
            ulong ajax = a.user.teams.Single(t => t.teamNo == 2).warshipConfig[0].warshipId;
            Assert.Equal(Codes.ShipNotInRoom, ServerClient.Refused(ENetMsgId.receive_favorability_req, new get_favo { id = ajax, roomid = 1 },
                ENetMsgId.receive_favorability_failed_ack));

            // Messages go to friends only (here the player, made a friend of itself), not empty; the
            // latest twenty are kept, read together, removed by their place newest first.
            ulong me = a.user.basic.id;
            // The player is not yet in its own friend list.
            Assert.Equal(Codes.NotFriends, ServerClient.Refused(ENetMsgId.friend_leaveMessage_req, Message(me, "hi"), ENetMsgId.friend_leaveMessage_failed_ack));
            // An id with no account behind it gives NoSuchPlayer.
            Assert.Equal(Codes.NoSuchPlayer, ServerClient.Refused(ENetMsgId.friend_leaveMessage_req, Message(me + 1000, "hi"), ENetMsgId.friend_leaveMessage_failed_ack));
            // A friend entry is added directly on the account, which makes the player a friend of
            // itself.
            a.friends.Add(new friend_info { id = me, nickName = "Kay", friendStatus = 1 });
            // A single space counts as an empty message.
            Assert.Equal(Codes.EmptyMessage, ServerClient.Refused(ENetMsgId.friend_leaveMessage_req, Message(me, " "), ENetMsgId.friend_leaveMessage_failed_ack));
            // Twenty-two messages are sent, two more than the twenty kept.
            for (int i = 1; i <= 22; i++)
            {
                ServerClient.Ask(ENetMsgId.friend_leaveMessage_req, Message(me, "note " + i), ENetMsgId.friend_leaveMessage_success_ack, data => true);
            }
            // Notes 1 and 2 were dropped; the rest stay oldest first.
            Assert.Equal(Enumerable.Range(3, 20).Select(i => "note " + i), a.leaveMessages.Select(m => m.message));
            ServerClient.Ask(ENetMsgId.read_leavemessage_req, new null_struct(), ENetMsgId.read_leavemessage_success_ack, data => true);
            Assert.All(a.leaveMessages, m => Assert.True(m.leavemessagestatus));
            // Substring(5) skips "note ", so note i gets time 1000 + i and note 22 (1022) is the
            // newest.
            a.leaveMessages.ForEach(m => m.messageTime = 1000 + int.Parse(m.message.Substring(5)));
            // Place 0 removes the newest message, so places count from the newest; the reply
            // echoes the place removed.
            Assert.Equal(0, ServerClient.Ask(ENetMsgId.remove_leaveMessage_req, new byte_id { id = 0 }, ENetMsgId.remove_leaveMessage_success_ack, byte_id.UnPack).id);
            Assert.DoesNotContain(a.leaveMessages, m => m.message == "note 22");
            // Nineteen messages remain at places 0 to 18, so place 19 is outside them and is
            // refused.
            Assert.Equal(Codes.NoSuchPlayer, ServerClient.Refused(ENetMsgId.remove_leaveMessage_req, new byte_id { id = 19 }, ENetMsgId.remove_leaveMessage_failed_ack));
        }
    }
}
