// Stand-in for the Stans Assets billing plugins (Ultimate Mobile and iOS Native in-app purchases):
// there is no store here. It answers unpaid: Connect succeeds, a purchase fails, a restore finds
// nothing. Only a test's own call sets Client.Answer, Products or OwnedProducts to answer otherwise.
// Written from the game's calls, not the plugins' code.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public static class ISN_Logger
{
    public static void Log(string message) { Debug.Log("[ISN] " + message); }
}

public class ISN_Error
{
    public int Code { get; set; }
    public string Message { get; set; }
}

public class IOSStoreKitResult
{
    public string ProductIdentifier { get; set; }
    public InAppPurchaseState State { get; set; }
    public ISN_Error Error { get; set; }
    public string Receipt { get; set; }
}

public class IOSStoreKitRestoreResult
{
    public bool IsSucceeded { get; set; }
    public ISN_Error Error { get; set; }
}

public class UM_BillingConnectionResult
{
    public bool isSuccess { get; set; }
}

public class UM_PurchaseResult
{
    public bool isSuccess { get; set; }
    public IOSStoreKitResult IOS_PurchaseInfo { get; set; }
}

public class UM_InAppProduct
{
    public string id { get; set; }
    public string DisplayName { get; set; }
    public string ActualPrice { get; set; }
    public string CurrencyCode { get; set; }
}

public enum UM_StoreAnswer { Unpaid, Paid, Cancelled }

public class UM_BillingClient
{
    /// <summary>How the store answers a purchase: unpaid unless a test sets it.</summary>
    public UM_StoreAnswer Answer = UM_StoreAnswer.Unpaid;

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    public void Connect()
    {
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = true });
    }

    public void Purchase(string productId)
    {
        IOSStoreKitResult info = new IOSStoreKitResult { ProductIdentifier = productId, State = InAppPurchaseState.Failed };
        if (Answer == UM_StoreAnswer.Paid)
        {
            info.State = InAppPurchaseState.Purchased;
            info.Receipt = Guid.NewGuid().ToString("N");
        }
        else
        {
            // Error code 2 is the user's cancel.
            info.Error = Answer == UM_StoreAnswer.Cancelled
                ? new ISN_Error { Code = 2, Message = "Cancelled" }
                : new ISN_Error { Code = 0, Message = "Not paid" };
        }
        Debug.Log("[UM] Purchase " + productId + ": " + info.State);
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult { isSuccess = Answer == UM_StoreAnswer.Paid, IOS_PurchaseInfo = info });
    }
}

public static class UM_InAppPurchaseManager
{
    public static readonly UM_BillingClient Client = new UM_BillingClient();

    /// <summary>The store's product list: empty unless a test fills it.</summary>
    public static readonly List<UM_InAppProduct> Products = new List<UM_InAppProduct>();

    public static UM_InAppProduct GetProductById(string id)
    {
        return Products.Find(product => product.id == id);
    }
}

public class IOSInAppPurchaseManager
{
    public static IOSInAppPurchaseManager Instance { get; } = new IOSInAppPurchaseManager();

    public static event Action<IOSStoreKitResult> OnTransactionComplete;
    public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;

    /// <summary>The products the user owns: none unless a test adds them.</summary>
    public readonly List<string> OwnedProducts = new List<string>();

    public void RestorePurchases()
    {
        foreach (string productId in OwnedProducts.ToArray())
            OnTransactionComplete?.Invoke(new IOSStoreKitResult { ProductIdentifier = productId, State = InAppPurchaseState.Restored });
        OnRestoreComplete?.Invoke(new IOSStoreKitRestoreResult { IsSucceeded = true });
    }
}
