/// <summary>
/// Item kinds 1, 2, 3, 5 and 6; 0 and 4 name nothing.
/// </summary>
public enum EnumItemType
{
	Money = 1,
	Oil,
	Steel,
	FreeDiamond = 5,
	NormalDiamond
}
