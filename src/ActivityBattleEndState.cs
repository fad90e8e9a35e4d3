/*
 * Returns the player to the activity chapter screen after an activity battle exits. The dormitory
 * scene and its camera are switched off if they exist, the chapter screen is brought back or
 * opened, and plot for the selected point can fire.
 */
using System;
using UnityEngine;
using Game.Config;
using Game.UI;
using Game.Story;
using Game.Plot;
using Game.StateMachine;
public class ActivityBattleEndState : StateBase {

	protected override void OnEnter(){

		UDebug.Log("活动战退出");

		if (DormitoryController.DormitoryRoot!=null) //回营寝
		{
			DormitoryController.DormitoryRoot.SetActive(false);

			if (DormitoryController.CameraChar != null)
				DormitoryController.CameraChar.enabled = false;
		}

		LevelPointConfig point =  DataCenter.Instance.GetConfigData<LevelPointConfig>(UserManager.Instance.CurrentSelectPointId);
		// If the chapter screen is already on the UI stack, go back to it instead of pushing a
		// second copy.
		if (UIManager.Instance.HasUI(UIBase<ActivityChapterUI>.Instance))
			UIManager.Instance.Backward(true, UIBase<ActivityChapterUI>.Instance);
		else
			UIManager.Instance.Forward(UIBase<ActivityChapterUI>.Instance);

		LevelConfig levelConfig = DataCenter.Instance.GetConfigData<LevelConfig>(UserManager.Instance.CurrentSelectLevelId);
		// Plot fires only when the point's zhanShaTimes exceeds the level's first limitLoot entry.
		// For example, a limit of 3 with a count of 4 triggers it, and a count of 3 does not.
		ActivityChapterData.PointData pointData = UserManager.Instance.GetActivityPointData(UserManager.Instance.CurrentSelectLevelId);

		// 战染过多触发剧情
		if(pointData.zhanShaTimes > Convert.ToInt32(levelConfig.limitLoot[0]))
			PlotTrigger.Instance.TriggerPlot (point.PlotTriggeredIdList,"ActivityEnd");
	}

	protected override void OnExit(){}

	protected override void OnRun(){}

	protected override bool IsUnderPreCondition() { 
		return CampMediator.CampaignState == EnumCampaignState.ActivityBattleExit; 
	}
}
