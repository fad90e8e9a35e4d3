/*
 * Static wrapper that forwards game analytics to the TalkingData SDK, covering start-up, virtual
 * currency charges, custom events, mission progress, item purchase and use, and account
 * attributes. All account setters share one static TDGAAccount, so SetAccount has to run first; a
 * setter called before that is silently skipped. Charge tracking is a two-step pair, with
 * OnChargeRequest and OnChargeSuccess tied by the product's transaction ID.
 */
namespace Game.SDK.Analyse
{
    using Game.SDK.Purchase;
    using NetProto;
    using NetProto.Api;
    using System.Collections.Generic;

    public class AnalyseManager
    {
        /// <summary>
        /// Set only by SetAccount and read by every account setter below; null until SetAccount
        /// runs.
        /// </summary>
        private static TDGAAccount mAccount;

        public static void Init(string[] strArray = null)
        {
            TalkingDataGA.OnStart("YOUR_TALKINGDATA_APP_ID", "TapTap");
        }

        public static void OnChargeRequest(IAPProduct product)
        {
            // The price is cast to double for the SDK, and the virtual currency amount is always
            // passed as 0.0.
            TDGAVirtualCurrency.OnChargeRequest(product.TransactionID, product.ProductID, (double) product.LocalizedPrice, product.IsoCurrencyCode, 0.0, product.PaymentType);
        }

        public static void OnChargeSuccess(IAPProduct product)
        {
            // Only the transaction ID is passed, the same key OnChargeRequest reported for this
            // product, which links the two records.
            TDGAVirtualCurrency.OnChargeSuccess(product.TransactionID);
        }

        public static void OnEvent(string actionId, Dictionary<string, object> parameters = null)
        {
            TalkingDataGA.OnEvent(actionId, parameters);
        }

        public static void OnMissionBegin(string missionId)
        {
            TDGAMission.OnBegin(missionId);
        }

        public static void OnMissionCompleted(string missionId)
        {
            TDGAMission.OnCompleted(missionId);
        }

        public static void OnMissionFailed(string missionId, string failedCause)
        {
            TDGAMission.OnFailed(missionId, failedCause);
        }

        public static void OnPurchase(string item, int itemNumber, uint priceInVirtualCurrency)
        {
            TDGAItem.OnPurchase(item, itemNumber, priceInVirtualCurrency);
        }

        public static void OnUse(string item, int itemNumber)
        {
            TDGAItem.OnUse(item, itemNumber);
        }

        public static void SetAccount(string accountId)
        {
            // Replaces the stored account on each call, so later setters apply only to the newest
            // account.
            mAccount = TDGAAccount.SetAccount(accountId);
        }

        public static void SetAccountName(string accountName)
        {
            if (mAccount != null)
            {
                mAccount.SetAccountName(accountName);
            }
        }

        public static void SetAccountType(AccountType type)
        {
            if (mAccount != null)
            {
                mAccount.SetAccountType(type);
            }
        }

        public static void SetAge(int age)
        {
            if (mAccount != null)
            {
                mAccount.SetAge(age);
            }
        }

        public static void SetGameServer(string gameServer)
        {
            if (mAccount != null)
            {
                mAccount.SetGameServer(gameServer);
            }
        }

        public static void SetGender(Gender type)
        {
            if (mAccount != null)
            {
                mAccount.SetGender(type);
            }
        }

        public static void SetLevel(int level)
        {
            if (mAccount != null)
            {
                mAccount.SetLevel(level);
            }
        }
    }
}
