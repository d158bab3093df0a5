/*
 * Checks that the analytics manager passes each call on to the plugin, which logs it with an
 * [Adbrix] prefix. It also checks that the plugin is started only once, at game start, and that
 * pausing and resuming end and start sessions.
 */
using Xunit;

public class AnalyticsTests : GameTest
{
    static ExtraSDKManager Sdk
    {
        get { return ExtraSDKManager.Instance; }
    }

    [Fact]
    public void CallsReachThePluginAndItStartsOnce()
    {
        // InitPlugin appears exactly once in the log of the single shared game start.
        Assert.Single(StartLog, line => line == "[Adbrix] InitPlugin");
        Sdk.Initialize();
        Sdk.SetUserId("user1");
        Sdk.FirstTime("tutorial", "end");
        Sdk.Retention("stage", "clear");
        Sdk.Retention("stage", "clear", 3L);
        Sdk.Retention("stage", "clear", "hard");
        Sdk.Retention("stage", "clear", "hard", 4L);
        Sdk.PurchaseBuy("t1", "coins", "sku1", 0.5, "USD");
        Sdk.Purchase("o1", "p1", "coins", 0.5, 1, "USD", "shop");
        Sdk.Release();
        // The later Initialize call must not start the plugin a second time.
        Assert.DoesNotContain("[Adbrix] InitPlugin", Log);
        // The expected lines show that the category and action are joined with no separator and
        // any extra value follows after a space.
        foreach (string line in new[] { "setUserId user1", "firstTimeExperience tutorialend", "retention stageclear",
            "retention stageclear 3", "retention stageclearhard", "retention stageclearhard 4", "buy sku1",
            "purchase o1 p1 coins 0.5 1 USD shop", "endSession" })
            Assert.Contains("[Adbrix] " + line, Log);
    }

    [Fact]
    public void PauseEndsAndResumeStartsASession()
    {
        // Unity's pause message is sent directly. Pausing logs one endSession, and resuming then
        // logs one startSession.
        Sdk.gameObject.SendMessage("OnApplicationPause", true);
        Assert.Equal(new[] { "[Adbrix] endSession" }, Log);
        Sdk.gameObject.SendMessage("OnApplicationPause", false);
        Assert.Equal(new[] { "[Adbrix] endSession", "[Adbrix] startSession" }, Log);
    }
}
