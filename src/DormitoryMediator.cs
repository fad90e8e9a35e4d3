/*
 * Runs the dormitory screen through nine controllers: own room, friends, visits, favor, bullet
 * comments, paid message board, scene clicks, chat and portrait favor. Enter, the per-frame Update
 * and Exit go to each controller in the same fixed order, and Enter hands every controller this
 * mediator. GetFravInfo turns a ship's favor value into a tier, a progress fraction, a label, an
 * icon and a randomly picked line with its mood.
 */
using Game.Battle;
using Game.UI;
using UnityEngine;
using System.Collections.Generic;
using Game.Config;
using Game.Event;
using Summoner;
/// <summary>
/// 营寝控制器
/// </summary>
public class DormitoryMediator : IMediator
{	
	DormitoryMYUIController dormitoryMYUIController   = new DormitoryMYUIController();
	DormitoryFriendUIController dormitoryFriendUIController = new DormitoryFriendUIController();
	DormitoryVisitUIController dormitoryVisitUIController = new DormitoryVisitUIController();
	DormitoryInterUIController dormitoryInterUIController = new DormitoryInterUIController();
	DormitoryBulletScreenUIController dormitoryBulletScreenUIController = new DormitoryBulletScreenUIController();
	DormitoryDoMessageUIController dormitoryDoMessageUIController = new DormitoryDoMessageUIController();
	DormitorySceneController dormitorySceneController = new DormitorySceneController();
	DormitoryTalkUIController dormitoryTalkUIController = new DormitoryTalkUIController();
	DormitoryHUDUIController dormitoryFavorUIController =new DormitoryHUDUIController();
	
	
	public void Enter ()
	{              
		// 营寝UI
		dormitoryMYUIController.Enter (this);
		
		// 好友
		dormitoryFriendUIController.Enter (this);

		//拜访
		dormitoryVisitUIController.Enter (this);

		//好感度
		dormitoryInterUIController.Enter (this);

		//弹幕
		dormitoryBulletScreenUIController.Enter (this);

		//付费留言板
		dormitoryDoMessageUIController.Enter (this);

		//场景交互点击操作
		dormitorySceneController.Enter (this);

		//聊天操作
		dormitoryTalkUIController.Enter (this);

		// The portrait favor controller is entered last, after the other eight.
		dormitoryFavorUIController.Enter (this);
	}

	public void Update ()
	{
		// 营寝UI
		dormitoryMYUIController.Update ();
		
		// 好友
		dormitoryFriendUIController.Update ();

		// 拜访
		dormitoryVisitUIController.Update ();

		// 好感度
		dormitoryInterUIController.Update ();

		// 弹幕
		dormitoryBulletScreenUIController.Update ();

		// 留言板
		dormitoryDoMessageUIController.Update ();

		// 场景交互
		dormitorySceneController.Update ();

		// 聊天交互
		dormitoryTalkUIController.Update ();

		//普通头像好感度展示
		dormitoryFavorUIController.Update ();
	}
	
	public void Exit ()
	{
		dormitoryMYUIController.Exit ();
		dormitoryFriendUIController.Exit ();
		dormitoryVisitUIController.Exit ();
		dormitoryInterUIController.Exit ();
		dormitoryBulletScreenUIController.Exit ();
		dormitoryDoMessageUIController.Exit ();
		dormitorySceneController.Exit ();
		dormitoryTalkUIController.Exit ();

		dormitoryFavorUIController.Exit ();
	}

	/// <summary>
	/// 获取对应的战舰对应好感度百分比
	/// </summary>
	/// <param name="shipId">Ship identifier.</param>
	public void GetFravInfo(ulong shipId,int shipTid,out Sprite sprite,out float percent,out string text,out string line,out string action,out float current,out int max) 
	{
		// The result is built in two steps. First the favor tier and its cap (max) are found, and
		// the progress fraction is taken from them. Then the tier picks the label, the icon and
		// the candidate lines.
		int level = 0;
		max = 0;
		List<int> lineList;
		WarShipProfile profile = UserManager.Instance.GetShipData(shipId);
		DormFavorConfig config = DataCenter.Instance.GetConfigData<DormFavorConfig>(shipTid);

		bool isOk = false;
		// The tier is the index of the first happiness threshold at or above the ship's favor. For
		// example, thresholds [100,200,300,400,500] and favor 450 give tier 4 with max 500.
		for (int i= 0; i<config.HappinessLimitList.Count; i++) //好感度计算
		{
			if (profile.Favorable <= config.HappinessLimitList[i]) 
			{
				level =i;
				max = config.HappinessLimitList[i];
				isOk=true;
				break;
			}
		}
		// This branch handles favor above every happiness threshold. n counts the ship's met
		// conditions, and the cap becomes BreakLimitList[n].
		if (!isOk) 
		{
			int n = 0;
			// xx counts the break caps above the last happiness threshold. For example, with last
			// threshold 500, BreakLimitList [500,700] and one met condition, xx goes 0 to 1, so
			// the tier is 4+1=5 and max is 700.
			int xx=(config.BreakLimitList[0]<= config.HappinessLimitList[config.HappinessLimitList.Count - 1]? 0:1);
			for (int i = 0; i < profile.ConditionStatus.Length; i++)
			{
				if (profile.ConditionStatus[i])
				{
					n++;
					if(config.BreakLimitList[n]>config.HappinessLimitList[config.HappinessLimitList.Count - 1])
					{
						xx++; 
					}
				}
			}
			max = config.BreakLimitList[n];
			
			level=config.HappinessLimitList.Count-1+xx;
		} 


		current = profile.Favorable;

		// current is a float, so this is a real division. For example, 450/500 gives 0.9.
		percent = current / max;

		switch (level)
		{
		case 0:
			text = DataCenter.Instance.GetConfigData<TranslationConfig>(100029).text;
			lineList = config.LineList1;
			sprite = AssetManager.FetchSpriteSync ("dorm", "close00");
			break;            
		case 1:                
			text = DataCenter.Instance.GetConfigData<TranslationConfig>(100030).text;
			lineList = config.LineList2;
			sprite = AssetManager.FetchSpriteSync ("dorm", "close01");
			break;
		case 2:

			text = DataCenter.Instance.GetConfigData<TranslationConfig>(100031).text;
			lineList = config.LineList3;
			sprite = AssetManager.FetchSpriteSync ("dorm", "close02");
			break;
		case 3:

			text = DataCenter.Instance.GetConfigData<TranslationConfig>(100032).text;
			lineList = config.LineList4;
			sprite = AssetManager.FetchSpriteSync ("dorm", "close03");
			break;
		case 4:

			text = DataCenter.Instance.GetConfigData<TranslationConfig>(100033).text;
			lineList = config.LineList5;
			sprite = AssetManager.FetchSpriteSync ("dorm", "close04");
			break;
		// Tier 5 reuses tier 4's label and icon but draws from LineList6.
		case 5:
			text = DataCenter.Instance.GetConfigData<TranslationConfig>(100033).text;
			lineList = config.LineList6;
			sprite = AssetManager.FetchSpriteSync ("dorm", "close04");
			break;
		// Any tier past 5 gets no label, no icon and no lines.
		default:
			text = string.Empty;

			lineList = new List<int>();
			sprite = null;

			break;

		}

		// With no candidate lines, both line and mood come back empty.
		if (lineList.Count == 0) 
		{
			line = string.Empty;
			action = string.Empty;
		}
		else {

			// Random.Range with int bounds excludes the upper bound, so any entry in the list can
			// be picked.
			int ID = lineList [Random.Range (0, lineList.Count)];
			BattleLinesConfig lineConfig = DataCenter.Instance.GetConfigData<BattleLinesConfig> (ID);
			line = lineConfig.lines;
			action = lineConfig.mood;
		}
	}
}
