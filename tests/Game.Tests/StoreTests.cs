/*
 * Tests purchases and restores through the billing manager against a store client whose answer
 * each test sets. The base test resets that answer to Unpaid and clears the owned products. A paid
 * purchase is reported to analytics, a no-ad purchase runs a restore first, and an owned no-ad
 * item is restored instead of bought. A restore adds each owned coin item's total to the user's
 * coins and opens a result dialog.
 */
using Xunit;

public class PurchaseTests : GameTest
{
    static string Purchase(string itemId, bool isNoAd = false)
    {
        // Holds whichever callback has run by the time StartPurchase returns.
        string result = null;
        BillingManager.Instance.StartPurchase(Item(itemId), () => result = "success", () => result = "fail", () => result = "cancel", isNoAd);
        return result;
    }

    [Fact]
    public void PurchaseFailsAgainstTheUnpaidStore()
    {
        // Unpaid is the default answer, so the purchase fails and nothing is reported to
        // analytics.
        Assert.Equal("fail", Purchase("com.example.coin1000"));
        Assert.False(Logged("[Adbrix] purchase"));
    }

    [Theory]
    [InlineData(UM_StoreAnswer.Cancelled, "cancel")]
    [InlineData(UM_StoreAnswer.Paid, "success")]
    public void StoreAnswerPicksTheCallback(UM_StoreAnswer answer, string expected)
    {
        // The product is added only once, because both theory cases share the same product list.
        if (UM_InAppPurchaseManager.GetProductById("com.example.coin1000") == null)
            UM_InAppPurchaseManager.Products.Add(new UM_InAppProduct { id = "com.example.coin1000", DisplayName = "1000 Coins", ActualPrice = "0.99", CurrencyCode = "USD" });
        UM_InAppPurchaseManager.Client.Answer = answer;
        Assert.Equal(expected, Purchase("com.example.coin1000"));
        // Only the Paid answer logs the analytics purchase line, which is matched here exactly as
        // written.
        Assert.Equal(answer == UM_StoreAnswer.Paid, Logged("[Adbrix] purchase  com.example.coin1000 1000Coins 0.99 1 USD"));
    }

    [Fact]
    public void NoAdPurchaseRestoresFirstThenPurchases()
    {
        // With the no-ad flag, a restore runs first and finds no no-ad item. The purchase then
        // fails, and the loading panel is hidden again.
        Assert.Equal("fail", Purchase("com.example.noad", true));
        Assert.True(Logged("OnRestoringPurchases : NoAdCheck : True"));
        Assert.Contains("[UM] Purchase com.example.noad: Failed", Log);
        Assert.False(Scene("LoadingTopPanel").activeSelf);
    }
}

public class RestoreTests : GameTest
{
    [Fact]
    public void RestoredGoldIsAddedAndTheResultDialogOpens()
    {
        IOSInAppPurchaseManager.Instance.OwnedProducts.AddRange(new[] { "com.example.coin1000", "com.example.coin5000" });
        int coins = UserInfoManager.GetInstance().userCoin;
        BillingManager.Instance.OnRestoringPurchases();
        // 6750 is the 5000-coin item's 5750 plus 1000 from the other item.
        Assert.Equal(coins + 6750, UserInfoManager.GetInstance().userCoin);
        Assert.True(Dialog.gameObject.activeSelf);
        Assert.Contains("6,750", Text("DialogContext"));
        Assert.Contains(StringDatabase.GetString("UI_CloudGameSaved"), Text("DialogContext"));
        Assert.False(Scene("LoadingTopPanel").activeSelf);
    }

    [Fact]
    public void RestoreFindsItsItemWhenShopIndexesStartAtOne()
    {
        IOSInAppPurchaseManager.Instance.OwnedProducts.Add("com.example.coin5000");
        int coins = UserInfoManager.GetInstance().userCoin;
        // The restore still finds the 5000-coin item with index 0 removed and adds its 5750.
        WithoutShopIndexZero(() => BillingManager.Instance.OnRestoringPurchases());
        Assert.Equal(coins + 5750, UserInfoManager.GetInstance().userCoin);
    }

    [Fact]
    public void NothingOwnedEndsWithoutADialog()
    {
        Dialog.gameObject.SetActive(false);
        BillingManager.Instance.OnRestoringPurchases();
        // With nothing owned, the restore logs a false no-ad check and opens no dialog.
        Assert.True(Logged("OnRestoringPurchases : NoAdCheck : False"));
        Assert.False(Dialog.gameObject.activeSelf);
        Assert.False(Scene("LoadingTopPanel").activeSelf);
    }

    [Fact]
    public void OwnedNoAdIsRestoredBeforeItsPurchase()
    {
        IOSInAppPurchaseManager.Instance.OwnedProducts.Add("com.example.noad");
        string result = null;
        BillingManager.Instance.StartPurchase(Item("com.example.noad"), () => result = "success", () => result = "fail", () => result = "cancel", true);
        // Owning the no-ad item makes the purchase a restore: the flag is set, the banner is
        // destroyed, the no-ad item is hidden, a restore dialog opens, and the store is never
        // asked.
        Assert.True(UserInfoManager.GetInstance().isNoAdPurchased);
        Assert.True(Logged("[Ads] BannerView destroyed"));
        Assert.False(Scene("NoAdItem").activeSelf);
        Assert.Contains(StringDatabase.GetString("UI_NoAdRestorePurchasesCompleteDesc"), Text("DialogContext"));
        Assert.False(Logged("[UM] Purchase"));

        Dialog.OnConfirmDialog();
        // Confirming the restore dialog ends the purchase through the cancel callback.
        Assert.Equal("cancel", result);
    }
}
