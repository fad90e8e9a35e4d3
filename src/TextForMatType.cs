/// <summary>
/// TranslationConfig ids of the filter, sort and quality texts CampMediator hands to the screens.
/// Where another caller reads the same word by a literal id, that id is used: the ship-type
/// names of CommonFunction.GetShipTypeText (73107 for "all", as ShipType.Default filters nothing),
/// the weapon-type names of CampMediator.GetWeaponTypeText (50903-50906) and the star order that
/// ResWareHouseUI.InitUI shows as its starting sort (50026). The quality formats (GetQualityColor,
/// a name in its quality's colour), the level and getting sorts (50027, 50028) and the weapon type
/// "all" (50902) are rows of their own. No caller names the row of the others; they are 0, which is
/// no translation row.
/// </summary>
public enum TextForMatType
{
    TextFormatType_Ship_All = 73107,
    TextFormatType_Ship_Destroyer = 73067,
    TextFormatType_Ship_Battleship = 73071,
    TextFormatType_Ship_Cruiser = 0,
    TextFormatType_Ship_AircraftCarrier = 0,
    TextFormatType_Ship_Submarine = 0,

    TextFormatType_Ship_Rarity_All = 0,
    TextFormatType_Ship_Rarity_Common = 0,
    TextFormatType_Ship_Rarity_Uncommon = 0,
    TextFormatType_Ship_Rarity_Crack = 0,
    TextFormatType_Ship_Rarity_SuperRare = 0,

    TextFormatType_Entertainment_Guns_Fitting = 0,
    TextFormatType_Entertainment_Armor_Fitting = 0,
    TextFormatType_Entertainment_Fitting = 0,

    TextFormatType_Card_Dispatch_Star = 50026,
    TextFormatType_Card_Dispatch_Level = 50027,
    TextFormatType_Card_Dispatch_GetOrder = 50028,

    TextFormatType_Quality_White = 2202101,
    TextFormatType_Quality_Green = 2202102,
    TextFormatType_Quality_Blue = 2202103,
    TextFormatType_Quality_Purple = 2202104,
    TextFormatType_Quality_Yellow = 2202105,
    TextFormatType_Quality_Orange = 2202106,

    TextFormatType_Weapon_TypeAll = 50902,
    TextFormatType_WeaponType_Gun = 50903,
    TextFormatType_WeaponType_Torpedo = 50904,
    TextFormatType_WeaponType_PD = 50905,
    TextFormatType_WeaponType_Air = 50906,
}
