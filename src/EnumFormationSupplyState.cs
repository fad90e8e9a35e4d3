/// <summary>
/// Two supply modes: HandSupply is 0, the default, and AutoSupply is 1.
/// </summary>
public enum EnumFormationSupplyState
{
	HandSupply,
	AutoSupply
}
