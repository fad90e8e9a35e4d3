/*
 * Sends a request to change a team's formation and applies the change locally only after the
 * server confirms it. SendSetFormationReq stores the profile and formation number in fields, then
 * sends the request. SetTeamFormationSuccess reads those same fields, so it applies whatever was
 * sent last. One team_formation message object is kept and overwritten on every send.
 */
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Game.UI;
using Game.Event;
using Game.Config;
using UnityEngine;

public class ChooseFormationController : Controller
{
    CampMediator mediator;
    FormationProfile curFormationProfile;
    int curFormation;
    /// <summary>
    /// Created once and reused; teamNo and formationNo are overwritten before each send.
    /// </summary>
    team_formation teamFormation = new team_formation();

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as CampMediator;
        UIBase<ChooseFormationUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.modify_team_formation_success_ack, SetTeamFormationSuccess);
    }
    public void SendSetFormationReq(FormationProfile profile, int formation)
    {
        this.curFormationProfile = profile;
        this.curFormation = formation;
        teamFormation.teamNo = profile.FormationId;
        // The cast keeps only the low eight bits, so formation 256 would be sent as 0.
        teamFormation.formationNo = (byte)formation;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.modify_team_formation_req, teamFormation);
    }

    object SetTeamFormationSuccess(byte[] data)
    {
        // The ack payload is not read; the stored fields supply the values, so two quick requests
        // both resolve to the second formation.
        curFormationProfile.ChooseFormation = (byte)curFormation;
        UIBase<ChooseFormationUI>.Instance.SetFormationSuccess();
        return null;
    }
}
