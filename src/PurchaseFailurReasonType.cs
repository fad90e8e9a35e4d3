/// <summary>
/// Error codes handed to the buy callback of GamePurchaseManager.PurchaseProduct. They are ints
/// (the callback's err is an int switched on), numbered like PurchaseFailError: QuickPay reports
/// 4 for a cancel and 5 for a failed payment, the store pays report 8 for a failed verification.
/// </summary>
public static class PurchaseFailurReasonType
{
    public const int Failed = (int)PurchaseFailError.PurchasingUnavailable;
    public const int CancelByUser = (int)PurchaseFailError.UserCancelled;
    public const int FailedPaymentInvalid = (int)PurchaseFailError.PaymentDeclined;
    public const int FailedUnknowReason = (int)PurchaseFailError.Unknown;
    public const int FailedServerVerifyFailure = (int)PurchaseFailError.VerificationFailed;
}
