/// <summary>
/// SKILL_Test is -1, so PVE is 0 and ACTIVITYBATTLE is 6.
/// </summary>
public enum EnumBattleType
{
	SKILL_Test = -1,
	PVE,
	PVP,
	PVP_Replay,
	ARENA,
	SIMULATIONDRAG,
	SIMULATIONDEFEND,
	SIMULATIONBOSS,
	ACTIVITYBATTLE
}
