/// <summary>
/// Seven condition kinds numbered 0 to 6; ConditionType_None is 0, the default value.
/// </summary>
public enum ConditionType
{
	ConditionType_None,
	ConditionType_MonsterDead,
	ConditionType_GameTime,
	ConditionType_MonsterBloodPercent,
	ConditionType_SkillActive,
	ConditionType_MonsterToPos,
	ConditionType_TeamToPos
}
