/*
 * Connects BlackScienceUI to the server for cheat requests. Enter hands this controller to the UI
 * singleton, and SendCheatReq packs a type index and two numeric strings into a cheat_req message.
 * The registered handler GetCheatInfoSuccess receives cheat_success_ack and applies its item
 * changes and warships to UserManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Game.Config;
using Game.UI;
/// <summary>
/// BlackScienceController对象类
/// </summary>
public class BlackScienceController : Controller
{
    private CampMediator iMediator;

    public BlackScienceController():base()
    {
    }

    public override void Enter(IMediator mediator)
    {
        base.Enter(mediator);
        // The as-cast leaves iMediator null when the mediator is not a CampMediator.
        iMediator = mediator as CampMediator;
        BlackScienceUI.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.cheat_success_ack, GetCheatInfoSuccess);
    }

    public override void Update()
    {
    }

    /// <summary>
    /// 外挂发送请求
    /// </summary>
    /// <param name="curIndex">Current index.</param>
    /// <param name="upStr">Up string.</param>
    /// <param name="downStr">Down string.</param>
    public void SendCheatReq(int curIndex,string upStr,string downStr)
    {
        NetProto.Proto.cheat_info netProto = new NetProto.Proto.cheat_info ();
        // The index is truncated to a byte, so 257 is sent as 1.
        netProto.cheatType = (byte)curIndex;
        // uint.Parse throws on empty, non-numeric or negative text, while downStr goes through
        // int.Parse and may be negative.
        netProto.cheatProgram1 = uint.Parse(upStr);
        netProto.cheatProgram2 = int.Parse(downStr);
        NetProto.Singleton<NetProto.NetCore>.Instance.Send(NetProto.Api.ENetMsgId.cheat_req, netProto);
    }

    /// <summary>
    /// 获取请求外挂成功
    /// </summary>
    /// <returns>The cheat info success.</returns>
    /// <param name="data">Data.</param>
    private object GetCheatInfoSuccess(byte[] data)
    {
        NetProto.Proto.ByteArray ba = new NetProto.Proto.ByteArray (data);
        NetProto.Proto.warships_change_succeed warShpAmount = NetProto.Proto.warships_change_succeed.UnPack (ba);
        // Item changes are applied before the warships are added, each warship with the flag true.
        UserManager.Instance.ChangeItemInfo (warShpAmount.itemchange);
        for (int i = 0; i < warShpAmount.warships.Length; i++) {
            UserManager.Instance.AddWarShip (warShpAmount.warships [i], true);
        }
        return null;
    }
}
