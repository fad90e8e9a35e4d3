/*
 * Drives the dormitory HUD's favorability collection and passes camera, dorm, interaction and
 * position state through to DormitoryController's statics. OnRegisterNetHandler connects a gather
 * notification and the success and failure acks. The notification only tells UserManager to
 * refresh favor state. SendGetFavor sends a ship id together with the current dorm id. Success
 * replaces the stored ship and raises DormitoryShipInter carrying the GetFravor kind and the ship;
 * failure shows the translation stored under the returned error code.
 */
using Game.UI;
using NetProto.Api;
using Game.Config;
using Game.Event;
using NetProto;
using NetProto.Proto;

public class DormitoryHUDUIController : Controller
{
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        UIBase<DormitoryHUDUI>.Instance.SetController(this);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void OnRegisterNetHandler()
    {
        // Without these registrations the notify and both acks would reach no handler in this
        // class.
        NetCore.Instance.RegisterHandler(ENetMsgId.gather_favorability_notify, NotifyGetFavor);
        NetCore.Instance.RegisterHandler(ENetMsgId.receive_favorability_success_ack, ReceiveGetFavorSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.receive_favorability_failed_ack, ReceiveGetFavorFaild);
    }

    public UnityEngine.Camera[] Cameras
    {
        get
        {
            return DormitoryController.Cameras;
        }
        set
        {
            // This setter is the shown path that fills the static camera array, which
            // DormitoryController never looks up itself.
            DormitoryController.Cameras = value;
        }
    }

    public UnityEngine.GameObject CameraGO
    {
        get
        {
            return DormitoryController.CameraGO;
        }
        set
        {
            DormitoryController.CameraGO = value;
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

    public EDormInter DormInter
    {
        get
        {
            return DormitoryController.DormInter;
        }
        set
        {
            DormitoryController.DormInter = value;
        }
    }

    public int CurrentPosId
    {
        get { return DormitoryController.CurrentPosId; }
        set { DormitoryController.CurrentPosId = value; }
    }

    private object NotifyGetFavor(byte[] data)
    {
        ByteArray msg = new ByteArray(data);
        // No field of the notification is read here; its arrival is the signal to refresh.
        UserManager.Instance.RefeshFavorState();
        return null;
    }

    public void SendGetFavor(ulong id)
    {
        NetProto.Proto.get_favo sender = new NetProto.Proto.get_favo();
        sender.id = id;
        // The room id goes out as a byte, so dorm ids must fit within 0–255.
        sender.roomid = (byte)(CurrentDormId);
        NetCore.Instance.Send(ENetMsgId.receive_favorability_req, sender);
    }

    private object ReceiveGetFavorSuccess(byte[] data)
    {
        NetProto.Proto.ByteArray msg = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.warship_info recMsg = NetProto.Proto.warship_info.UnPack(msg);
        // The ship returned on success replaces the local copy before DormitoryShipInter is raised, so
        // listeners see the updated ship.
        UserManager.Instance.AddWarShip(recMsg, true);
        EventCenter.Instance.SendEvent(EnumEventType.DormitoryShipInter,
            new GameEvent { Param = new ShipInterParam { shipInter = EShipInter.GetFravor, shipInfo = recMsg } });
        return null;
    }

    private object ReceiveGetFavorFaild(byte[] data)
    {
        NetProto.Proto.ByteArray msg = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.error_index recMsg = NetProto.Proto.error_index.UnPack(msg);

        // The error code doubles as the TranslationConfig id for the tip text.
        TranslationConfig textConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(recMsg.code);

        UIBase<ShowTipsUI>.Instance.ShowTips(textConfig.text);
        return null;
    }
}
