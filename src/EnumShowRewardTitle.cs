/// <summary>
/// Two reward title kinds with implicit values 0 and 1.
/// </summary>
public enum EnumShowRewardTitle
{
	GXHD,
	CJCG
}
