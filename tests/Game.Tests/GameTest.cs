using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game started once from the example program's scene, as the start does; each test begins
/// online, with the stand-in store unpaid, and fails where the game logs an error.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly List<string> StartLog = new List<string>();
    protected readonly List<string> Log = new List<string>();
    readonly List<string> errors = new List<string>();

    static GameTest()
    {
        Application.logMessageReceived += OnStartLog;
        GameScene.Load();
        Application.logMessageReceived -= OnStartLog;
    }

    static void OnStartLog(string condition, string stackTrace, LogType type)
    {
        StartLog.Add(type == LogType.Error ? "ERROR: " + condition : condition);
    }

    protected GameTest()
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        UM_InAppPurchaseManager.Client.Answer = UM_StoreAnswer.Unpaid;
        IOSInAppPurchaseManager.Instance.OwnedProducts.Clear();
        GooglePlaySavedGamesManager.Instance.FailSaves = false;
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        (type == LogType.Error ? errors : Log).Add(condition);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Assert.Empty(errors);
    }

    /// <summary>Runs frames until the slot drum and the wall are idle.</summary>
    protected static void WaitIdle()
    {
        for (int i = 0; i < 100 && (InGameManager.instance.roulletteDrumController.isRotationRoullette
            || InGameManager.instance.wallController.currentTime != -10f); i++)
            Engine.Step(0.5f);
    }

    protected static GameObject Scene(string name)
    {
        return GameScene.Objects[name];
    }

    protected static string Text(string name)
    {
        return Scene(name).GetComponent<UILabel>().text;
    }

    protected static ShopData Item(string itemId)
    {
        return GameDataManager.GetInstance().GetShopDataByItemID(itemId);
    }

    /// <summary>Runs the action with the shop's index 0 missing, as shop data numbered from 1 has it.</summary>
    protected static void WithoutShopIndexZero(Action action)
    {
        ShopData first = GameDataManager.GetInstance().shopDatase[0];
        GameDataManager.GetInstance().shopDatase.Remove(0);
        try
        {
            action();
        }
        finally
        {
            GameDataManager.GetInstance().shopDatase.Add(0, first);
        }
    }

    protected static DialogManager Dialog
    {
        get { return InGameManager.instance.dialogPopupManager; }
    }

    protected static AdMobMediationManager Ads
    {
        get { return AdMobMediationManager.Instance; }
    }

    protected static GameCloudSaveManager Cloud
    {
        get { return GameCloudSaveManager.Instance; }
    }

    protected bool Logged(string text)
    {
        return Log.Any(line => line.Contains(text));
    }

    /// <summary>Receives what a game object sends to its listener.</summary>
    protected class Listener : MonoBehaviour
    {
        public object received;

        void OnResult(object value)
        {
            received = value;
        }
    }

    protected static Listener NewListener()
    {
        return new GameObject("TestListener").AddComponent<Listener>();
    }
}
