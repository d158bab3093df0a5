/*
 * Tests the in-game dialog and the exit dialog. Opening sets the title, text and button labels and
 * shows or hides the close and ad-coin buttons, and each button runs its action and hides the
 * dialog. The back key runs the confirm action only for an OK dialog that has one, and otherwise
 * runs the close action. The ad-coin button plays a rewarded video and adds its coins to both the
 * user and the coin label.
 */
using Assets.Scripts.Util;
using Xunit;

public class DialogTests : GameTest
{
    [Fact]
    public void OpenShowsTextsAndButtonsAndConfirmRunsItsActionAndHides()
    {
        bool confirmed = false, closed = false;
        Dialog.OpenDialog(PopupType.MB_OKCancle, "Title", "Text", () => confirmed = true, () => closed = true);
        Assert.True(Dialog.gameObject.activeSelf);
        Assert.Equal("Title", Text("DialogTitle"));
        Assert.Equal("Text", Text("DialogContext"));
        Assert.Equal(StringDatabase.GetString("UI_DialogBox_Confirm"), Text("DialogConfirmLabel"));
        Assert.Equal(StringDatabase.GetString("UI_DialogBox_Cancel"), Text("DialogCloseLabel"));
        Assert.True(Scene("DialogClose").activeSelf);
        // The ad-coin button stays hidden unless the dialog is opened with it.
        Assert.False(Scene("DialogAdCoin").activeSelf);

        // Confirm runs only the confirm action, never the close one.
        Dialog.OnConfirmDialog();
        Assert.True(confirmed);
        Assert.False(closed);
        Assert.False(Dialog.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(PopupType.MB_OK, true, "confirm")]
    [InlineData(PopupType.MB_OK, false, "close")]
    [InlineData(PopupType.MB_OKCancle, true, "close")]
    public void BackKeyRunsTheRightAction(PopupType popupType, bool withConfirm, string expected)
    {
        string ran = null;
        // The cast gives the conditional a type when the confirm action is left out. Cases: OK
        // with a confirm runs confirm, OK without one runs close, and OK-Cancel runs close even
        // when it has a confirm.
        Dialog.OpenDialog(popupType, "Title", "Text", withConfirm ? () => ran = "confirm" : (System.Action)null, () => ran = "close");
        Dialog.AndroidBackKey();
        Assert.Equal(expected, ran);
        Assert.False(Dialog.gameObject.activeSelf);
    }

    [Fact]
    public void AdCoinButtonShowsTheRewardAndItsVideoAddsIt()
    {
        // A video is loaded first so the ad-coin button's video can give its reward.
        AdMobMediationManager.Instance.CheckLoadReward();
        // The last argument turns on the ad-coin button, whose label then shows the 1,500-coin
        // reward.
        Dialog.OpenDialog(PopupType.MB_OK, "Title", "Text", null, null, "", true);
        Assert.Contains("1,500", Text("DialogAdCoinLabel"));
        Assert.True(Scene("DialogAdCoin").activeSelf);

        int coins = UserInfoManager.GetInstance().userCoin;
        // The reward is added once: 1500 more coins on the user, the label shown with comma
        // grouping, and the dialog closed.
        Dialog.OnRewardCoinAd();
        Assert.Equal(coins + 1500, UserInfoManager.GetInstance().userCoin);
        Assert.Equal(FMUtil.FormatComma(coins + 1500), Text("CoinLabel"));
        Assert.False(Dialog.gameObject.activeSelf);
    }
}

public class ExitDialogTests : GameTest
{
    static ExitDialogManager ExitDialog
    {
        // Looked up through the shared scene object map on every access.
        get { return Scene("ExitDialog").GetComponent<ExitDialogManager>(); }
    }

    [Fact]
    public void OpenShowsTextsAndCloseRunsItsActionAndHides()
    {
        bool confirmed = false, closed = false;
        ExitDialog.OpenDialog(PopupType.MB_OKCancle, "Quit", "Leave the game?", () => confirmed = true, () => closed = true);
        Assert.Equal("Leave the game?", Text("ExitDialogContext"));
        Assert.Equal(StringDatabase.GetString("UI_DialogBox_Cancel"), Text("ExitDialogCloseLabel"));
        Assert.True(Scene("ExitDialogClose").activeSelf);

        ExitDialog.OnCloseDialog();
        Assert.True(closed);
        Assert.False(confirmed);
        Assert.False(ExitDialog.gameObject.activeSelf);
    }

    [Fact]
    public void MoreGamesOpensTheAddressAndCloses()
    {
        bool closed = false;
        ExitDialog.OpenDialog(PopupType.MB_OK, "Quit", "Leave the game?", null, () => closed = true);
        // More games logs the URL it opens, runs the close action and hides the dialog.
        ExitDialog.OnMoreGame();
        Assert.Contains("OpenURL: https://example.com/games", Log);
        Assert.True(closed);
        Assert.False(ExitDialog.gameObject.activeSelf);
    }
}
