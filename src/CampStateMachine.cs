/*
 * Registers the camp scene's states with the state machine, each under its state type key. Each
 * state decides for itself when it applies through IsUnderPreCondition, mostly by reading
 * CampMediator.CampaignState.
 */
using Game.StateMachine;

public class CampStateMachine : StateMachineBase
{
    protected override void Init()
    {
		AddState(EnumStateType.GuideBattleBreak, new GuideBattleBreakState());
		AddState(EnumStateType.SignIn, new SignInState());
		AddState(EnumStateType.PvpSeanEnd, new PvpSeanEndState());
		AddState(EnumStateType.Commission, new CommissionState());
		AddState(EnumStateType.BattleBreak, new BattleBreakState());
		AddState(EnumStateType.NormalVictory, new NormalVictoryState());
		AddState(EnumStateType.NormalLose, new NormalLoseState());
		AddState(EnumStateType.PivotalVictory, new PivotalVictoryState());
		AddState(EnumStateType.PivotalLose, new PivotalLoseState());
		AddState(EnumStateType.BattleLog, new BattleLogState());
		// CampDefault maps to NoneState, which applies when the campaign state is None.
		AddState(EnumStateType.CampDefault,new NoneState());
		AddState(EnumStateType.Arena,new ArenaState());
		AddState(EnumStateType.SciamachyEnd,new SciamachyEndState());
		AddState(EnumStateType.ActivityBattleEnd,new ActivityBattleEndState());
    }
}
