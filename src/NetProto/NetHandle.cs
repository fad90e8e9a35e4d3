/*
 * Routes incoming server messages to handlers and builds outgoing requests for the game client.
 * The constructor fills handlerMap with message-id-to-handler pairs. Each handler takes raw
 * payload bytes and unpacks them into a proto type through ByteArray. It then updates UserManager
 * or shows a translated error tip, may raise an EventCenter event, and returns null. Send methods
 * build a request object and pass it to the NetCore singleton. Connection failures go through
 * ErrorHandle or ConnectTimeoutHandle, which close the socket, mark NetCore closed and publish the
 * shared errorInfo with a reconnect callback.
 */
using NetProto.Dispatcher;
using Game.Config;
using Game.Event;
using Game.UI;
using LitJson;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace NetProto
{
    public class NetHandle
    {
        /// <summary>
        /// Keyed by message id and filled in the constructor. It is public, so callers can look up
        /// or add handlers, but Dictionary.Add throws on a second handler for the same id.
        /// </summary>
        public Dictionary<NetProto.Api.ENetMsgId, MsgHandler> handlerMap = new Dictionary<NetProto.Api.ENetMsgId, MsgHandler>();
        private const int RetryTimes = 3;
        /// <summary>
        /// One instance is reused by ConnectLosted and ConnectTimeoutHandle. Each call overwrites
        /// its fields before publishing it, so a listener that keeps the reference sees whichever
        /// failure came last.
        /// </summary>
        private NetworkErrorInfo errorInfo = new NetworkErrorInfo();
        public NetHandle()
        {
            // Dictionary.Add throws ArgumentException if an id is added twice, so each id may
            // appear only once in this list.
            handlerMap.Add(ENetMsgId.client_error_ack, ClientErrorAck);
            handlerMap.Add(ENetMsgId.get_seed_ack, GetSeedAck);
            handlerMap.Add(ENetMsgId.proto_ping_ack, ProtoPingAck);
            handlerMap.Add(ENetMsgId.ship_break_success_ack, GetShipBreakSuccess);
            handlerMap.Add(ENetMsgId.ship_break_failed_ack, GetShipBreakFailed);
            handlerMap.Add(ENetMsgId.item_change_notify, UpdateResSuccess);
            handlerMap.Add(ENetMsgId.npvp_times_notify, UpdateRefreshTimes);
            handlerMap.Add(ENetMsgId.expedition_execute_complete_notify, CommissionCompleteNotify);
            handlerMap.Add(ENetMsgId.ship_favorability_notify, ShipFavorabilityNotify);
            handlerMap.Add(ENetMsgId.Offline_message_sync, GetOfflineMessage);
            handlerMap.Add(ENetMsgId.LeaveMessage_new_notify, NewLeaveMessageNotify);
            handlerMap.Add(ENetMsgId.get_friend_leaveMessage_success_ack, GetFriendLeaveMessageSuccess);
            handlerMap.Add(ENetMsgId.get_friend_leaveMessage_failed_ack, GetFriendLeaveMessageFailure);
            handlerMap.Add(ENetMsgId.update_rank_info_notify, UpdateRankDatas);
        }

        /// <summary>
        /// The payload is ignored: this notify only triggers a fresh rank request with an empty
        /// body.
        /// </summary>
        private object UpdateRankDatas(byte[] data)
        {
            Singleton<NetCore>.Instance.Send(ENetMsgId.get_rank_info_req, new null_struct());
            return null;
        }

        private object NewLeaveMessageNotify(byte[] data)
        {
            ByteArray ba = new ByteArray(data);
            NetProto.Proto.Message_info info = NetProto.Proto.Message_info.UnPack(ba);
            // The new message is stored under the local user's own id. DormitoryFlag then carries
            // true when that user still has any unread message, and DormitoryNewMessage is raised
            // with no parameter.
            UserManager.Instance.AddMessage(UserManager.Instance.UserId, info);
            EventCenter.Instance.SendEvent(EnumEventType.DormitoryFlag, new GameEvent { Param = UserManager.Instance.GetMessageUnReadCount(UserManager.Instance.UserId) > 0 });
            EventCenter.Instance.SendEvent(EnumEventType.DormitoryNewMessage, new GameEvent { });
            return null;
        }

        public object GetFriendLeaveMessageSuccess(byte[] data)
        {
            ByteArray ba = new ByteArray(data);
            NetProto.Proto.get_LeaveMessage_info info = NetProto.Proto.get_LeaveMessage_info.UnPack(ba);

            // The payload id says whose messages these are, and the list replaces what UserManager
            // holds for that id.
            UserManager.Instance.SetMessageList(info.id, info.Messages);
            // For another user, that user's dorm room list is requested next. For the local user
            // only the unread flag is refreshed, e.g. two unread messages give Param true and zero
            // give false.
            if (UserManager.Instance.UserId != info.id)
            {
                SendGetDormRoomList(info.id);
            }
            else
            {
                EventCenter.Instance.SendEvent(EnumEventType.DormitoryFlag, new GameEvent { Param = UserManager.Instance.GetMessageUnReadCount(UserManager.Instance.UserId) > 0 });
            }
            return null;
        }

        public object GetFriendLeaveMessageFailure(byte[] data)
        {
            ByteArray ba = new ByteArray(data);
            NetProto.Proto.error_index info = NetProto.Proto.error_index.UnPack(ba);
            // The error code is the key of a TranslationConfig entry, and that entry's text is
            // what the tip shows.
            var errorCodeData = DataCenter.Instance.GetConfigData<TranslationConfig>(info.code);
            ShowTipsUI.Instance.ShowTips(errorCodeData.text, 1);
            return null;
        }

        /// <summary>
        /// Called by GetFriendLeaveMessageSuccess when the messages belong to another user. The id
        /// travels as a 64-bit entity_id.
        /// </summary>
        public void SendGetDormRoomList(ulong userId)
        {
            entity_id req = new entity_id { id = userId };
            NetProto.Api.ENetMsgId netMsgId = ENetMsgId.get_dormRoom_req;
            Singleton<NetCore>.Instance.Send(netMsgId, req);
        }

        public void ErrorHandle(Exception e)
        {
            // A null exception skips logging but still tears the connection down.
            if (e != null)
            {
                UDebug.LogError(e.Message);
            }
            ConnectLosted();
        }

        /// <summary>
        /// Marks NetCore closed, closes the socket, requires a fresh login and publishes errorInfo
        /// as a Disconnect error. Its callback is TcpManager.ReConnect, so a listener can retry by
        /// invoking it.
        /// </summary>
        public void ConnectLosted()
        {
            Singleton<NetCore>.Instance.SetCurrentState(NetCore.State.closed);
            TcpManager.Instance.CloseSocket();
            LoginController.NeedReLogin = true;
            errorInfo.type = NetworkErrorInfo.ErrorType.ErrorType_Disconnect;
            errorInfo.callBack = new System.Action(TcpManager.Instance.ReConnect);
            // Fixed user-facing text for a lost connection.
            errorInfo.errorString = "网络连接异常";
            EventCenter.Instance.SendEvent(EnumEventType.NetworkError, errorInfo);
        }

        /// <summary>
        /// Same teardown as ConnectLosted, but NeedReLogin stays false and NetworkTimeOut is raised
        /// with the Timeout type. Listeners can therefore tell the two failures apart by event or
        /// by errorInfo.type.
        /// </summary>
        public void ConnectTimeoutHandle()
        {
            Singleton<NetCore>.Instance.SetCurrentState(NetCore.State.closed);
            TcpManager.Instance.CloseSocket();
            LoginController.NeedReLogin = false;
            errorInfo.type = NetworkErrorInfo.ErrorType.ErrorType_Timeout;
            errorInfo.callBack = new System.Action(TcpManager.Instance.ReConnect);
            errorInfo.errorString = "网络连接超时";
            EventCenter.Instance.SendEvent(EnumEventType.NetworkTimeOut, errorInfo);
        }

        /// <summary>
        /// Registered for client_error_ack; the payload is not read and no state changes.
        /// </summary>
        public object ClientErrorAck(byte[] data)
        {
            return null;
        }

        /// <summary>
        /// Starts the seed exchange by sending NetCore's current send and receive seeds. The
        /// server's reply is dispatched to GetSeedAck through handlerMap.
        /// </summary>
        public void GetSeedReq()
        {
            int clientSendSeed = Singleton<NetCore>.Instance.GetSendSeed();
            int clientReceiveSeed = Singleton<NetCore>.Instance.GetReceiveSeed();
            seed_info req = new seed_info();
            req.client_receive_seed = clientReceiveSeed;
            req.client_send_seed = clientSendSeed;
            Singleton<NetCore>.Instance.Send(ENetMsgId.get_seed_req, req);
        }

        public object GetSeedAck(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            seed_info ack = seed_info.UnPack(_data);
            // The reader is disposed once both int fields are read; ack keeps plain values, so
            // nothing depends on the reader afterwards.
            _data.Dispose();
            // ConnectSuccess is raised only after NetCore.Encrypt has been called with the
            // server's seeds, send seed first, as unpacked.
            Singleton<NetCore>.Instance.Encrypt(ack.client_send_seed, ack.client_receive_seed);
            EventCenter.Instance.SendEvent(EnumEventType.ConnectSuccess, new GameEvent { Param = null });
            return null;
        }

        /// <summary>
        /// Registered for proto_ping_ack; receiving it has no effect beyond being dispatched.
        /// </summary>
        public object ProtoPingAck(byte[] data)
        {
            return null;
        }

        public void SendCheatReq()
        {
            NetProto.Proto.null_struct req = new NetProto.Proto.null_struct();

            Singleton<NetCore>.Instance.Send(ENetMsgId.cheat_req, req);
        }

        public object GetShipSkillUpgradeSuccess(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            warship_change_succeed ack = warship_change_succeed.UnPack(_data);
            // The item change is applied before the returned warship is added to UserManager.
            UserManager.Instance.ChangeItemInfo(ack.itemchange);
            UserManager.Instance.AddWarShip(ack.warship);
            return null;
        }

        public object GetShipSkillUpgradeFailed(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            NetProto.Proto.error_info ack = NetProto.Proto.error_info.UnPack(_data);
            // The server's msg text is only logged. The tip shown to the user comes from
            // TranslationConfig keyed by the code.
            UDebug.Log("errorinfo.code: " + ack.code + "errorinfo.msg" + ack.msg);
            var errorCodeData = DataCenter.Instance.GetConfigData<TranslationConfig>(ack.code);
            ShowTipsUI.Instance.ShowTips(errorCodeData.text, 1);
            return null;
        }

        public void SendWeaponStudyReq(uint weaponID)
        {
            NetProto.Proto.dev_weapon req = new NetProto.Proto.dev_weapon();
            req.WeaponId = weaponID;
            Singleton<NetCore>.Instance.Send(ENetMsgId.weapon_study_req, req);
        }

        public void SendBuildRecordReq(int buildType)
        {
            NetProto.Proto.null_struct req = new NetProto.Proto.null_struct();
            // buildType 1 requests the ship build record. Any other value, e.g. 0 or 2, sends
            // acs_build_record_req, the same request SendFittingBuildRecordReq sends.
            if (buildType == 1)
            {
                Singleton<NetCore>.Instance.Send(ENetMsgId.ship_build_record_req, req);
            }
            else
            {
                Singleton<NetCore>.Instance.Send(ENetMsgId.acs_build_record_req, req);
            }
        }

        public void SendFittingBuildRecordReq()
        {
            NetProto.Proto.null_struct req = new NetProto.Proto.null_struct();
            Singleton<NetCore>.Instance.Send(ENetMsgId.acs_build_record_req, req);
        }

        public void SendSetHeadIconReq(int id)
        {
            NetProto.Proto.auto_id req = new NetProto.Proto.auto_id();
            req.id = id;
            Singleton<NetCore>.Instance.Send(ENetMsgId.user_set_head_icon_req, req);
        }

        public object GetSetHeadIconSuccess(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            NetProto.Proto.auto_id ack = NetProto.Proto.auto_id.UnPack(_data);
            return null;
        }

        public object GetSetHeadIconFailed(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            NetProto.Proto.error_info ack = NetProto.Proto.error_info.UnPack(_data);
            UDebug.Log("errorinfo.code: " + ack.code + "errorinfo.msg" + ack.msg);
            var errorCodeData = DataCenter.Instance.GetConfigData<TranslationConfig>(ack.code);
            ShowTipsUI.Instance.ShowTips(errorCodeData.text, 1);
            return null;
        }

        public object GetShipBreakSuccess(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            ship_break_res ack = ship_break_res.UnPack(_data);
            WarShipProfile profile = UserManager.Instance.GetShipData(ack.shipId);
            // The ship named by resShipId is removed from UserManager.
            UserManager.Instance.RemoveShip(ack.resShipId);

            return null;
        }

        public object GetShipBreakFailed(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            NetProto.Proto.error_info ack = NetProto.Proto.error_info.UnPack(_data);
            UDebug.Log("errorinfo.code: " + ack.code + "errorinfo.msg" + ack.msg);
            var errorCodeData = DataCenter.Instance.GetConfigData<TranslationConfig>(ack.code);
            ShowTipsUI.Instance.ShowTips(errorCodeData.text, 1);
            return null;
        }

        public void SendShipUpgradeStageReq(ulong shipID)
        {
            NetProto.Proto.entity_id req = new NetProto.Proto.entity_id();
            // The ship id travels as a 64-bit entity_id.
            req.id = shipID;
            Singleton<NetCore>.Instance.Send(ENetMsgId.warship_upgrade_stage_req,req);
        }

        public object GetShipUpgradeStageFailed(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            NetProto.Proto.error_info ack = NetProto.Proto.error_info.UnPack(_data);
            UDebug.Log("errorinfo.code: " + ack.code + "errorinfo.msg" + ack.msg);
            var errorCodeData = DataCenter.Instance.GetConfigData<TranslationConfig>(ack.code);
            ShowTipsUI.Instance.ShowTips(errorCodeData.text, 1);
            return null;
        }

        public void SendUseExpItemReq(NetProto.Proto.item_use_req item_use_req)
        {
            Singleton<NetCore>.Instance.Send(ENetMsgId.use_exp_item_req, item_use_req);
        }

        public object GetUseExpItemSuccess(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            exp_item_use_resp ack = exp_item_use_resp.UnPack(_data);
            WarShipProfile shipProfile = UserManager.Instance.GetShipData(ack.shipId);
            int lastCurrent = shipProfile.CurrentExp;
            uint lastNext = shipProfile.NextExp;
            uint lastLevel = shipProfile.Level;

            // The server's value replaces the current experience rather than being added to it;
            // the item change is applied afterwards.
            shipProfile.CurrentExp = ack.exp;
            UserManager.Instance.ChangeItemInfo(ack.itemChange);

            return null;
        }

        public object UpdateResSuccess(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            item_change_info ack = item_change_info.UnPack(_data);
            UserManager.Instance.ChangeItemInfo(ack);
            // Raised with an empty event after the item changes are applied, so HomeResChange
            // listeners read the updated values.
            EventCenter.Instance.SendEvent(EnumEventType.HomeResChange, new GameEvent());
            return null;
        }

        public object UpdateRefreshTimes(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            npvp_times ack = npvp_times.UnPack(_data);
            // Replaces the stored count with the server's value.
            UserManager.Instance.PvpTimes = ack.times;
            return null;
        }

        private object CommissionCompleteNotify(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            GroupTeamID ack = GroupTeamID.UnPack(_data);
            // Adds each completed team id not yet in CommissionCompleteTeamList, e.g. list {3} and
            // payload {3, 5} adds only 5. GetWarZoneTaskRewardInfo is raised even when nothing was
            // added or the array is empty.
            for (int i = 0; i < ack.Id.Length; i++)
            {
                if (!UserManager.Instance.CommissionCompleteTeamList.Contains(ack.Id[i]))
                {
                    UserManager.Instance.AddCommissionCompleteTeam(ack.Id[i]);
                }
            }
            EventCenter.Instance.SendEvent(EnumEventType.GetWarZoneTaskRewardInfo);
            return null;
        }

        private object ShipFavorabilityNotify(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            ship_favorability ack = ship_favorability.UnPack(_data);
            // The whole favorability record goes to UserManager.AddFavorInfo unchanged.
            UserManager.Instance.AddFavorInfo(ack);
            return null;
        }

        private object GetOfflineMessage(byte[] data)
        {
            ByteArray _data = new ByteArray(data);
            offline_msg ack = offline_msg.UnPack(_data);
            UDebug.Log("msgs.length:::" + ack.msgs.Length);
            for (int i = 0; i < ack.msgs.Length; i++)
            {
                MessageData data_ = new MessageData();
                // Each body is JSON. UserId, UserHead and UserHeadSkin are parsed from their
                // string form, and int.Parse or ulong.Parse throws FormatException on a
                // non-numeric value, ending the loop for the remaining messages.
                LitJson.JsonData jd = JsonMapper.ToObject(ack.msgs[i].body);
                data_.id = ulong.Parse(jd["UserId"].ToString());
                data_.nickname = jd["UserName"].ToString();
                data_.icon = int.Parse(jd["UserHead"].ToString());
                data_.skinId = int.Parse(jd["UserHeadSkin"].ToString());
                data_.message = jd["Msg"].ToString();
                data_.servername = string.Empty;
                // Stamped with the local time of processing, not a time from the body.
                data_.time = DateTime.Now;
                UserManager.Instance.AddOfflineMsg(data_, data_.id);
                UDebug.Log("id::" + data_.id + "msg::" + data_.message);
                // Each sender id enters MsgTipList at most once, however many of its messages
                // arrive.
                if (!FriendUI.Instance.MsgTipList.Contains(data_.id))
                {
                    FriendUI.Instance.MsgTipList.Add(data_.id);
                }
            }
            return null;
        }
    }
}
