/*
 * Keeps the client's copies of the normal mailbox and of PVP battle-report mails, refilled from
 * server responses, and tracks how many of each are unread. Enter requests both lists. Each list
 * response replaces its local list and rebuilds MailUI when its refresh flag was set by
 * SendMailReq or after a claim. The mail-list path also recomputes the camp red flag and sends a
 * NewMailUpdate event with the unread count. MailUI reads and edits entries by list index, and
 * claiming an attachment sends mail_handle_req, whose reply applies the item changes and shows a
 * reward or skin screen.
 */
using Game.Config;
using Game.Event;
using System.Collections.Generic;
using UnityEngine;

using NetProto;
using Game.UI;
using NetProto.Proto;
using NetProto.Api;
using NetProto.Dispatcher;

public class MailController : Controller
{
    //==============
    #region  子类
    public class MailInfo
    {
        public long instanceId;
        public mail normalMail = null;
        public npvp_mail pvpMail = null;
        public MailInfo(mail _mail, int index)
        {
            this.instanceId = index;
            this.normalMail = _mail;
            this.pvpMail = null;
        }
        public MailInfo(npvp_mail _mail)
        {
            this.instanceId = _mail.time_id;
            this.pvpMail = _mail;
            this.normalMail = null;
        }
    }
    #endregion
    //----------------------------------
    #region  变量
    private CampMediator mediator;
    /// <summary>
    /// Both lists are replaced wholesale on each list response, so indices handed out earlier hold
    /// only until the next refresh.
    /// </summary>
    List<mail> mailList = new List<mail>();
    List<npvp_mail> pvpAtkLogInfoList = new List<npvp_mail>();
    /// <summary>
    /// Unread counters are recounted from status false on each list response and are decremented by
    /// ChangeMailStatus and ChangeAtkLogStatus.
    /// </summary>
    int newMailNum = 0;
    int newAtkLogNum = 0;
    /// <summary>
    /// When set, the next matching list response rebuilds MailUI and clears the flag; otherwise the
    /// response only updates the data.
    /// </summary>
    bool isRefressMailList = false;
    bool isRefressPVPMailList = false;
    #endregion

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        mediator = m as CampMediator;
        MailUI.Instance.SetController(this);
        // Both lists are fetched on entry with both refresh flags false, so the data loads without
        // rebuilding MailUI.
        SendMailReq(false, false);
    }

    public override void Exit()
    {
        base.Exit();
        // Clearing the flags keeps a response that arrives after Exit from rebuilding MailUI.
        isRefressMailList = false;
        isRefressPVPMailList = false;
    }

    protected override void OnRegisterNetHandler()
    {
        //查询邮件列表
        NetCore.Instance.RegisterHandler(ENetMsgId.mail_getlist_succeed_ack, GetMailBoxListSucceed);
        //邮件接收成功
        NetCore.Instance.RegisterHandler(ENetMsgId.mail_handle_succeed_ack, GetMailHandleSucceed);
        //邮件接收失败
        NetCore.Instance.RegisterHandler(ENetMsgId.mail_handle_faild_ack, GetMailHandleFaied);
        //pvp日志查询成功
        NetCore.Instance.RegisterHandler(ENetMsgId.npvp_get_mail_resp, GetPvpBaseLogSucceed);
        //pvp邮件已读消息成功回复
        NetCore.Instance.RegisterHandler(ENetMsgId.npvp_read_mail_success_ack, ReadPvpMailSucceed);
        //pvp邮件已读消息失败回复
        NetCore.Instance.RegisterHandler(ENetMsgId.npvp_read_mail_failed_ack, ReadPvpMailFailed);
        //新邮件来了
        NetCore.Instance.RegisterHandler(ENetMsgId.mail_new_notify, GetMailNewNotify);
    }

    /// <summary>
    /// 得到该controller所对应UIObj的子节点
    /// </summary>
    /// <param name="Obj"></param>
    /// <returns></returns>
    public GameObject GetUIChildByObject(GameObject Obj, string location)
    {
        // location is a path relative to Obj; if no child matches, this logs and returns null.
        Transform childtransform = Obj.transform.Find(location);
        if (childtransform != null)
        {
            return childtransform.gameObject;
        }
        else
        {
            UDebug.Log("This Controller UIObject is null or Obj is nil!");
            return null;
        }
    }

    public int NewMailNum
    {
        set
        {
            newMailNum = value;
        }
        get
        {
            return newMailNum;
        }
    }

    public int NewAtkLogNum
    {
        set
        {
            newAtkLogNum = value;
        }
        get
        {
            return newAtkLogNum;
        }
    }

    public CampMediator MailMediator
    {
        get
        {
            return this.mediator;
        }
    }
    /// <summary>
    /// 根据点击邮件类型，发送查询请求(true刷新邮件，false刷新竞技场战报)
    /// </summary>
    /// <param name="type">等于true刷新邮件，false刷新竞技场战报</param>
    public void SendMailReq(bool isRefreshMail, bool isRefreshPVP)
    {
        // The flags are set before both requests go out, and each response clears only its own
        // flag. SendMailReq(true, false) therefore rebuilds MailUI from the mail-list reply and
        // only stores the PVP reply.
        isRefressMailList = isRefreshMail;
        isRefressPVPMailList = isRefreshPVP;        
        SendMailGetListReq();
        SendPvpBaseLogReq();
    }

    /// <summary>
    /// 初始化邮件列表
    /// </summary>
    private void InitMailList(mail_list list)
    {
        // The unread count is rebuilt from scratch, so three mails with status false, false, true
        // give newMailNum 2.
        mailList.Clear();
        newMailNum = 0;
        for (int i = 0; i < list.mails.Length; i++)
        {
            mailList.Add(list.mails[i]);
            if (list.mails[i].status == false)
            {
                newMailNum++;
            }
        }
       
        UpdateNewMailNums();
    }
    public void UpdateNewMailNums()
    {

		// The mail2 flag is reset, then set if any normal mail has at least one attachment or any
		// PVP mail has at least one item. The PVP part reads whatever list the last PVP response
		// stored, since the two lists arrive separately.
		CampUI.Instance.curRedFlagInfo.mail2 = false;

        for (int i = 0; i < mailList.Count; i++)
        {
            if (mailList[i].attachment !=null && mailList[i].attachment.Length > 0)
            {
            	CampUI.Instance.curRedFlagInfo.mail2 = true;
                break;
            }
        }

        for (int i = 0; i < pvpAtkLogInfoList.Count; i++)
        {
            if (pvpAtkLogInfoList[i].items != null && pvpAtkLogInfoList[i].items.Length > 0)
            {
            	CampUI.Instance.curRedFlagInfo.mail2 = true;
                break;
            }
        }
        // The event carries only the normal-mail unread count, not newAtkLogNum.
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NewMailUpdate, newMailNum);
    }

    public List<mail> GetMailList()
    {
        return mailList;
    }
    /// <summary>
    /// 初始化PVP日志列表
    /// </summary>
    public void InitPvpAtkLogList(npvp_mail_list pvpLogInfo)
    {
        // Unlike InitMailList, this does not call UpdateNewMailNums, so the red flag reflects new
        // PVP items only on the next UpdateNewMailNums call.
        pvpAtkLogInfoList.Clear();
        newAtkLogNum = 0;
        for (int i = 0; i < pvpLogInfo.mail.Length; i++)
        {
            pvpAtkLogInfoList.Add(pvpLogInfo.mail[i]);
            if (pvpLogInfo.mail[i].status == false)
            {
                newAtkLogNum++;
            }
        }
    }
    public List<npvp_mail> GetAtkLogList()
    {
        return pvpAtkLogInfoList;
    }

    /// <summary>
    /// 根据传进来的index，改变邮件列表中index元素的状态,邮件状态true表示已读，false表示未读
    /// </summary>
    /// <param name="index"></param>
    public void ChangeMailStatus(int index)
    {
        // An index outside the list changes nothing; a valid index marks that mail read and
        // decrements newMailNum.
        for (int i = 0; i < mailList.Count; i++)
        {
            if (i == index)
            {
                newMailNum--;
                mailList[i].status = true;
            }
        }
    }

    /// <summary>
    /// 根据传进来的index，得到邮件列表中index下的邮件信息
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public mail GetMailByIndex(int index)
    {
        // Returns null for an index outside the list instead of throwing.
        for (int i = 0; i < mailList.Count; i++)
        {
            if (i == index)
            {
                return mailList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 根据传进来的index，删除邮件列表中index以下的邮件
    /// </summary>
    /// <param name="index"></param>
    public void DelMailByIndex(int index)
    {
        // Only the single mail at index is removed; an index outside the list leaves it unchanged.
        for (int i = mailList.Count - 1; i >= 0; i--)
        {
            if (i == index)
            {
                mailList.Remove(mailList[i]);
                break;
            }
        }
    }

	public bool CheckIsCanDraw(int index)
	{
		// index is applied directly to the list, so it must be in range. Only attachments with tid
		// 1, 2 or 3 are checked. The first one for which CommonFunction.CheckResIsLimit returns
		// true makes the result false, and a mail with no such attachment returns true.
		item_info[]items = mailList[index].attachment;
		
		bool canDraw = true;
		
		for(int j = 0; j < items.Length; ++j)
		{
			if(items[j].tid == 1u || items[j].tid == 2u || items[j].tid == 3u )
			{
				if(CommonFunction.CheckResIsLimit((int)items[j].tid))
				{
					canDraw = false;
					break;
				}
			}
		}
		
		return canDraw;
	}

    /// <summary>
    /// 根据传进来的index，改变pvpAtkLog邮件列表中index元素的状态，true表示已读，false表示未读
    /// </summary>
    /// <param name="index"></param>
    public void ChangeAtkLogStatus(int index)
    {
        // Same rules as ChangeMailStatus, applied to the PVP list and newAtkLogNum.
        for (int i = 0; i < pvpAtkLogInfoList.Count; i++)
        {
            if (i == index)
            {
                pvpAtkLogInfoList[i].status = true;
                newAtkLogNum--;
            }
        }
    }
    /// <summary>
    /// 根据传进来的index，得到该index战报下的信息
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public npvp_mail GetAtkLogByIndex(int index)
    {
        for (int i = 0; i < pvpAtkLogInfoList.Count; i++)
        {
            if (i == index)
            {
                return pvpAtkLogInfoList[i];
            }
        }
        return null;
    }
    /// <summary>
    /// 根据传进来的index值，删除AtkLog邮件列表中index以下的邮件
    /// </summary>
    /// <param name="index"></param>
    public void DelAtkLogByIndex(int index)
    {
        // Removes only the PVP mail at index; an out-of-range index leaves the list unchanged.
        for (int i = pvpAtkLogInfoList.Count - 1; i >= 0; i--)
        {
            if (i == index)
            {
                pvpAtkLogInfoList.Remove(pvpAtkLogInfoList[i]);
                break;
            }
        }

    }

    /// <summary>
    /// 获取固定名字得所有节点
    /// </summary>
    /// <param name="trParent"></param>
    /// <param name="strName"></param>
    /// <returns></returns>
    public GameObject GetChildByName(Transform trParent, string strName)
    {
        GameObject getObj = null;
        // Only direct children are scanned, and the loop does not stop at a match, so the last
        // child with that name is returned, or null if none matches.
        for (int i = 0; i < trParent.childCount; i++)
        {
            if (trParent.GetChild(i).name == strName)
            {
                getObj = trParent.GetChild(i).gameObject;
            }
        }
        return getObj;
    }

    #region 网络消息

    /// <summary>
    /// 发送邮箱查询请求
    /// </summary>
    public void SendMailGetListReq()
    {
        //参数先不发
        null_struct req = new null_struct();
        NetCore.Instance.Send(ENetMsgId.mail_getlist_req, req);
    }

    /// <summary>
    /// 发送读取邮件请求
    /// </summary>
    public void SendMailReadReq(int id, MailUI.EnumMailTye type)
    {
        // For a normal mail, id is sent as is; for a PVP mail, id is taken as an index into
        // pvpAtkLogInfoList and that mail's time_id is sent instead.
        if (type == MailUI.EnumMailTye.NormalMail)
        {
            auto_id req = new auto_id();
            req.id = id;
            NetCore.Instance.Send(ENetMsgId.mail_read_req, req);
        }
        else
        {
            id64 req = new id64();
            req.id = pvpAtkLogInfoList[id].time_id;
			NetCore.Instance.Send(ENetMsgId.npvp_read_mail_req, req);

        }
    }

    /// <summary>
    /// 发送领取邮件附件请求
    /// </summary>
    public void SendMailHandleReq(int id)
    {
        auto_id req = new auto_id();
        req.id = id;
        NetCore.Instance.Send(ENetMsgId.mail_handle_req, req);
    }

	/// <summary>
	/// 发送查询pvp战报请求
	/// </summary>
	public void SendPvpBaseLogReq()
	{
		null_struct fristTimeReq = new null_struct();
		NetCore.Instance.Send(ENetMsgId.npvp_get_mail_req, fristTimeReq);
	}

    //==============================================================
    /// <summary>
    /// 领取邮箱 成功返回
    /// </summary>
    public object GetMailBoxListSucceed(byte[] data)
    {

        ByteArray buff = new ByteArray(data);
        mail_list list = Proto.mail_list.UnPack(buff);
        int tmpNewMailNum = 0;
        for (int i = 0; i < list.mails.Length; i++)
        {
            if (list.mails[i].status == false)
            {
                tmpNewMailNum++;
            }
        }
        // InitMailList recounts unread mails itself and then updates the red flag and sends the
        // event.
        InitMailList(list);

        if (isRefressMailList)
        {
            isRefressMailList = false;
            MailUI.Instance.InitMailUI();
        }
        return null;
    }

    /// <summary>
    /// 领取邮件附件成功返回 
    /// </summary>
    public object GetMailHandleSucceed(byte[] data)
    {
        ByteArray buff = new ByteArray(data);
        mail_info mail = Proto.mail_info.UnPack(buff);
		// Item changes pass through ChangeDogShipsToItems before they are read for skins or
		// applied to the user.
		item_change_info itemChange = mail.items;

		CommonFunction.ChangeDogShipsToItems(itemChange);

        bool isSkins = false;
        GirlSkinConfig gsc = null;
        ShipSkinConfig ssc = null;
        // Only the first entry of each skin array is looked up. isSkins depends only on the arrays
        // being non-empty, while skintype depends on which configs were found. Both found gives
        // GiftBox, only a ship skin gives Ship, only a girl skin gives Girl, and neither logs and
        // keeps the Girl default.
        if(itemChange.girlskin.Length > 0)
        {
            isSkins = true;
            gsc = DataCenter.Instance.GetConfigData<GirlSkinConfig>((int)itemChange.girlskin[0].id);
        }
        if(itemChange.shipskin.Length > 0)
        {
            isSkins = true;
            ssc = DataCenter.Instance.GetConfigData<ShipSkinConfig>((int)itemChange.shipskin[0].id);
        }
        EnumSkinType skintype = EnumSkinType.Girl;
        if(gsc != null && ssc != null)
        {
            skintype = EnumSkinType.GiftBox;
        }
        else if(gsc == null && ssc != null)
        {
            skintype = EnumSkinType.Ship;
        }
        else if(gsc != null && ssc == null)
        {
            skintype = EnumSkinType.Girl;
        }
        else
        {
            UnityEngine.Debug.Log("皮肤商店购买返回数据有问题");
        }

        // The changes are applied to UserManager before any reward or skin screen is shown.
        UserManager.Instance.ChangeItemInfo(itemChange);

        if(isSkins)
        {
            RecruitShipUI.Instance.ShowSkinUI(gsc, ssc, skintype);
        }
        else
        {
            mediator.ShowDrawRewardUI(itemChange, null);
        }
        
        MailUI.Instance.OnReciveDrawSuccess();

        // When isok is true, the mailbox is refetched with the refresh flag set, so MailUI is
        // rebuilt from the new list; otherwise MailUI is rebuilt at once from the current local
        // list.
        if (mail.isok)
        {
            isRefressMailList = true;
            SendMailGetListReq();
        }
        else
        {          
            MailUI.Instance.InitMailUI();
        }
        return null;
    }

    /// <summary>
    /// 领取邮件失败返回
    /// </summary>
    public object GetMailHandleFaied(byte[] data)
    {
        ByteArray buff = new ByteArray(data);
        error_info stData = Proto.error_info.UnPack(buff);
	
        // The error code is used directly as a TranslationConfig id for the tip text.
        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(stData.code);
        ShowTipsUI.Instance.ShowTips(config.text, 1);
        return null;
    }

    /// <summary>
    /// 查询pvp战报，成功返回
    /// </summary>
    public object GetPvpBaseLogSucceed(byte[] data)
    {
        ByteArray buff = new ByteArray(data);
        npvp_mail_list pvpMailInfo = Proto.npvp_mail_list.UnPack(buff);

        InitPvpAtkLogList(pvpMailInfo);

        if (isRefressPVPMailList)
        {
            isRefressPVPMailList = false;
            MailUI.Instance.InitMailUI();
        }
        return null;
    }

    /// <summary>
    /// 查询pvp战报，失败返回
    /// </summary>
    public object GetPvpBaseLogFailed(byte[] data)
    {
        ByteArray buff = new ByteArray(data);
        error_index stData = Proto.error_index.UnPack(buff);

        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(stData.code);
		ShowTipsUI.Instance.ShowTips(config.text, 1);
        return null;
    }
    /// <summary>
    /// 成功回复pvp战报已读
    /// </summary>
    public object ReadPvpMailSucceed(byte[] data)
    {
        ByteArray buff = new ByteArray(data);

		return null;
    }

    /// <summary>
    /// 失败回复pvp战报已读
    /// </summary>
    public object ReadPvpMailFailed(byte[] data)
    {
        ByteArray buff = new ByteArray(data);
        error_index stData = Proto.error_index.UnPack(buff);

        TranslationConfig config = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(stData.code);
        ShowTipsUI.Instance.ShowTips(config.text, 1);
        return null;
    }
    /// <summary>
    /// 新邮件来了
    /// </summary>
    public object GetMailNewNotify(byte[] data)
    {
        ByteArray buff = new ByteArray(data);
        null_struct stData = Proto.null_struct.UnPack(buff);

        // A new-mail notice only triggers a list fetch and leaves the refresh flag as it is, so
        // MailUI is rebuilt only if a refresh was already pending.
        SendMailGetListReq();
        return null;
    }

    /// <summary>
    /// 新竞技场战报，刷新主界面竞技场项目上的新标签
    /// </summary>
    public object FreshArenaShip(byte[] data)
    {
        // The payload is unpacked, but its content is not used.
        ByteArray buff = new ByteArray(data);
        null_struct stData = Proto.null_struct.UnPack(buff);
        // 所有战舰设置为 未读
        List<WarShipProfile> warShipList = UserManager.Instance.GetAllWarShipList();
        for (int i = 0; i < warShipList.Count; i++)
        {
            warShipList[i].ArenaShip = 0;

        }
        return null;
    }

    #endregion
}
