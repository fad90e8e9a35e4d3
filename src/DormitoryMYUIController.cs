/*
 * Controls a dormitory UI screen: it binds itself to the DormitoryMYUI singleton, sends the
 * room-unlock and set-default-room requests, and handles their success and failure replies. Unlock
 * success updates UserManager state and then refreshes two item views on the UI, while every
 * failure reply turns a server error code into a translated tip. The remaining methods are lookups
 * the UI can call for translation entries, ship figure sprites and elapsed-time strings. The
 * properties forward to static fields on DormitoryController, so both controllers read and write
 * the same current user, room and flags.
 */
using UnityEngine;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Game.UI;
using Game.Config;
using Game.Event;
using Summoner;
using System;
public class DormitoryMYUIController : Controller
{
    public DormitoryMYUIController()
    {

    }
    /// <summary>
    /// base.Enter runs first, then the UI singleton is handed this controller.
    /// </summary>
    public override void Enter(IMediator m)
    {
        base.Enter(m);
        UIBase<DormitoryMYUI>.Instance.SetController(this);
    }
    /// <summary>
    /// Success and failure for each request arrive as separate message ids, so each reply has its
    /// own handler.
    /// </summary>
    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.open_restRoom_success_ack, Receive_UnLockRoomSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.open_restRoom_failed_ack, Receive_UnLockRoomFailure);
        NetCore.Instance.RegisterHandler(ENetMsgId.set_default_dormRoom_success_ack, Receive_SetupDefaultDromSuccess);
        NetCore.Instance.RegisterHandler(ENetMsgId.set_default_dormRoom_failed_ack, Receive_SetupDefaultDromFailure);
    }
    public override void Exit()
    {
        base.Exit();

    }

    /// <summary>
    /// The request carries an empty payload; the reply arrives at Receive_UnLockRoomSuccess or
    /// Receive_UnLockRoomFailure.
    /// </summary>
    public void Send_UnLockRoom()
    {
        NetCore.Instance.Send(ENetMsgId.open_restRoom_req, new null_struct());
    }

    /// <summary>
    /// Stores the new slot count, adds the returned diamond amount to the resource table by its
    /// tid, and resets the unlock count for the logged-in user to 0. These UserManager writes come
    /// before the two UI refresh calls.
    /// </summary>
    public object Receive_UnLockRoomSuccess(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        slot_item_info request = slot_item_info.UnPack(byteArray);
        UserManager.Instance.SlotInfo = request.num;
        UserManager.Instance.AddResDic(request.diamond.tid, request.diamond.quanity);
        UserManager.Instance.SetDormUnLockCount(UserManager.Instance.UserId, 0);
        UIBase<DormitoryMYUI>.Instance.ShowSelectDormItemUnLock();
        UIBase<DormitoryMYUI>.Instance.ShowDefaultDormItemUnLock();
        return null;
    }
    /// <summary>
    /// The error code is used directly as the TranslationConfig key, and its text is shown as a tip
    /// with 1 as the second argument.
    /// </summary>
    public object Receive_UnLockRoomFailure(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_index request = error_index.UnPack(byteArray);
        TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(request.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(translationConfig.text, 1);
        return null;
    }




    /// <summary>
    /// The id is sent as a single byte, so only values 0 to 255 fit.
    /// </summary>
    public void Send_SetupDefaultDorm(int dormId)
    {
        byte_id request = new byte_id();
        request.id = (byte)dormId;
        NetCore.Instance.Send(ENetMsgId.set_default_dormRoom_req, request);
    }
    /// <summary>
    /// Unpacks the empty reply body and changes no state.
    /// </summary>
    public object Receive_SetupDefaultDromSuccess(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        null_struct request = null_struct.UnPack(byteArray);
        return null;
    }
    /// <summary>
    /// Handled the same way as an unlock failure: the code is looked up and shown as a tip.
    /// </summary>
    public object Receive_SetupDefaultDromFailure(byte[] data)
    {
        ByteArray byteArray = new ByteArray(data);
        error_index request = error_index.UnPack(byteArray);
        TranslationConfig translationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(request.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(translationConfig.text, 1);
        return null;
    }


    /// <summary>
    /// Maps 1 to 8 to fixed translation entries. Any other number, including 0 or a negative,
    /// returns null, so callers must handle null.
    /// </summary>
    public TranslationConfig GetFormatNum(int num)
    {
        switch (num)
        {
            case 1:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(11015094);
            case 2:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(74185);
            case 3:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(74186);
            case 4:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(74187);
            case 5:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(74179);
            case 6:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(74183);
            case 7:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(74182);
            case 8:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(74184);
            default:
                return null;
        }
    }

    /// <summary>
    /// Same shape as GetFormatNum, with ids that follow in sequence; numbers outside 1 to 8 return
    /// null.
    /// </summary>
    public TranslationConfig GetFormatNumChoose(int num)
    {
        switch (num)
        {
            case 1:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(11014091);
            case 2:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(11014092);
            case 3:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(11014093);
            case 4:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(11014094);
            case 5:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(11014095);
            case 6:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(11014096);
            case 7:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(11014097);
            case 8:
                return DataCenter.Instance.GetConfigData<TranslationConfig>(11014098);
            default:
                return null;
        }
    }


    /// <summary>
    /// The id is cast to int for the config lookup. When no ShipFigureConfig exists, the method
    /// returns null without loading anything; otherwise it loads iconMax synchronously.
    /// </summary>
    public Sprite GetUserImageById(uint id)
    {
        Sprite result = null;
        ShipFigureConfig config = DataCenter.Instance.GetConfigData<ShipFigureConfig>((int)id);
        result = config != null ? AssetManager.LoadSpriteSync(config.iconMax) : null;
        return result;
    }

    /// <summary>
    /// TimeConvert treats the difference as seconds, so time must be in the same unit as
    /// GetCurServerTimeStamp.
    /// </summary>
    public string GetLastLoginTime(long time)
    {
        long dec = TimeManager.Instance.GetCurServerTimeStamp() - time;
        return TimeConvert(dec);
    }
    /// <summary>
    /// Picks one of three bands using integer division. For example, 7200 gives 2 in the hour band,
    /// and 90000 gives 90000/3600 = 25, then 25/24 = 1 in the day band.
    /// </summary>
    public string TimeConvert(long secend)
    {
        System.Text.StringBuilder stime = new System.Text.StringBuilder();
        if (secend < 3600)
        {
            // Max keeps the minimum at 1. For example, 30 gives 30/60 = 0, which becomes 1, and a
            // negative difference such as -120 gives -2, which also becomes 1.
            long min = Math.Max(1, secend / 60);
            stime.Append(min + "����ǰ");
        }
        else if (secend < 24 * 3600)
        {
            stime.Append(secend / 3600 + "Сʱǰ");
        }
        else
        {
            stime.Append(secend / 3600 / 24 + "��ǰ");
        }
        return stime.ToString();
    }

    /// <summary>
    /// Reads and writes pass straight through to DormitoryController's static fields; CameraMode
    /// has only a getter.
    /// </summary>
    public ulong CurrentUserId
    {
        get { return DormitoryController.CurrentUserId; }
        set { DormitoryController.CurrentUserId = value; }
    }
    public int CurrentDormId
    {
        get { return DormitoryController.CurrentDormId; }
        set { DormitoryController.CurrentDormId = value; }
    }
    public bool BulletScreenFlag
    {
        get { return DormitoryController.BulletScreenFlag; }
        set { DormitoryController.BulletScreenFlag = value; }
    }
    public ECameraMode CameraMode
    {
        get { return DormitoryController.CameraMode; }
    }

    /// <summary>
    /// Sends HideCampScene with a default event payload and does not touch the UI itself.
    /// </summary>
    public void SwitchToCampUI()
    {
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.HideCampScene, default(GameEvent));
    }
}
