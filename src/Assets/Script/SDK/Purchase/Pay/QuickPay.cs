/*
 * Connects QuickSDK payments and the game server through the IPay interface. Init wires two server
 * message handlers and the SDK's success, failure and cancel handlers, so it must run before any
 * purchase result can arrive. A server recharge_rmb_notify is sent back as shop_order_notice_req.
 * The server's shop_order_notice_success_ack then raises the paid count and reports success
 * through buyCallBack. The SDK handlers only report a finished payment to SDKManager and pass an
 * unsuccessful result to buyCallBack.
 */
using System;
using System.Collections.Generic;
using Game.SDK;
using Game.SDK.Purchase;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using UnityEngine;

namespace Assets.Script.SDK.Purchase.Pay
{
    internal class QuickPay : IPay
    {
        private Action<bool, int, NetProto.Proto.NetBase> _buyCallBack;
        public Action<bool, int, NetProto.Proto.NetBase> buyCallBack
        {
            get { return _buyCallBack; }
            set { _buyCallBack = value; }
        }

        /// <summary>
        /// Shop configs keyed by int; GetShopConfigBuyProductID searches the values by gpId, not by
        /// key.
        /// </summary>
        private Dictionary<int, Game.Config.ShopConfig> payShopConfig = new Dictionary<int, Game.Config.ShopConfig>();

        public void Init(params object[] objs)
        {
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.recharge_rmb_notify, Generic_info_CalBack);
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.shop_order_notice_success_ack, Shop_oder_CalBack);
            QuickSdkManager.Instance.OnPaySuccessHandler = OnPaySuccessHandler;
            QuickSdkManager.Instance.OnPayFailedHandler = OnPayFailedHandler;
            QuickSdkManager.Instance.OnPayCancelHandler = OnPayCancelHandler;
        }

        public void PurchaseProduct(params object[] objs)
        {

        }
        public void SendToServerVeriication(params object[] objs)
        {
        }

        private object Generic_info_CalBack(byte[] data)
        {
            // The decoded notice becomes the body of the request, so the server receives the same
            // Generic_info it pushed.
            Generic_info info = NetProto.Proto.Generic_info.UnPack(new ByteArray(data));
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.shop_order_notice_req, info);
            return null;
        }

        private object Shop_oder_CalBack(byte[] data)
        {
            // The prepaid count rises before the callback runs, so a callback that reads
            // PrepaidNum already counts this order.
            Singleton<UserManager>.Instance.PrepaidNum++;
            shop_order_info info = NetProto.Proto.shop_order_info.UnPack(new ByteArray(data));
            if (buyCallBack != null)
            {
                buyCallBack(true, -1, info);
            }
            return null;
        }

        public void OnPaySuccessHandler(QuickPayResult result)
        {
            // The price sent to SDKManager comes from the shop config whose gpId matches the SDK
            // product id; if no config matches, nothing is reported.
            if (result.productID != string.Empty)
            {
                Game.Config.ShopConfig itemConfig = GetShopConfigBuyProductID(result.productID);
                if (itemConfig != null)
                {
                    SDKManager.Instance.PaySuccess(result.orderId, "ios", "CNY", (float)itemConfig.price);
                }
            }
            // Here buyCallBack gets false and code 5, the same values as a failure; a true result
            // reaches it only from Shop_oder_CalBack after the server round trip.
            if (buyCallBack != null)
            {
                buyCallBack(false, 5, null);
            }
        }

        public void OnPayFailedHandler(QuickPayResult result)
        {
            if (buyCallBack != null)
            {
                buyCallBack(false, 5, null);
            }
        }

        public void OnPayCancelHandler(QuickPayResult result)
        {
            if (buyCallBack != null)
            {
                buyCallBack(false, 4, null);
            }
        }

        /// <summary>
        /// Scans payShopConfig in enumeration order, comparing each gpId with the given id by
        /// ordinary string equality, and returns the first match or null.
        /// </summary>
        private Game.Config.ShopConfig GetShopConfigBuyProductID(string productID)
        {
            Dictionary<int, Game.Config.ShopConfig>.Enumerator etr = payShopConfig.GetEnumerator();
            while (etr.MoveNext())
            {
                string productId = string.Empty;
                KeyValuePair<int, Game.Config.ShopConfig> value = etr.Current;

                productId = value.Value.gpId;

                if (productId == productID)
                {
                    return etr.Current.Value;
                }
            }
            return null;
        }
    }
}
