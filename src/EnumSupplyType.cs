/// <summary>
/// Two supply kinds: Goods is 0, the default, and Oil is 1.
/// </summary>
public enum EnumSupplyType
{
	Goods,
	Oil
}
