/*
 * Drives the chapter level info screen: it handles server replies for a level's mission tasks,
 * completion rewards and discipline runs, and supplies the UI with icons, map materials,
 * connecting lines and sorted drop lists. Enter must run first, because it stores the CampMediator
 * that the reward, prefab and point-drawing methods call, and it registers this controller with
 * the ChapterLevelInfoUI singleton. Each reply handler unpacks its bytes into a proto message and
 * applies item changes to UserManager. It then updates local data and refreshes whichever panels
 * are loaded and visible. InitDropDic fills the drop table, which GetDropListFromPackage reads
 * later.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using Game.Config;
using Game.UI;
using System.Linq;

public class ChapterLevelInfoController : Controller
{
    /// <summary>
    /// Set in Enter with an "as" cast, so it stays null until Enter runs, or if the mediator passed
    /// in is not a CampMediator; every method that delegates to it dereferences it without a check.
    /// </summary>
    private CampMediator mediator;

    /// <summary>
    /// Maps task id to progress for the last successful task query; it is cleared and refilled on
    /// each reply.
    /// </summary>
    private Dictionary<uint, uint> taskInfoDic = new Dictionary<uint, uint>();

    // 额外掉落道具集
    private Dictionary<int, List<int>> exDropDic = new Dictionary<int, List<int>>();

    /// <summary>
    /// Called at most once per received completion bonus and then reset to null, so a caller must
    /// assign it again before each claim.
    /// </summary>
    public System.Action completeCallBack;

    public ChapterLevelInfoController() : base()
    {
    }
	
	public CampMediator Mediator
	{
		get
		{
			return mediator;
		}
	}

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        // Calling base.Enter before the cast keeps the base controller's setup ahead of anything
        // that uses the mediator.
        mediator = m as CampMediator;

        UIBase<ChapterLevelInfoUI>.Instance.SetController(this);
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
        // The success and failure acks both answer the request sent by SendLevelTaskReq.
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.query_battle_mission_task_succeed_ack, LevelTaskInfoSucceed);
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.query_battle_mission_task_fail_ack, LevelTaskInfoFailed);
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.receive_level_completion_bonus_success_ack, CompleteSuccess);
        // 开始自律,自律取消,自律结算
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.start_discipline_Success_ack, Start_Cancel_ZilvSuccess);
        // Start and cancel share one handler because both replies unpack as discipline_return and
        // update the same local data.
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.cancel_discipline_Success_ack, Start_Cancel_ZilvSuccess);
        NetProto.Singleton<NetProto.NetCore>.Instance.RegisterHandler(NetProto.Api.ENetMsgId.report_discipline_Success_ack, Jiesuan_ZilvSuccess);
    }

    public override void Exit()
    {
        base.Exit();
    }

	public void FasongZileJiesuan()
	{
	}

    private object CompleteSuccess(byte[] data)
    {
        UDebug.Log("<Color=#FF4444FF><<<ChapterLevelInfoUI:CompleteSuccess>>></Color>奖励领取成功");
        NetProto.Proto.ByteArray ba = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.item_change_info info = NetProto.Proto.item_change_info.UnPack(ba);
        // User data is updated from the reply as received, before the warship changes are merged
        // into the item list below.
        Singleton<UserManager>.Instance.ChangeItemInfo(info);
        NetProto.Proto.warship_change[] warship = info.warship;
        // Ships are cleared from their own array and re-added as item_info entries, so the reward
        // UI sees one combined list; e.g. 2 items and 1 warship change become 3 items.
        info.warship = new NetProto.Proto.warship_change[0];
        NetProto.Proto.item_info[] items = info.item;
        List<NetProto.Proto.item_info> infoList = new List<NetProto.Proto.item_info>();
        infoList.AddRange(items);
        for (int i = 0; i < warship.Length; i++)
        {
            infoList.Add(new NetProto.Proto.item_info
            {
                tid = warship[i].tid,
                quanity = warship[i].quanity
            });
        }
        info.item = infoList.ToArray();
        mediator.ShowDrawRewardUI(info);
        if (completeCallBack != null)
        {
            completeCallBack();
        }
        // The callback is cleared even when it was null, so each reward reply fires at most one
        // callback.
        completeCallBack = null;
        return null; 
    }

    public void GetShipBGSpriteNameByStarts(Image image, int starNum)
    {
        mediator.GetShipBGSpriteNameByStarts(image, starNum);
    }

    public void GetShipTypeText(ShipType type)
    {
    }

    public GameObject CreatDropItem(Transform parent, string path, EnumAssetType type = EnumAssetType.Default)
    {
        return mediator.CreatPrefab(parent, path, type);
    }

    public Sprite GetTaskIcon(int type)
    {
        UDebug.Log("type:::" + type);
        Sprite sprite = null;
        // Task types 1 to 3 share one icon, 4 has its own, and any other value, including 0 or
        // negatives, falls to the third.
        if (type == 1 || type == 2 || type == 3)
        {
            sprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqian_ask01");
        }
        else if (type == 4)
        {
            sprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqian_ask02");
        }
        else
        {
            sprite = Summoner.AssetManager.FetchSpriteSync("campaign", "guanqian_ask03");
        }
        return sprite;
    }

    /// <summary>
    /// 参数: 0:灰色 1:黄色  2:红色  3:隐藏特殊灰色
    /// </summary>
    public void ChangeMapMaterial(GameObject obj, int num)
    {
        // A num outside 0 to 3 leaves material null, so the renderer gets a one-element array
        // holding null; obj must carry a MeshRenderer.
        Material material = null;
        if (num == 0)
        {
            material = Summoner.AssetManager.LoadMaterialSync("ui_map_gray_new");
        }
        else if (num == 1)
        {
            material = Summoner.AssetManager.LoadMaterialSync("ui_map_yellow_new");
        }
        else if (num == 2)
        {
            material = Summoner.AssetManager.LoadMaterialSync("ui_map_red_new");
        }
        else if (num == 3)
        {
            material = Summoner.AssetManager.LoadMaterialSync("ui_map_gray_new_1");
        }
        Material[] materialArray = { material };
        MeshRenderer meshRenderer = obj.GetComponent<MeshRenderer>();
        meshRenderer.materials = materialArray;
    }

    public void DrawLine(List<int> list, GameObject parent, Material material)
    {
        // For every level point id, draws each link to a child point twice: a row of dot prefabs
        // inside a new "Line" container, and a straight LineRenderer from parent to child.
        for (int i = 0; i < list.Count; i++)
        {
            LevelPointConfig levelConfig = Singleton<DataCenter>.Instance.GetConfigData<LevelPointConfig>(list[i]);
            if (levelConfig == null)
            {
                // A missing config stops the whole drawing, so ids later in the list are not
                // drawn, while a point with no child list only skips that point.
                return;
            }
            if (levelConfig.LevelPointList == null)
            {
                continue;
            }
            for (int k = 0; k < levelConfig.LevelPointList.Count; k++)
            {
                LevelPointConfig childLevelConfig = Singleton<DataCenter>.Instance.GetConfigData<LevelPointConfig>(levelConfig.levelPoint[k]);
                GameObject lineParent = new GameObject("Line");
                lineParent.transform.parent = parent.transform;
                lineParent.transform.localScale = Vector3.one;
                lineParent.transform.localPosition = Vector3.zero;
                // When the child config is missing, an empty container and a line with only its
                // start position are still created.
                if (childLevelConfig != null)
                {
                    DrawLine(levelConfig.PointPos, childLevelConfig.PointPos, lineParent);
                }
                LineRenderer line = new GameObject("line").AddComponent<LineRenderer>();
                line.transform.parent = parent.transform;
                line.transform.localScale = Vector3.one;
                line.transform.localPosition = Vector3.zero;
                line.gameObject.layer = LayerMask.NameToLayer("UI");
                line.SetWidth(0.2f, 0.2f);
                line.useWorldSpace = false;
                line.material = material;
                Vector3 v = levelConfig.PointPos;
                // Both line ends get z = -400 in the parent's local space, while the dots from the
                // other overload are placed at z = 0.
                v.z = -400;
                line.SetPosition(0, v);
                if (childLevelConfig != null)
                {
                    v = childLevelConfig.PointPos;
                    v.z = -400;
                    line.SetPosition(1, v);
                }
            }
        }
    }

    /// <summary>
    /// Places dot prefabs about every 120 units between the two points, rotated to follow the line;
    /// e.g. a length of 300 gives multiple = ceil(2.5) = 3 and a step of 100, and because i = 0 is
    /// skipped, dots appear only at 100 and 200 with none at either end; a zero length gives no
    /// dots.
    /// </summary>
    public void DrawLine(Vector3 m_StartPoint, Vector3 m_EndPoint, GameObject m_LineParentNode)
    {
        //每个节点距离
        float m_Distance = 120;
        //整条线段
        Vector3 m_LineVector = m_EndPoint - m_StartPoint;
        //整长
        float m_LineLength = m_LineVector.magnitude;
        //平分长度
        int multiple = (int)Mathf.Ceil(m_LineLength / m_Distance);
        //初始线段方向与其实点方向夹角，似乎无法求出0~180度之间以下的结果，所以要判断要求的夹角向量在上方或者下方
        float m_Angle = Vector3.Angle(Vector3.right, m_LineVector);
        Vector3 cross = Vector3.Cross(Vector3.right, m_LineVector);
        //求出起点连接终点的向量和y轴的夹角，判断终点向量在y轴之上还是之下

        var shuduijg = (m_EndPoint.y <= m_StartPoint.y);
        // Vector3.Angle returns an unsigned 0 to 180, so the sign comes from the y comparison:
        // going down-right at 45 degrees gives -45; a level line to the left gives 180, negated to
        // -180, which is the same orientation.
        m_Angle = shuduijg ? -m_Angle : m_Angle;
        for (int i = 0; i < multiple; i++)
        {
            if (i == 0)
            {
                continue;
            }
            // A new prefab instance is loaded for every dot, and its localPosition is set after
            // parenting, so the loaded world position does not matter.
            GameObject dot = Summoner.AssetManager.LoadGameObjectSync("Line");
            dot.transform.parent = m_LineParentNode.transform;
            //设置每个小物体位置
            dot.transform.localPosition = m_StartPoint + m_LineVector.normalized * m_LineLength / multiple * i;
            //设置轴向
            dot.transform.localScale = dot.transform.localScale;
            //设置方位，以z轴为轴心线
            dot.transform.localRotation = dot.transform.localRotation;
            //据角度进行旋转，以z轴为轴心线
            dot.transform.Rotate(Vector3.forward, m_Angle);
            // The z is forced to 0 after placement, so the dots lie flat whatever z the endpoints
            // carry.
            dot.transform.localPosition = new Vector3(dot.transform.localPosition.x, dot.transform.localPosition.y, 0);
        }
    }



    /// <summary>
    /// 画出关卡
    /// </summary>
    public List<GameObject> DrawPoint(List<int> list, GameObject parent, int model = 0)
    {
        // Always passes 2 as the mediator's last argument, whatever model is given.
        return mediator.DrawPoint(list, parent, model, 2);
    }

    /// <summary>
    /// 发送关卡任务请求
    /// </summary>
    public void SendLevelTaskReq(int levelId)
    {
        NetProto.Proto.query_mission_task_info info = new NetProto.Proto.query_mission_task_info();
        // Convert.ToUInt32 throws OverflowException for a negative levelId.
        info.id = System.Convert.ToUInt32(levelId);
        NetProto.Singleton<NetProto.NetCore>.Instance.Send(NetProto.Api.ENetMsgId.query_battle_mission_task_req, info);
    }

    // 自律结算
    private object Jiesuan_ZilvSuccess(byte[] data)
    {
        // Applies the settlement's item changes, then upserts the level's discipline entry, then
        // hides the discipline panel, adds the returned ships, and only then hands the result to
        // the chapter panel.
        NetProto.Proto.ByteArray ba = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.report_discipline info = NetProto.Proto.report_discipline.UnPack(ba);
        Singleton<UserManager>.Instance.ChangeItemInfo(info.itemchange);

        // 更新本地自律信息
        NetProto.Proto.disciplineData_info[] allDziLvLevelList = Singleton<UserManager>.Instance.Get_all_discipline_info.disciplineinfos;
        int tLen = allDziLvLevelList.Length;
        // Upsert by level id: with stored ids [5, 7], a reply for 7 replaces slot 1 in place, and
        // a reply for 9 produces a new array [5, 7, 9].
        bool isExist = false;
        for (int i = 0; i < tLen; i++)
        {
            if (allDziLvLevelList[i].DisciplineLevelid == info.dinfo.DisciplineLevelid)
            {
                isExist = true;
                allDziLvLevelList[i] = info.dinfo;
                Singleton<UserManager>.Instance.Get_all_discipline_info.disciplineinfos = allDziLvLevelList;
                break;
            }
        }
        if (!isExist)
        {
            List<NetProto.Proto.disciplineData_info> tInfoList = Singleton<UserManager>.Instance.Get_all_discipline_info.disciplineinfos.ToList();
            tInfoList.Add(info.dinfo);
            Singleton<UserManager>.Instance.Get_all_discipline_info.disciplineinfos = tInfoList.ToArray();
        }
        if (UIBase<ZiLvUI>.Instance.IsLoad)
        {
            UIBase<ZiLvUI>.Instance.SetVisible(false);
        }
        if (UIBase<ChapterLevelInfoUI>.Instance.IsLoad && UIBase<ChapterLevelInfoUI>.Instance.IsVisible)
        {
            // Runs before the returned ships are added to the user.
            UIBase<ChapterLevelInfoUI>.Instance.CheckZilvJiesuan();
        }

        // 角色入队逻辑
        int tShipLen = info.ships.Length;
        // Each ship is added and then looked up by warshipId; only when the lookup finds it is its
        // state set to Own.
        for (int i = 0; i < tShipLen; i++)
        {
            Singleton<UserManager>.Instance.AddWarShip(info.ships[i]);
            WarShipProfile ship = Singleton<UserManager>.Instance.GetWarshipForId(info.ships[i].warshipId);
            if (ship != null)
            {
                ship.CurrentState = EnumWarshipState.Own;
            }
        }

        // Checked again after the ships are registered, so ZilvJiesuanSuccess runs with user data
        // that already holds them.
        if (UIBase<ChapterLevelInfoUI>.Instance.IsLoad && UIBase<ChapterLevelInfoUI>.Instance.IsVisible)
        {
            UIBase<ChapterLevelInfoUI>.Instance.ZilvJiesuanSuccess(info);
        }
        return null;
    }

    // 开始自律操作成功
    private object Start_Cancel_ZilvSuccess(byte[] data)
    {
        // Handles both start and cancel replies with the same upsert as the settlement handler;
        // only the chapter panel refresh differs.
        NetProto.Proto.ByteArray ba = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.discipline_return info = NetProto.Proto.discipline_return.UnPack(ba);
        Singleton<UserManager>.Instance.ChangeItemInfo(info.itemchange);

        // 更新本地自律信息
        NetProto.Proto.disciplineData_info[] allDziLvLevelList = Singleton<UserManager>.Instance.Get_all_discipline_info.disciplineinfos;
        int tLen = allDziLvLevelList.Length;
        bool isExist = false;
        for (int i = 0; i < tLen; i++)
        {
            if (allDziLvLevelList[i].DisciplineLevelid == info.dinfo.DisciplineLevelid)
            {
                isExist = true;
                allDziLvLevelList[i] = info.dinfo;
                Singleton<UserManager>.Instance.Get_all_discipline_info.disciplineinfos = allDziLvLevelList;
                break;
            }
        }
        if (!isExist)
        {
            List<NetProto.Proto.disciplineData_info> tInfoList = Singleton<UserManager>.Instance.Get_all_discipline_info.disciplineinfos.ToList();
            tInfoList.Add(info.dinfo);
            Singleton<UserManager>.Instance.Get_all_discipline_info.disciplineinfos = tInfoList.ToArray();
        }

        // 如果存在自律面板 重新刷新自律操作
        if (UIBase<ZiLvUI>.Instance.IsLoad)
        {
            UIBase<ZiLvUI>.Instance.SetVisible(false);
        }
        // 这里分两种情况： 1.开始自律 2.取消自律
        // 如果存在自律关卡展示面板 设置结算时间  刷新资源
        if (UIBase<ChapterLevelInfoUI>.Instance.IsLoad && UIBase<ChapterLevelInfoUI>.Instance.IsVisible)
        {
            UIBase<ChapterLevelInfoUI>.Instance.CheckZilvJiesuan();
            // 设置结算时间
            UIBase<ChapterLevelInfoUI>.Instance.SetZilvTime1();
            // 设置资源
            UIBase<ChapterLevelInfoUI>.Instance.SetZilvResPop(info.itemchange);
        }
        return null;
    }

    /// <summary>
    /// 处理请求关卡任务成功
    /// </summary>
    private object LevelTaskInfoSucceed(byte[] data)
    {
        UDebug.Log("请求关卡任务成功!!!");
        NetProto.Proto.ByteArray ba = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.mission_task_info_progress info = NetProto.Proto.mission_task_info_progress.UnPack(ba);
        // Rebuilt from scratch each time; Dictionary.Add throws if one reply lists the same task
        // id twice.
        taskInfoDic.Clear();
        for (int i = 0; i < info.type.Length; i++)
        {
            taskInfoDic.Add(info.type[i].id, info.type[i].progress);
            // Stored under the currently selected level, not an id from the reply, so the
            // selection must stay the same between request and reply.
            Singleton<UserManager>.Instance.AddTaskInfo(Singleton<UserManager>.Instance.CurrentSelectLevelId, info.type[i]);
        }
        // Passes the controller's own dictionary, which the next successful reply clears and
        // refills.
        UIBase<ChapterLevelInfoUI>.Instance.TaskInfo(taskInfoDic);
        return null;
    }

    /// <summary>
    /// 处理请求关卡任务失败
    /// </summary>
    private object LevelTaskInfoFailed(byte[] data)
    {
        UDebug.Log("请求关卡任务失败!!!");
        NetProto.Proto.ByteArray ba = new NetProto.Proto.ByteArray(data);
        NetProto.Proto.error_info info = NetProto.Proto.error_info.UnPack(ba);
        var dataCenter = Singleton<DataCenter>.Instance;
        // The code expects a translation entry for every error code it receives.
        TranslationConfig data2 = dataCenter.GetConfigData<TranslationConfig>(info.code);
        UIBase<ShowTipsUI>.Instance.ShowTips(data2.text);
        return null;
    }

    public bool IsActivity(LevelConfig levelConfig)
    {
        //判定是否是活动关卡
        if (levelConfig.ActivityIdList != null)
        {
            // Returns true as soon as any window of any listed activity contains the current
            // server time; start is inclusive and end exclusive, so with start 1000 and end 2000,
            // a time of 2000 returns false.
            long nowTime = TimeManager.Instance.GetCurServerTimeStamp();
            for (int i = 0; i < levelConfig.ActivityIdList.Count; i++)
            {
                //获取活动类型
                ActivityTypeConfig activeConfig = Singleton<DataCenter>.Instance.GetConfigData<ActivityTypeConfig>(levelConfig.ActivityIdList[i]);
                // Each listed activity id must have an ActivityTypeConfig, since activeConfig is
                // used without a null check.
                if (activeConfig.ActiveDataItemList != null)
                {
                    for (int k = 0; k < activeConfig.ActiveDataItemList.Count; k++)
                    {
                        //获取活动开始时间列表
                        ActiveDataItem activeDataItem = activeConfig.ActiveDataItemList[k];
                        long startTime = TimeManager.Instance.GetTimeStamp(activeDataItem.startTime);
                        long endTime = TimeManager.Instance.GetTimeStamp(activeDataItem.endTime);
                        if (nowTime >= startTime && nowTime < endTime)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        //如果不是，剩下的东西显示必需掉落
        return false;
    }

    #region 取出必掉道具方法
    public void InitDropDic(LevelConfig levelConfig)
    {
        // Walks each child level point, its drop packages and their items, and buckets item ids by
        // type: 1 Item, 2 Weapon, 3 Warship; other types are ignored. It then replaces the table
        // with a sorted copy. This method must run before GetDropListFromPackage.
        exDropDic.Clear();
        var itemList = levelConfig.ChildrenList;
        for (int i = 0; i < itemList.Count; i++)
        {
            LevelPointConfig data = Singleton<DataCenter>.Instance.GetConfigData<LevelPointConfig>(itemList[i]);
            List<int> dropItems = data.DropOutList;
            for (int j = 0; j < dropItems.Count; j++)
            {
                ItemRandPackageConfig dropItemData = Singleton<DataCenter>.Instance.GetConfigData<ItemRandPackageConfig>(dropItems[j]);
                // Packages or items without a config are skipped, but every child level point id
                // must have a config.
                if (dropItemData != null)
                {
                    for (int k = 0; k < dropItemData.ItemIdList.Count; k++)
                    {
                        ItemConfig tData = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>(dropItemData.ItemIdList[k].ItemId);
                        if (tData != null)
                        {
                            if (tData.itemType == "Warship") AddDic(3, (int)tData.id);
                            else if (tData.itemType == "Weapon") AddDic(2, (int)tData.id);
                            else if (tData.itemType == "Item") AddDic(1, (int)tData.id);
                        }
                    }
                }
            }
        }
        exDropDic = SortDic(exDropDic);
    }

    private void AddDic(int type, int itemId)
    {
        List<int> valueList;
        // Keeps ids unique within each type; they stay in first-seen order until SortDic runs.
        if (exDropDic.TryGetValue(type, out valueList))
        {
            if (!valueList.Contains(itemId))
            {
                valueList.Add(itemId);
            }
        }
        else
        {
            valueList = new List<int>();
            valueList.Add(itemId);
            exDropDic.Add(type, valueList);
        }
    }

    public List<int> GetDropListFromPackage(int type)
    {
        // Returns the stored list itself, or null for a type that got no drops, so callers must
        // handle null.
        if (exDropDic.ContainsKey(type))
        {
            return exDropDic[type];
        }
        return null;
    }

    // 对字典和字典里的值进行排序
    private Dictionary<int, List<int>> SortDic(Dictionary<int, List<int>> exDropDic)
    {
        // Builds a new dictionary with the same keys; the ids under key 3 are read as
        // WarshipConfig ids and the rest as ItemConfig ids.
        Dictionary<int, List<int>> dic = new Dictionary<int, List<int>>();
        foreach (var item in exDropDic)
        {
            List<int> exList = item.Value;
            List<int> newList;
            if (item.Key == 3)
            {
                newList = ShipSort(exList);
            }
            else
            {
                newList = ItemSort(exList);
            }
            dic.Add(item.Key, newList);
        }
        return dic;
    }

    // 对舰船进行排序
    private List<int> ShipSort(List<int> dropList)
    {
        // DogShip-class ships come first, then all others; each group is ordered by star and then
        // type, both descending. E.g. A (star 5, type 1), B (star 5, type 3) and C (star 4) become
        // B, A, C.
        List<WarshipConfig> shipList = new List<WarshipConfig>();
        List<WarshipConfig> shipBgList = new List<WarshipConfig>();
        int tLen = dropList.Count;
        WarshipConfig tShipDate;
        for (int i = 0; i < tLen; i++)
        {
            tShipDate = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(dropList[i]);
            if (tShipDate.Class == ShipType.DogShip)
            {
                shipBgList.Add(tShipDate);
            }
            else
            {
                shipList.Add(tShipDate);
            }
        }
        // 降序
        shipList.Sort(delegate (WarshipConfig a, WarshipConfig b)
        {
            int val = b.star.CompareTo(a.star);
            if (val == 0) val = b.type.CompareTo(a.type);
            return val;
        });
        shipBgList.Sort(delegate (WarshipConfig a, WarshipConfig b)
        {
            int val = b.star.CompareTo(a.star);
            if (val == 0) val = b.type.CompareTo(a.type);
            return val;
        });
        List<int> tNewList = new List<int>();
        // ConvertAll builds a new list, so the empty list created just above is replaced.
        tNewList = shipBgList.ConvertAll<int>(delegate (WarshipConfig a)
            {
                return a.id;
            });
        for (int i = 0; i < shipList.Count; i++)
        {
            tNewList.Add(shipList[i].id);
        }
        return tNewList;
    }

    // 对道具进行排序
    private List<int> ItemSort(List<int> dropList)
    {
        // Ordered by quality and then id, both descending; e.g. (q3, id 10), (q3, id 12) and (q4,
        // id 5) become 5, 12, 10.
        List<ItemConfig> itemList = new List<ItemConfig>();
        int tLen = dropList.Count;
        ItemConfig tItemDate;
        for (int i = 0; i < tLen; i++)
        {
            tItemDate = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>(dropList[i]);
            itemList.Add(tItemDate);
        }
        //降序
        itemList.Sort(delegate (ItemConfig a, ItemConfig b)
        {
            int val = b.quality.CompareTo(a.quality);
            if (val == 0) val = b.id.CompareTo(a.id);
            return val;
        });
        List<int> tNewList = new List<int>();
        for (int i = 0; i < itemList.Count; i++)
        {
            tNewList.Add((int)itemList[i].id);
        }
        return tNewList;
    }
    #endregion

    /// <summary>
    /// 根据id 获取掉落物品的icon
    /// </summary>
    /// <returns></returns>
    public Sprite GetItemIcon(int itemId, bool tIsShip = false)
    {
        Sprite sprite = null;
        // Ships use the figure config's iconMax path, weapons load their icon as a path, and other
        // items fetch it by name from the "material" group.
        if (tIsShip)
        {
            WarshipConfig warShipData = Singleton<DataCenter>.Instance.GetConfigData<WarshipConfig>(itemId);
            string tPath = Singleton<DataCenter>.Instance.GetConfigData<ShipFigureConfig>(warShipData.figureId).iconMax;
            sprite = Summoner.AssetManager.LoadSpriteSync(tPath);
        }
        else
        {
            ItemConfig item = Singleton<DataCenter>.Instance.GetConfigData<ItemConfig>(itemId);
            if (item.itemType == "Weapon")
            {
                sprite = Summoner.AssetManager.LoadSpriteSync(item.icon);
            }
            else
            {
                sprite = Summoner.AssetManager.FetchSpriteSync("material", item.icon);
            }
        }
        return sprite;
    }

    public bool IsExLevel(int levelId)
    {
        bool result = false;
        LevelConfig config = Singleton<DataCenter>.Instance.GetConfigData<LevelConfig>(levelId);
        if (config != null)
        {
            // True only when the level config exists and its sceneId is 1; an unknown id gives
            // false.
            result = config.sceneId == 1;
        }

        return result;
    }

    // 子串截取
    public string SetSubString(string msg, int index)
    {
        // Keeps index - 1 characters and appends "...": "abcdefgh" with index 5 becomes "abcd...";
        // a string no longer than index is returned as is. index must be at least 1 whenever
        // truncation happens, or Substring throws.
        string mark = msg;
        int tLen = msg.Length;
        if (tLen > index)
        {
            mark = msg.Substring(0, index - 1) + "...";
        }
        return mark;
    }
}
