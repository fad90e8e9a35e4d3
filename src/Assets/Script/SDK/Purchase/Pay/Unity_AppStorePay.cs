/*
 * Runs App Store purchases through PurchaseManager and confirms each receipt with the game server.
 * Unconfirmed purchases are kept in PlayerPrefs so they can be retried. A store success gets the
 * shop id chosen in PurchaseProduct, is saved, and is then sent as recharge_verify_req; the
 * server's success or failure ack removes or retries the record. UpdateVerification takes the
 * first saved purchase as currentVerification and resends it after a delay looked up by its
 * verificationNum. Acks for that pending transaction update local items and shop counts, while
 * acks for other transactions go to buyCallBack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.SDK.Purchase;
using Assets.Script.SDK.Purchase.Pay;
using Game.Config;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using UnityEngine;
using NetProto.Dispatcher;


namespace Assets.Script.SDK.Purchase.Pay
{
    internal class Unity_AppStorePay : MonoBehaviour, IPay
    {
        /// <summary>
        /// Sent as the third receipt parameter in every verification request.
        /// </summary>
        private const string _ios_public_key = "YOUR_IOS_SHARED_SECRET";
        /// <summary>
        /// Suffix of the PlayerPrefs key, so each player id has its own list of pending purchases;
        /// GamePurchaseManager.LoginVerification sets it.
        /// </summary>
        public string _playerId = string.Empty;
        /// <summary>
        /// A failure ack whose retry count reaches this value removes the purchase from the saved
        /// list.
        /// </summary>
        private const int _MaxVerificationNum = 5;
        /// <summary>
        /// Transaction id now being retried from the saved list; acks whose first parameter matches
        /// it take the retry branches.
        /// </summary>
        private string currentVerification;
        /// <summary>
        /// Seconds to wait before a retry, indexed by verificationNum; a count of 2 waits 20
        /// seconds, and counts must stay within 0 to 5.
        /// </summary>
        private int[] _VerificationTime = { 0, 10, 20, 100, 200, 300 };
        private ProductInfos _purchaseInfos;

        private Action<bool, int, NetBase> _buyCallBack;
        public Action<bool, int, NetBase> buyCallBack
        {
            get { return _buyCallBack; }
            set { _buyCallBack = value; }
        }

        /// <summary>
        /// Each read reloads the list from PlayerPrefs and replaces _purchaseInfos, so code that
        /// edits the list must save _purchaseInfos before the next read.
        /// </summary>
        private ProductInfos PurchaseInfos
        {
            get
            {
                GetUnverifiedProduct();
                return _purchaseInfos;
            }
        }

        #region 变量
        private const string playerPrefs_buyProduct = "buyProduct";
        static IPay _instance;
        private int currentBuyShipID;
        /// <summary>
        /// Created lazily on a GameObject that survives scene loads, because the retry delay uses
        /// StartCoroutine, which needs a live MonoBehaviour.
        /// </summary>
        public static IPay Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject gameobj = new GameObject("Unity_AppStorePay");
                    _instance = gameobj.AddComponent<Unity_AppStorePay>() as Unity_AppStorePay;
                    DontDestroyOnLoad(gameobj);
                }
                return _instance;
            }
        }
        #endregion
        /// <summary>
        /// 初始化支付SDK
        /// </summary>
        public void Init(params object[] objs)
        {
            // objs[0] must be the List<Commodity> built by GamePurchaseManager; store results come
            // back through BuySuccessCallback and BuyuFailCallback.
            PurchaseManager.Intance.InitPurchas(PurchaseType.ApplePay, (List<Commodity>)objs[0], BuySuccessCallback, BuyuFailCallback);

            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.recharge_verify_success_ack, server_BuySuccess_CalBack);
            NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.recharge_verify_failed_ack, server_BuyFail_CalBack);
        }
        /// <summary>
        /// 购买产品
        /// </summary>
        public void PurchaseProduct(params object[] objs)
        {
            // Only one shop id is held, so BuySuccessCallback puts the most recently requested
            // shop id on whichever store success arrives next.
            currentBuyShipID = (int)objs[0];
            PurchaseManager.Intance.BuyProduct((string)objs[1]);
        }
        /// <summary>
        /// 发送验证
        /// </summary>
        public void SendToServerVeriication(params object[] objs)
        {
            // paraminfo carries the transaction id, the receipt, the _ios_public_key constant and
            // the shop id as text; both ack handlers compare the ack's first parameter with
            // currentVerification.
            NetProto.Proto.verify_recharge proto = new verify_recharge();
            proto.shopid = (uint)((ProductInfo)objs[0]).shopID;
            proto.paraminfo = new string[4];
            proto.paraminfo[0] = ((ProductInfo)objs[0]).transactionID;
            proto.paraminfo[1] = ((ProductInfo)objs[0]).transactionReceipt;
            proto.paraminfo[2] = _ios_public_key;
            proto.paraminfo[3] = ((ProductInfo)objs[0]).shopID.ToString();
            NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.recharge_verify_req, proto);
        }

        // 支付成功
        private object server_BuySuccess_CalBack(byte[] data)
        {
            verify_recharge_success_info info = NetProto.Proto.verify_recharge_success_info.UnPack(new NetProto.Proto.ByteArray(data));
            // A match means the ack answers the saved purchase being retried. The record is
            // removed, the next saved purchase is started, and items and shop purchase counts are
            // updated locally.
            if (currentVerification != string.Empty && currentVerification == info.paraminfo[0])
            {
                RemoveProductInfoByTransactionID(currentVerification);
                currentVerification = string.Empty;
                UpdateVerification();
                Singleton<UserManager>.Instance.ChangeItemInfo(info.itemchange);

                string[] paramList = info.paraminfo;
                if (paramList != null && paramList.Length > 0)
                {
                    // Reads the last parameter as the shop id, the slot where
                    // SendToServerVeriication puts it; uint.Parse throws if that text is not a
                    // number.
                    uint shopId = uint.Parse(paramList[paramList.Length - 1]);//商店ID
                    Debug.LogError("shopId=" + shopId);
                    shop_info shopInfo = new shop_info();
                    shopInfo.id = shopId;
                    shopInfo.num = Singleton<UserManager>.Instance.GetHasBuyTime(shopId) + 1;
                    Singleton<UserManager>.Instance.AddShopData(shopInfo);
                }
            }
            else
            {
                // An ack for a live purchase removes its saved record and passes true and the
                // decoded info to the caller's callback.
                RemoveProductInfoByTransactionID(info.paraminfo[0]);
                Singleton<UserManager>.Instance.PrepaidNum++;
                if (_buyCallBack != null)
                {
                    _buyCallBack(true, -1, info);
                }
            }
            return null;
        }
        private object server_BuyFail_CalBack(byte[] data)
        {
            verify_recharge_fail_info info = NetProto.Proto.verify_recharge_fail_info.UnPack(new NetProto.Proto.ByteArray(data));
            if (currentVerification != string.Empty && currentVerification == info.paraminfo[0])//当前验证的交易
            {
                // Any value other than -1 becomes the purchase's retry count. At 5 or more the
                // purchase is dropped and currentVerification cleared; otherwise
                // UpdateVerification retries from the saved list.
                if (info.orderFailureVerifyTimes != -1)
                {
                    ProductInfo productInfo = PurchaseInfos.GetProdutByTransactionID(currentVerification);
                    productInfo.verificationNum = info.orderFailureVerifyTimes;
                    if (productInfo.verificationNum >= _MaxVerificationNum)
                    {
                        RemoveProductInfoByTransactionID(currentVerification);
                        currentVerification = string.Empty;
                    }
                    UpdateVerification();
                }
                else//已经验证成功 正常支付
                {
                    RemoveProductInfoByTransactionID(currentVerification);
                    currentVerification = string.Empty;
                    UpdateVerification();
                }

            }
            else//不是本地保存
            {
                // A failure ack for any transaction other than currentVerification goes to the
                // callback with code 8 and the decoded info.
                if (_buyCallBack != null)
                {
                    _buyCallBack(false, 8, info);
                }
            }

            return null;

        }

        private void BuySuccessCallback(ProductInfo info)
        {
            // The record is saved before the request goes out, so it stays in PlayerPrefs for
            // UpdateVerification until an ack removes it.
            info.shopID = currentBuyShipID;
            AddProductInfo(info);
            SendToServerVeriication(info);
        }

        private void BuyuFailCallback(ProductInfo info, int Reason)
        {
            if (_buyCallBack != null)
            {
                _buyCallBack(false, info.error, null);
            }
        }

        public void UpdateVerification()
        {
            // An empty saved list leaves currentVerification unchanged and starts nothing.
            ProductInfo currenInfo = PurchaseInfos.GetFirstProduct();
            if (currenInfo != null)
            {
                currentVerification = currenInfo.transactionID;
                StartCoroutine(WiteToVerification(currentVerification));

            }
        }
        private IEnumerator WiteToVerification(string transactionID)
        {
            ProductInfo info = PurchaseInfos.GetProdutByTransactionID(transactionID);
            // Example: a verificationNum of 3 waits 100 seconds before the same receipt is sent
            // again.
            yield return new WaitForSeconds(_VerificationTime[info.verificationNum]);
            SendToServerVeriication(info);
        }

        private void GetUnverifiedProduct()
        {
            string cache = PlayerPrefs.GetString(playerPrefs_buyProduct + "_" + _playerId);
            if (cache != string.Empty)
            {
                _purchaseInfos = JsonUtility.FromJson<ProductInfos>(PlayerPrefs.GetString(playerPrefs_buyProduct + "_" + _playerId));
            }
            else
            {
                _purchaseInfos = new ProductInfos();
            }

        }
        private void AddProductInfo(ProductInfo info)
        {
            // Reading PurchaseInfos first reloads _purchaseInfos, so the save below writes the
            // same list that AddInfo just changed.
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
            PlayerPrefs.SetString(playerPrefs_buyProduct + "_" + _playerId, JsonUtility.ToJson(info));
        }
    }
}
