/*
 * Asks the server to open a team-fight room for a level and passes the room info from the success
 * ack to whatever RefreshUI callback the UI has set.
 */
using UnityEngine;
using NetProto.Proto;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;

public class MakeTeamController:Controller
{
    private CampMediator camp;
    public System.Action<NetProto.Proto.form_team_info> RefreshUI;
    public MakeTeamController()
        : base()
    {
    }
    public override void Enter(IMediator mediator)
    {
        base.Enter(mediator);
        camp = mediator as CampMediator;
        Game.UI.UIBase<MakeTeamUI>.Instance.SetController(this);
    }
    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.Open_Team_Fighting_Room_Success_ack,ReciveCreateTeamSucceed);
        // This controller's handler is registered before the base class registers its own.
        base.OnRegisterNetHandler();
    }
    public void SendCreateTeamReq(int levelID)
    {
        NetProto.Proto.auto_id id = new auto_id();
        // The level id travels in a generic auto_id payload.
        id.id = levelID;
        NetProto.Singleton<NetCore>.Instance.Send(NetProto.Api.ENetMsgId.Open_Team_Fighting_Room_req, id);
    }
    object ReciveCreateTeamSucceed(byte[] data)
    {
        Proto.ByteArray byteDate = new Proto.ByteArray(data);
        Proto.form_team_info info = Proto.form_team_info.UnPack(byteDate);
        // With no callback set, the unpacked info is dropped.
        if (RefreshUI != null)
            RefreshUI(info);
        return null;
    }
}
