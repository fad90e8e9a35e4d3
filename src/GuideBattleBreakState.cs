/*
 * Resumes a cut-off battle straight away, with no prompt, while the tutorial guide is still at
 * node 118 or below and not skipped. A saved fight point is decoded into level, chapter and model
 * ids and fires ResumeCampaign. Otherwise a saved team point reopens that point's screen in
 * break-net mode and advances the guide.
 */
using Game.Config;
using Game.Story;
using Game.UI;
using Game.Plot;
using Game.Event;
using Game.StateMachine;

public class GuideBattleBreakState : StateBase {

	protected override void OnEnter ()
	{
		
		BreakLineData breakData = UserManager.Instance.BreakData;
		// Only one branch runs, and a fight point takes precedence. If both points are zero,
		// nothing happens.
		if (breakData.FightPoint != 0)
		{
			
			// The decoding matches BattleBreakState's: the level, chapter and model ids are the
			// saved point divided by 100, 10000 and 1000000.
			UserManager.Instance.CurrentSelectLevelId     = breakData.FightPoint / 100;
			UserManager.Instance.CurrentSelectChapterId  = breakData.FightPoint / 10000;
			UserManager.Instance.CurrentSelectModelId    = breakData.FightPoint / 1000000;
			
			ChapterSetConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterSetConfig>(UserManager.Instance.CurrentSelectModelId);
			UserManager.Instance.CurrentSelectChapterSetType     = chapterConfig.UIRegionType;
			EventCenter.Instance.SendEvent(EnumEventType.ResumeCampaign);
			GuideController.Instance.Enter(null);
			breakData.FightPoint = 0;
			
		}
		else if (breakData.TeamPoint != 0)
		{
			
			UserManager.Instance.CurrentSelectLevelId     = breakData.TeamPoint / 100;
			UserManager.Instance.CurrentSelectChapterId  = breakData.TeamPoint / 10000;
			UserManager.Instance.CurrentSelectModelId    = breakData.TeamPoint / 1000000;
			
			ChapterSetConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterSetConfig>(UserManager.Instance.CurrentSelectModelId);
			UserManager.Instance.CurrentSelectChapterSetType     = chapterConfig.UIRegionType;
			
			UIBase<CampaignPointUI>.Instance.OpenUI (UserManager.Instance.CurrentSelectChapterId, 
			                                         UserManager.Instance.CurrentSelectLevelId, PointUIEnterType.BreakNet);
			GuideController.Instance.Enter(null);
			EventCenter.Instance.SendEvent(EnumEventType.GuideMoveNext);
			breakData.TeamPoint = 0;
			
		}
		
	}

	
	protected override void OnExit ()
	{
	}
	
	protected override void OnRun ()
	{
	}
	
	protected override bool IsUnderPreCondition() { 
		// Unlike BattleBreakState, this check does not require a nonzero saved point.
		return CampMediator.CampaignState == EnumCampaignState.None && UserManager.Instance.BreakData != null && (UserManager.Instance.GuideNode <= 118 && !Setting.SkipGuide); 
	}
}
