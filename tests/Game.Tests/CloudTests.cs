/*
 * Exercises cloud save and load through the saved-games manager, which keeps snapshots by title
 * and can be set to fail saves. A save serialises the user info into the savedata snapshot. It
 * then either opens the result dialog or, in the purchase flow, sends the result text to the
 * listener, whose OnResult stores whatever it receives. A load copies the snapshot back into the
 * user info and PlayerPrefs, and confirming its dialog restarts the scene. On a conflict, the
 * snapshot with the later timestamp is kept.
 */
using Assets.Scripts.Util;
using UnityEngine;
using Xunit;

public class CloudSaveTests : GameTest
{
    [Fact]
    public void SaveWritesTheUserDataAndOpensTheResultDialog()
    {
        Listener listener = NewListener();
        UserInfoManager.GetInstance().SetUserCoin(7);
        Cloud.SaveToCloud(listener.gameObject, "OnResult");
        Assert.Equal(Serializer.ObjectToStringSerialize(UserInfoManager.GetInstance()), GooglePlaySavedGamesManager.Instance.Snapshots["savedata"].stringData);
        Assert.True(Dialog.gameObject.activeSelf);
        Assert.Equal(StringDatabase.GetString("UI_CloudGameSaved"), Text("DialogContext"));
        // Without the purchase flag, the listener is sent the save manager itself, not the text.
        Assert.Same(Cloud, listener.received);
    }

    [Fact]
    public void PurchaseFlowGivesTheListenerTheTextAndNoDialog()
    {
        Dialog.gameObject.SetActive(false);
        Listener listener = NewListener();
        // The third argument selects the purchase flow: the result text goes to the listener and
        // no dialog opens.
        Cloud.SaveToCloud(listener.gameObject, "OnResult", true);
        Assert.Equal(StringDatabase.GetString("UI_CloudGameSaved"), listener.received);
        Assert.False(Dialog.gameObject.activeSelf);
    }

    [Fact]
    public void FailedSavePutsTheSaveDateBack()
    {
        // A known date is set first so the test can see it put back after the failed save.
        UserInfoManager.GetInstance().saveDate = "2020-01-01 00:00:00.000";
        GooglePlaySavedGamesManager.Instance.FailSaves = true;
        Cloud.SaveToCloud(NewListener().gameObject, "OnResult");
        Assert.Equal("2020-01-01 00:00:00.000", UserInfoManager.GetInstance().saveDate);
        Assert.Equal(StringDatabase.GetString("UI_CloudGameSaveFailed"), Text("DialogTitle"));
    }

    [Fact]
    public void OfflineSaveAndLoadReportFailure()
    {
        // Offline, both save and load fail at once, each showing its own description in the
        // dialog.
        Application.internetReachability = NetworkReachability.NotReachable;
        Cloud.SaveToCloud(NewListener().gameObject, "OnResult");
        Assert.Equal(StringDatabase.GetString("UI_CloudGameSavedFailedDesc"), Text("DialogContext"));
        Cloud.LoadFromCloud(NewListener().gameObject, "OnResult");
        Assert.Equal(StringDatabase.GetString("UI_CloudGameLoadFailedDesc"), Text("DialogContext"));
    }
}

public class CloudLoadTests : GameTest
{
    [Fact]
    public void LoadReadsTheSnapshotAndItsDialogRestartsTheGame()
    {
        UserInfoManager.GetInstance().SetUserCoin(100);
        // The coin value is read back after SetUserCoin, so the check below compares against what
        // was actually stored.
        int saved = UserInfoManager.GetInstance().userCoin;
        Cloud.SaveToCloud(NewListener().gameObject, "OnResult");
        UserInfoManager.GetInstance().SetUserCoin(5);

        Cloud.LoadFromCloud(NewListener().gameObject, "OnResult");
        Assert.Equal(saved, UserInfoManager.GetInstance().userCoin);
        // The loaded data is also written to PlayerPrefs under UserInfo, matching the user info in
        // memory.
        Assert.Equal(Serializer.ObjectToStringSerialize(UserInfoManager.GetInstance()), PlayerPrefs.GetString("UserInfo"));
        Assert.Equal(StringDatabase.GetString("UI_CloudGameLoadCompleteDesc"), Text("DialogContext"));

        InGameManager before = InGameManager.instance;
        Dialog.OnConfirmDialog();
        // Confirming restarts the game. One frame later a new InGameManager exists and its coin
        // label shows the loaded coins.
        Engine.Step(Engine.FrameTime);
        Assert.NotSame(before, InGameManager.instance);
        Assert.Equal(FMUtil.FormatComma(saved), Text("CoinLabel"));
    }

    [Fact]
    public void NoSavesGivesItsOwnText()
    {
        // With no snapshots stored, the load reports the separate no-saved-game text.
        GooglePlaySavedGamesManager.Instance.Snapshots.Clear();
        Cloud.LoadFromCloud(NewListener().gameObject, "OnResult");
        Assert.Equal(StringDatabase.GetString("UI_CloudGameLoadFailedDesc1"), Text("DialogContext"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ConflictKeepsTheNewerSnapshot(bool localIsNewer)
    {
        // Worked case: when localIsNewer is true, local has timestamp 2000 and other has 1000, so
        // local is kept. When it is false the timestamps swap and other is kept.
        GP_Snapshot local = Snapshot(localIsNewer ? 2000 : 1000), other = Snapshot(localIsNewer ? 1000 : 2000);
        GooglePlaySavedGamesManager.ActionConflict(new GP_SnapshotConflict(local, other));
        Assert.Same(localIsNewer ? local : other, GooglePlaySavedGamesManager.Instance.Snapshots["savedata"]);
    }

    /// <summary>
    /// Builds a snapshot titled savedata, the key the manager stores it under, with the given
    /// modified time.
    /// </summary>
    static GP_Snapshot Snapshot(long timestamp)
    {
        GP_Snapshot snapshot = new GP_Snapshot();
        snapshot.meta.Title = "savedata";
        snapshot.meta.LastModifiedTimestamp = timestamp;
        return snapshot;
    }
}
