/*
 * Declares a payment provider: Init, PurchaseProduct and SendToServerVeriication each take an
 * untyped object array, and buyCallBack is an action taking a bool, an int and a NetBase.
 */
using System;
using NetProto.Proto;

namespace Assets.Script.SDK.Purchase.Pay
{
    interface IPay
    {
        void Init(params object[] objs);

        void PurchaseProduct(params object[] objs);

        void SendToServerVeriication(params object[] objs);

        /// <summary>
        /// 购买回调 
        /// </summary>
        /// <value> 购买回调.</value>
        Action<bool,int, NetBase> buyCallBack { get; set; }
    }
}
