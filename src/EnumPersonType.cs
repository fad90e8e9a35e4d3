/// <summary>
/// Three person kinds with implicit values: Prototype 0, Linkage 1, Remould 2.
/// </summary>
public enum EnumPersonType
{
	Prototype,
	Linkage,
	Remould
}
