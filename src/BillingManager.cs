/*
 * Wraps an in-app purchase plugin for buying shop items and restoring earlier purchases on iOS
 * StoreKit. Initialize connects the billing service once, and purchases require that connection.
 * StartPurchase stores the item and its callbacks. For a no-ads item it first runs a restore in
 * no-ad mode and only buys if nothing was restored. OnTransactionComplete collects restored gold
 * or a no-ads entitlement into shared fields. OnRestoreComplete applies these and saves to the
 * cloud when connected. EndCloudSave shows the result dialog and resets the counters.
 */
using System;
using UnityEngine;

public class BillingManager : MonoBehaviour
{
    private static BillingManager _instance;
    public static BillingManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = (BillingManager)FindObjectOfType(typeof(BillingManager));

                if (!_instance)
                {
                    GameObject container = new GameObject("BillingManager");
                    _instance = (BillingManager)container.AddComponent(typeof(BillingManager));
                    DontDestroyOnLoad(container);
                }
            }

            return _instance;
        }
    }
    /// <summary>
    /// State for the one purchase in flight. A new StartPurchase overwrites it, and it is cleared
    /// when a purchase result or a confirmed no-ad restore ends the flow.
    /// </summary>
    private ShopData purchaseShopData;
    private System.Action successCallback;
    private System.Action failCallback;
    private System.Action cancelCallback;
    /// <summary>
    /// Restore bookkeeping: restoreGoldSum accumulates gold from restored items, and isRestored
    /// marks that any matching item came back. isRecoveryStart and isRecoveryStartNoAd select the
    /// gold or the no-ad restore mode, and at most one is true at a time.
    /// </summary>
    private int restoreGoldSum = 0;
    private bool isNoAdPurchaseStart;
    private bool isRestored = false;
    private bool isInitialized = false;
    private bool isRecoveryStart = false;
    private bool isRecoveryStartNoAd = false;
    private bool isRecoveryNoAdPurchased = false;
    /// <summary>
    /// isInitialized becomes true only on a successful connection, so calling this again after a
    /// failed connect tries to connect again.
    /// </summary>
    public void Initialize()
    {
        if (isInitialized)
        {
            return;

        }
        isInitialized = false;
        isRestored = false;
        UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;
        UM_InAppPurchaseManager.Client.Connect();
    }
    /// <summary>
    /// Billing 초기화 Callback
    /// </summary>
    /// <param name="result"></param>
    private void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        // The handler removes itself so that a later Connect does not run it twice.
        UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;

        if (result.isSuccess)
        {
            isInitialized = true;
            Debug.Log("Billing Connected");
            ISN_Logger.Log("Billing Connected");
        }
        else
        {
            // 초기화 실패시 메시지가 팝업됨으로 가볍게 여기서 Billing 초기화 다시 하지 않아도됨
            isInitialized = false;
            Debug.Log("Billing Failed to connect");
            ISN_Logger.Log("Billing Failed to connect");
        }
    }
    /// <summary>
    /// 아이템 결제 시작해줌
    /// </summary>
    /// <param name="purchaseShopData"></param>
    public void StartPurchase(ShopData purchaseShopData, System.Action successCallback, System.Action failCallback, System.Action cancelCallback, bool isNoAd = false)
    {
        this.purchaseShopData = purchaseShopData;
        this.successCallback = successCallback;
        this.failCallback = failCallback;
        this.cancelCallback = cancelCallback;
        isNoAdPurchaseStart = isNoAd;
        if (isNoAdPurchaseStart)
        {
            OnRestoringPurchases(isNoAdPurchaseStart);
        }
        else
        {
            StartPurchase(purchaseShopData.itemId);
        }
    }
    private void StartPurchase(string productID)
    {
        // Subscribed per purchase and removed in the handler, so each purchase result is handled
        // once.
        UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;
        UM_InAppPurchaseManager.Client.Purchase(productID);
    }
    /// <summary>
    /// 아이템 결제 완성시 Callback
    /// </summary>
    /// <param name="result"></param>
    private void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        // Exactly one of the three callbacks runs, chosen by success, error code 2 or any other
        // failure. All three are then cleared, but only when the chosen one was set.
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;
        // 아이템 획득 성공시
        if (result.isSuccess)
        {
            if (successCallback != null)
            {
                // Product details come from the plugin's product list by the stored item ID and
                // are forwarded to ExtraSDKManager before the success callback runs. The receipt
                // is read but not included in that forwarded call.
                string transactionID = result.IOS_PurchaseInfo.Receipt;
                string currencyType = string.Empty;
                string itemId = purchaseShopData.itemId;
                string itemName = UM_InAppPurchaseManager.GetProductById(purchaseShopData.itemId).DisplayName.Replace(" ", string.Empty);
                double price = double.Parse(UM_InAppPurchaseManager.GetProductById(purchaseShopData.itemId).ActualPrice);
                int quantity = 1;
                string currency = UM_InAppPurchaseManager.GetProductById(purchaseShopData.itemId).CurrencyCode;
                string receipt = string.Empty;

                ExtraSDKManager.Instance.Purchase(currencyType, itemId, itemName, price, quantity, currency, receipt); 
                successCallback();
                successCallback = null;
                failCallback = null;
                cancelCallback = null;
            }
        }
        else if (result.IOS_PurchaseInfo.Error.Code == 2)
        {
            if (cancelCallback != null)
            {
                cancelCallback();
                successCallback = null;
                failCallback = null;
                cancelCallback = null;
            }
        }
        else
        {
            if (failCallback != null)
            {
                failCallback();
                successCallback = null;
                failCallback = null;
                cancelCallback = null;
            }
        }
        // Cleared on every result, so a later restore must not depend on it unless StartPurchase
        // sets it again.
        purchaseShopData = null;
    }
    /// <summary>
    /// Returns without doing anything if billing is not connected or a restore is already running.
    /// Otherwise it resets the counters, shows the loading panel and starts a StoreKit restore in
    /// either no-ad mode or gold mode.
    /// </summary>
    public void OnRestoringPurchases(bool isNoAd = false)
    {
        if (!isInitialized || isRecoveryStart || isRecoveryStartNoAd)
            return;
        ISN_Logger.Log("OnRestoringPurchases : NoAdCheck : " + isNoAd);
        restoreGoldSum = 0;
        isRestored = false;
        isRecoveryNoAdPurchased = false;
        Common.InGmaeManager.loadingTopPanel.SetActive(true);
        if (isNoAd)
        {
            isRecoveryStart = false;
            isRecoveryStartNoAd = true;
        }
        else
        {
            isRecoveryStart = true;
            isRecoveryStartNoAd = false;
        }
        // Both handlers are removed in OnRestoreComplete, so each restore adds and removes them
        // once.
        IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
        IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;
        IOSInAppPurchaseManager.Instance.RestorePurchases();
    }
    /// <summary>
    /// Runs after StoreKit has delivered the restored transactions. The mode flags are cleared
    /// first, so another restore can start.
    /// </summary>
    private void OnRestoreComplete(IOSStoreKitRestoreResult res)
    {
        IOSInAppPurchaseManager.OnRestoreComplete -= OnRestoreComplete;
        IOSInAppPurchaseManager.OnTransactionComplete -= OnTransactionComplete;
        isRecoveryStart = false;
        isRecoveryStartNoAd = false;
        // When nothing was restored in gold mode it just hides the panel and stops. In no-ad
        // purchase mode it goes on to the real purchase and does not return, so it also passes
        // through the cloud-save step below with no gold or no-ad to apply.
        if (!isRestored)
        {
            Common.InGmaeManager.loadingTopPanel.SetActive(false);
            if (isNoAdPurchaseStart)
            {
                StartPurchase(purchaseShopData.itemId);
                isNoAdPurchaseStart = false;
            }
            else
            {
                return;
            }
        }

        // 골드 지급
        if (restoreGoldSum > 0)
        {
            // restoreGoldSum is handed to SetUserCoin in one call after all transactions have been
            // counted.
            UserInfoManager.GetInstance().SetUserCoin(restoreGoldSum);
        }
        if (isRecoveryNoAdPurchased)
        {
            UserInfoManager.GetInstance().SetNoAdPurchased();
            AdMobMediationManager.Instance.DestroyBanner();
            Common.InGmaeManager.shopGroups.GetComponent<ShopPopupManager>().UpdateNoAdItemObject();
        }
        // 구글플레이 아이폰 게임서비스에 연결되어있어야지만 클라우드 세이브
        if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            // The string names the method on this GameObject that the save manager is given, so
            // EndCloudSave runs after the save. With no game-service connection it is called
            // directly with an empty description.
            GameCloudSaveManager.Instance.SaveToCloud(gameObject, "EndCloudSave", true);
        }
        else
        {
            EndCloudSave(string.Empty);
        }

        if (res.IsSucceeded)
        {
            ISN_Logger.Log("Success Restore Compleated");
        }
        else
        {
            ISN_Logger.Log("Error: " + res.Error.Code + " , " + res.Error.Message);
        }
    }

    /// <summary>
    /// Called once per transaction during a restore; it only updates the counters, and
    /// OnRestoreComplete acts on them. The loops stop at the first shop item whose ID matches the
    /// transaction.
    /// </summary>
    private void OnTransactionComplete(IOSStoreKitResult result)
    {
        ISN_Logger.Log("OnTransactionComplete: " + result.ProductIdentifier);
        ISN_Logger.Log("OnTransactionComplete: state: " + result.State);
        switch (result.State)
        {
            case InAppPurchaseState.Purchased:
                // In no-ad mode, a Purchased or Restored transaction counts only if it matches a
                // _NoAd item and the user does not already own no-ads.
                if (isRecoveryStart == false && isRecoveryStartNoAd)
                {
                    foreach (ShopData shopData in GameDataManager.GetInstance().shopDatase.Values)
                    {
                        if (shopData.itemId == result.ProductIdentifier)
                        {
                            if (shopData.type == ShopData.ChargeType._NoAd && UserInfoManager.GetInstance().isNoAdPurchased == false)
                            {
                                isRestored = true;
                                isRecoveryNoAdPurchased = true;
                                ISN_Logger.Log("OnTransactionComplete : NoAd : Complete ");
                            }
                            break;
                        }
                    }
                }
                break;
            case InAppPurchaseState.Restored:
                if (isRecoveryStart == false && isRecoveryStartNoAd)
                {
                    foreach (ShopData shopData in GameDataManager.GetInstance().shopDatase.Values)
                    {
                        if (shopData.itemId == result.ProductIdentifier)
                        {
                            if (shopData.type == ShopData.ChargeType._NoAd && UserInfoManager.GetInstance().isNoAdPurchased == false)
                            {
                                isRestored = true;
                                isRecoveryNoAdPurchased = true;
                                ISN_Logger.Log("OnTransactionComplete : NoAd : Complete ");
                            }
                            break;
                        }
                    }
                }
                else if (isRecoveryStart == true && isRecoveryStartNoAd == false)
                {
                    foreach (ShopData shopData in GameDataManager.GetInstance().shopDatase.Values)
                    {
                        if (shopData.itemId == result.ProductIdentifier)
                        {
                            isRestored = true;
                            if (shopData.type != ShopData.ChargeType._NoAd)
                            {
                                restoreGoldSum += (int)shopData.totalValue;
                                ISN_Logger.Log("OnTransactionComplete: Cpmplete: " + shopData.totalValue);
                            }
                            break;
                        }
                    }
                }
                break;
            case InAppPurchaseState.Deferred:
                break;
            case InAppPurchaseState.Failed:
                ISN_Logger.Log("Transaction failed with error, code: " + result.Error.Code);
                ISN_Logger.Log("Transaction failed with error, description: " + result.Error.Message);
                break;
        }

        if (result.State == InAppPurchaseState.Failed)
        {
            ISN_Logger.Log("Transaction Failed Error code: " + result.Error.Code + "\nError description:" + result.Error.Message);
        }
        else
        {
            ISN_Logger.Log("Store Kit Response product " + result.ProductIdentifier + " state: " + result.State.ToString());
        }
    }
    /// <summary>
    /// Hides the loading panel and shows at most one dialog, with gold taking precedence over
    /// no-ads. It then refreshes user info and resets the restore counters. The description passed
    /// in is appended on a new line of the dialog.
    /// </summary>
    public void EndCloudSave(string endCloudSaveResultDesc)
    {
        Common.InGmaeManager.loadingTopPanel.SetActive(false);
        string dialogText = string.Empty;
        if (restoreGoldSum > 0)
        {
            dialogText += string.Format(StringDatabase.GetString("UI_RestorePurchasesGold"), Assets.Scripts.Util.FMUtil.FormatComma(restoreGoldSum));
            Common.InGmaeManager.dialogPopupManager.OpenDialog(PopupType.MB_OK, StringDatabase.GetString("UI_RestorePurchasesCompleteTitle"), string.Format(StringDatabase.GetString("UI_RestorePurchasesCompleteDesc"), dialogText) + " \n" + endCloudSaveResultDesc);
        }
        else if (isRecoveryNoAdPurchased)
        {
            // Confirming the no-ads dialog ends the pending no-ads purchase through its cancel
            // callback, because the entitlement was restored instead of bought.
            System.Action onConfirmCallback = () =>
            {
                if (cancelCallback != null)
                {
                    cancelCallback();
                    successCallback = null;
                    failCallback = null;
                    cancelCallback = null;
                    purchaseShopData = null;
                    isNoAdPurchaseStart = false;
                }
            };
            Common.InGmaeManager.dialogPopupManager.OpenDialog(PopupType.MB_OK, StringDatabase.GetString("UI_RestorePurchasesCompleteTitle"), StringDatabase.GetString("UI_NoAdRestorePurchasesCompleteDesc") + " \n" + endCloudSaveResultDesc, onConfirmCallback);
        }
        Common.InGmaeManager.UpdateUserInfo();
        restoreGoldSum = 0;
        isRestored = false;
        isRecoveryNoAdPurchased = false;
    }
}
