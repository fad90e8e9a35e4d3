/*
 * Offers to resume a battle that was cut off by a disconnect, once the tutorial guide is past node
 * 113 or skipped. The prompt has two callbacks. The first discards the saved progress: it clears
 * the break data, tells the server, refills battle group HP and re-enters the guide. The second
 * decodes level, chapter and model ids from the saved point by integer division, then resumes
 * either the campaign fight or the point screen.
 */
using Game.Config;
using Game.Story;
using Game.UI;
using Game.Plot;
using Game.Event;
using Game.StateMachine;
using NetProto;
using NetProto.Api;

public class BattleBreakState : StateBase {

	protected override void OnEnter ()
	{
		string title = DataCenter.Instance.GetConfigData<TranslationConfig>(50122).text;
		string bodyInfoStr1 = DataCenter.Instance.GetConfigData<TranslationConfig>(50041).text;
		string bodyInfoStr2 = DataCenter.Instance.GetConfigData<TranslationConfig>(50042).text;
		BreakLineData breakData = UserManager.Instance.BreakData;

		//防止在据点战闯关进入营寝之前更新了阵型
		UserManager.Instance.BattleFormationID = UserManager.Instance.BreakData.TeamId;	//将战斗阵型数据换成断线前的阵型数据

		// A saved fight point is checked before a saved team point, so only one of the two prompts
		// is shown.
		if (breakData.FightPoint != 0)
		{

			ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara,EnumBtnTipsType.TwoBtn, title, string.Empty,bodyInfoStr2,bodyInfoStr1,()=>{
				UserManager.Instance.ClearBreakData();

				NetCore netCore = NetProto.Singleton<NetCore>.Instance;
				// Asks the server to clear its saved mission; the message has no body.
				netCore.Send(ENetMsgId.clear_mission_save_req, null);
				UserManager.Instance.RechargeBattleGroupHp();
				GuideController.Instance.Enter(null);
			},()=>{
				// Each id is a prefix of the saved point. For example, 1020305 gives level 10203,
				// chapter 102 and model 1.
				UserManager.Instance.CurrentSelectLevelId     = breakData.FightPoint / 100;
				UserManager.Instance.CurrentSelectChapterId  = breakData.FightPoint / 10000;
				UserManager.Instance.CurrentSelectModelId    = breakData.FightPoint / 1000000;
				
				ChapterSetConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterSetConfig>(UserManager.Instance.CurrentSelectModelId);
				UserManager.Instance.CurrentSelectChapterSetType     = chapterConfig.UIRegionType;
				EventCenter.Instance.SendEvent(EnumEventType.ResumeCampaign);
				breakData.FightPoint = 0;
			});


		}
		else if (breakData.TeamPoint != 0)
		{
			ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara,EnumBtnTipsType.TwoBtn, title, string.Empty,bodyInfoStr2,bodyInfoStr1,()=>{
				UserManager.Instance.ClearBreakData();

				NetCore netCore = NetProto.Singleton<NetCore>.Instance;
				netCore.Send(ENetMsgId.clear_mission_save_req, null);
				UserManager.Instance.RechargeBattleGroupHp();
				GuideController.Instance.Enter(null);
			},()=>{
				// The camp screen is hidden before the point screen opens over it.
				CampUI.Instance.SetVisible (false);
				UserManager.Instance.CurrentSelectLevelId     = breakData.TeamPoint / 100;
				UserManager.Instance.CurrentSelectChapterId  = breakData.TeamPoint / 10000;
				UserManager.Instance.CurrentSelectModelId    = breakData.TeamPoint / 1000000;
				
				ChapterSetConfig chapterConfig = DataCenter.Instance.GetConfigData<ChapterSetConfig>(UserManager.Instance.CurrentSelectModelId);
				UserManager.Instance.CurrentSelectChapterSetType     = chapterConfig.UIRegionType;
				
				UIBase<CampaignPointUI>.Instance.OpenUI (UserManager.Instance.CurrentSelectChapterId, 
				                                         UserManager.Instance.CurrentSelectLevelId, PointUIEnterType.BreakNet); 
				breakData.TeamPoint = 0;
			});



		}



	}

	
	protected override void OnExit ()
	{
	}
	
	protected override void OnRun ()
	{
	}
	
	protected override bool IsUnderPreCondition() {
		// The state is eligible only at the idle camp screen with no season-end, unlock,
		// commission, reward or activity screen showing, and only while a nonzero fight or team
		// point is saved.
		bool isUnder = (CampMediator.CampaignState == EnumCampaignState.None||CampMediator.CampaignState == 0)&& (UserManager.Instance.GuideNode > 113 || Setting.SkipGuide)&& UserManager.Instance.BreakData != null && (UserManager.Instance.BreakData.TeamPoint!= 0 || UserManager.Instance.BreakData.FightPoint != 0)
			&& (!UserManager.Instance.isNewSean() && CampUI.Instance.IsVisible && !CampUI.CheckIsHaveUnlockFun() && !CommissionFinishController.IsShowUI && !UIBase<ShowRewardDialogUI>.Instance.IsVisible)&& !ActivityFramUI.Instance.IsVisible;
		return isUnder;
	}
}
