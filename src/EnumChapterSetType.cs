/// <summary>
/// Chapter set kinds None 0, Campaign 1, Commission 11, Additional 21.
/// </summary>
public enum EnumChapterSetType
{
	None,
	Campaign = 1,
	Commission = 11,
	Additional = 21
}
