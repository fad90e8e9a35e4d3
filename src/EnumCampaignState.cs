/// <summary>
/// Campaign states 0 to 9, with Default at 0 and None at 1.
/// </summary>
public enum EnumCampaignState
{
	Default,
	None,
	PointWin,
	DestinationWin,
	ShowBattleLog,
	PointLose,
	DestinationLose,
	AreanExit,
	SciamachyExit,
	ActivityBattleExit
}
