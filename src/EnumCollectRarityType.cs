/// <summary>
/// Five rarity filters with implicit values, All 0 through SuperRare 4.
/// </summary>
public enum EnumCollectRarityType
{
	All,
	Common,
	Uncommon,
	Crack,
	SuperRare
}
