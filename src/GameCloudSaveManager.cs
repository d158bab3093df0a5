/*
 * Saves the player's data to, and loads it from, Google Play saved games as one snapshot named by
 * saveData. A save serializes UserInfoManager to a string. A load fetches the list of saves and
 * then that snapshot. Both go through LoginManager.LoginCheck with this object and the name of
 * StartSaveToCloud or StartLoadFromCloud. Every outcome ends in OnEventListener, which reports to
 * the caller's object and function name stored at request time and then clears them. Initialize
 * must run first because it subscribes the loaded, new-save and conflict handlers; the list and
 * save-result handlers are added per request and remove themselves when they fire.
 */
using System;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using SA.Common.Pattern;
using UnityEngine;

public class GameCloudSaveManager : MonoBehaviour
{
    static GameCloudSaveManager _instance;
    public static GameCloudSaveManager Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = UnityEngine.Object.FindObjectOfType<GameCloudSaveManager>();
                if (!_instance)
                {
                    GameObject obj = new GameObject();
                    obj.name = "GameCloudSaveManager";
                    _instance = obj.AddComponent(typeof(GameCloudSaveManager)) as GameCloudSaveManager;
                    DontDestroyOnLoad(obj);
                }
            }
            return _instance;
        }
    }
    /// <summary>
    /// Set true when a cloud save or load actually starts. Only OnLoadComplete and OnMessageClose
    /// clear it, and they run as the result dialog's confirm action.
    /// </summary>
    public bool cloudSaveLoading = false;

    private GameObject eventListenerObject = null;
    private string listenerFuncName = string.Empty;

    private byte[] saveDataByte = null;
    /// <summary>
    /// Every save and every load uses this one snapshot name.
    /// </summary>
    private string saveData = "savedata";
    private string saveDataString = string.Empty;

    /// <summary>
    /// Set once a snapshot has been applied locally. It makes OnEventListener give the dialog
    /// OnLoadComplete, which restarts the game.
    /// </summary>
    private bool dataLoad = false;

    public byte[] snapshotloadbyteresult = null;

    /// <summary>
    /// Selects the purchase reporting path in OnEventListener, which resets it to false after every
    /// report.
    /// </summary>
    private bool isPurchase = false;

    /// <summary>
    /// Each call adds the three handlers again, so repeated calls make each handler run more than
    /// once per event.
    /// </summary>
    public void Initialize()
    {
        GooglePlaySavedGamesManager.ActionNewGameSaveRequest += ActionNewGameSaveRequest;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;

        GooglePlaySavedGamesManager.ActionConflict += ActionConflict;
    }

    /// <summary>
    /// Offline, the request fails at once through OnEventListener without serializing. Online, the
    /// data is serialized before the login check, so the snapshot holds the state at the moment of
    /// the request.
    /// </summary>
    public void SaveToCloud(GameObject eventListenerObject, string listenerFuncName, bool isPurchase = false)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            this.eventListenerObject = eventListenerObject;
            this.listenerFuncName = listenerFuncName;
            this.isPurchase = isPurchase;

            OnEventListener(StringDatabase.GetString("UI_CloudGameSaveTitle"), StringDatabase.GetString("UI_CloudGameSavedFailedDesc"));
            return;
        }

        this.isPurchase = isPurchase;
        saveDataString = CreateSaveDataToString();

        this.eventListenerObject = eventListenerObject;
        this.listenerFuncName = listenerFuncName;

        LoginManager.Instance.LoginCheck(null, gameObject, "StartSaveToCloud");
    }

    public void LoadFromCloud(GameObject eventListenerObject, string listenerFuncName)
    {
        // The listener is stored before the offline check so that an immediate failure still
        // reaches it.
        this.eventListenerObject = eventListenerObject;
        this.listenerFuncName = listenerFuncName;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            OnEventListener(StringDatabase.GetString("UI_CloudGameLoadTitle"), StringDatabase.GetString("UI_CloudGameLoadFailedDesc"));
            return;
        }

        LoginManager.Instance.LoginCheck(null, gameObject, "StartLoadFromCloud");
    }

    public void StartSaveToCloud()
    {
        // Saving proceeds only if the game service reports CONNECTED; otherwise the save-failed
        // message is reported.
        if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            cloudSaveLoading = true;

            Debug.Log("New  Game Save Requested, Creating new save..");
            MakeScreenshotAndSaveGameData();
        }
        else
        {
            OnEventListener(StringDatabase.GetString("UI_CloudGameSaveTitle"), StringDatabase.GetString("UI_CloudGameSavedFailedDesc"));
        }
    }

    public void StartLoadFromCloud()
    {
        if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            cloudSaveLoading = true;

            LoadSavedGames();
        }
        else
        {
            OnEventListener(StringDatabase.GetString("UI_CloudGameLoadTitle"), StringDatabase.GetString("UI_CloudGameLoadFailedDesc"));
        }
    }

    void ShowSavedGamesUI()
    {
        GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("See My Saves", 0, true, true);
    }

    /// <summary>
    /// The handler is added before the list is requested so the reply is caught; it removes itself
    /// when it runs.
    /// </summary>
    public void LoadSavedGames()
    {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += ActionAvailableGameSavesLoaded;

        //Loading  saved games, game Services doesn't provide any API  to load only game snapshots
        //there for we are loading all the saved games
        GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
    }

    public void ActionNewGameSaveRequest()
    {
        Debug.Log("New  Game Save Requested, Creating new save..");
        MakeScreenshotAndSaveGameData();
    }

    /// <summary>
    /// On success, the raw bytes are kept and dataLoad is set. The snapshot's string data then
    /// replaces and persists local user data before the completion message, so the dialog's
    /// OnLoadComplete restarts with the loaded state.
    /// </summary>
    public void ActionGameSaveLoaded(GP_SpanshotLoadResult result)
    {
        Debug.Log("ActionGameSaveLoaded: " + result.Message);
        if (result.IsSucceeded)
        {
            Debug.Log("Snapshot.Title: " + result.Snapshot.meta.Title);
            Debug.Log("Snapshot.Description: " + result.Snapshot.meta.Description);
            Debug.Log("Snapshot.CoverImageUrl): " + result.Snapshot.meta.CoverImageUrl);
            Debug.Log("Snapshot.LastModifiedTimestamp: " + result.Snapshot.meta.LastModifiedTimestamp);
            Debug.Log("Snapshot.stringData: " + result.Snapshot.stringData);
            Debug.Log("Snapshot.bytes.Length: " + result.Snapshot.bytes.Length);
            snapshotloadbyteresult = result.Snapshot.bytes;
            dataLoad = true;
            SaveLoadDataByString(result.Snapshot.stringData);

            OnEventListener(StringDatabase.GetString("UI_CloudGameLoadComplete"), StringDatabase.GetString("UI_CloudGameLoadCompleteDesc"));
        }
        else
        {
            OnEventListener(StringDatabase.GetString("UI_CloudGameLoadFailed"), StringDatabase.GetString("UI_CloudGameLoadFailedDesc"));
        }
    }

    //Takes screenshot of the screen and saves game to cloud
    public void MakeScreenshotAndSaveGameData()
    {
        //taking image of a current app status for snapshot
        int width = Screen.width / 2;
        int height = Screen.height / 2;

        Texture2D pic = new Texture2D(width, height, TextureFormat.RGBAHalf, false);

        // ReadPixels copies the lower-left width-by-height block of the current render target into
        // the half-size texture, for example the 540x960 corner of a 1080x1920 screen.
        pic.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        pic.Apply();

        string fileName = saveData;

        //to make snapshot description a bit more meaningfull we adding string which contains information when image was modifeid on local device
        string description = "Modified data at: " + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss");
        // The result handler is added just before the snapshot request and removes itself when it
        // fires, so one is attached per save.
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;

        GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(fileName, description, pic, saveDataString);
        // The texture is destroyed once CreateNewSnapshot returns.
        UnityEngine.Object.Destroy(pic);
    }

    /// <summary>
    /// A successful list with at least one save loads the snapshot named saveData. An empty list
    /// reports UI_CloudGameLoadFailedDesc1, and a failed request reports the generic load failure.
    /// </summary>
    public void ActionAvailableGameSavesLoaded(GooglePlayResult res)
    {
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= ActionAvailableGameSavesLoaded;

        if (res.IsSucceeded)
        {
            if (GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count > 0)
            {
                GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(saveData);
            }
            else
            {
                OnEventListener(StringDatabase.GetString("UI_CloudGameLoadFailed"), StringDatabase.GetString("UI_CloudGameLoadFailedDesc1"));
            }
        }
        else
        {
            OnEventListener(StringDatabase.GetString("UI_CloudGameLoadFailed"), StringDatabase.GetString("UI_CloudGameLoadFailedDesc"));
        }
    }

    /// <summary>
    /// On failure, UserInfoManager.CloudSaveFailRecoverySaveDate runs after the failure message is
    /// reported.
    /// </summary>
    public void ActionGameSaveResult(GP_SpanshotLoadResult result)
    {
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;

        Debug.Log("ActionGameSaveResult: " + result.Message);
        if (result.isSuccess)
        {
            OnEventListener(StringDatabase.GetString("UI_CloudGameSaveComplete"), StringDatabase.GetString("UI_CloudGameSaved"));
        }
        else
        {
            OnEventListener(StringDatabase.GetString("UI_CloudGameSaveFailed"), StringDatabase.GetString("UI_CloudGameSavedFailedDesc"));

            UserInfoManager.GetInstance().CloudSaveFailRecoverySaveDate();
        }
    }

    //Called When games services detects that device and state has different save data, and require conflict resolution
    //In this function we just taking the most recent file based on LastModifiedTimestamp
    public void ActionConflict(GP_SnapshotConflict result)
    {
        Debug.Log("Conflict Detected: ");

        GP_Snapshot mData = result.Snapshot;
        GP_Snapshot conflictData = result.ConflictingSnapshot;


        // Equal timestamps keep result.Snapshot.
        GP_Snapshot resolvedVersion = mData;

        //since we are goign to keep only one file we need to detect which one was modified last
        //Then resolve conflict using that file
        if (mData.meta.LastModifiedTimestamp < conflictData.meta.LastModifiedTimestamp)
        {
            resolvedVersion = conflictData;
        }

        //When we are done with Resolving the issue and deciding which file we are goging to use
        //As a last step we need to call result.Resolve
        result.Resolve(resolvedVersion);
    }

    /// <summary>
    /// Runs as the load dialog's confirm action: clears the request state and dataLoad, then
    /// restarts the game through Common.GameRestart.
    /// </summary>
    public void OnLoadComplete()
    {
        cloudSaveLoading = false;

        saveDataByte = null;
        saveDataString = string.Empty;
        dataLoad = false;

        Common.GameRestart();
    }

    public void OnMessageClose()
    {
        cloudSaveLoading = false;
    }

    public void OnEventListener(string title, string desc)
    {
        // Without both a listener object and a function name nothing is reported, but isPurchase
        // is still reset below.
        if(eventListenerObject != null && !string.IsNullOrEmpty(listenerFuncName))
        {
            if (isPurchase)
            {
                // The purchase path sends only the description string and opens no dialog.
                eventListenerObject.SendMessage(listenerFuncName, desc, SendMessageOptions.DontRequireReceiver);

                eventListenerObject = null;
                listenerFuncName = string.Empty;
            }
            else
            {
                // Other requests show an MB_OK dialog whose confirm action restarts the game after
                // a load or otherwise only clears cloudSaveLoading. The manager itself is then
                // sent to the listener.
                if (dataLoad)
                    Common.InGmaeManager.dialogPopupManager.OpenDialog(PopupType.MB_OK, title, desc, OnLoadComplete);
                else
                    Common.InGmaeManager.dialogPopupManager.OpenDialog(PopupType.MB_OK, title, desc, OnMessageClose);

                eventListenerObject.SendMessage(listenerFuncName, this, SendMessageOptions.DontRequireReceiver);

                eventListenerObject = null;
                listenerFuncName = string.Empty;
            }
        }

        isPurchase = false;
    }

    /// <summary>
    /// SetSaveDate runs before serialization, so its effect is part of the saved string.
    /// </summary>
    private string CreateSaveDataToString()
    {
        UserInfoManager.GetInstance().SetSaveDate();

        return Serializer.ObjectToStringSerialize(UserInfoManager.GetInstance());
    }

    private byte[] CreateSaveDataToByte()
    {
        UserInfoManager.GetInstance().SetSaveDate();

        return Serializer.ObjectToByteArraySerialize(UserInfoManager.GetInstance());
    }

    /// <summary>
    /// Applies the loaded string to user data, then persists it locally through SaveData.
    /// </summary>
    private void SaveLoadDataByString(string loadData)
    {
        UserInfoManager.GetInstance().CloudLoadDataString(loadData);
        UserInfoManager.GetInstance().SaveData();
    }

    private void SaveLoadDataByByte(byte[] loadData)
    {
        UserInfoManager.GetInstance().CloudLoadDataByte(loadData);
        UserInfoManager.GetInstance().SaveData();
    }
}
