/// <summary>
/// Four skin states numbered 0 to 3, None through Using.
/// </summary>
public enum EnumSkinState
{
	None,
	UnGet,
	UnUse,
	Using
}
