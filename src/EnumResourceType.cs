public enum EnumResourceType
{
	Res_Prop = 1,
	Res_Materials,
	Res_Weapon,
	Res_Accessories,
	/// <summary>
	/// Item id 18, the stock the plane building fills up to its storeLimit (MakePlaneUI and
	/// QuickEnterUI read the same id). It is no warehouse page.
	/// </summary>
	People = 18
}
