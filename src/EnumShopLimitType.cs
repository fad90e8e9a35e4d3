/// <summary>
/// ShopConfig.limitType. ShopUI hides the limit line for 0, labels 1 "限购次数" and 2 "每日限购次数".
/// </summary>
public enum EnumShopLimitType
{
    NoLimit = 0,
    LimitNum = 1,
    LimitDay = 2,
    LimitWeek = 3,
}
