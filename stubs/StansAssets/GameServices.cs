// Stand-in for the Stans Assets game-service plugins (Ultimate Mobile sign-in and Google Play saved
// games): there is no game service here. Connect signs in; snapshots are kept in memory by name.
// Only a test's own call sets FailSaves or empties Snapshots. Written from the game's calls, not the plugins' code.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>
    /// Every request here answers at once, before the call returns, through the static Action
    /// fields; a new save and a conflict's Resolve both go through Store, which keeps one snapshot
    /// per title, so a later save under the same title replaces the earlier one, and a load of a
    /// missing name reports failure with a null Snapshot.
    /// </summary>
    public abstract class Singleton<T> where T : new()
    {
        public static T Instance { get; } = new T();
    }
}

public enum UM_ConnectionState { UNDEFINED, CONNECTING, CONNECTED, DISCONNECTED }

public class UM_GameServiceManager
{
    public static UM_GameServiceManager Instance { get; } = new UM_GameServiceManager();

    public static event Action<UM_ConnectionState> OnConnectionStateChanged;

    public UM_ConnectionState ConnectionSate { get; private set; } = UM_ConnectionState.DISCONNECTED;

    public void Connect()
    {
        ConnectionSate = UM_ConnectionState.CONNECTED;
        Debug.Log("[UM] Signed in to the game service");
        OnConnectionStateChanged?.Invoke(ConnectionSate);
    }
}

public class GooglePlayResult
{
    public GooglePlayResult(bool succeeded, string message)
    {
        IsSucceeded = succeeded;
        Message = message;
    }

    public bool IsSucceeded { get; private set; }
    public string Message { get; private set; }
}

public class GP_SnapshotMeta
{
    public string Title { get; set; }
    public string Description { get; set; }
    public string CoverImageUrl { get; set; }
    public long LastModifiedTimestamp { get; set; }
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta = new GP_SnapshotMeta();
    public string stringData;
    public byte[] bytes;
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_SpanshotLoadResult(GP_Snapshot snapshot, string message) : base(snapshot != null, message)
    {
        Snapshot = snapshot;
    }

    public bool isSuccess { get { return IsSucceeded; } }
    public GP_Snapshot Snapshot { get; private set; }
}

public class GP_SnapshotConflict
{
    public GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot)
    {
        Snapshot = snapshot;
        ConflictingSnapshot = conflictingSnapshot;
    }

    public GP_Snapshot Snapshot { get; private set; }
    public GP_Snapshot ConflictingSnapshot { get; private set; }

    /// <summary>Keeps the given snapshot under its name.</summary>
    public void Resolve(GP_Snapshot snapshot)
    {
        GooglePlaySavedGamesManager.Instance.Store(snapshot);
    }
}

public class GooglePlaySavedGamesManager : SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>
{
    public static Action ActionNewGameSaveRequest;
    public static Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
    public static Action<GP_SnapshotConflict> ActionConflict;
    public static Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
    public static Action<GP_SpanshotLoadResult> ActionGameSaveResult;

    /// <summary>The saved games on the service, by name.</summary>
    public readonly Dictionary<string, GP_Snapshot> Snapshots = new Dictionary<string, GP_Snapshot>();

    /// <summary>Set only by a test: the service refuses to write snapshots.</summary>
    public bool FailSaves;

    public List<GP_SnapshotMeta> AvailableGameSaves { get; } = new List<GP_SnapshotMeta>();

    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete)
    {
        Debug.Log("[GP] Saved games UI: " + title);
    }

    public void LoadAvailableSavedGames()
    {
        AvailableGameSaves.Clear();
        foreach (GP_Snapshot snapshot in Snapshots.Values)
            AvailableGameSaves.Add(snapshot.meta);
        ActionAvailableGameSavesLoaded?.Invoke(new GooglePlayResult(true, "Loaded " + AvailableGameSaves.Count));
    }

    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string data)
    {
        if (FailSaves)
        {
            ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(null, "Save refused"));
            return;
        }
        GP_Snapshot snapshot = new GP_Snapshot { stringData = data, bytes = Encoding.UTF8.GetBytes(data) };
        snapshot.meta.Title = name;
        snapshot.meta.Description = description;
        snapshot.meta.LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        Store(snapshot);
        ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult(snapshot, "Saved " + name));
    }

    public void LoadSpanshotByName(string name)
    {
        GP_Snapshot snapshot;
        Snapshots.TryGetValue(name, out snapshot);
        ActionGameSaveLoaded?.Invoke(new GP_SpanshotLoadResult(snapshot, snapshot == null ? "No snapshot " + name : "Loaded " + name));
    }

    internal void Store(GP_Snapshot snapshot)
    {
        Snapshots[snapshot.meta.Title] = snapshot;
    }
}
