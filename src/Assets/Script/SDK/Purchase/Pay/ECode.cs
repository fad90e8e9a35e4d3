namespace Assets.Script.SDK.Purchase.Pay
{
    /// <summary>
    /// Failure codes passed to a purchase callback. INVALID_PACKET_DATA is the server refusing the
    /// receipt of a fresh purchase; the App Store pay reports that case with the same code, 8.
    /// </summary>
    public enum ECode
    {
        INVALID_PACKET_DATA = 8,
    }
}
