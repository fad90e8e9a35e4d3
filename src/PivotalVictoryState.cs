/*
 * After winning a destination point battle, re-enters the guide and reopens the level chapter
 * screen. For levels that are not EX, it first tries to trigger the point's DestinationWin plot.
 */
using UnityEngine;
using Game.Story;
using Game.UI;
using Game.Config;
using Game.Plot;
using Game.StateMachine;

public class PivotalVictoryState : StateBase {

	protected override void OnEnter(){
		
		UDebug.Log("BOSS关卡胜利");
		
		GuideController.Instance.Enter(null);

		UDebug.Log("LevelID:::::"+(uint)UserManager.Instance.CurrentSelectLevelId);
		bool isEx = IsExLevel((uint)UserManager.Instance.CurrentSelectLevelId);
		if(isEx){
			UDebug.Log("EX关卡功略完毕");
			UIBase<LevelChapterUI>.Instance.OpenUI( EnumChapterSetType.None,0, 0);
		}else{
			UDebug.Log("普通关卡功略完毕");
			LevelPointConfig point =  DataCenter.Instance.GetConfigData<LevelPointConfig>(UserManager.Instance.CurrentSelectPointId);
			bool OK = PlotTrigger.Instance.TriggerPlot (point.PlotTriggeredIdList,"DestinationWin");
			
			// When plot was triggered, SetOldLevelRate is also registered with StoryManager as a
			// callback; otherwise the screen just opens.
			if (OK)
			{
				UDebug.Log("触发剧情");
				UIBase<LevelChapterUI>.Instance.OpenUI( EnumChapterSetType.None,0, 0);
				StoryManager.Instance.RegisterCallBack(UIBase<LevelChapterUI>.Instance.SetOldLevelRate);
			}
			else
			{
				UDebug.Log("不触发剧情");
				UIBase<LevelChapterUI>.Instance.OpenUI( EnumChapterSetType.None,0, 0);
			}
		}
		
	}


	/// <summary>
	/// A level counts as EX when its config's sceneId is 1. A missing config counts as not EX.
	/// </summary>
	public bool IsExLevel(uint levelId)
	{
		bool isEx = false;
		LevelConfig config = DataCenter.Instance.GetConfigData<LevelConfig>((int)levelId);
		if (config != null)
		{
			isEx = config.sceneId == 1;
		}
		return isEx;
	}

	
	protected override void OnExit(){}
	
	protected override void OnRun(){}
	
	protected override bool IsUnderPreCondition() { 
		return CampMediator.CampaignState == EnumCampaignState.DestinationWin; 
	}
}
