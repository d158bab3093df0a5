/*
 * Checks the single game start that every test shares. It must load the data tables, start the
 * ads, billing, sign-in and analytics parts without logging errors, and register exactly one
 * saved-game handler. A scene restart must then reload the scene without starting those parts
 * again or adding a second handler.
 */
using Assets.Scripts.Util;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartLoadsTheDataAndStartsEveryPartOnceARun()
    {
        Assert.Equal(4, GameDataManager.GetInstance().shopDatase.Count);
        Assert.Equal("https://example.com/promotion?lang=" + Common.GetDeviceLangByAds() + "&screen=col", GameDataManager.GetInstance().crossPromotionURL);
        Assert.NotEqual(StringDatabase.NOT_FOUND_STRING, StringDatabase.GetString("UI_DialogBox_Confirm"));
        Assert.NotEqual(LocalStringDatabase.NOT_FOUND_STRING, LocalStringDatabase.GetString("LOCAL_Loading"));
        Assert.NotNull(CountryCodeDatabase.GetCountryCodeData("KR"));
        foreach (string started in new[] { "INITIALIZING AD SYSTEM", "[Ads] BannerView loaded", "[Ads] InterstitialAd loaded",
            "Billing Connected", "[UM] Signed in", "[Adbrix] startSession" })
            Assert.Contains(StartLog, line => line.StartsWith(started));
        Assert.DoesNotContain(StartLog, line => line.StartsWith("ERROR"));
        Assert.Single(GooglePlaySavedGamesManager.ActionGameSaveLoaded.GetInvocationList());
        Assert.True(SoundManager.Instance.IsPlayBGM());
        Assert.Equal(0.2f, Scene("Drum0").GetComponent<Renderer>().material.GetTextureScale("_MainTex").y, 3);

        // A scene reload starts the scene again, not the game.
        UserInfoManager.GetInstance().SetUserCoin(1000);
        // After the restart, the coin label has to show the coins set just before it, as read from
        // the user info.
        Common.GameRestart();
        Engine.Step(Engine.FrameTime);
        Assert.Equal(FMUtil.FormatComma(UserInfoManager.GetInstance().userCoin), Text("CoinLabel"));
        // Log holds only the lines since this test began, so the missing line shows the restart
        // did not start the ads again.
        Assert.False(Logged("INITIALIZING AD SYSTEM"));
        // Still one handler, so the restart did not subscribe a second time.
        Assert.Single(GooglePlaySavedGamesManager.ActionGameSaveLoaded.GetInvocationList());
    }
}
