/*
 * Handles contributing a research item to a server-wide total and showing the contribution
 * ranking. Enter registers the controller with two UIs, reads the item ID and the contribution
 * step from configuration, and requests the current server total. Three acknowledgements drive the
 * rest. The total reply stores the total and fires RefreshScientificNumUI. The rank reply rebuilds
 * myData and otherData and fires the rank callbacks. The contribution reply updates the total and
 * the items, then requests both the total and the ranking again. Contributions are always rounded
 * down to a whole multiple of the step.
 */
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;

public class ScientificResearchController : Controller
{
    /// <summary>
    /// Optional callbacks for the UI. Each one is null-checked before it is invoked, so having no
    /// subscriber is allowed.
    /// </summary>
    public System.Action RefreshScientificNumUI;
    public System.Action<System.Collections.Generic.List<RankPlayerData>> RefreshScientificRankUI;
    public System.Action<RankPlayerData> RefreshMineScientificUI;

    public System.Collections.Generic.List<ScientificResearchController.RankPlayerData> otherData;
    public RankPlayerData myData;

    public int resourceID;
    public int limitSend;

    public ScientificResearchController()
    {

    }
    public override void Enter(IMediator mediator)
    {
        Game.UI.UIBase<ActivityChapterUI>.Instance.SetController(this);
        Game.UI.UIBase<ScientificResearchUI>.Instance.SetController(this);

        // Both the item ID and the step come from the same MiscellaneousConfig entry. Its
        // Condition2List must have at least one element.
        Game.Config.MiscellaneousConfig miscell = Game.Config.DataCenter.Instance.GetConfigData<Game.Config.MiscellaneousConfig>(68);
        resourceID = miscell.itemId;
        limitSend = miscell.Condition2List[0];
        
        this.GetServerRankNum();

        base.Enter(mediator);
    }
    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();

        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(ENetMsgId.Pull_Contribution_Success_ack, SetServerRankNum);
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(ENetMsgId.Get_Contribution_Rank_Success_ack, SetRankChange);

        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(ENetMsgId.Giving_Contribution_Success_ack, ReceiveItemChange);
    }
    public void GetServerRankNum()
    {
        NetProto.Singleton<NetProto.NetCore>.Instance.Send(ENetMsgId.Pull_Contribution_req, null);

    }
    private object SetServerRankNum(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        // The total arrives in the id field of an auto_id message.
        auto_id res = auto_id.UnPack(ba);

        Singleton<UserManager>.Instance.ResetScientific(res.id);

        if(RefreshScientificNumUI != null)
        {
            RefreshScientificNumUI.Invoke();
        }
      
        return null;
    }

    public void GetScientificRank()
    {
        NetProto.Singleton<NetProto.NetCore>.Instance.Send(ENetMsgId.Get_Contribution_Rank_req, null);
    }
    private object SetRankChange(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        ranks_info res = ranks_info.UnPack(ba);

        // Both fields are replaced on every reply. A new list is built, so a list handed to the UI
        // earlier is not modified.
        myData = new RankPlayerData(res.myrank);
        otherData = new System.Collections.Generic.List<RankPlayerData>();

        for (int i = 0; i < res.ranks.Length; i++)
        {
            otherData.Add(new RankPlayerData(res.ranks[i]));
        }
        if(RefreshScientificRankUI != null)
        {
            RefreshScientificRankUI.Invoke(otherData);
        }

        if (RefreshMineScientificUI != null)
        {
            RefreshMineScientificUI.Invoke(myData);
        }
       
        return null;
    }

    public void SendScientificItem()
    {
        // The rounded amount can be 0, and the request is still sent with it.
        int resultnum = CanSendScientificItemNum();

        item_info info = new item_info();
        // Convert.ToUInt32 throws OverflowException for a negative item ID.
        info.tid = System.Convert.ToUInt32(resourceID);
        info.quanity = resultnum;

        NetProto.Singleton<NetProto.NetCore>.Instance.Send(ENetMsgId.Giving_Contribution_req,info);
    }
    private object ReceiveItemChange(byte[] data)
    {
        ByteArray ba = new ByteArray(data);
        contribution_info res = contribution_info.UnPack(ba);

        Singleton<UserManager>.Instance.ResetScientific(res.servercontributionNum);
        Singleton<UserManager>.Instance.ChangeItemInfo(res.itemchange);

        // Both the total and the ranking are requested again after a contribution.
        GetServerRankNum();
        GetScientificRank();
        return null;
    }

    public int CanSendScientificItemNum()
    {
        int resultnum = 0;

        int held = GetPlayerScientificNum();

        // Integer division already floors the result: held 257 with step 50 gives 257 / 50 = 5, so
        // 250. A step of 0 throws DivideByZeroException.
        resultnum = Mathf.FloorToInt(held / limitSend) * limitSend;

        return resultnum;
    }
    public int GetSendItemOverLevel()
    {
        int sendable = CanSendScientificItemNum();
        int servernum = Singleton<UserManager>.Instance.GetServerScientificNum();

        // Computes the level the server total would reach after this contribution. For example,
        // sendable 250 plus a server total of 1000 looks up the level for 1250.
        int level = Singleton<UserManager>.Instance.GetScientificNumLevel(sendable + servernum);
        return level;
    }
    public int GetPlayerScientificNum()
    {
        int result = Singleton<UserManager>.Instance.GetResouceAmount(resourceID);
        return result;
    }

    public override void Exit()
    {
        base.Exit();
    }

    public class RankPlayerData
    {
        public ulong playerID;
        public int playerIcon;
        public int scientificNum;
        public int playerRank;
        public string playerName;

        /// <summary>
        /// Convert.ToInt32 throws OverflowException when a server value exceeds the int range.
        /// </summary>
        public RankPlayerData(rank_info info)
        {
            this.playerID = info.uid;
            this.playerIcon = System.Convert.ToInt32(info.headIcon);
            this.scientificNum = System.Convert.ToInt32(info.recordNum);
            this.playerRank = System.Convert.ToInt32(info.ranking);
            this.playerName = info.userName;
        }
    }
}
