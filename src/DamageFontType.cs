/// <summary>
/// Three damage font kinds with implicit values: NormalFont 0 through SkillBuffFont 2.
/// </summary>
public enum DamageFontType
{
	NormalFont,
	SkillFont,
	SkillBuffFont
}
