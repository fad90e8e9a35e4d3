public enum EnumResourceType
{
	Res_Prop = 1,
	Res_Materials,
	Res_Weapon,
	Res_Accessories
}
