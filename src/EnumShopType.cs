/// <summary>
/// ShopConfig.sortType, which is also the shop tab index in ShopUI.
/// </summary>
public enum EnumShopType
{
    /// <summary>
    /// Tab 1: paid with money; the month card (uiType 1) is sorted in this tab.
    /// </summary>
    Diamond = 1,
    /// <summary>
    /// Tab 3: function items that raise a capacity (ShopUI checks sortType 3 for the cap).
    /// </summary>
    Function = 3,
    /// <summary>
    /// Tab 4: skins, where the sold-out mark means "owned".
    /// </summary>
    Skin = 4,
}
