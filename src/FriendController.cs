/*
 * Runs the friend panel. It sends friend requests through the NetCore singleton and handles the
 * success, failure and server-push messages registered in OnRegisterNetHandler. Push notifications
 * do not touch the UI directly: each sends update_target_friend_memory_req with a type code from 1
 * to 6, and UpdateTargetFriendInfo then rebuilds friendsList from the reply and applies the change
 * for that type. List widgets live in friendItemDic, keyed by user id, under parent containers
 * chosen by friend status. Badge counts live in msgNum and supplyNum, and their sum is broadcast
 * as the Friend event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Game.Event;
using Game.Config;
using System;
using Summoner;
using Game.UI;
using NetProto.Proto;
using Object = UnityEngine.Object;
using NetProto.Api;
using NetProto;

public class FriendController : Controller {

    /// <summary>
    /// Pairs a spawned list widget with the friend_info last drawn into it; instances live only in
    /// friendItemDic.
    /// </summary>
    public class FriendItem{
        public GameObject obj;
        public friend_info data;
    }
    /// <summary>
    /// Empty payload reused for requests that carry no arguments; it is created on first send.
    /// </summary>
    private null_struct ns;
    private user_name search_name;
    /// <summary>
    /// Shared by the add, cancel, accept and reject requests, each of which overwrites id just
    /// before sending.
    /// </summary>
    private entity_id entity_id_req;
    private remove_friend_and_blacklist delect_friend_struct;
    private CampMediator mediator;

    /// <summary>
    /// Replaced as a whole by FriendInfoListSuccess and UpdateTargetFriendInfo. It is null until
    /// the first list reply, and InitItemList and SetFriendBtnNum index it without a null check.
    /// </summary>
    private List<friend_info> friendsList;
    /// <summary>
    /// Created only in InitItemList. CreatFriendItem and DelectFriendItem use it without a null
    /// check, so InitItemList must run before either of them.
    /// </summary>
    private Dictionary<ulong, FriendItem> friendItemDic;
    /// <summary>
    /// Number of ids in the UI's MsgTipList, copied by SetFriendBtnNum and ChangeMsgTip rather than
    /// counted here.
    /// </summary>
    private int msgNum;
    /// <summary>
    /// Pending-request count. SetFriendBtnNum sets it from friendsList, and accept, reject or
    /// BlackUpdateFriendBtnSign each lower it by one.
    /// </summary>
    private int supplyNum;
    /// <summary>
    /// RejectFriendSuccess does not parse its payload, so the id to remove is remembered here when
    /// the request is sent.
    /// </summary>
    private ulong rejectId;
    /// <summary>
    /// Kept for the same reason as rejectId. Each request overwrites it, so a second delete sent
    /// before the first reply replaces the id that reply will act on.
    /// </summary>
    private ulong delectId;
    /// <summary>
    /// Counted down by RefreshTime once per second and reset to 0 by OnUnLoad.
    /// </summary>
    private int refreshTime;
    /// <summary>
    /// cancelAddFriendId, blackID and deleteFriendID are captured by the push handlers and read
    /// back in UpdateTargetFriendInfo for types 5, 6 and 1. Each holds only the latest notification
    /// of its kind.
    /// </summary>
    private entity_id cancelAddFriendId;
    private entity_id blackID;
    private entity_id deleteFriendID;
    /// <summary>
    /// A single event object is reused for every Friend broadcast; only Param changes between
    /// sends.
    /// </summary>
    private GameEvent friendTipEvent = new GameEvent();

    public FriendController(){
    }
    /// <summary>
    /// The mediator must be a CampMediator, since CreatPrefab is called on it for every list item.
    /// The controller registers with FriendUI before asking for the full list, so the reply can
    /// build items once the UI is loaded.
    /// </summary>
    public override void Enter(IMediator m){
        base.Enter(m);
        mediator = m as CampMediator;
        UIBase<FriendUI>.Instance.SetController(this);

        //请求好友列表
        SendFriendListReq();          
    }

    public override void Exit(){
        base.Exit();
    }

    /// <summary>
    /// Each success/fail pair belongs to one request. The notify ids start the update round trip
    /// through update_target_friend_memory_req.
    /// </summary>
    protected override void OnRegisterNetHandler(){
        base.OnRegisterNetHandler();
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.all_friend_info_success_ask, FriendInfoListSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.all_friend_info_fail_ask,FriendInfoListFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.search_friend_info_success_ask, SearchFriendSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.search_friend_info_fail_ask,SearchFriendFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.refresh_recommend_friend_success_ask, RefreshFriendSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.refresh_recommend_friend_fail_ask,RefreshFriendFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.send_friend_request_success_ask, AddFriendSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.send_friend_request_fail_ask,AddFriendFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.cancel_send_friend_request_success_ask, CancelAddFriendSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.cancel_send_friend_request_fail_ask, CancelAddFriendFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.is_accept_friend_request_success_ask, AcceptFriendSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.is_accept_friend_request_fail_ask,AcceptFriendFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.is_reject_friend_request_success_ask, RejectFriendSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.is_reject_friend_request_fail_ask,RejectFriendFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.remove_blacklist_success_ask, DelectFriendSuccess);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.remove_blacklist_fail_ask,DelectFriendFailed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.update_target_friend_memory_success_ack, UpdateTargetFriendInfo);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.friend_request_notify, NewFriendRequest);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.push_cancel_send_friend_request_notify,CancelAddNotify);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.push_remove_success_info_notify, DelectFriendNotify);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.push_accept_success_info_notify, AcceptNotify);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.push_reject_success_info_notify, RejectNotify);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.add_friend_blacklist_notify, TuisongBlackList);
    }

    /// <summary>
    /// Only forgets the dictionary entries; the widgets are not destroyed here. The next
    /// InitItemList then spawns fresh items instead of reparenting old ones.
    /// </summary>
    public void OnUnLoad(){
        if(friendItemDic != null)
            friendItemDic.Clear();

        refreshTime = 0;
    }
        
    #region 请求好友列表
    public void SendFriendListReq(){
        if (ns == null)
            ns = new null_struct();

        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.all_friend_info_req, ns);
    }

    /// <summary>
    /// Copies the array into friendsList and mirrors entries into UserManager: Friends go into
    /// friend data, Blocked ids go into the blacklist, and other statuses stay only in the list. It
    /// then recounts the badges and, if FriendUI is loaded, builds the items and refreshes sign
    /// slots 1 and 3.
    /// </summary>
    private object FriendInfoListSuccess(byte[] data){
        ByteArray baResp = new ByteArray(data);
        all_friend_info resp = all_friend_info.UnPack(baResp);
        friendsList = new List<friend_info>(resp.friendInfo);
        for(int i=0; i<friendsList.Count;i++){
            friend_info tempInfo = friendsList[i];
            if(tempInfo.friendStatus == EnumFriendData.Friends)
                Singleton<UserManager>.Instance.AddFriendData(tempInfo);

            if(tempInfo.friendStatus == EnumFriendData.Blocked)
                Singleton<UserManager>.Instance.AddBlackFrendData(tempInfo.id);

        }
        if (friendsList == null){
            UpdateFriendBtnSign(0);
            return null;
        }
        // Counts must be recomputed before the sum is broadcast. For example, 2 tip ids and 3
        // entries with Requests status send 5.
        SetFriendBtnNum();
        UpdateFriendBtnSign(msgNum + supplyNum);
        if (UIBase<FriendUI>.Instance.IsLoad){
            InitItemList();
            UIBase<FriendUI>.Instance.RefreshFriendSignNum(1, msgNum);
            UIBase<FriendUI>.Instance.RefreshFriendSignNum(3, supplyNum);
        }
        return null;
    }

    /// <summary>
    /// The error code is used as a TranslationConfig key, and no tip appears if there is no entry
    /// for it. Every Failed handler below follows this same pattern.
    /// </summary>
    private object FriendInfoListFailed(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        error_index erroredResp = error_index.UnPack(rerrResp);
        TranslationConfig configErr = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(erroredResp.code);
        if (configErr != null){
            UIBase<ShowTipsUI>.Instance.ShowTips(configErr.text);
        }
        return null;
    }
    #endregion

    #region 请求搜索该用户

    public void SearchFriendReq(string name){
        if (search_name == null)
            search_name = new user_name();
        search_name.name = name;

        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.search_friend_info_req, search_name);
    }
    /// <summary>
    /// Clears every child of the container for the found user's status and shows only that one
    /// result. The new item is not added to friendItemDic, so later CreatFriendItem or
    /// DelectFriendItem calls do not track it.
    /// </summary>
    private object SearchFriendSuccess(byte[] data){
        ByteArray baResp = new ByteArray(data);
        friend_info resp = friend_info.UnPack(baResp);
        Transform parent = UIBase<FriendUI>.Instance.GetItemParent(resp.friendStatus);
        int childNum = parent.childCount;
        for (int i=0; i<childNum; i++){
            GameObject child = parent.GetChild(i).gameObject;
            // Unity defers Destroy to the end of the frame, so children stay in place and the
            // indices remain valid through the loop.
            Object.Destroy(child);
        }
        GameObject item=mediator.CreatPrefab(parent,"FriendsItem");
        UIBase<FriendUI>.Instance.RefreshItemInfo(item, resp);
        UIBase<FriendUI>.Instance.ShowEnterAnim();
        return null;
    }

    private object SearchFriendFailed(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        error_index erroredResp = error_index.UnPack(rerrResp);
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(erroredResp.code);
        if (config != null){
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        }
        return null;
    }

    #endregion

    #region 请求换一批好友

    public void RefreshFriendReq(){
        if (ns == null)
            ns = new null_struct();

        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.refresh_recommend_friend_req, ns);
    }

    /// <summary>
    /// Replaces the contents of the container returned by GetItemParent(2) with the recommended
    /// users in the reply.
    /// </summary>
    private object RefreshFriendSuccess(byte[] data){
        ByteArray baResp = new ByteArray(data);
        all_friend_info resp = all_friend_info.UnPack(baResp);
        Transform parent = UIBase<FriendUI>.Instance.GetItemParent(2);
        int childNum = parent.childCount;
        for (int i=0; i<childNum; i++){
            GameObject child = parent.GetChild(i).gameObject;
            Object.Destroy(child);
        }
        // The destroyed children still exist until the frame ends. Detaching them removes them
        // from the parent at once, so the new items are not laid out alongside them.
        parent.DetachChildren();
        List<friend_info> infoList = new List<friend_info>(resp.friendInfo);
        for (int i=0; i<infoList.Count; i++){
            friend_info info = infoList[i];
            // These items are not entered in friendItemDic, so a later InitItemList cannot find
            // and reparent them.
            GameObject item=mediator.CreatPrefab(parent,"FriendsItem");
            UIBase<FriendUI>.Instance.RefreshItemInfo(item, info);
        }
        UIBase<FriendUI>.Instance.ShowEnterAnim();

        return null;
    }

    private object RefreshFriendFailed(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        error_index erroredResp = error_index.UnPack(rerrResp);
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(erroredResp.code);
        if (config != null){
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        }
        return null;
    }
    #endregion

    #region 请求添加好友

    public void AddFriendReq(ulong id){
        if (entity_id_req == null)
            entity_id_req = new entity_id();
        entity_id_req.id = id;

        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.send_friend_request_req, entity_id_req);
    }

    /// <summary>
    /// The payload is not parsed; a fixed translation entry is shown as the tip if it exists.
    /// </summary>
    private object AddFriendSuccess(byte[] data){
        ByteArray baResp = new ByteArray(data);

        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022500);
        if (config != null){
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        }
        return null;
    }

    private object AddFriendFailed(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        error_index erroredResp = error_index.UnPack(rerrResp);
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(erroredResp.code);
        if (config != null){
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        }
        return null;
    }

    #endregion

    #region 请求取消添加好友
    /// <summary>
    /// Reuses entity_id_req, so its id now points at the cancelled target.
    /// </summary>
    public void CancelAddFriendReq(ulong id){
        if (entity_id_req == null)
            entity_id_req = new entity_id();
        entity_id_req.id = id;

        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.cancel_send_friend_request_req, entity_id_req);
    }

    /// <summary>
    /// Like AddFriendSuccess, it shows a fixed translation entry and ignores the payload.
    /// </summary>
    private object CancelAddFriendSuccess(byte[] data){
        ByteArray baResp = new ByteArray(data);

        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11022501);
        if (config != null){
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        }
        return null;
    }

    private object CancelAddFriendFailed(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        error_index erroredResp = error_index.UnPack(rerrResp);
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(erroredResp.code);
        if (config != null){
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        }
        return null;
    }
    /// <summary>
    /// Stores the sender's id so the type-5 branch of UpdateTargetFriendInfo can remove that item.
    /// It then asks for a fresh list tagged with type 5.
    /// </summary>
    private object CancelAddNotify(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        entity_id cancelAdd = entity_id.UnPack(rerrResp);
        cancelAddFriendId = cancelAdd;
        target_friend_info req = new target_friend_info();
        req.targetid = cancelAdd.id;
        req.type = 5;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.update_target_friend_memory_req,req);

        return null;
    }

    #endregion

    #region 更新好友
    /// <summary>
    /// The first half repeats FriendInfoListSuccess: it rebuilds the list, mirrors it into
    /// UserManager and recounts badges. It then branches on the type echoed by the server, which
    /// matches what the push handler sent.
    /// </summary>
    private object UpdateTargetFriendInfo(byte[] data){
        ByteArray rsp = new ByteArray(data);
        target_friend_return_info updateInfo = target_friend_return_info.UnPack(rsp);
        all_friend_info info = updateInfo.friendinfo;
        friendsList = new List<friend_info>(info.friendInfo);
        for(int i=0; i<friendsList.Count;i++){
            friend_info tempInfo = friendsList[i];
            if(tempInfo.friendStatus == EnumFriendData.Friends)
                Singleton<UserManager>.Instance.AddFriendData(tempInfo);
            
            if(tempInfo.friendStatus == EnumFriendData.Blocked)
                Singleton<UserManager>.Instance.AddBlackFrendData(tempInfo.id);
        }
        if (friendsList == null){
            UpdateFriendBtnSign(0);
            return null;
        }
        SetFriendBtnNum();
        UpdateFriendBtnSign(msgNum + supplyNum);
        if (UIBase<FriendUI>.Instance.IsLoad){
            InitItemList();
            UIBase<FriendUI>.Instance.RefreshFriendSignNum(1, msgNum);
            UIBase<FriendUI>.Instance.RefreshFriendSignNum(3, supplyNum);
        }
            
        // Types 1, 5 and 6 depend on the id that DelectFriendNotify, CancelAddNotify or
        // TuisongBlackList stored before sending.
        int type = updateInfo.type;
        friend_info[] infos = info.friendInfo;
        if(type == 1){//  1：删好友接口
            if(UIBase<FriendUI>.Instance.IsLoad){
                // Removes the widget and its message tip, then drops the id from UserManager
                // friend data. The UserManager step runs even when the UI is not loaded.
                DelectFriendItem(deleteFriendID.id);
                UIBase<FriendUI>.Instance.ShowMsgTipObj(false, deleteFriendID.id);
                UIBase<FriendUI>.Instance.ShowEnterAnim();
            }
            Singleton<UserManager>.Instance.DelectFriendData(deleteFriendID.id);
        }
        else if(type == 2){//  2：收到好友请求
            if(UIBase<FriendUI>.Instance.IsLoad){
                int length = infos.Length;
                // Running CreatFriendItem over the whole list spawns any missing widgets and moves
                // existing ones to the container for their current status.
                for (int i=0; i<length; ++i){
                    CreatFriendItem(infos[i]);
                }
                if(UIBase<FriendUI>.Instance.IsLoad && UIBase<FriendUI>.Instance.IsVisible){
                    UIBase<FriendUI>.Instance.RefreshCurrentList(EnumFriendData.Requests);
                    UIBase<FriendUI>.Instance.RefreshFriendSignNum(3, supplyNum);
                }
            }
            UpdateFriendBtnSign(msgNum + supplyNum);
        }
        else if(type == 3){// 同意好友请求
            if(UIBase<FriendUI>.Instance.IsLoad){
                int length = infos.Length;
                for (int i=0; i<length; ++i){
                    // Same resync as type 2; afterward the Friends and Strangers lists are
                    // redrawn.
                    CreatFriendItem(infos[i]);
                }
                UIBase<FriendUI>.Instance.RefreshCurrentList(EnumFriendData.Friends);
                UIBase<FriendUI>.Instance.RefreshCurrentList(EnumFriendData.Strangers);
            }
        }
        else if(type == 4){//拒绝好友请求 
            if(UIBase<FriendUI>.Instance.IsLoad){
                UIBase<FriendUI>.Instance.RefreshCurrentList(EnumFriendData.Strangers);
            }
        }
        else if(type == 5){// 取消添加好友消息
            if(UIBase<FriendUI>.Instance.IsLoad){
                // supplyNum here comes from SetFriendBtnNum above, so the cancelled request is no
                // longer counted.
                DelectFriendItem(cancelAddFriendId.id);
                UIBase<FriendUI>.Instance.RefreshCurrentList(EnumFriendData.Requests);
                UIBase<FriendUI>.Instance.RefreshFriendSignNum(3, supplyNum);
            }
            UpdateFriendBtnSign(msgNum + supplyNum);
        }
        else if(type == 6){//  6：被拉黑消息
            if(UIBase<FriendUI>.Instance.IsLoad){
                // The blocking user may appear in any list, so all four are redrawn after the
                // widget is removed.
                DelectFriendItem(blackID.id);
                UIBase<FriendUI>.Instance.RefreshCurrentList(EnumFriendData.Friends);
                UIBase<FriendUI>.Instance.RefreshCurrentList(EnumFriendData.Strangers);
                UIBase<FriendUI>.Instance.RefreshCurrentList(EnumFriendData.Requests);
                UIBase<FriendUI>.Instance.RefreshFriendSignNum(3, supplyNum);
                UIBase<FriendUI>.Instance.RefreshCurrentList(EnumFriendData.Blocked);
            }
            UpdateFriendBtnSign(msgNum + supplyNum);
        }
        return null;
    }

    #endregion

    #region 通知对方有新的好友请求

    /// <summary>
    /// Only forwards the sender's id with type 2; the list and badge changes happen when the update
    /// reply arrives.
    /// </summary>
    private object NewFriendRequest(byte[] data){
        ByteArray rsp = new ByteArray(data);
        friend_info info = friend_info.UnPack(rsp);
        target_friend_info targetFriendInfo = new target_friend_info();
        targetFriendInfo.targetid = info.id;
        targetFriendInfo.type = 2;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.update_target_friend_memory_req, targetFriendInfo);
        return null;
    }

    #endregion

    #region 请求同意添加好友

    public void AcceptFriendReq(ulong id){
        if (entity_id_req == null)
            entity_id_req = new entity_id();
        entity_id_req.id = id;

        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.accept_friend_request_req, entity_id_req);
    }

    /// <summary>
    /// Destroys the widget under the old requests parent, then creates a new one under the parent
    /// for the returned status. For example, with 3 pending and 1 tip, the broadcast after
    /// accepting is 1 + 2 = 3.
    /// </summary>
    private object AcceptFriendSuccess(byte[] data){
        ByteArray baResp = new ByteArray(data);
        friend_info resp = friend_info.UnPack(baResp);
        Singleton<UserManager>.Instance.AddFriendData(resp);
        DelectFriendItem(resp.id);
        CreatFriendItem(resp);
        UIBase<FriendUI>.Instance.ShowEnterAnim();
        supplyNum -= 1;
        UIBase<FriendUI>.Instance.RefreshFriendSignNum(3, supplyNum);
        UpdateFriendBtnSign(msgNum + supplyNum);
        return null;
    }

    private object AcceptFriendFailed(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        error_index erroredResp = error_index.UnPack(rerrResp);
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(erroredResp.code);
        if (config != null){
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        }
        return null;
    }

    #endregion

    #region 请求拒绝添加好友

    /// <summary>
    /// Stores the id because the success reply does not carry it.
    /// </summary>
    public  void RejectFriendReq(ulong id){
        if (entity_id_req == null)
            entity_id_req = new entity_id();
        entity_id_req.id = id;
        rejectId = id;

        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.reject_friend_request_req, entity_id_req);
    }

    /// <summary>
    /// Removes the rejected requester's widget and lowers the pending count by one without
    /// reloading the list.
    /// </summary>
    private object RejectFriendSuccess(byte[] data){
        ByteArray baResp = new ByteArray(data);
        DelectFriendItem(rejectId);
        UIBase<FriendUI>.Instance.ShowEnterAnim();
        supplyNum -= 1;
        UIBase<FriendUI>.Instance.RefreshFriendSignNum(3, supplyNum);
        UpdateFriendBtnSign(msgNum + supplyNum);
        return null;
    }

    private object RejectFriendFailed(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        error_index erroredResp = error_index.UnPack(rerrResp);
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(erroredResp.code);
        if (config != null){
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        }
        return null;
    }

    #endregion

    #region 请求删除好友
    /// <summary>
    /// The status byte is passed through unchanged, so the same message serves both friend removal
    /// and blacklist removal. On success the id is cleared from both UserManager collections.
    /// </summary>
    public void DelectFriendReq(ulong id, byte status){
        if(delect_friend_struct == null)
            delect_friend_struct = new remove_friend_and_blacklist();
        delect_friend_struct.friendUid = id;
        delect_friend_struct.friendStatus = status;
        delectId = id;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.remove_blacklist_req, delect_friend_struct);
    }

    private object DelectFriendSuccess(byte[] data){
        ByteArray baResp = new ByteArray(data);
        DelectFriendItem(delectId);
        UIBase<FriendUI>.Instance.ShowMsgTipObj(false, delectId);
        UIBase<FriendUI>.Instance.ShowEnterAnim();
        Singleton<UserManager>.Instance.DelectBlackFriendData(delectId);
        Singleton<UserManager>.Instance.DelectFriendData(delectId);
        return null;
    }

    private object DelectFriendFailed(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        error_index erroredResp = error_index.UnPack(rerrResp);
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(erroredResp.code);
        if (config != null){
            UIBase<ShowTipsUI>.Instance.ShowTips(config.text);
        }
        return null;
    }

    /// <summary>
    /// Only forwards the accepter's id with type 3; the type-3 branch resyncs the widgets.
    /// </summary>
    private object AcceptNotify(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        friend_info info = friend_info.UnPack(rerrResp);
        target_friend_info req = new target_friend_info();
        req.targetid = info.id;
        req.type = 3;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.update_target_friend_memory_req,req);
        return null;

    }

    /// <summary>
    /// Stores the blocker's id for the type-6 branch before requesting the update.
    /// </summary>
    private object TuisongBlackList(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        entity_id info = entity_id.UnPack(rerrResp);
        blackID = info;
        target_friend_info req = new target_friend_info();
        req.targetid = info.id;
        req.type = 6;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.update_target_friend_memory_req,req);
        return null;

    }

    /// <summary>
    /// No id is stored, because the type-4 branch only redraws the Strangers list.
    /// </summary>
    private object RejectNotify(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        entity_id info = entity_id.UnPack(rerrResp);
        target_friend_info req = new target_friend_info();
        req.targetid = info.id;
        req.type = 4;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.update_target_friend_memory_req,req);
        return null;
    }

    /// <summary>
    /// Stores the remover's id for the type-1 branch before requesting the update.
    /// </summary>
    private object DelectFriendNotify(byte[] data){
        ByteArray rerrResp = new ByteArray(data);
        entity_id info = entity_id.UnPack(rerrResp);
        deleteFriendID = info;
        target_friend_info req = new target_friend_info();
        req.targetid = info.id;
        req.type = 1;
        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.update_target_friend_memory_req,req);
        return null;
    }
    #endregion

    #region list相关操作
    /// <summary>
    /// Requires friendsList to be non-null, which holds only after a list reply. Existing entries
    /// are reparented, not duplicated.
    /// </summary>
    public void InitItemList(){
        if (friendItemDic == null){
            friendItemDic = new Dictionary<ulong, FriendItem>();
        }

        for (int i = 0; i < friendsList.Count; i++){
            friend_info info = friendsList[i];
            CreatFriendItem(info);
        }
        UIBase<FriendUI>.Instance.ShowEnterAnim();
    }

    /// <summary>
    /// The parent is chosen from the new status, so a status change moves an existing widget to
    /// another list. Keying by id means a repeated id updates the widget instead of adding a second
    /// one.
    /// </summary>
    private void CreatFriendItem(friend_info info){

        Transform parent = UIBase<FriendUI>.Instance.GetItemParent(info.friendStatus);
        if (!friendItemDic.ContainsKey(info.id)){
            FriendItem item = new FriendItem();
            item.obj=mediator.CreatPrefab(parent,"FriendsItem");
            item.data = info;

            UIBase<FriendUI>.Instance.RefreshItemInfo(item.obj, info);
            friendItemDic.Add(info.id, item);
        } else{
            friendItemDic[info.id].obj.transform.SetParent(parent);
            friendItemDic[info.id].data = info;
            UIBase<FriendUI>.Instance.RefreshItemInfo(friendItemDic[info.id].obj, info);
        }
    }

    /// <summary>
    /// An unknown id leaves the dictionary unchanged, but its message tip is still removed when the
    /// UI is loaded.
    /// </summary>
    private void DelectFriendItem(ulong id){
        if (friendItemDic.ContainsKey(id)){
            Object.Destroy(friendItemDic[id].obj);
            friendItemDic.Remove(id);
        }
        if(UIBase<FriendUI>.Instance.IsLoad)
        {
            UIBase<FriendUI>.Instance.DelectMsgTipObj(id);
        }
    }

    #endregion
    //获得该好友头像
    public Sprite GetUserImage(uint id, int skinId){
        // A skinId of 0 selects ShipFigureConfig keyed by id; any other value selects
        // GirlSkinConfig keyed by skinId. The result is null when the config entry is missing.
        Sprite sprite= null;
        if (skinId == 0){
            ShipFigureConfig config = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>((int)id);
            if (config != null){
                sprite = AssetManager.LoadSpriteSync(config.iconMax);
            }
        } else{
            GirlSkinConfig girlSkinConfig= Singleton<DataCenter>.Instance.GetConfigData<GirlSkinConfig>(skinId);
            sprite =  girlSkinConfig!=null?AssetManager.LoadSpriteSync(girlSkinConfig.iconMax):null;
        }
        return sprite;
    }

    //获得该玩家等级
    public string GetUserLevel(UInt64 exp){
        return "Lv."+Singleton<UserManager>.Instance.GetLevelByExp(exp);
    }
    //该玩家上线时间
    public string GetOnlineTime(long time){
        // time must be a server timestamp in the same unit as GetCurServerTimeStamp, because
        // TimeConvert treats the difference as seconds.
        long sencond = TimeManager.Instance.GetCurServerTimeStamp() - time;
        return TimeConvert(sencond);
    }

    //时间转换
    public string TimeConvert(long secend){
       StringBuilder timeStr=new StringBuilder();
        // The number comes first, followed by the translated unit text. The result is empty if
        // that translation entry is missing.
        if (secend < 3600){
            // At least 1 minute is shown: 30 s shows 1, 150 s shows 2, and a negative difference
            // also falls here and shows 1.
            long  mintues = System.Math.Max(1,secend/60);
            TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(74630);
            if (config != null){
                timeStr.Append(mintues + config.text);
            }
        } else if (secend < 24*3600){
            TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(74631);
            if (config != null){
                // Whole hours by integer division: 7199 s shows 1, 7200 s shows 2.
                timeStr.Append((secend/3600) + config.text);
            }
        } else{
            TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(74632);
            if (config != null){
                // Whole days: 200000 / 3600 gives 55, and 55 / 24 gives 2.
                timeStr.Append((secend/3600/24) + config.text);
            }
        }
        return timeStr.ToString();
    }

    //通知消息显示
    public void ChangeMsgTip(bool show, ulong id){
        // MsgTipList is kept free of duplicates. msgNum is recounted from it rather than stepped,
        // so repeated show or hide calls for the same id do not drift.
        if (show){
            if (!UIBase<FriendUI>.Instance.MsgTipList.Contains(id)){
                UIBase<FriendUI>.Instance.MsgTipList.Add(id);
            }
        } else{
            if (UIBase<FriendUI>.Instance.MsgTipList.Contains(id)){
                UIBase<FriendUI>.Instance.MsgTipList.Remove(id);
            }
        }
        msgNum = UIBase<FriendUI>.Instance.MsgTipList.Count;
        UIBase<FriendUI>.Instance.RefreshFriendSignNum(1, msgNum);
        UpdateFriendBtnSign(msgNum + supplyNum);
    }
    /// <summary>
    /// Pending requests are the entries whose status equals EnumFriendData.Requests. msgNum is taken from
    /// the UI's tip list, not from friendsList.
    /// </summary>
    private void SetFriendBtnNum(){
        int waitInfoNum = 0;
        for (int i = 0; i < friendsList.Count; i++){
            friend_info info = friendsList[i];
            if (info.friendStatus == EnumFriendData.Requests)
                waitInfoNum++;
        }
        msgNum = UIBase<FriendUI>.Instance.MsgTipList.Count;
        supplyNum = waitInfoNum;
    }

    /// <summary>
    /// Every badge change goes through this single Friend event, with the total as Param.
    /// </summary>
    private void UpdateFriendBtnSign(int num){
        friendTipEvent.Param = num;
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.Friend, friendTipEvent);
    }

    /// <summary>
    /// Lowers supplyNum by at most one, and only if the id is listed with Requests status.
    /// friendsList itself is left unchanged.
    /// </summary>
    public void BlackUpdateFriendBtnSign(ulong friendId){
        if (friendsList == null)
            return;
        for (int i = 0; i < friendsList.Count; i++){
            friend_info info = friendsList[i];
            if (info.id == friendId&&info.friendStatus==EnumFriendData.Requests){
                supplyNum -= 1;
                UpdateFriendBtnSign(msgNum + supplyNum);
                break;
            }
        }
    }

    /// <summary>
    /// Ends at once if refreshTime is already zero or below; otherwise it lowers refreshTime by one
    /// each second until it reaches zero.
    /// </summary>
    IEnumerator RefreshTime(){
        while (refreshTime > 0){

            yield return StaticCoroutine.WaitForSecond(1);
            refreshTime -= 1;
        }
        yield return null;
    }
}
