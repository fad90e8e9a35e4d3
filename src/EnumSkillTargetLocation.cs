/// <summary>
/// Target locations 0 to 7; Self's explicit 7 equals its implicit value.
/// </summary>
public enum EnumSkillTargetLocation
{
	All,
	QuZhu = 1,
	QingXun,
	ZhongXun,
	ZhanLie,
	QingMu,
	ZhengHang,
	Self = 7
}
