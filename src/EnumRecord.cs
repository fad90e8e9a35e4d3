/// <summary>
/// Three record kinds: None 0, BuildShip 1, Research 2.
/// </summary>
public enum EnumRecord
{
	None,
	BuildShip,
	Research
}
