/*
 * Drives the campaign map screen for one level: it builds a clickable node for each child point of
 * the level config, draws the connecting lines through the controller, and places fleet markers on
 * start nodes once a formation is chosen. Markers are keyed by their start node id, and curStartId
 * selects the marker that every move, resource and battle call works on. Clicking an active node
 * tweens the marker there, marks the old node finished and sends a random, resource or battle
 * request. The server replies come back through the public ...Back methods, which refresh
 * neighbouring nodes, entry conditions and resource animations. On becoming visible, the screen
 * restores its state from the enter type: fresh, after a disconnect, or after a battle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Manager;
using DG.Tweening;
using Game.UI;
using Game.Config;
using Game.Plot;
using Game.Story;
using Game.Event;
using Summoner;
using NetProto;
using NetProto.Api;

public class CampaignPointUI : UIBase<CampaignPointUI>
{
	/// <summary>
	/// Per-node view state. Besides the cloned UI pieces, it holds reachability (isActive),
	/// completion (isFinish), the entry-condition result (entry, matchConditon) and the start ids
	/// of the fleets that can currently reach the node (teamIdList).
	/// </summary>
	public class PointItem
	{
		public GameObject obj;
		public GameObject unActiveObj;
		public GameObject activeObj;
		public GameObject starObj;
		public GameObject completeObj;
		public GameObject infoParent;
		public GameObject infoObj;
		public GameObject hasConditionTip;
		public GameObject boss_Effect;
		public Image unActiveIcon;
		public Image unActiveBg;
		public Image activeBg;
		public Image activeIcon;
		public Image qiziImage;
		public Image orderImage;
		public LevelPointConfig pointConfig;
		public Vector3 pos;
		public bool isActive;
		public bool isFinish;
		/// <summary>
		/// True when the node's config lists at least one entry condition; it decides whether an
		/// info panel and a condition tip are shown at all.
		/// </summary>
		public bool hasCondition;
		/// <summary>
		/// Toggled by clicking an inactive node; only panels opened this way are closed by
		/// HideInfoObj.
		/// </summary>
		public bool showConditon;
		/// <summary>
		/// Last result of ShowEntryInfo; MoveToPoint refuses to move to the node while it is false.
		/// </summary>
		public bool entry;
		public int randomType;
		public bool matchConditon = true;	//该点位所拥有的entryCondition条件都满足时为true，否则为false
		/// <summary>
		/// Start ids of the markers whose current position is a neighbour of this node;
		/// SetPointActive adds and removes them, and a count above one makes EnterPoint ask which
		/// fleet goes in.
		/// </summary>
		public List<int> teamIdList = new List<int>();

		/// <summary>
		/// Start nodes show only the start graphic and count as active, so SetPointInfo's later
		/// state branches never apply to them.
		/// </summary>
		public void SetStart()
		{
			unActiveObj.SetActive(false);
			activeObj.SetActive(false);
			completeObj.SetActive(false);
			starObj.SetActive(true);
			orderImage.gameObject.SetActive(false);
			qiziImage.gameObject.SetActive(false);
			isActive = true;
		}

		/// <summary>
		/// The panel is cloned once and reused. It is first parented under infoParent to take that
		/// spot, then moved under the shared parent; SetParent keeps its world position, so it
		/// stays over the node but draws above all nodes as the last sibling. While the panel
		/// shows, the small condition tip is hidden, and hiding the panel brings the tip back. If
		/// no panel was ever cloned, a hide request does nothing, so obj and parent may be null in
		/// that case.
		/// </summary>
		public void SetInfo(bool show,GameObject obj,GameObject parent)
		{
			if(show)
			{
				if(infoObj == null)
				{
					infoObj = GameObject.Instantiate(obj);
					infoObj.transform.SetParent(infoParent.transform);
					infoObj.transform.localPosition = Vector3.zero;
					infoObj.transform.localScale = Vector3.one;
					infoObj.transform.SetParent(parent.transform);
					infoObj.transform.SetSiblingIndex(parent.transform.childCount);
					GameObject tipsObj = infoObj.transform.Find("frame").gameObject;
					EventTriggerListener.Get(tipsObj).onClick = OnClickInfoObj; 
				}
				infoObj.SetActive(show);
				hasConditionTip.SetActive(false);
			}
			else
			{
				if(infoObj != null)
				{
					infoObj.SetActive(false);
					hasConditionTip.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Clicking the panel closes it only for an unreachable node; a reachable node keeps its
		/// panel open.
		/// </summary>
		private void OnClickInfoObj(PointerEventData eventData)
		{
			if(isActive)
				return;
			HideInfoObj();
		}

		/// <summary>
		/// Requires infoObj to exist whenever showConditon is true, which holds because the flag is
		/// only set together with SetInfo(true, ...).
		/// </summary>
		public void HideInfoObj()
		{
			if(showConditon)
			{
				showConditon = false;
				infoObj.SetActive(false);
				hasConditionTip.SetActive(true);
			}
		}

	}
	/// <summary>
	/// View and state of one fleet marker. The name of obj is the start node id, startId stays
	/// fixed and curPosId follows the marker as it moves. The five-slot ammo and oil bars and the
	/// floating resource-change labels in resEffectList are looked up once in CreatMovePoint.
	/// </summary>
	public class MovePointInfo
	{
		public GameObject obj;
		public GameObject selectObj;
		public GameObject resEffectParent;
		public Slider bloodSlider;
		public GameObject hardHurtObj;
		public Text teamName;
		public Text fightValue;
		public Image teamFigure;
		public List<GameObject> ammoListObj = new List<GameObject>();
		public List<GameObject> oilListObj = new List<GameObject>();
		public List<ResEffect> resEffectList = new List<ResEffect>();
		public byte teamId;
		public int startId;
		public int curPosId;
		public bool isAutoSupply;

		/// <summary>
		/// Animates a five-slot bar from the old value to the current one. When the bar grows,
		/// every slot is set to its final state in order, with a 0.2 s pause after each slot,
		/// including null slots. When it shrinks or stays the same, the old fill is shown at once,
		/// then slots are switched off from the top down with a pause after each. Example: old 4
		/// slots and current 2 slots light four slots, then switch off index 3, wait, switch off
		/// index 2, wait.
		/// </summary>
		public IEnumerator SetGrid(List<GameObject> objList,int cur,int all,int old)
		{
			int oldNum = GetGridNum(old,all);
			int curNum = GetGridNum(cur,all);
			bool isAdd = curNum > oldNum;
			if(isAdd)
			{
				for(int i = 0; i < objList.Count; i++)
				{
					GameObject go = objList[i];
					if(go != null)
					{
						if(i < curNum)
						{
							go.SetActive(true);
						}
						else
						{
							go.SetActive(false);
						}
					}
					yield return StaticCoroutine.WaitForSecond(0.2f);
				}
			}
			else
			{
				for(int i = 0; i < objList.Count; i++)
				{
					if(i < oldNum)
					{
						objList[i].SetActive(true);
					}
					else
					{
						objList[i].SetActive(false);
					}

				}
				for(int i = oldNum; i > curNum; i--)
				{
					int index = i - 1;
					if(index >= 0 && index < objList.Count)
					{
						objList[i - 1].SetActive(false);
						yield return StaticCoroutine.WaitForSecond(0.2f);
					}
				}
			}
			yield return null;
		}

		/// <summary>
		/// Converts a value to lit slots out of five, rounding any remainder up. Example: cur 37
		/// and all 100 give 185 / 100 = 1 with remainder 85, so 2 slots; cur 0 gives 0 and cur ==
		/// all gives 5. all must be nonzero, or the division throws DivideByZeroException.
		/// </summary>
		private int GetGridNum(int cur,int all)
		{
			int curNum = cur * 5 / all;
			int remain = (cur * 5) % all;
			if(remain != 0)
			{
				curNum += 1;
			}
			return curNum;
		}

	}

	/// <summary>
	/// One row of a node's entry-condition panel, filled in by ShowEntryInfo.
	/// </summary>
	public class EntryInfo
	{
		public GameObject obj;
		public Text num;
		public Text msg;
		public Image sign;
	}

	/// <summary>
	/// One floating resource-change label on a marker; itemId is parsed from the child's object
	/// name, and oriPos is where ResChangeAnim puts the label back after moving it.
	/// </summary>
	public class ResEffect
	{
		public GameObject obj;
		public Image image;
		public Text num;
		public Vector2 oriPos;
		public ushort itemId;
	}

	/// <summary>
	/// Handles map drawing, sprites, requests and shared back data; battleNetController is used
	/// only to send the battle attack request.
	/// </summary>
	private CampaignPointController controller;
	private BattleReadyNetController battleNetController;
	private Transform mTransform;
	private int mChapterID;
	private int mLevelID;
	private int beginPointId;
	private int moveBattleId;
	private GameObject pointObj;
	private GameObject movePointObj;
	private GameObject infoCloneObj;
	private GameObject pointParent;
	private GameObject movePointParent;
	private GameObject lineGroup;
	private GameObject mapParent;
	private GameObject maskObj;
	private Transform resParent;
	private Transform cloneResParent;
	private Text diamondText;
	private Image diamondImg;

	private LevelConfig levelConfig;
	private GameObject mapCameraObj;
	/// <summary>
	/// Fleet markers keyed by start node id; an entry exists only while a formation is deployed on
	/// that start node.
	/// </summary>
	private Dictionary<int, MovePointInfo> movePointDic = new Dictionary<int, MovePointInfo>();
	/// <summary>
	/// Every cloned node keyed by its point id; the node object's name is the same id, and
	/// OnClickPoint relies on that.
	/// </summary>
	private Dictionary<int, PointItem> pointItemDic = new Dictionary<int, PointItem>();
	private List<GameObject> lineList = new List<GameObject>();
	/// <summary>
	/// Ids of the nodes whose battle type is Piece; withdrawal searches it for the next marker to
	/// select.
	/// </summary>
	private List<int> startIdList = new List<int>();
	/// <summary>
	/// Key of the selected marker in movePointDic. Moving, supplying, resource updates and battle
	/// requests all go through this one marker.
	/// </summary>
	private int curStartId;
	/// <summary>
	/// Nonzero while EnterPoint is waiting for the player to pick which of several fleets enters
	/// this point; OnClickMovePoint then switches the selection instead of showing the formation.
	/// </summary>
	private int moreTeamPointId;
	/// <summary>
	/// Point whose battle is sent once the plot callback runs; set just before the plot trigger.
	/// </summary>
	private int cachePointId;
	private int ResID = 18;
	private PointUIEnterType enterType;
	private Sprite canEnterTip;
	private Sprite cantEnterTip;
	private Color32 canColor;
	private Color32 cantColor;
	/// <summary>
	/// Positions for the resource-change panel, indexed by the number of changed resources minus
	/// one: 1 change uses (175,-100), 2 use (0,-100), 3 use (0,-55).
	/// </summary>
	private List<Vector3> resParentPosList = new List<Vector3>(){new Vector3(175, -100, 0),new Vector3(0, -100, 0),new Vector3(0, -55, 0)};
	/// <summary>
	/// When true, OnVisible keeps the existing nodes and markers instead of cloning them again;
	/// OnDisVisible resets it.
	/// </summary>
	private bool isDeploy;

	//translation
	private TranslationConfig font_ResNum;
	private TranslationConfig font_TeamName;
	private TranslationConfig font_FightValue;
	private TranslationConfig font_ResTip;
	private GameObject newResChangeObj;
	private GameObject addResObj;
	private GameObject minusResObj;
	private TranslationConfig font_AddRes;
	private TranslationConfig font_MinRes;
	private TranslationConfig font_AddNum;
	private TranslationConfig font_MinNum;
	private List<Text> addTextList = new List<Text>(); 
	private List<Text> minusTextList = new List<Text>(); 
	/// <summary>
	/// Direction picked by IsChange and read by NewResChange and SetChangeNum; true shows the gain
	/// panel, false the loss panel.
	/// </summary>
	private bool isAdd;
	private static Action cob;

	/// <summary>
	/// The same UI is bound to two controllers; each call fills only the field that matches its
	/// type and leaves the other unchanged.
	/// </summary>
	public override void SetController(Controller c)
	{
		if(c is CampaignPointController)
		{
			controller = c as CampaignPointController;
		}
		else if(c is BattleReadyNetController)
		{
			battleNetController = c as BattleReadyNetController;
		}
	}

	public override string ComponentName
	{
		get
		{ 
			return "CampaignPointUI";
		}
	}
	
	protected override string ComponentPath
	{
		get
		{ 
			return "CampaignPointUI";
		}
	}
	
	public override EnumUIType ComponentType
	{
		get
		{ 
			return EnumUIType.Camp;
		}
	}

	public int LevelID
	{
		get
		{
			return mLevelID;
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException when no marker is deployed on curStartId.
	/// </summary>
	public byte TeamId
	{
		get
		{
			MovePointInfo curInfo = movePointDic[curStartId];
			return curInfo.teamId;
		}
	}

	#region UI Method

	/// <summary>
	/// Caches translation texts, template objects and tip sprites, then builds the map. ShowMaps
	/// reads levelConfig, so OpenUI must have set the level before the first load.
	/// </summary>
	protected override void OnLoad()
	{
		font_ResNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11012257);
		font_TeamName = DataCenter.Instance.GetConfigData<TranslationConfig>(11012258);
		font_FightValue = DataCenter.Instance.GetConfigData<TranslationConfig>(11012259);
		font_ResTip = DataCenter.Instance.GetConfigData<TranslationConfig>(11012268);
		font_AddRes = DataCenter.Instance.GetConfigData<TranslationConfig>(11012262);
		font_AddNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013000);
		font_MinRes = DataCenter.Instance.GetConfigData<TranslationConfig>(11012260);
		font_MinNum = DataCenter.Instance.GetConfigData<TranslationConfig>(11013001);
		maskObj = GetUIObject("Mask");
		pointObj = GetUIObject("Clone/Point");
		movePointObj = GetUIObject("Clone/PointMove");
		infoCloneObj = GetUIObject("Clone/Info_new");
		pointParent = GetUIObject("PointParent"); 
		movePointParent = GetUIObject("MovePointParent"); 
		lineGroup = GetUIObject("LineGroup");
		mapParent = GetUIObject("Map");
		EventTriggerListener.Get(GetUIObject("Close/CloseBtn")).onClick = OnClickClose;
		canEnterTip = AssetManager.FetchSpriteSync("campaign", "Frame_little06");
		cantEnterTip = AssetManager.FetchSpriteSync("campaign", "Frame_little07");
		canColor = new Color32(97, 241, 247, 255);
		cantColor = new Color32(246, 104, 99, 255);
		GetResourceObj();
		InitNewChange();
		if(DormitoryController.CameraChar != null)
		{
			DormitoryController.CameraChar.enabled = false;
		}
		ShowMaps(mChapterID);
	}

	/// <summary>
	/// Also unloads the tip and resource bar screens that this UI shows, so they do not outlive it.
	/// </summary>
	protected override void OnUnLoad()
	{
		AccessoriesTipsUI.Instance.UnLoad();
		if(ResourceItemUI.Instance.IsLoad)
		{
			ResourceItemUI.Instance.SetVisible(false);
			ResourceItemUI.Instance.UnLoad();
		}
		base.OnUnLoad();
	}

	/// <summary>
	/// Holding the diamond counter shows the item tip for ResID and releasing it hides the tip.
	/// </summary>
	private void GetResourceObj()
	{
		resParent = GetUIObject("Res").transform;
		cloneResParent = GetUIObject("Res/CloneRes").transform;
		GameObject diamondTrans = GetUIObject(resParent.transform, "Diamond");
		diamondText = GetUIObject(diamondTrans.transform, "Text").GetComponent<Text>();
		diamondImg = GetUIObject(diamondTrans.transform, "icon_resource").GetComponent<Image>();
		EventTriggerListener.Get(diamondTrans).onDown = ShowResTips;
		EventTriggerListener.Get(diamondTrans).onUp = HideResTips;
	}

	private void HideResTips(PointerEventData go)
	{
		AccessoriesTipsUI.Instance.HideTipsInfo();
	}

	private void ShowResTips(PointerEventData go)
	{
		AccessoriesTipsUI.Instance.ShowTipsInfo(ResID,cloneResParent.transform,Vector3.zero,false);
	}

	/// <summary>
	/// Builds a marker for a start node unless a non-null one already exists. Naming it after
	/// startId lets OnClickMovePoint recover the key. The ammo and oil slots are the children named
	/// 1 to 5. Each child of ResEffect becomes a label whose name is parsed as a ushort item id, so
	/// those names must be numeric or ushort.Parse throws.
	/// </summary>
	private void CreatMovePoint(int startId)
	{
		if(movePointDic.ContainsKey(startId))
		{
			if(movePointDic[startId] != null)
				return;
		}
		MovePointInfo info = new MovePointInfo();
		info.obj = GameObject.Instantiate(movePointObj);
		info.obj.SetActive(true);
		info.obj.name = startId.ToString();
		info.obj.transform.SetParent(movePointParent.transform);
		info.obj.transform.localScale = Vector3.one;
		info.selectObj = GetUIObject(info.obj.transform,"choose");
		info.bloodSlider = GetUIObject(info.obj.transform,"Blood").GetComponent<Slider>();
		info.hardHurtObj = GetUIObject(info.obj.transform,"ZhongCH");
		info.teamName = GetUIObject(info.obj.transform,"JianDui/Text").GetComponent<Text>();
		info.teamFigure = GetUIObject(info.obj.transform,"Role/role").GetComponent<Image>();
		info.fightValue = GetUIObject(info.obj.transform,"ZhanLi/Text").GetComponent<Text>();
		info.resEffectParent = GetUIObject(info.obj.transform,"ResEffect");
		info.startId = startId;
		info.curPosId = startId;
		GameObject rayouParent = GetUIObject(info.obj.transform,"RanYou/Progress");
		for(int i = 1; i <= 5; i++)
		{
			GameObject ammoObj = GetUIObject(info.obj.transform,"DanYao/Progress/" + i);
			GameObject oilObj = GetUIObject(info.obj.transform,"RanYou/Progress/" + i);
			info.ammoListObj.Add(ammoObj);
			info.oilListObj.Add(oilObj);
		}
		info.resEffectList.Clear();
		for(ushort i = 1; i <= info.resEffectParent.transform.childCount; i ++)
		{
			ResEffect item = new ResEffect();
			string name = info.resEffectParent.transform.GetChild(i - 1).name.ToString();
			item.obj = GetUIObject(info.resEffectParent.transform, name);
			item.image = GetUIObject(item.obj.transform,"Image").GetComponent<Image>();
			item.num = GetUIObject(item.obj.transform,"Text").GetComponent<Text>();
			item.oriPos = item.obj.transform.localPosition;
			item.itemId = ushort.Parse(name);
			info.resEffectList.Add(item);
		}
		EventTriggerListener.Get(info.obj).onClick = OnClickMovePoint;
		movePointDic[startId] = info;
	}
	#endregion
	/// <summary>
	/// Nodes are cloned before lines are drawn, because cloning destroys the old lines. The enter
	/// type then picks how state is rebuilt. Normal drops saved back data, BreakNet restores the
	/// run from the saved disconnect data, and BattleBack takes the finished path and start node
	/// from that data before placing the marker on the selected point. The guide events go out
	/// last, once the screen is fully set up.
	/// </summary>
	protected override void OnVisible()
	{
		base.OnVisible();
		maskObj.SetActive(false);
		MusicConfig musicConfig = DataCenter.Instance.GetConfigData<MusicConfig>(1008);
		MusicInfo musicInfo = MusicInfo.Instance.GetMusicInfo(musicConfig.name);
		EventCenter.Instance.SendEvent(EnumEventType.PlayBGM, musicInfo);
		ResourceItemUI.Instance.ShowUI(cloneResParent, false);
		moreTeamPointId = 0;
		InitBaseRes();
		if(!isDeploy)
		{
			CloneLevelPoint();
		}
		CreateLine();
		switch(enterType)
		{
			case PointUIEnterType.Normal:
			    ClearBackData();
				break;
			case PointUIEnterType.BreakNet:
				BreakLine();
				break;
			case PointUIEnterType.BattleBack:
				// If no saved data exists, curStartId keeps its previous value for LevelFinish.
				BreakLineData data = UserManager.Instance.BreakData;
				if(data != null)
				{
					CreatBackData(data.AutoSupply);
					controller.MBackData.finishPointList = data.PointPathList;
					curStartId = GetStartPoint(data.PointPathList);
				}
				LevelFinish();
				break;
			default:
				break;
		}
		GameEvent checkGuideEvent = new GameEvent()
		{
			Param = ComponentName,
			DelayTime = 0.01f,
		};
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.CheckGuideCondition, checkGuideEvent);
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideWaitByEvent, checkGuideEvent);
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GuideMoveNext, new GameEvent());
	}

	/// <summary>
	/// Lines are destroyed on hide and drawn again in OnVisible; nodes survive for the deploy case.
	/// </summary>
	protected override void OnDisVisible()
	{
		base.OnDisVisible();
		isDeploy = false;
		ClearLine();
	}

	/// <summary>
	/// Stores the level and entry mode before showing, because OnLoad and OnVisible read them. If
	/// the UI is already on the navigation stack, the manager goes back to it; otherwise the UI is
	/// pushed as new.
	/// </summary>
	public void OpenUI(int chapterID,int levelID,PointUIEnterType type,bool deploy = false)
	{
		mChapterID = chapterID;
		mLevelID = levelID;
		levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(mLevelID);
		enterType = type;
		isDeploy = deploy;
		if(UIManager.Instance.HasUI(this))
		{
			UIManager.Instance.Backward(true,this);
		}
		else
		{
			UIManager.Instance.Forward(this);
		}
	}
    
	/// <summary>
	/// Hides nodes and lines, then hands them to the controller together with the camera target
	/// object named after the level's map resource.
	/// </summary>
	private void MoveCamera(int type = 1)
	{
		pointParent.SetActive(false);
		lineGroup.SetActive(false);
		GameObject endPoint = GetUIObject("Camera/" + levelConfig.mapResource);
		controller.MoveCamera(mapCameraObj,endPoint.transform,pointParent,lineGroup,type);
	}

	private void CreateLine()
	{
		List<int> pointList = levelConfig.ChildrenList;
		lineList = controller.DrawPoint(pointList, lineGroup);
	}

	private void ClearLine()
	{
		if(lineList != null)
		{
			foreach(GameObject line in lineList)
			{
				GameObject.Destroy(line);
			}
			lineList.Clear();
		}
	}

	/// <summary>
	/// Switches off the line from the marker's old position to id, places the marker on id's stored
	/// position, and then activates id's neighbours. curPosId is updated before SetPointActive
	/// because that call records curStartId in each neighbour's teamIdList.
	/// </summary>
	private void SetMovePointPos(int id)
	{
		SetLineLight(movePointDic[curStartId].curPosId, id, false);
		movePointDic[curStartId].obj.transform.localPosition = pointItemDic[id].pos;
		movePointDic[curStartId].curPosId = id;
		SetPointActive(id, true);
	}

	/// <summary>
	/// Applies reachability to every neighbour in the node's LevelPointList that was cloned.
	/// Activating adds the current fleet to the neighbour's teamIdList. Deactivating removes the
	/// fleet, and the neighbour's info panel stays visible only while another fleet still reaches
	/// it. The entry check is recomputed afterwards, and the line from this node lights only when
	/// entry passes. Example: two fleets next to node 7; one moves away, so 7 keeps one team id and
	/// its panel.
	/// </summary>
	private void SetPointActive(int id,bool active)
	{
		LevelPointConfig config = pointItemDic[id].pointConfig;
		if((config.LevelPointList != null)&&(config.LevelPointList.Count > 0))
		{
			for(int i = 0; i < config.LevelPointList.Count; i ++)
			{
				int active_id = config.LevelPointList[i];
				if(pointItemDic.ContainsKey(active_id))
				{
					pointItemDic[active_id].isActive = active;
					if(pointItemDic[active_id].hasCondition)
					{
                        pointItemDic[active_id].SetInfo(active, infoCloneObj, pointParent);
					}
					
					if(active)
					{
						if(!pointItemDic[active_id].teamIdList.Contains(curStartId))
						{
							pointItemDic[active_id].teamIdList.Add(curStartId);
						}
					}
					else
					{
						if(pointItemDic[active_id].teamIdList.Contains(curStartId))
						{
							pointItemDic[active_id].teamIdList.Remove(curStartId);	
						}
						
						if(pointItemDic[active_id].teamIdList.Count>0)
						{
							pointItemDic[active_id].SetInfo(true,infoCloneObj,pointParent);
						}
						else
						{
							pointItemDic[active_id].SetInfo(false,infoCloneObj,pointParent);	
						}
					}
					
					pointItemDic[active_id].entry = ShowEntryInfo(active_id);
					if(pointItemDic[active_id].entry)
					{
						SetLineLight(config.id,active_id,active);
					}
					SetPointInfo(pointItemDic[active_id]);
				}
			}
		}
	}

	/// <summary>
	/// Line objects are named "begin-end". Only the first line whose ids match in that exact
	/// direction changes: lighting sets the flow speed and mask, dimming clears only the mask.
	/// </summary>
	private void SetLineLight(int beginId,int targetId,bool active)
	{
		for(int i = 0; i < lineList.Count; i ++)
		{
			int id1 = int.Parse(lineList[i].name.Split('-')[0]);
			int id2 = int.Parse(lineList[i].name.Split('-')[1]);
			if((id1 == beginId) && (id2 == targetId))
			{
				LineRenderer line = lineList[i].GetComponent<LineRenderer>();
				if(active)
				{
					line.material.SetFloat("_USpeed2", -50);
					line.material.SetFloat("_Masklight", 1);
				}
				else
				{
					line.material.SetFloat("_Masklight", 0);
				}

				break;
			}
		}
	}

	/// <summary>
	/// Uses the formation stored as the battle formation rather than the marker's own team id, and
	/// writes the result onto the selected marker.
	/// </summary>
	public void UpdateTeamBloodInfo()
	{
		byte teamId = UserManager.Instance.BattleFormationID;
		FormationProfile profile = UserManager.Instance.GetFormationProfile(teamId);
		if(profile == null)
		{
			return;
		}
		if(movePointDic.ContainsKey(curStartId))
		{
			// HP fill is CurHp / MaxHp as a float. Example: 300 of 1200 gives 0.25.
			movePointDic[curStartId].bloodSlider.value = profile.CurHp / (float)profile.MaxHp;
			movePointDic[curStartId].hardHurtObj.SetActive(profile.IsHurt);
		}
		else
		{
			UDebug.LogWarning(string.Format("ID {0} is not exit !",curStartId));
		}
	}

	/// <summary>
	/// Fills the selected marker from the formation profile. Creating an empty old-data entry the
	/// first time means UpdateRes animates the bars up from zero.
	/// </summary>
	private void ShowMovePointInfo(byte teamId)
	{
		movePointDic[curStartId].obj.SetActive(true);
		FormationProfile profile = UserManager.Instance.GetFormationProfile(teamId);
		movePointDic[curStartId].bloodSlider.value = profile.CurHp / (float)profile.MaxHp;
		movePointDic[curStartId].hardHurtObj.SetActive(profile.IsHurt);
		font_TeamName.SetText(movePointDic[curStartId].teamName, teamId);
		font_FightValue.SetText(movePointDic[curStartId].fightValue, profile.FightValue);
		movePointDic[curStartId].teamId = teamId;
		movePointDic[curStartId].teamFigure.sprite = controller.GetCaptainSprite(teamId);
		if(!controller.OldDataDic.ContainsKey(curStartId))
		{
			CampaignPointController.MovePointOldData newOldInfo = new CampaignPointController.MovePointOldData();
			controller.OldDataDic.Add(curStartId, newOldInfo);
		}
		UpdateRes(teamId);
	}

	/// <summary>
	/// Animates the ammo and oil bars from the last stored values to the current ones, then stores
	/// the current values. The next call therefore animates only the change. Without an old-data
	/// entry, the bars start from zero and nothing is stored.
	/// </summary>
	public void UpdateRes(byte teamId)
	{
		FormationProfile profile = UserManager.Instance.GetFormationProfile(teamId);
        int oldAmmo = 0;
		int oldOil = 0;
		if(controller.OldDataDic.ContainsKey(curStartId))
		{
			oldAmmo = controller.OldDataDic[curStartId].oldAmmo;
			oldOil = controller.OldDataDic[curStartId].oldOil;
		}
		Singleton<CoroutineManager>.Instance.StartCoroutine(movePointDic[curStartId].SetGrid(movePointDic[curStartId].ammoListObj,profile.CurAmmo,profile.MaxAmmo,oldAmmo));
		Singleton<CoroutineManager>.Instance.StartCoroutine(movePointDic[curStartId].SetGrid(movePointDic[curStartId].oilListObj,profile.CurOil,profile.MaxOil,oldOil));
		if(controller.OldDataDic.ContainsKey(curStartId))
		{
			controller.OldDataDic[curStartId].oldAmmo = profile.CurAmmo;
			controller.OldDataDic[curStartId].oldOil = profile.CurOil;
		}
	}

	private void InitBaseRes()
	{
		InitDiamondData();
	}

	/// <summary>
	/// Rebuilds every node from the level's child list. Each node starts inactive and unfinished,
	/// and its look is set right away by SetPointInfo. The look of a start node comes from
	/// SetStart.
	/// </summary>
	private void CloneLevelPoint()
	{
		ClearPointsAndLines();
		startIdList.Clear();
		List<int> pointList = DataCenter.Instance.GetConfigData<LevelConfig>(mLevelID).ChildrenList;
		for(int i = 0; i < pointList.Count; i ++)
		{
			PointItem newItem = new PointItem();
			//LevelPointConfig attach 
			newItem.pointConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(pointList[i]);
			// Nodes with a null or empty condition list never show a panel or condition tip.
			newItem.hasCondition = (newItem.pointConfig.EntryConditionList != null) && (newItem.pointConfig.EntryConditionList.Count != 0);
			//LevelPointConfig attach end
			newItem.obj = GameObject.Instantiate(pointObj);
			newItem.obj.SetActive(true);
			newItem.obj.transform.SetParent(pointParent.transform);
			newItem.obj.transform.localScale = Vector3.one;
			newItem.pos = newItem.pointConfig.PointPos;
			newItem.obj.transform.localPosition = newItem.pos;
			newItem.obj.name = newItem.pointConfig.id.ToString();
			newItem.hasConditionTip = GetUIObject(newItem.obj.transform, "haveCondition");
			newItem.hasConditionTip.SetActive(false);
			newItem.unActiveObj = GetUIObject(newItem.obj.transform, "PointUnactive");
			newItem.boss_Effect = GetUIObject(newItem.unActiveObj.transform, "boss_quanquan");
			newItem.activeObj = GetUIObject(newItem.obj.transform, "PointActive");
			newItem.starObj = GetUIObject(newItem.obj.transform, "Start");
			newItem.completeObj = GetUIObject(newItem.obj.transform, "Complete");
			newItem.infoParent = GetUIObject(newItem.obj.transform, "InfoParent");
			newItem.unActiveBg = GetUIObject(newItem.unActiveObj.transform, "Bg").GetComponent<Image>();
			newItem.unActiveIcon = GetUIObject(newItem.unActiveObj.transform, "Icon").GetComponent<Image>();
			newItem.activeBg = GetUIObject(newItem.activeObj.transform, "Bg").GetComponent<Image>();
			newItem.activeIcon = GetUIObject(newItem.activeObj.transform, "Icon").GetComponent<Image>();
			newItem.orderImage = GetUIObject(newItem.obj.transform, "PointOrder").GetComponent<Image>();
			newItem.qiziImage = GetUIObject(newItem.obj.transform, "qizi").GetComponent<Image>();
			
			EventTriggerListener.Get(newItem.obj).onClick = OnClickPoint;
            pointItemDic.Add(pointList[i], newItem);
			if(newItem.pointConfig.BattleType == EnumPointBattleType.Piece)
			{
				startIdList.Add(pointList[i]);
			}
			SetPointInfo(newItem);
		}
	}

	/// <summary>
	/// Non-start nodes get an order badge, whose sprite name gains "_light" once the user has
	/// finished the point. The node state is then picked in a fixed order: start, finished,
	/// unreachable, reachable. The unreachable state also scales some icon types down and shows the
	/// condition tip in blue or red by matchConditon. The reachable state hides the tip.
	/// </summary>
	private void SetPointInfo(PointItem item)
	{
		if(item.pointConfig.PointType != EnumLevelPointType.Start)
		{
			item.orderImage.gameObject.SetActive(true);
			bool isFinish = UserManager.Instance.IsFinishPoint(item.pointConfig.id);			
			item.qiziImage.gameObject.SetActive(isFinish);
			string name = item.pointConfig.name;
			name += isFinish ? "_light" : string.Empty;
			item.orderImage.sprite = AssetManager.FetchSpriteSync("campaign02", name);
		}
		if(item.pointConfig.PointType == EnumLevelPointType.Start)
		{
			item.SetStart();
		}
		else if(item.isFinish)
		{
			item.starObj.SetActive(false);
			item.unActiveObj.SetActive(false);
			item.activeObj.SetActive(false);
			item.completeObj.SetActive(true);
		}
		else if(!item.isActive)
		{
			item.starObj.SetActive(false);
			item.unActiveObj.SetActive(true);
			item.activeObj.SetActive(false);
			item.completeObj.SetActive(false);
			item.unActiveIcon.sprite = controller.SetPointIconSprite(item.pointConfig);
			item.boss_Effect.SetActive(item.pointConfig.PointType == EnumLevelPointType.RealEnd? true : false);
			if((item.pointConfig.PointType == EnumLevelPointType.Resources)
			   || (item.pointConfig.BattleType == EnumPointBattleType.OccupyBuilding)
			   || (item.pointConfig.BattleType == EnumPointBattleType.GuardBuilding)
			   || item.pointConfig.PointType == EnumLevelPointType.Supply
			   || item.pointConfig.BattleType == EnumPointBattleType.NormalElite
			   || item.pointConfig.BattleType == EnumPointBattleType.PutShipElite)
			{
				item.unActiveIcon.transform.localScale = new Vector3(0.9f,0.9f,0.9f);
			}
			else if(item.pointConfig.BattleType == EnumPointBattleType.NormalBoss || item.pointConfig.BattleType == EnumPointBattleType.PutShipBoss)
			{
				item.unActiveBg.sprite = AssetManager.FetchSpriteSync("campaign", "guanqia_boss1");
				item.unActiveIcon.transform.localScale = new Vector3(0.8f,0.8f,0.8f);
			}
			item.unActiveBg.SetNativeSize();
			item.unActiveIcon.SetNativeSize();
		 	item.hasConditionTip.SetActive(item.hasCondition);
			if(item.hasCondition)
			{
				item.hasConditionTip.GetComponent<Image>().sprite = !item.matchConditon ? cantEnterTip : canEnterTip;
				item.hasConditionTip.transform.Find("blue").gameObject.SetActive(item.matchConditon);
				item.hasConditionTip.transform.Find("red").gameObject.SetActive(!item.matchConditon);
			}
		}
		else if(item.isActive)
		{
			item.starObj.SetActive(false);
			item.unActiveObj.SetActive(false);
			item.activeObj.SetActive(true);
			item.completeObj.SetActive(false);
			item.activeBg.sprite = controller.SetPointBgSprite(item.pointConfig);
			item.activeIcon.sprite = controller.SetPointIconSprite(item.pointConfig);
			item.activeBg.SetNativeSize();
			item.activeIcon.SetNativeSize();
			
			if(item.pointConfig.BattleType == EnumPointBattleType.NormalBoss || item.pointConfig.BattleType == EnumPointBattleType.PutShipBoss)
			{
				item.orderImage.transform.localPosition = new Vector3(58,-54,0);
			}
			item.hasConditionTip.SetActive(false);
		}
	}

	/// <summary>
	/// Each node's info panel sits under pointParent, not under the node, so it is only hidden here
	/// and not destroyed with the node.
	/// </summary>
	private void ClearPointsAndLines()
	{
		foreach(KeyValuePair<int,PointItem> kv in pointItemDic)
		{
			kv.Value.SetInfo(false,null,null);
			GameObject.Destroy(kv.Value.obj);
		}
		pointItemDic.Clear();
		foreach(KeyValuePair<int,MovePointInfo> kv in movePointDic)
		{
			GameObject.Destroy(kv.Value.obj);
		}
		movePointDic.Clear();
		for(int i = 0; i < lineList.Count; i ++)
		{
			GameObject.Destroy(lineList[i]);
		}
		lineList.Clear();
	}

	/// <summary>
	/// Clears pending resource changes before handling the click. A start node with no marker
	/// records curStartId and opens formation choice; a start node that already has a fleet shows a
	/// tip.
	/// </summary>
	private void OnClickPoint(PointerEventData eventData)
	{
		controller.ResChangeDic.Clear();
		int id = int.Parse(eventData.pointerPress.name);
		if(pointItemDic[id].pointConfig.PointType == EnumLevelPointType.Start)
		{
            if (!movePointDic.ContainsKey(id))
            {
                curStartId = id;
                BattleFormationUI.Instance.ShowUI(EnumBattleFormationState.Choose, id, 1);
                UIManager.Instance.Forward(BattleFormationUI.Instance);
            }
            else
            {
                var TipsStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50189).text;
                ShowTipsUI.Instance.ShowTips(TipsStr, 1);
            }
		}
		else
		{
			CommonPointAction(id);
		}
	}

	/// <summary>
	/// A reachable node triggers a fuel check and then the move. An unreachable node with
	/// conditions closes any open panels and toggles its own, refreshing the rows. When the toggle
	/// closes it, ShowEntryInfo still runs on the hidden panel.
	/// </summary>
	private void CommonPointAction(int id)
	{
		if(pointItemDic[id].isActive)
		{
			byte teamId = movePointDic[curStartId].teamId;
			CampaignFunction.CheckFormationFuel(teamId, () => {MoveToPoint(id);});
		}
		else
		{
			HideEntryInfoObj();
			if(pointItemDic[id].hasCondition)
			{
				pointItemDic[id].showConditon = ! pointItemDic[id].showConditon;
				pointItemDic[id].SetInfo(pointItemDic[id].showConditon,infoCloneObj,pointParent);
				ShowEntryInfo(id);
			}
		}
	}

	/// <summary>
	/// The move starts only if the target passed its entry check. The node being left is marked
	/// finished and saved, and the mask blocks input during the 0.5 s tween. When the tween ends,
	/// the old node's neighbours are deactivated while curPosId still points there, then the
	/// position is updated and the target node is hidden under the marker before entering it.
	/// </summary>
	private void MoveToPoint(int id)
	{
		TranslationConfig font;
		if(! pointItemDic[id].entry)
		{
			font = DataCenter.Instance.GetConfigData<TranslationConfig>(50117);
			ShowTipsUI.Instance.ShowTips(font.text);
			return;
		}
		pointItemDic[movePointDic[curStartId].curPosId].isFinish = true;
		controller.MBackData.AddFinishPoint(movePointDic[curStartId].curPosId);
		SetPointInfo(pointItemDic[movePointDic[curStartId].curPosId]);
		pointItemDic[movePointDic[curStartId].curPosId].obj.SetActive(true);
		maskObj.SetActive(true);
		NewVersionVoiceInfo voiceInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.StagePortMoveVoice);
		Singleton<EventCenter>.Instance.SendEvent(EnumEventType.NewVersionVoice,voiceInfo);
		movePointDic[curStartId].obj.transform.DOLocalMove(pointItemDic[id].pos, 0.5f).OnComplete(delegate(){
		    maskObj.SetActive(false);
			moreTeamPointId = 0;
			movePointDic[curStartId].selectObj.SetActive(false);
			SetPointActive(movePointDic[curStartId].curPosId, false);
			movePointDic[curStartId].curPosId = id;
			pointItemDic[id].obj.SetActive(false);
			EnterPoint(id);});
	}

	/// <summary>
	/// Random points set the battle formation first, because the reply path reads it. Resource and
	/// supply points ask the server directly. Battle points first check the fleets that can reach
	/// this point: with more than one, the entry waits for OnClickMovePoint to pick a fleet.
	/// Otherwise any plot runs first, and the battle request is sent when the plot ends, or at once
	/// if no plot played.
	/// </summary>
	private void EnterPoint(int pointId)
	{
		EnumLevelPointType type = pointItemDic[pointId].pointConfig.PointType;
		if(type == EnumLevelPointType.Random)
		{
			UserManager.Instance.BattleFormationID = movePointDic[curStartId].teamId;
			controller.SendRadomPointReq((uint)pointId);
		}
		else if(type == EnumLevelPointType.Resources || type == EnumLevelPointType.Supply)
		{
			controller.SendResPointReq(movePointDic[curStartId].teamId,(uint)pointId);
		}
		else
		{
			if(pointItemDic[movePointDic[curStartId].curPosId].teamIdList.Count > 1)
			{
                moreTeamPointId = pointId;
				TranslationConfig tip = DataCenter.Instance.GetConfigData<TranslationConfig>(73862);
				if(tip!=null)
				{
				    ShowTipsUI.Instance.ShowTips(tip.text);
				}
				return;
			}
			cachePointId = pointId;
			LevelPointConfig config = DataCenter.Instance.GetConfigData<LevelPointConfig>(cachePointId);
			bool IsBattle = PlotTrigger.Instance.TriggerPlot(config.PlotTriggeredIdList, ComponentName);
			if(IsBattle)
			{
                StoryManager.Instance.RegisterCallBack(PlotCompleteCallback);
			}
			else
			{
                PlotCompleteCallback();
			}
		}
	}

	/// <summary>
	/// A random point that rolled a battle takes the same plot-then-battle path as a battle point;
	/// any other result is handled as a resource point.
	/// </summary>
	public void RandomPointReqBack(int pointId, EnumRandomPointEvent randomType)
	{
		if(randomType == EnumRandomPointEvent.Battle)
		{
			cachePointId = pointId;
			LevelPointConfig config = DataCenter.Instance.GetConfigData<LevelPointConfig>(cachePointId);
			bool IsBattle = PlotTrigger.Instance.TriggerPlot(config.PlotTriggeredIdList, ComponentName);
			if(IsBattle)
			{
				StoryManager.Instance.RegisterCallBack(PlotCompleteCallback);
			}
			else
			{
				PlotCompleteCallback();
			}
		}
		else
		{
			controller.SendResPointReq(movePointDic[curStartId].teamId,(uint)pointId);
		}
	}

	private void PlotCompleteCallback()
	{
			battleNetController.SendBattleAttackReq(movePointDic[curStartId].teamId,cachePointId);
	}

	/// <summary>
	/// The point's type decides the event. Random uses the controller's rolled type, Resources
	/// means a gain and Supply means resupply; any other type only marks the point finished. If the
	/// fleet has no automatic supply, resupply shows a tip and only reactivates the neighbours.
	/// </summary>
	public void NoBattlePointBack(int pointId)
	{
		EnumRandomPointEvent type = EnumRandomPointEvent.None;
		if(type == EnumRandomPointEvent.None)
		{
			LevelPointConfig config = DataCenter.Instance.GetConfigData<LevelPointConfig>(pointId);
			if(config.PointType == EnumLevelPointType.Random)
			{
				type = controller.RandomType;
			}
			else if(config.PointType == EnumLevelPointType.Resources)
			{
				type = EnumRandomPointEvent.AddRes;
			}
			else if(config.PointType == EnumLevelPointType.Supply)
			{
				type = EnumRandomPointEvent.SupTeam;
			}
		}
		pointItemDic[pointId].isFinish = true;
		controller.MBackData.AddFinishPoint(pointId);
		if(type == EnumRandomPointEvent.AddRes ||type == EnumRandomPointEvent.CutRes)
		{
            AddPlayerRes();
		}
		else if(type == EnumRandomPointEvent.SupTeam)
		{
			if(! movePointDic[curStartId].isAutoSupply)
			{
                TranslationConfig tip = DataCenter.Instance.GetConfigData<TranslationConfig>(50119);
                if (tip != null)
				{
					ShowTipsUI.Instance.ShowTips(tip.text);
				}
				SetPointActive(movePointDic[curStartId].curPosId,true);
			}
			else
			{
				SupplyPointBack();
			}
		}
	}

	public void SupplyPointBack()
	{
		UpdateRes(movePointDic[curStartId].teamId);
		AddPlayerRes(true);
	}

	/// <summary>
	/// Reactivating the neighbours restores reachability after the move. Resupply plays the
	/// floating labels on the marker, and other changes use the full-screen gain or loss panel.
	/// </summary>
	public void AddPlayerRes(bool isSupply = false)
	{
		SetPointActive(movePointDic[curStartId].curPosId, true);
		if (controller.ResChangeDic.Count > 0)
		{
			if (isSupply)
			{
				Singleton<CoroutineManager>.Instance.StartCoroutine(ResChangeAnim());
			}
			else
			{
				NewResChange();
			}
		}
	}

	/// <summary>
	/// A marker name is its start id. While a multi-fleet choice is pending, the clicked fleet is
	/// removed from that point's candidates and becomes the selected marker. Otherwise the fleet's
	/// formation is shown as an overlay.
	/// </summary>
	private void OnClickMovePoint(PointerEventData eventData)
	{
		int pointId = int.Parse(eventData.pointerPress.name);
		if(moreTeamPointId != 0)
		{
			if(pointItemDic[moreTeamPointId].teamIdList.Contains(pointId))
			{
				pointItemDic[moreTeamPointId].teamIdList.Remove(pointId);
			}
			movePointDic[curStartId].selectObj.SetActive(false);
			curStartId = pointId;
			movePointDic[curStartId].selectObj.SetActive(true);
		}
		else
		{
			BattleFormationUI.Instance.ShowUI(EnumBattleFormationState.Display,movePointDic[pointId].curPosId,movePointDic[pointId].teamId);
			UIManager.Instance.Overlay(BattleFormationUI.Instance);
		}
	}

	public void UpdataNewPoint(int askId,int type)
	{
		if(pointItemDic.ContainsKey(askId))
		{
			pointItemDic[askId].isActive = true;
			pointItemDic[askId].randomType = type;
		}
	}

	/// <summary>
	/// 探索节点是否满足包装前往条件传递
	/// </summary>
	private bool ShowEntryInfo(int id)
	{
		bool isOk = false;
		LevelPointConfig config = pointItemDic[id].pointConfig;
		if(! pointItemDic[id].hasCondition)
		{
			pointItemDic[id].SetInfo(false,null,null);
			return true;
		}
		int index = config.EntryConditionList.Count;
		List<EntryInfo> entryList = new List<EntryInfo>();
		for(int i = 0; i < 3; i ++)
		{
			EntryInfo item = new EntryInfo();
			item.obj = GetUIObject(pointItemDic[id].infoObj.transform, "frame/tip/strip0" + (i + 1));
			item.msg = GetUIObject(item.obj.transform, "Text").GetComponent<Text>();
			// Rows are paired with number texts in reverse order: row 0 uses "Text (3)", row 1
			// "Text (2)" and row 2 "Text (1)".
			item.num = GetUIObject(item.obj.transform, "Text (" + (4 - i - 1) +")").GetComponent<Text>();
			item.sign = GetUIObject(item.obj.transform, "duihao").GetComponent<Image>();
			entryList.Add(item);
		}
		int hasId = 0;
		for(int i = 0; i < index; i ++)
		{
			int conditionId = config.EntryConditionList[i];
			ConditionscreeningConfig condition_config = DataCenter.Instance.GetConfigData<ConditionscreeningConfig>(conditionId);
			entryList[i].obj.SetActive(true);
			TranslationConfig font = DataCenter.Instance.GetConfigData<TranslationConfig>(condition_config.desTrans);
			font.SetText(entryList[i].msg);
			if(movePointDic.Count > 0)
			{
				if(controller.EntryCondition(conditionId,id))
				{
					hasId ++;
					entryList[i].msg.color = new Color32(235,235,235,255);
					entryList[i].num.color = new Color32(235,235,235,255);
					entryList[i].sign.color = new Color32(235,235,235,255);
					entryList[i].sign.gameObject.SetActive(true);
				}
				else
				{
					entryList[i].msg.color = new Color32(255,218,244,255);
					entryList[i].num.color = new Color32(255,218,244,255);
					entryList[i].sign.gameObject.SetActive(false);
				}
			}
			else
			{
				entryList[i].msg.color = new Color32(235,235,235,255);
				entryList[i].num.color = new Color32(235,235,235,255);
				entryList[i].sign.gameObject.SetActive(false);
			}
		}

		for(int i = index; i < entryList.Count; i ++)
		{
			entryList[i].obj.SetActive(false);
		}
		// Panel height follows the row count: 1 row is 80, 2 are 120, 3 are 170, and any other
		// count leaves 0.
		RectTransform bg = entryList[0].obj.transform.parent.parent.GetComponent<RectTransform>();
		float height = 0;
		if(index == 1)
		{
			height = 80;
		}
		else if(index == 2)
		{
			height = 120;
		}
		else if(index == 3)
		{
			height = 170;
		}
		bg.sizeDelta = new Vector2(434,height);
		// Entry passes only when every listed condition holds. Example: 2 of 3 met gives hasId 2
		// against index 3, so the panel turns red and false is returned.
		if(hasId == index)
		{
			GetUIObject(pointItemDic[id].infoObj.transform, "frame/bg").GetComponent<Image>().color = new Color32(50,111,183,204);
			isOk = true;
		}
		else
		{
			GetUIObject(pointItemDic[id].infoObj.transform, "frame/bg").GetComponent<Image>().color = new Color32(150,21,56,221);
			isOk = false;
		}
		// The square and strip colours follow matchConditon from SetCondition, not the count just
		// made, so they can differ from the background colour.
		GetUIObject(pointItemDic[id].infoObj.transform, "frame/square").GetComponent<Image>().sprite = !pointItemDic[id].matchConditon ? cantEnterTip : canEnterTip;
		GetUIObject(pointItemDic[id].infoObj.transform, "frame/square/strip01").GetComponent<Image>().color = !pointItemDic[id].matchConditon ? cantColor : canColor;
		GetUIObject(pointItemDic[id].infoObj.transform, "frame/square/strip02").GetComponent<Image>().color = !pointItemDic[id].matchConditon ? cantColor : canColor;
		return isOk;
	}
    /// <summary>
    /// 探索节点是否满足前往条件判断
    /// </summary>
    private bool IsMatchCondition(int id)
    {
		// Same rule as ShowEntryInfo without touching the UI, except that with no deployed fleet
		// every node counts as matching.
		if(movePointDic.Count <= 0 || ! pointItemDic[id].hasCondition)
		{
			return true;
		}
        bool isOk = false;
        LevelPointConfig config = pointItemDic[id].pointConfig;
        int index = config.EntryConditionList.Count;
        int hasId = 0;
        for (int i = 0; i < index; i++)
        {
            int conditionId = config.EntryConditionList[i];
            if (controller.EntryCondition(conditionId, id))
            {
                hasId++;
            }
        }
        if (hasId == index)
        {
            isOk = true;
        }
        else
        {
            isOk = false;
        }
        return isOk;
    }

	private void ShowMaps(int chapterId)
	{
		controller.mediator.CreatPrefab(mapParent.transform,levelConfig.pointResource);
	}

	public void UpdateFormationInfo(bool supplySuccess, byte teamId)
	{
		HideEntryInfoObj();
		// Team id 0 means the fleet was withdrawn: its marker is removed and selection moves to
		// the first other start node with a fleet. If none is found, curStartId keeps the removed id.
		if(teamId == 0)
		{
			SetCondition(true);
			if(controller.OldDataDic.ContainsKey(curStartId))
			{
				controller.OldDataDic.Remove(curStartId);
			}
			if(movePointDic.Count > 0)
			{
				SetPointActive(movePointDic[curStartId].curPosId, false);
				GameObject.Destroy(movePointDic[curStartId].obj);
				pointItemDic[movePointDic[curStartId].curPosId].obj.SetActive(true);
				movePointDic.Remove(curStartId);
				// Picks the first start id that differs from the current one and has a fleet on
				// it.
				for(int i = 0; i < startIdList.Count; i++)
				{
					if(curStartId != startIdList[i] && movePointDic.ContainsKey(startIdList[i]))
					{
						curStartId = startIdList[i];
						break;
					}
				}
			}
			else
			{
				curStartId = 0;
			}

		}
		else
		{
			// Deploying puts a new marker on the chosen start node and recomputes all conditions.
			// The marker is placed before the start node is hidden, and any pending resource
			// change plays on the new marker.
			CreatMovePoint(curStartId);
			ShowMovePointInfo(teamId);
			SetCondition(false);
			SetMovePointPos(curStartId);
			pointItemDic[curStartId].obj.SetActive(false);
			if (controller.ResChangeDic.Count>0)
			{
				Singleton<CoroutineManager>.Instance.StartCoroutine(ResChangeAnim());
			}
		}
		// Supply state is saved only when a marker is still selected after the change.
		if (movePointDic.ContainsKey(curStartId))
		{
			movePointDic[curStartId].isAutoSupply = supplySuccess;
			CreatBackData(supplySuccess);
		}
	}
	
	/// <summary>
	/// 执行资源变化的动画协程
	/// </summary>
	/// <returns>The change anim.</returns>
	private IEnumerator ResChangeAnim()
	{
		// Shows a label for each resource in the pending changes, with a gain formatted through
		// the add-number text, and floats it to Y = 90 - i * 60 over one second. Example: labels
		// 0, 1 and 2 end at 90, 30 and -30. After one second, every label goes back to its
		// original position and the pending changes are cleared.
		movePointDic[curStartId].resEffectParent.SetActive(true);
		for (int i = 0; i < movePointDic[curStartId].resEffectList.Count; i++)
		{
			movePointDic[curStartId].resEffectList[i].obj.SetActive(false);
			ResEffect effect = movePointDic[curStartId].resEffectList[i];
			if (controller.ResChangeDic.ContainsKey(effect.itemId))
			{
				string text = string.Empty;
				if (controller.ResChangeDic[effect.itemId] > 0)
				{
					movePointDic[curStartId].resEffectList[i].obj.SetActive(true);
					font_ResTip.SetText(movePointDic[curStartId].resEffectList[i].num,string.Format(font_AddNum.text, controller.ResChangeDic[effect.itemId]));
                }
                else 
				{
					movePointDic[curStartId].resEffectList[i].obj.SetActive(true);
					font_ResTip.SetText(movePointDic[curStartId].resEffectList[i].num,controller.ResChangeDic[effect.itemId]);
				}
				movePointDic[curStartId].resEffectList[i].obj.transform.DOLocalMoveY(90 - i * 60, 1);
			}
		}

		yield return StaticCoroutine.WaitForSecond(1.0f);
		for (int i = 0; i < movePointDic[curStartId].resEffectList.Count; i++)
		{
			movePointDic[curStartId].resEffectList[i].obj.SetActive(false);
			movePointDic[curStartId].resEffectList[i].obj.transform.localPosition = movePointDic[curStartId].resEffectList[i].oriPos;
		}
		movePointDic[curStartId].resEffectParent.SetActive(false);
		controller.ResChangeDic.Clear();
		yield return null;
	}
	
	/// <summary>
	/// If any fleet has left its start node, closing asks for confirmation. Confirming tells the
	/// server to clear the mission save, refills group HP and returns to the camp UI. With no fleet
	/// moved, the screen simply closes to the chapter list.
	/// </summary>
	private void OnClickClose(PointerEventData eventData)
	{
		if (IsPauseBattle())
		{
			string contentStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50118).text;
			string caStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
			string neStr = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
			UIBase<ToolTipBoxUI>.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, contentStr, string.Empty,
				neStr, caStr, null,
			() =>
			{
                 NetCore.Instance.Send(ENetMsgId.clear_mission_save_req, null);
                 UserManager.Instance.RechargeBattleGroupHp();
				 UIManager.Instance.Backward(true, UIBase<CampUI>.Instance);
			}
			);
		}
		else
		{
            SetVisible(false);
		    UIBase<LevelChapterUI>.Instance.OpenUI(EnumChapterSetType.None);
        }
		
	}
	
	/// <summary>
	/// A marker whose position differs from its start id means the run is in progress.
	/// </summary>
	private bool IsPauseBattle()
	{
		foreach (KeyValuePair<int,MovePointInfo> kv in movePointDic)
		{
			if (kv.Value.curPosId != kv.Key)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rebuilds a run after a disconnect. A nonzero fight point wins over the team point for
	/// placing the single marker, and every point on the saved path is shown finished. The data is
	/// flagged as having reached this screen.
	/// </summary>
	public void BreakLine()
	{
		BreakLineData data = UserManager.Instance.BreakData;
		if (data != null)
		{
			data.IsHasPointUI=true;
			if (data.FightPoint != 0)
			{
				curStartId = GetStartPoint(data.PointPathList);
				CreatMovePoint(curStartId);
				movePointDic[curStartId].isAutoSupply = data.AutoSupply;
				ShowMovePointInfo(data.TeamId);
				SetCondition(false);
				SetMovePointPos(data.FightPoint);
				pointItemDic[data.FightPoint].obj.SetActive(false);
			}
			else if (data.TeamPoint != 0)
			{
				curStartId = GetStartPoint(data.PointPathList);
				CreatMovePoint(curStartId);
				movePointDic[curStartId].isAutoSupply = data.AutoSupply;
				ShowMovePointInfo(data.TeamId);
				SetCondition(false);
				SetMovePointPos(data.TeamPoint);
				pointItemDic[data.TeamPoint].obj.SetActive(false);
			}
			for(int i = 0; i < data.PointPathList.Count; i ++)
			{
				int pointId = data.PointPathList[i];
				if(pointItemDic.ContainsKey(pointId))
				{
					pointItemDic [pointId].isFinish = true;
					SetPointInfo(pointItemDic[pointId]);
				}
			}
			CreatBackData(data.AutoSupply);
		}
	}

	/// <summary>
	/// Returns the first Start-type point in the path, or 0 if there is none.
	/// </summary>
	private int GetStartPoint(List<int> idList)
	{
		int id = 0;
		for(int i = 0; i < idList.Count; i ++)
		{
			LevelPointConfig config = DataCenter.Instance.GetConfigData<LevelPointConfig>(idList[i]);
			if (config.PointType == EnumLevelPointType.Start)
			{
				id = idList[i];
				break;
			}
		}
		return id;
	}
	
	/// <summary>
	/// Places the selected marker on the point chosen before the battle and records it finished.
	/// Then every point in the shared finish list is shown finished. curStartId must already name
	/// the start node, and the back data must exist.
	/// </summary>
	private void LevelFinish()
	{
		int id = UserManager.Instance.CurrentSelectPointId;
		UDebug.Log("curStartId:::"+ curStartId);
		CreatMovePoint(curStartId);
		ShowMovePointInfo(UserManager.Instance.BattleFormationID);
		SetCondition(false);
		SetMovePointPos(id);
		pointItemDic[id].obj.SetActive(false);
		movePointDic[curStartId].isAutoSupply = controller.MBackData.isAutoSupply;
		controller.MBackData.AddFinishPoint(id);
		for(int i = 0; i < controller.MBackData.finishPointList.Count; i ++)
		{
			int pointId = controller.MBackData.finishPointList[i];
			if(pointItemDic.ContainsKey(pointId))
			{
				pointItemDic [pointId].isFinish = true;
				SetPointInfo(pointItemDic[pointId]);
			}
		}
	}
	/// <summary>
	/// Creates the shared back data if needed, so later AddFinishPoint calls have a target.
	/// </summary>
	private void CreatBackData(bool isAutoSupply)
	{
		if(controller.MBackData == null)
		{
			controller.MBackData = new CampaignPointController.BackData();
		}
		controller.MBackData.isAutoSupply = isAutoSupply;
	}

	/// <summary>
	/// A fresh entry drops both the finished-path record and the stored bar values.
	/// </summary>
	private void ClearBackData()
	{
		if(controller.MBackData != null)
		{
			controller.MBackData.Clear();
			controller.MBackData = null;
		}
		controller.OldDataDic.Clear();
	}

	private void HideEntryInfoObj()
	{
		foreach(KeyValuePair<int,PointItem> kv in pointItemDic)
		{
			kv.Value.HideInfoObj();
		}
	}

	/// <summary>
	/// After a withdrawal, nodes with conditions count as matching and show the enter-allowed tip.
	/// With a fleet deployed, each node is checked again through IsMatchCondition.
	/// </summary>
	private void SetCondition(bool retreat)
	{
		foreach(KeyValuePair<int,PointItem> kv in pointItemDic)
		{
			if (retreat)
			{
				kv.Value.matchConditon = kv.Value.hasCondition;
				kv.Value.hasConditionTip.GetComponent<Image>().sprite = canEnterTip;
			}
			else
			{
				kv.Value.matchConditon = IsMatchCondition(kv.Key);
				kv.Value.hasConditionTip.GetComponent<Image>().sprite = !kv.Value.matchConditon ? cantEnterTip : canEnterTip;
			}
			kv.Value.hasConditionTip.transform.Find("blue").gameObject.SetActive(kv.Value.matchConditon);
			kv.Value.hasConditionTip.transform.Find("red").gameObject.SetActive(!kv.Value.matchConditon);
		}
	}

	private void InitDiamondData()
	{
		ItemConfig config = DataCenter.Instance.GetConfigData<ItemConfig>(ResID);
		diamondImg.sprite = AssetManager.FetchSpriteSync("material",config.icon);
		font_ResNum.SetText(diamondText,UserManager.Instance.GetResouceAmount(Convert.ToUInt32(ResID)));
	}

	/// <summary>
	/// Both panels hold three number slots under resource/icon1 to icon3.
	/// </summary>
	private void InitNewChange()
	{
		newResChangeObj = GetUIObject("getResource");
		addResObj = GetUIObject(newResChangeObj.transform,"getresouce");
		minusResObj = GetUIObject(newResChangeObj.transform,"minus");
		addTextList = InitChangeTextList(addResObj.transform);
		minusTextList = InitChangeTextList(minusResObj.transform);
	}

	private List<Text> InitChangeTextList(Transform tr)
	{
		List<Text> textList = new List<Text>();
		for(int i = 1; i <= 3; i ++)
		{
			Text item = GetUIObject(tr,"resource/icon" + i + "/num").GetComponent<Text>();
			textList.Add(item);
		}
		return textList;
	}

	private void PlayNewResChangeAnimFinish(GameObject go)
	{
		UnityEngine.Debug.Log("播放完毕回调");
		newResChangeObj.SetActive(false);
	}

	/// <summary>
	/// Does nothing unless some change is nonzero. Only the panel matching the chosen direction is
	/// enabled, and either panel's animation end hides the whole container.
	/// </summary>
	private void NewResChange()
	{
		bool isHasChange = IsChange();
		if(!isHasChange)
		{
			UDebug.Log("NewResChange:" + isHasChange);
			return;
		}
		newResChangeObj.SetActive(true);
		addResObj.SetActive(false);
		minusResObj.SetActive(false);
		addResObj.GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = PlayNewResChangeAnimFinish;
		minusResObj.GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = PlayNewResChangeAnimFinish;
		addResObj.SetActive(isAdd);
		minusResObj.SetActive(!isAdd);
		if(isAdd)
		{
			SetChangeNum(addTextList);
		}
		else
		{
			SetChangeNum(minusTextList);
		}
	}

	/// <summary>
	/// Resource ids 1 to 3 map to slots 0 to 2, and a slot shows only if its id changed. The panel
	/// position is picked by the total count of changes, so that count must be between 1 and 3. The
	/// pending changes are cleared afterwards.
	/// </summary>
	private void SetChangeNum(List<Text> numList)
	{
        int resChangCount = controller.ResChangeDic.Count;
		for(int i = 1; i <= 3; i++)
		{
			uint id = (uint)i;
			if(controller.ResChangeDic.ContainsKey(id))
			{
				numList[i - 1].transform.parent.gameObject.SetActive(true);
				if(isAdd)
				{
					font_AddRes.SetText(numList[i - 1],string.Format(font_AddNum.text, controller.ResChangeDic[id]));
				}
				else
				{
					font_MinRes.SetText(numList[i - 1], controller.ResChangeDic[id]);
				}
			}
			else
			{
				numList[i - 1].transform.parent.gameObject.SetActive(false);
			}
		}
        numList[0].transform.parent.parent.localPosition = resParentPosList[resChangCount - 1];
        controller.ResChangeDic.Clear();
	}
	
	/// <summary>
	/// The first nonzero value reached decides the direction for the whole panel, and each zero
	/// value reached before it shows a tip. Example: entries {1: 0, 2: -5} visited in that order
	/// show one tip and pick the loss panel.
	/// </summary>
	private bool IsChange()
	{
		bool hasChange = false;
		foreach (KeyValuePair<uint, int> kvp in controller.ResChangeDic)
        {
            if (kvp.Value > 0)
			{
				isAdd = true;
				hasChange = true;
				break;
			}
			else if (kvp.Value < 0)
			{
				isAdd = false;
				hasChange = true;
				break;
			}
			else
			{
                TranslationConfig tip = DataCenter.Instance.GetConfigData<TranslationConfig>(11022513);
                ShowTipsUI.Instance.ShowTips(tip.text);
			}
		}
		return hasChange;
	}
}
