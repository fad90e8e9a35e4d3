/// <summary>
/// Plain enums for game state and options, all with explicit values. Most start at 0;
/// EnumWarshipState starts at -1 for None, and UITextIDEnum holds large IDs. EnumWarshipState and
/// EnumWeaponStatus are backed by sbyte.
/// </summary>
public enum EnumWarshipState : sbyte
{
    None = -1,
    Own = 0,
    Building = 1,
    Confirm = 2,
}

public enum EnumWeaponStatus : sbyte
{
    UnDeveloped = 0,
    Developing = 1,
    Get = 2,
}

/// <summary>
/// 好感度状态
/// </summary>
public enum FavorState
{
    /// <summary>
    /// FavorState values rise by one from Default at 0 to Declaration at 5.
    /// </summary>
    Default = 0,
    Friendly = 1,
    Closely = 2,
    Dependly = 3,
    Lovely = 4,
    Declaration = 5,
}

public enum HomeAvatorOrderType
{
    Star = 0,
    Favor = 1,
}

public enum HomeItemType
{
    Default = 0,
    Furniture = 1,
    Decorate = 2,
    Gift = 3,
}

/// <summary>
/// 物品类型
/// </summary>
public enum ItemType
{
    Res = 0,
    Item = 1,
    Time = 2,
    Warship = 3,
    HomeItem = 4,
    DormGift = 5,
    Weapon = 6,
    Equipment = 7,
    GirlSkin = 8,
    ShipSkin = 9,
}

public enum LevelUpState
{
    No = 0,
    Ok = 1,
}

public enum LoginAccountType
{
    Normal = 0,
    ThirdParty = 1,
    Tourist = 2,
}

public enum LoginType
{
    GooglePlayGames = 0,
    AppleGameCenter = 1,
    FaceBook = 2,
    Twitter = 3,
}

/// <summary>
/// PlatformLoginType shares values 0 to 3 with PlatformPurchaseType (Normal, GooglePlay,
/// AppleAppStore, QuickSDK) and adds Tourist, Twitter and FaceBook as 4 to 6.
/// </summary>
public enum PlatformLoginType
{
    Normal = 0,
    GooglePlay = 1,
    AppleAppStore = 2,
    QuickSDK = 3,
    Tourist = 4,
    Twitter = 5,
    FaceBook = 6,
}

public enum PlatformPurchaseType
{
    Normal = 0,
    GooglePlay = 1,
    AppleAppStore = 2,
    QuickSDK = 3,
}

public enum PointUIEnterType
{
    Normal = 0,
    BreakNet = 1,
    BattleBack = 2,
}

/// <summary>
/// PurchaseType has only 0 and 1, and its GooglePay is 0, whereas GooglePlay is 1 in
/// PlatformPurchaseType.
/// </summary>
public enum PurchaseType
{
    GooglePay = 0,
    ApplePay = 1,
}

public enum ScrollState
{
    Up = 0,
    Dwon = 1,
}

public enum SkillTriggerLimit
{
    Normal = 0,
    All = 1,
}

public enum Teams
{
    Red = 0,
    Blue = 1,
}

public enum UITextIDEnum
{
    /// <summary>
    /// Values are text IDs, not a sequence: two in the 78000s, then eleven consecutive values from
    /// 11022041 to 11022051.
    /// </summary>
    IllustrateCharacterDetailUI = 78005,
    CommonBuildRecord = 78093,
    CharacterDetailsUI = 11022041,
    DockBuildNumUI = 11022042,
    FormationTeamUI = 11022043,
    DockShipItemUI = 11022044,
    DockShipItemRepairUI = 11022045,
    IllustratedHandbookUI = 11022046,
    GuideTeamUI = 11022047,
    PVPFormationTeam = 11022048,
    WarehouseUI = 11022049,
    ReformUI = 11022050,
    BattleUI = 11022051,
}

public enum WeaponShowType
{
    All = 0,
    Gun = 1,
    Torpedo = 2,
    AA = 3,
    Fighter = 4,
}

public enum bl_Guidance
{
    Up = 0,
    Down = 1,
    Left = 2,
    Right = 3,
    LeftUp = 4,
    RightUp = 5,
    LeftDown = 6,
    RightDown = 7,
}
