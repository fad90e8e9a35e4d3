/// <summary>
/// Six record filters with implicit values, All_Type 0 through Huodong_Type 5.
/// </summary>
public enum EnumRecordType
{
	All_Type,
	Collect_Type,
	FourStar_Type,
	FiveStar_Type,
	SixStar_Type,
	Huodong_Type
}
