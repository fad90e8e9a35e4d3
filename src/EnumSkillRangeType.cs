public enum EnumSkillRangeType
{
	Round,
	Rect,
	Sector,
	Single,
	All,
	FreeCircle,
	FreeRect,
	/// <summary>
	/// 7: no range. Range bytes 0 to 6 belong to the members above; SkillRangeConfig.GetShape
	/// builds no shape for this one.
	/// </summary>
	None
}
