// Stand-in for the TalkingData game analytics SDK: TalkingDataGA, TDGAAccount, TDGAVirtualCurrency, TDGAMission, TDGAItem. Accepts every call and sends nothing.
using System;
using System.Collections.Generic;

public static class TalkingDataGA
{
    public static void OnStart(string appId, string channelId)
    {
    }

    public static void OnEvent(string actionId, Dictionary<string, object> parameters)
    {
    }
}

/// <summary>
/// The account object the game keeps after SetAccount; its setters keep nothing and send nothing.
/// The account type and gender are the game's own enums, so they are taken as System.Enum.
/// </summary>
public class TDGAAccount
{
    private TDGAAccount()
    {
    }

    public static TDGAAccount SetAccount(string accountId)
    {
        return new TDGAAccount();
    }

    public void SetAccountName(string accountName)
    {
    }

    public void SetAccountType(Enum type)
    {
    }

    public void SetAge(int age)
    {
    }

    public void SetGameServer(string gameServer)
    {
    }

    public void SetGender(Enum type)
    {
    }

    public void SetLevel(int level)
    {
    }
}

public static class TDGAVirtualCurrency
{
    public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
    {
    }

    public static void OnChargeSuccess(string orderId)
    {
    }
}

public static class TDGAMission
{
    public static void OnBegin(string missionId)
    {
    }

    public static void OnCompleted(string missionId)
    {
    }

    public static void OnFailed(string missionId, string failedCause)
    {
    }
}

public static class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
    }

    public static void OnUse(string item, int itemNumber)
    {
    }
}
