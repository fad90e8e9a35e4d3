/*
 * Runs Google Play purchases and their server-side verification. Init wires PurchaseManager's
 * success and failure callbacks and two network ack handlers. A successful store purchase is
 * stamped with the pending shop id, saved as JSON in PlayerPrefs under a per-player key, and its
 * receipt fields are sent to the server. Acks whose first parameter matches currentVerification
 * belong to the stored-purchase retry queue driven by UpdateVerification and a delay coroutine;
 * any other ack is treated as a live purchase and reported through buyCallBack.
 */
using Game.Event;
using NetProto;
using NetProto.Api;
using UnityEngine;
using NetProto.Proto;
using System;
using System.Collections.Generic;
using System.Collections;

namespace Assets.Script.SDK.Purchase.Pay
{
    class Unity_GooglePay : MonoBehaviour, IPay
    {
        public string _playerId="";
        public Action<bool, int, NetBase> buyCallBack
        {
            get
            {
                return _buyCallBack;
            }
            set
            {
                _buyCallBack = value;
            }
        }

        private const string _client_id = "YOUR_GOOGLE_CLIENT_ID"; //google transmit client_id  
        private const string _client_secret = "YOUR_GOOGLE_CLIENT_SECRET";	//google transmit client_secret
        private const string _refresh_token = "YOUR_GOOGLE_REFRESH_TOKEN"; //google transmit refresh_token
        /// <summary>
        /// Retry cap: a stored purchase whose failure count reaches this value is dropped from the
        /// queue.
        /// </summary>
        private const int _MaxVerificationNum = 5;

        /// <summary>
        /// Transaction ID of the stored purchase currently being re-verified; cleared to empty when
        /// that entry leaves the queue.
        /// </summary>
        private string currentVerification;
        private ProductInfos _purchaseInfos;
        private Action<bool, int, NetBase> _buyCallBack;
        /// <summary>
        /// Delay in seconds before a retry, indexed by the entry's verificationNum; for example
        /// count 2 waits 20 seconds. Six entries cover counts 0 through 5.
        /// </summary>
        private int[] _VerificationTime = new int[] { 0, 10, 20, 100, 200, 300 };
        #region consts
        private const string playerPrefs_buyProduct = "buyProduct";
        #endregion

        #region attribute
        private static IPay _instance;
        private int currentBuyShipID;
        /// <summary>
        /// Every read reloads the list from PlayerPrefs and replaces _purchaseInfos, so callers
        /// that mutate the returned object and then save _purchaseInfos write back that same fresh
        /// instance.
        /// </summary>
        private ProductInfos PurchaseInfos
        {
            get
            {
                GetUnverifiedProduct();
                return _purchaseInfos;
            }
        }
        #endregion

        #region static func
        /// <summary>
        /// Created lazily on a new GameObject because a MonoBehaviour needs a host object, and
        /// StartCoroutine needs a live component; DontDestroyOnLoad keeps retries running across
        /// scene loads.
        /// </summary>
        public static IPay Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject obj = new GameObject("Unity_GooglePay");
                    _instance = obj.AddComponent<Unity_GooglePay>();
                    DontDestroyOnLoad(obj);
                }
                return _instance;
            }
        }
        #endregion

        #region func
        /// <summary>
        /// objs[0] must be the List&lt;Commodity&gt; handed to PurchaseManager; the cast throws on
        /// anything else.
        /// </summary>
        public void Init(params object[] objs)
        {
            PurchaseManager.Intance.InitPurchas(
                PurchaseType.GooglePay,
                (List<Commodity>)objs[0],
                BuySuccessCallback,
                BuyuFailCallback);

            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.recharge_verify_success_ack, new NetProto.Dispatcher.MsgHandler(server_BuySuccess_CalBack));
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.recharge_verify_failed_ack, new NetProto.Dispatcher.MsgHandler(server_BuyFail_CalBack));

        }
        #endregion
        /// <summary>
        /// objs[0] is the shop id and objs[1] the store product id. Only one shop id is held, so a
        /// second purchase started before the first completes replaces it.
        /// </summary>
        public void PurchaseProduct(params object[] objs)
        {
            currentBuyShipID = (int)objs[0];
            PurchaseManager.Intance.BuyProduct((string)objs[1]);
        }

        /// <summary>
        /// The receipt is unpacked in three JSON layers: the outer object gives TransactionID and
        /// Payload, Payload holds a "json" string, and that string gives purchaseToken and
        /// productId. The order ID goes first in paraminfo because both ack handlers match on
        /// paraminfo[0], and the shop id goes last, where the success handler reads it.
        /// </summary>
        public void SendToServerVeriication(params object[] objs)
        {
            Hashtable table = (Hashtable)MiniJSON.jsonDecode(((ProductInfo)objs[0]).receipt);
            string orderId = (string)table["TransactionID"];
            Hashtable table1 = (Hashtable)MiniJSON.jsonDecode((string)table["Payload"]);
            Hashtable table2 = (Hashtable)MiniJSON.jsonDecode((string)table1["json"]);
            string token = (string)table2["purchaseToken"];
            string productID = (string)table2["productId"];
            verify_recharge data = new verify_recharge();
            data.shopid = (uint)((ProductInfo)objs[0]).shopID;
            data.paraminfo = new string[7] {
                orderId,
                productID,
                token,
                _client_id,
                _client_secret,
                _refresh_token,
                ((ProductInfo)objs[0]).shopID.ToString()
            };
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.recharge_verify_req, data);
        }
        
		//服务器验证成功

        private object server_BuySuccess_CalBack(byte[] data)
        {
            verify_recharge_success_info buyData = verify_recharge_success_info.UnPack(new ByteArray(data));
            // A match means this ack answers a queued retry: the entry is removed, the queue
            // advances, and item and shop-purchase data are applied here instead of through the
            // callback.
            if (currentVerification != string.Empty && currentVerification == buyData.paraminfo[0])
            {
                RemoveProductInfoByTransactionID(currentVerification);
                currentVerification = string.Empty;
                UpdateVerification();
                Singleton<UserManager>.Instance.ChangeItemInfo(buyData.itemchange);
                var paraminfo = buyData.paraminfo;
                if (paraminfo != null && paraminfo.Length > 0)
                {
                    // Reads the last parameter as the shop id and adds one to that shop's purchase
                    // count.
                    var shopId = uint.Parse(paraminfo[paraminfo.Length-1]);
                    Debug.LogError("shopId="+shopId);
                    shop_info info = new shop_info();
                    info.id = shopId;
                    info.num = Singleton<UserManager>.Instance.GetHasBuyTime(shopId) + 1;
                    Singleton<UserManager>.Instance.AddShopData(info);
                }
            }
            else
            {
                // Live purchase: the stored record is removed, the prepaid counter goes up, and
                // the caller is told the purchase succeeded, with -1 as the code.
                RemoveProductInfoByTransactionID(buyData.paraminfo[0]);
                Singleton<UserManager>.Instance.PrepaidNum += 1;
                if (_buyCallBack != null)
                {
                    _buyCallBack(true, -1, buyData);
                }
            }
            return null;
        }
        //服务器验证失败
        private object server_BuyFail_CalBack(byte[] data)
        {
            verify_recharge_fail_info buyData = verify_recharge_fail_info.UnPack(new ByteArray(data));
            if (currentVerification != string.Empty && currentVerification == buyData.paraminfo[0])
            {
                // -1 makes the server's verdict final and drops the entry; any other value becomes
                // the entry's failure count, and the entry is dropped once that count reaches the
                // cap. Either way UpdateVerification moves on to whatever entry is now first.
                if (buyData.orderFailureVerifyTimes != -1)
                {
                    ProductInfo info = PurchaseInfos.GetProdutByTransactionID(currentVerification);
                    info.verificationNum = buyData.orderFailureVerifyTimes;
                    if (info.verificationNum >= _MaxVerificationNum)
                    {
                        RemoveProductInfoByTransactionID(currentVerification);
                        currentVerification = string.Empty;
                    }
                    UpdateVerification();
                }
                else
                {
                    RemoveProductInfoByTransactionID(currentVerification);
                    currentVerification = string.Empty;
                    UpdateVerification();
                }
            }
            else
            {
                if (_buyCallBack != null)
                {
                    // A live purchase that fails verification is reported with
                    // INVALID_PACKET_DATA; its stored record stays in the queue for later retries.
                    _buyCallBack(false, (int)ECode.INVALID_PACKET_DATA, buyData);
                }
            }
            return null;
        }
        //购买成功服务器验证
        private void BuySuccessCallback(ProductInfo info)
        {
            // The purchase is saved before the request goes out, so it survives a lost ack or an
            // app restart and can be retried from the queue.
            info.shopID = currentBuyShipID;
            AddProductInfo(info);
            SendToServerVeriication(info);
        }

        private void BuyuFailCallback(ProductInfo info, int Reason)
        {
            if (_buyCallBack != null)
            {
                // Reports the store's error code from info, with no ack data.
                _buyCallBack(false, info.error, null);
            }

        }
        /// <summary>
        /// Does nothing when the queue is empty. Otherwise it marks the first stored entry as
        /// current and schedules its retry.
        /// </summary>
        public void UpdateVerification()
        {
            ProductInfo info = PurchaseInfos.GetFirstProduct();
            if (info != null)
            {
                currentVerification = info.transactionID;
                StartCoroutine(WiteToVerification(currentVerification));
            }
        }

        IEnumerator WiteToVerification(string transactionID)
        {
            ProductInfo info = PurchaseInfos.GetProdutByTransactionID(transactionID);
            // For example, an entry with count 0 is resent on the next frame, and one with count 3
            // waits 100 seconds.
            yield return new WaitForSeconds(_VerificationTime[info.verificationNum]);
            SendToServerVeriication(info);
        }

        /// <summary>
        /// PlayerPrefs.GetString returns an empty string for a missing key, which yields a new
        /// empty list. _playerId must be set before first use so that each player reads their own
        /// key.
        /// </summary>
        private void GetUnverifiedProduct()
        {
            string info = PlayerPrefs.GetString("buyProduct_" + _playerId);
            if (info != string.Empty)
            {
                _purchaseInfos = JsonUtility.FromJson<ProductInfos>(PlayerPrefs.GetString("buyProduct_" + _playerId));
            }
            else
            {
                _purchaseInfos = new ProductInfos();
            }
        }

        private void AddProductInfo(ProductInfo info)
        {
            PurchaseInfos.AddInfo(info);
            SaveProductInfo(_purchaseInfos);
        }

        private void RemoveProductInfoByTransactionID(string TransactionID)
        {
            PurchaseInfos.RemoveInfoByTransactionID(TransactionID);
            SaveProductInfo(_purchaseInfos);
        }

        private void SaveProductInfo(ProductInfos info)
        {
            PlayerPrefs.SetString("buyProduct_" + _playerId, JsonUtility.ToJson(info));
        }
    }
}
