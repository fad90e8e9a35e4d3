/*
 * Once the campaign state is PointWin, reopens the point screen for the current chapter and level
 * as a return from battle, re-enters the guide, then fires the won point's plots under the
 * "PointWin" trigger.
 */
using Game.Config;
using Game.UI;
using Game.Plot;
using Game.Story;
using Game.StateMachine;


/// <summary>
/// After winning a normal point, reopens that point's screen and fires its "PointWin" plot.
/// </summary>
public class NormalVictoryState : StateBase {

	protected override void OnEnter(){

		UDebug.Log("普通节点胜利");

		// 普通节点胜利逻辑
		UIBase<CampaignPointUI>.Instance.OpenUI (UserManager.Instance.CurrentSelectChapterId,
		                                         UserManager.Instance.CurrentSelectLevelId,
		                                         PointUIEnterType.BattleBack);
		GuideController.Instance.Enter(null);

		
		// 触发剧情
		LevelPointConfig point =  DataCenter.Instance.GetConfigData<LevelPointConfig>(UserManager.Instance.CurrentSelectPointId);
		// The plot list comes from the selected point id's config, not from the level or chapter
		// ids used above.
		PlotTrigger.Instance.TriggerPlot (point.PlotTriggeredIdList,"PointWin");
			
	}
                                   
	
	protected override void OnExit(){}
	
	protected override void OnRun(){}
	
	protected override bool IsUnderPreCondition() { 
		return CampMediator.CampaignState == EnumCampaignState.PointWin; 
	}
}
