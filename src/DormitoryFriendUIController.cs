/*
 * Backs DormitoryFriendUI: it sends the request for a user's left messages and forwards the friend
 * list, current user and dorm ids, barrage flag and camera mode to DormitoryController's statics.
 * Because those values are shared, other dormitory controllers see changes made here immediately.
 * No network handlers are registered in this class.
 */
using Game.UI;
using System.Collections.Generic;
using NetProto.Api;
using NetProto;

public class DormitoryFriendUIController : Controller
{
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        UIBase<DormitoryFriendUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
    }

    public void Send_GetLeaveMessage(ulong userId)
    {

        // The user id is wrapped in an entity_id as the request body.
        NetProto.Proto.entity_id sendMsg = new NetProto.Proto.entity_id();
        sendMsg.id = userId;

        NetCore.Instance.Send(ENetMsgId.get_friend_leaveMessage_req, sendMsg);
    }

    public List<NetProto.Proto.friend_info> FriendList
    {
        get
        {
            return DormitoryController.FriendList;
        }
        set
        {
            // Replaces the shared list reference, so every later reader through
            // DormitoryController sees the new list.
            DormitoryController.FriendList = value;
        }
    }

    public ulong GetNextFriendId(ulong userId)
    {
        // Wraps from the last friend to the first and returns 0 for an unknown id.
        return DormitoryController.GetNextFriendId(userId);
    }

    public ulong CurrentUserId
    {
        get
        {
            return DormitoryController.CurrentUserId;
        }
        set
        {
            DormitoryController.CurrentUserId = value;
        }
    }

    public int CurrentDormId
    {
        get
        {
            return DormitoryController.CurrentDormId;
        }
        set
        {
            DormitoryController.CurrentDormId = value;
        }
    }

    public bool BulletScreenFlag
    {
        get
        {
            return DormitoryController.BulletScreenFlag;
        }
        set
        {
            // Writing here also saves the choice to PlayerPrefs through DormitoryController.
            DormitoryController.BulletScreenFlag = value;
        }
    }

    public ECameraMode CameraMode
    {
        get
        {
            return DormitoryController.CameraMode;
        }
    }
}
