/// <summary>
/// Three item use kinds: None 0, Use 1, Compound 2.
/// </summary>
public enum EnumItemUseType
{
	None,
	Use,
	Compound
}
