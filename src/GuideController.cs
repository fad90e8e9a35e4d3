/*
 * Drives the guide step graph. This singleton builds one NodeBase per GuideConfig by reflection,
 * picks the step to resume from the user's GuideNode and enters it. When the next step has several
 * candidates, it waits for PanelShownCheckGuide events to choose one. It also checks each step's
 * start conditions against player state and an optional NodeCondition. Completed step ids are
 * appended to a per-account comma-separated list in PlayerPrefs and uploaded; the server's
 * acknowledgement removes them, and leftovers are re-uploaded whenever net handlers are
 * registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.Guide;
using Game.SDK.Login;
using Game.UI;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;

public class GuideController:Controller
{

    #region Methods

    /// <summary>
    /// Created when the type loads; Instance always returns this one object.
    /// </summary>
    private static GuideController instance = new GuideController();

    public static GuideController Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Step nodes keyed by GuideConfig id; null until GetNodeDic builds it, and set back to null by
    /// Exit.
    /// </summary>
    private Dictionary<int, NodeBase> nodeDic;

    // 下一步可能出现的节点
    public List<int> nextNodeList = new List<int>();
    /// <summary>
    /// The step currently running; null means none, which lets Enter start the guide.
    /// </summary>
    public NodeBase currentNode;

    /// <summary>
    /// Keeps the PlayerLogin listener from being registered twice across Enter calls; Exit resets
    /// it.
    /// </summary>
    private bool isRegistered;

    #region override方法

    public override void Enter(IMediator m = null)
    {
        base.Enter(m);
        // A GuideNode of 0, or the skip setting, turns the guide off entirely, including listener
        // registration.
        if (Setting.SkipGuide || Singleton<UserManager>.Instance.GuideNode == 0)
        {
            return;
        }
        
        if (!isRegistered)
        {
            Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.PlayerLogin, OnPlayerLogin);
            isRegistered = true;
        }
        GetNodeDic();
        // A step that is already running is kept rather than restarted.
        if (null != currentNode)
        {
            return;
        }
        StartGuide();
        
    }
    
    /// <summary>
    /// 用户登录时清空引导数据，防止上次引导未退出的情况
    /// </summary>
    private void OnPlayerLogin(GameEvent mEvent)
    {
        if (null != currentNode)
        {
            currentNode.Clear();
        }
        currentNode = null;
    }

    //开始引导
    private void StartGuide()
    {
        // GuideNode holds the last reached step id; 1 is a special start value that maps to node
        // 2.
        int startNode = (int) Singleton<UserManager>.Instance.GuideNode;
        Debug.LogError("startNode"+startNode);

        if (startNode == 1) // 如果节点是1，直接第一次进入节点
        {
            Debug.Log(111);
            // TryGetValue sets currentNode to null when id 2 is missing, so nothing is entered.
            nodeDic.TryGetValue(2, out currentNode);
            if (null != currentNode)
            {
                nodeDic[2].Enter();
            }
        }
        else
        {
            Debug.Log(222);
            //如果节点不是1，获取哪个节点已经通过，并启动，
            GuideConfig config = DataCenter.Instance.GetConfigData<GuideConfig>(startNode);
            if (null != config)
            {
                // A nextId without commas is a single step id; otherwise it is a bracketed list
                // such as "[5,6]".
                if (!config.nextId.Contains(","))
                {
                    Debug.Log("333:::"+config.nextId);
                    nodeDic.TryGetValue(int.Parse(config.nextId), out currentNode);
                    if (null != currentNode)
                    {
                        nodeDic[int.Parse(config.nextId)].Enter();
                    }
                }
                else
                {
                    // Substring drops the first and last characters, so "[5,6]" becomes "5,6"; ids
                    // listed in Setting.ArrGuide or already queued are skipped.
                    string[] arr = config.nextId.Substring(1, config.nextId.Length - 2).Split(',');
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (!Setting.ArrGuide.Contains(uint.Parse(arr[i])) && !nextNodeList.Contains(int.Parse(arr[i])))
                        {
                            nextNodeList.Add(int.Parse(arr[i]));
                        }
                    }
                    // With several candidates, none is entered here; the PanelShownCheckGuide
                    // listener picks one later by matching event text.
                    ZhuceShijian();
                }
            }
        }
    }

    protected override void OnRegisterNetHandler()
    {
        NetCore.Instance.RegisterHandler(ENetMsgId.record_guide_node_success_ack, CompleteSucceedResponse);
        NetCore.Instance.RegisterHandler(ENetMsgId.record_guide_node_failed_ack, CompleteFailedResponse);
        NetCore.Instance.RegisterHandler(ENetMsgId.new_user_guide_success_ack, GuideRewardSucceedResponse);

        // Ids stored locally but not yet acknowledged are re-sent every time the handlers are
        // registered.
        string endpoint = GetGuideId();

        //重新获取点的时候尝试上传
        if (endpoint != string.Empty)
        {
            var arr = getNodeArrByPoint(endpoint);
            SendNodeCompleteRequest(arr);
        }
    }
    
    public override void Exit()
    {
        base.Exit();
        // Clearing the running node and dropping nodeDic means the next Enter rebuilds every node
        // from config.
        if (null != currentNode)
        {
            currentNode.Clear();
        }
        currentNode = null;
        nodeDic?.Clear();
        nodeDic = null;
        isRegistered = false;
    }

    #endregion

    //获取下一个节点
    public NodeBase GetNode(int id)
    {
        NodeBase node = null;
        nodeDic.TryGetValue(id, out node);
        // currentNode is overwritten even when id is unknown, which leaves it null.
        currentNode = node;
        var config = DataCenter.Instance.GetConfigData<GuideConfig>(id);
        return node;
    }

    public void ClearCurrentNode()
    {
        if (null != currentNode)
        {
            currentNode.Clear();
        }
        currentNode = null;
    }

    /// <summary>
    /// 发送进入节点请求
    /// </summary>
    public void SendNodeEnterRequest(int id)
    {
        // Asks the server for the reward of step id; the reply is handled by
        // GuideRewardSucceedResponse.
        auto_id guideId = new auto_id();
        guideId.id = id;
        Debug.Log("请求引导节点奖励:::"+id);
        NetCore.Instance.Send(ENetMsgId.new_user_guide_req,guideId);
    }

    /// <summary>
    /// 发送完成节点请求，新加了向本地写，如果请求成功了，删除缓存
    /// </summary>
    public void SendNodeCompleteRequest(string id)
    {
        // Input may be one id or a bracketed list; for example, "[4,5]" is trimmed and split into
        // 4 and 5.
        string[] arr1=null;
        if (!id.Contains(","))
        {
            arr1 = id.Split(',');
        }
        else
        {
            arr1 = id.Trim('[', ']').Split(',');
        }
        
        var str = string.Join(",", arr1);
        // The ids are appended to the stored list first, and then the whole stored list is
        // uploaded, so older unacknowledged ids go with them; for example, stored "3" plus "[4,5]"
        // sends 3, 4 and 5.
        SavePoint(str);
        var arr = getNodeArrByPoint(GetGuideId());
        SendNodeCompleteRequest(arr);
    }

    /// <summary>
    /// 获取节点信息
    /// </summary>
    private entity_array getNodeArrByPoint(string id)
    {
        entity_array arr = new entity_array();
        string[] temp=null;
        // Every piece must parse as an int, or int.Parse throws.
        temp = id.Split(',');
        
        arr.tid = new int[temp.Length];
        for (int i = 0; i < temp.Length; i++)
        {
            arr.tid[i] = int.Parse(temp[i]);
            // Uploaded ids are dropped from the candidate list so OnPanelShownCheckGuide cannot start
            // a step already reported as done.
            if (nextNodeList.Contains(int.Parse(temp[i])))
            {
                nextNodeList.Remove(int.Parse(temp[i]));
            }
            Debug.Log("上传节点:::"+temp[i]);
        }

        return arr;
    }

    /// <summary>
    /// 发送完成节点请求
    /// </summary>
    private void SendNodeCompleteRequest(entity_array nodes)
    {
        // Acknowledged through record_guide_node_success_ack, whose handler deletes the ids from
        // local storage.
        NetCore.Instance.Send(ENetMsgId.record_guide_node_req, nodes);
    }

    /// <summary>
    /// 是否处于强制引导状态
    /// </summary>
    public bool IsInForceGuide
    {
        get
        {
            if (Setting.SkipGuide || Singleton<UserManager>.Instance.GuideNode == 0)
            {
                return false;
            }
            GetNodeDic();
            NodeBase node = null;
            // The step checked is the one whose id equals GuideNode itself.
            nodeDic.TryGetValue((int) Singleton<UserManager>.Instance.GuideNode, out node);
            if (null != node && node.IsForce && node.IsInPreCondition())
            {
                return true;
            }
            return false;
        }
        
    }
    /// <summary>
    /// Applies the item changes carried in the reward reply to the user's items.
    /// </summary>
    private object GuideRewardSucceedResponse(byte[] data)
    {
        ByteArray arr = new ByteArray(data);
        item_change_info content = item_change_info.UnPack(arr);
        Singleton<UserManager>.Instance.ChangeItemInfo(content);
        return null;
    }
    private object CompleteSucceedResponse(byte[] data)
    {
        ByteArray arr = new ByteArray(data);
        entity_array node = entity_array.UnPack(arr);
        // Only the ids the server returns are removed from the local list.
        DelectPoint(node.tid);
        return null;
    }

    private object CompleteFailedResponse(byte[] data)
    {
        var arr = new ByteArray(data);
        var err = error_info.UnPack(arr);
        // On failure the local list is kept, so the ids are retried at the next handler
        // registration or completion request.
        UDebug.LogWarning(err.msg);
        return null;
    }

    private void GetNodeDic()
    {
        if (null == nodeDic)
        {
            List<IConfig> list = DataCenter.Instance.GetConfigList<GuideConfig>();
            nodeDic = new Dictionary<int, NodeBase>();
            for (int i = 0; i < list.Count; i++)
            {
                GuideConfig config = list[i] as GuideConfig;
                // The node class is "Game.Guide." plus the config's nodeType, looked up ignoring
                // case; GetType throws if the type is missing, and Add throws on a duplicate
                // config id.
                var type = System.Type.GetType("Game.Guide." + config.nodeType, true, true);
                var newNode = System.Activator.CreateInstance(type) as NodeBase;
                newNode.SetConfig(config);
                newNode.SetController(this);
                nodeDic.Add(config.id, newNode);

            }
        }
    }

    /// <summary>
    /// A string argument is wrapped as a NodeCondition with only UI set; any argument that is
    /// neither a string nor a NodeCondition becomes null, which skips every check that needs a
    /// condition.
    /// </summary>
    public bool IsInCondition(GuideConfig config, object objs)
    {
        NodeCondition condition = null;
        if (objs is string)
        {
            condition = new NodeCondition();
            condition.UI = (string) objs;
        }
        else if (objs is NodeCondition)
        {
            condition = objs as NodeCondition;
        }

        return IsInPreCondition(config, condition);
    }
    /// <summary>
    /// 是否满足进入该节点的条件
    /// </summary>
    public bool IsInPreCondition(GuideConfig config,NodeCondition condition = null)
    {
        // A startCondition of "0" means no start condition. Only the first parsed entry is
        // checked, and a zero field in that entry turns its check off.
        if (config.startCondition != "0")
        {
            config.GetStartConditionList();
            if (config.StartConditionList.Count > 0)
            {
                if (config.StartConditionList[0].LevelId != 0)
                {
                    // The level rate is scaled by 100 before the comparison; for example, a rate
                    // of 0.5 gives 50 and fails a FinishRate of 60.
                    float rate =
                        Singleton<UserManager>.Instance.GetLevelRate(config.StartConditionList[0].LevelId) * 100;
                    if (rate < config.StartConditionList[0].FinishRate)
                    {
                        return false;
                    }
                }

                if (config.StartConditionList[0].RoleLevel != 0)
                {
                    if (Singleton<UserManager>.Instance.PlayerLevel < config.StartConditionList[0].RoleLevel)
                    {
                        return false;
                    }
                }

                if (config.StartConditionList[0].Repair != 0)
                {
                    // Fails while fewer owned ships need repair than the config asks for.
                    if (GetNeedRepairNum < config.StartConditionList[0].Repair)
                    {
                        return false;
                    }
                }

                if (config.StartConditionList[0].LeftTime != 0 && null != condition)
                {
                    // A value of -1 in a condition field means the value was not supplied, and it
                    // fails the check.
                    if (condition.LeftTime == -1 || condition.LeftTime > config.StartConditionList[0].LeftTime)
                    {
                        return false;
                    }
                }

                if (config.StartConditionList[0].UI != null)
                {
                    // The UI is treated as not showable while a tooltip box is visible or
                    // BreakData has a nonzero TeamPoint, unless the condition names the tooltip
                    // box itself.
                    bool isShow = true;
                    if (ToolTipBoxUI.Instance.IsVisible)
                    {
                        isShow = false;
                    }

                    if (Singleton<UserManager>.Instance.BreakData != null &&
                        Singleton<UserManager>.Instance.BreakData.TeamPoint != 0)
                    {
                        isShow = false;
                    }

                    if (condition !=null && condition.UI == ToolTipBoxUI.Instance.ComponentName)
                    {
                        isShow = true;
                    }

                    if (!isShow && null != condition)
                    {
                        // When the UI is blocked, the condition's UI name is remembered on the
                        // tooltip box.
                        ToolTipBoxUI.Instance.waitUIName = condition.UI;
                    }
                    
                    if (null != condition)
                    {
                        // Passes only when the condition names the configured UI and that UI is
                        // showable; with no condition, the UI check is skipped.
                        if (condition.UI == string.Empty || (condition.UI != config.StartConditionList[0].UI || !isShow))
                        {
                            return false;
                        }
                    }
                }

                if (config.StartConditionList[0].CommanderLevel != 0 && null != condition)
                {
                    if (condition.CommanderLevel==-1 || condition.CommanderLevel < config.StartConditionList[0].CommanderLevel)
                    {
                        return false;
                    }
                }
                if (config.StartConditionList[0].LevelPointID != 0 && null != condition)
                {
                    if (condition.LevelPointID == -1 || condition.LevelPointID != (config.StartConditionList[0].LevelPointID))
                    {
                        return false;
                    }
                }
                if (config.StartConditionList[0].ShipLevel != 0 && null != condition)
                {
                    if (condition.ShipLevel == -1 || condition.ShipLevel < config.StartConditionList[0].ShipLevel)
                    {
                        return false;
                    }
                }
                if (config.StartConditionList[0].PassTime != 0 && null != condition)
                {
                    if (condition.PassTime == -1 || condition.PassTime < config.StartConditionList[0].PassTime)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }


    /// <summary>
    /// Counts owned ships below max energy that are neither repairing nor on an expedition.
    /// </summary>
    private int GetNeedRepairNum
    {
        get
        {
            int sum = 0;
            List<WarShipProfile> ownList = Singleton<UserManager>.Instance.GetOwnedShipList();
            for (int i = 0; i < ownList.Count; i++)
            {
                if (ownList[i].CurrentEnergy < ownList[i].MaxEnergy && ownList[i].CurrentSelfState != EnumOwnedShipState.Repairing &&
                    ownList[i].CurrentSelfState != EnumOwnedShipState.Expedition)
                {
                    sum++;
                }
            }
            return sum;
        }
    }

    #region 测试接口
    public void ZhuceShijian()
    {
        // Unregistering first keeps the listener from being added twice.
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.PanelShownCheckGuide, OnPanelShownCheckGuide);
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.PanelShownCheckGuide, OnPanelShownCheckGuide); 
    }
    private void OnPanelShownCheckGuide(GameEvent mEvent)
    {
        // With no candidates left, the listener removes itself.
        if (nextNodeList.Count <= 0)
        {
            Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.PanelShownCheckGuide, OnPanelShownCheckGuide);
            return;
        }
        for (int i = 0; i < nextNodeList.Count; i++)
        {
            GuideConfig config = DataCenter.Instance.GetConfigData<GuideConfig>(nextNodeList[i]);
            // The literal string "null" marks a candidate with no content to match.
            if (config.content != "null")
            {
                // The event param is cast to string, and a candidate matches when its content
                // contains that text.
                if (config.content.Contains((string)mEvent.Param))
                {
                    if (null != currentNode)
                    {
                        var conf1 = DataCenter.Instance.GetConfigData<GuideConfig>(currentNode.Id);
                        if (conf1.startCondition != "0" && config.startCondition != "0")
                        {
                            conf1.GetStartConditionList();
                            config.GetStartConditionList();
                            // If the running step waits for the same start UI and its condition
                            // holds now, the candidate is not started and the listener stays
                            // registered for later panels.
                            if (conf1.StartConditionList[0].UI == config.StartConditionList[0].UI &&
                                IsInCondition(conf1, conf1.StartConditionList[0].UI))
                            {
                                
                                return;
                            }
                        }
                    }

                    Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.PanelShownCheckGuide, OnPanelShownCheckGuide);
                    // GetNode also makes the chosen node current.
                    var node = GetNode(config.id);
                    if (null != node)
                    {
                        node.Enter();
                    }
                    // The original event is forwarded so the entered step can check its own
                    // condition.
                    Singleton<EventCenter>.Instance.SendEvent(EnumEventType.CheckGuideCondition, mEvent);
                    break;
                }
            }
        }
        Debug.Log("OnTest1");
    }

    #endregion
    
    
    
//记录端点
private const string guideEndPoint = "GuideEndPoint";
    
    
       /// <summary>
        /// 获取断点
        /// </summary>
        public string GetGuideId()
        {
            // The key is the third-party login uid plus a suffix, so each account keeps its own
            // list; an empty string means nothing is pending.
            return PlayerPrefs.GetString(LoginManager.Instance.GetThirdLoginUid() + guideEndPoint, string.Empty);
        }
        
        /// <summary>
        /// 获取最后一个引导点
        /// </summary>
        public int GetLastPoint()
        {
            // Returns -1 when nothing is stored, otherwise the last id in the list; for example,
            // "3,4,5" gives 5.
            var ID = PlayerPrefs.GetString(LoginManager.Instance.GetThirdLoginUid() + guideEndPoint, string.Empty);
            if (ID == string.Empty)
            {
                return  -1;
            }

            var IDArr = ID.Split(',');
            return int.Parse(IDArr[IDArr.Length-1]);
        }

        /// <summary>
        /// 删除引导的断点,上传成功的点+本地点的交集
        /// </summary>
        public void  DelectPoint(int[] nodes)
        {
            var oldpoint = GetGuideId();
            if (oldpoint != string.Empty)
            {
                string [] p =  oldpoint.Split(',');
                // Every stored piece must parse as an int.
                List<int> list =new List<int>(Array.ConvertAll(p,int.Parse));
                string tempStr = string.Empty;
                for (int i = 0; i < nodes.Length; i++)
                {
                    tempStr = tempStr == string.Empty ? nodes[i].ToString() : tempStr + "," + nodes[i];
                }
                
                
                for (int i = 0; i < nodes.Length; i++)
                {
                    
                    // Each acknowledged id removes only its first occurrence from the stored list.
                    int index = list.IndexOf(nodes[i]);
                    if (index!=-1)
                    {
                        list.RemoveAt(index);
                    }
                }

                
                // The key is deleted and rewritten only if ids remain, so an emptied list leaves
                // no key behind.
                RemoveAllPoint();

                string str = String.Join(",", Array.ConvertAll(list.ToArray(), Convert.ToString));
                if (str != string.Empty)
                {
                    SavePoint(str);
                }
            }
         
        }
        
        public void SavePoint(string point)
        {
            
            string oldpoint =  PlayerPrefs.GetString(LoginManager.Instance.GetThirdLoginUid() + guideEndPoint, string.Empty);
            // Appends with a comma; the first save stores the point as it is.
            oldpoint = oldpoint != string.Empty ? oldpoint + "," + point : point;
            PlayerPrefs.SetString(LoginManager.Instance.GetThirdLoginUid() + guideEndPoint, oldpoint);
        }

        /// <summary>
        /// 删除引导的断点
        /// </summary>
        public void RemoveAllPoint()
        {
            PlayerPrefs.DeleteKey(LoginManager.Instance.GetThirdLoginUid() + guideEndPoint);
        }

    #endregion
}
