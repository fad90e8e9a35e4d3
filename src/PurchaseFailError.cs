/// <summary>
/// 购买失败枚举
/// </summary>
public enum PurchaseFailError
{
    //购买不可用 
    PurchasingUnavailable = 0,
    // 已存在等待购买  
    ExistingPurchasePending,
    // 产品不可用    
    ProductUnavailable,
    // 签名无效   
    SignatureInvalid,
    // 用户取消   
    UserCancelled,
    // 支付拒绝  
    PaymentDeclined,
    // 重复交易   
    DuplicateTransaction,
    //未知  
    Unknown,
    //验证失败  
    VerificationFailed,
    // 初始化失败
    InitializationFailed,
}
