/// <summary>
/// Four ids counting up from CharacterDetails 11022052 to ResWareHouse 11022055.
/// </summary>
public enum EnumUIFittingTypeId
{
	CharacterDetails = 11022052,
	CommonBuildRecord,
	ResearchShowAllFitting,
	ResWareHouse
}
