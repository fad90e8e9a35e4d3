public enum EnumSkillRangeType
{
	Round,
	Rect,
	Sector,
	Single,
	All,
	FreeCircle,
	FreeRect
}
