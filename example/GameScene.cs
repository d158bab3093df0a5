// The game scene, built as Unity builds it from the scene file: every object inactive, the fields
// wired, then the objects activated. This is Unity's part, not the game's code.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Build adds each root object inactive, so components put on it only wake when the closing loop
/// activates their root.
/// </summary>
public static class GameScene
{
    public const int LedCount = 6;

    /// <summary>The scene's objects by name, inactive ones included.</summary>
    public static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

    /// <summary>Registers the scene with the engine, loads it and runs its first frame.</summary>
    public static void Load()
    {
        // The name is the same one Common.GameRestart loads.
        Engine.RegisterScene(Common.GameSceneName, Build);
        UnityEngine.SceneManagement.SceneManager.LoadScene(Common.GameSceneName);
        Engine.Step(Engine.FrameTime);
    }

    /// <summary>
    /// Only root objects are deactivated here. A child stays active itself and follows its root, so
    /// a child that must start hidden needs its own SetActive(false), as the stop lights and the
    /// hit line get below.
    /// </summary>
    static GameObject Add(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
            go.SetActive(false);
        else
            go.transform.parent = parent.transform;
        // A repeated name replaces the earlier entry, which leaves that object out of Objects and
        // so out of the closing activation loop.
        Objects[name] = go;
        return go;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Add(name, parent).AddComponent<T>();
    }

    /// <summary>A button: the object with its label as a child.</summary>
    static GameObject AddButton(string name, GameObject parent)
    {
        // The label is named after the button, so DialogConfirm gets DialogConfirmLabel.
        GameObject button = Add(name, parent);
        Add<UILabel>(name + "Label", button);
        return button;
    }

    static void Build()
    {
        // Clearing first keeps a rebuild from carrying over entries of an earlier build; inactive
        // collects the roots the closing loop must leave off.
        Objects.Clear();
        List<GameObject> inactive = new List<GameObject>();

        InGameManager inGame = Add<InGameManager>("InGameManager");
        inGame.loadingTopPanel = Add("LoadingTopPanel");
        inGame.shopGroups = Add("ShopGroups");
        // NoAdItem is a child of ShopGroups and is shown along with it.
        inGame.shopGroups.AddComponent<ShopPopupManager>().noAdItemObject = Add("NoAdItem", inGame.shopGroups);
        inGame.coinLabel = Add<UILabel>("CoinLabel");
        inGame.ledObjects = new GameObject[LedCount];
        // Six roots, LED0 to LED5, are all kept off; InGameManager's LED coroutine switches them
        // on and off.
        for (int i = 0; i < LedCount; i++)
            inactive.Add(inGame.ledObjects[i] = Add("LED" + i));
        inactive.Add(inGame.loadingTopPanel);

        DialogManager dialog = Add<DialogManager>("Dialog");
        dialog.gameObject.AddComponent<TweenAlpha>();
        dialog.titleLabel = Add<UILabel>("DialogTitle", dialog.gameObject);
        dialog.contextLabel = Add<UILabel>("DialogContext", dialog.gameObject);
        dialog.buttonGrid = Add<UIGrid>("DialogButtons", dialog.gameObject);
        // The buttons are children of the grid, so UIGrid.Reposition lines up those that are
        // active.
        dialog.confirmButton = AddButton("DialogConfirm", dialog.buttonGrid.gameObject);
        dialog.confirmButtonIcon = Add<UISprite>("DialogConfirmIcon", dialog.confirmButton);
        dialog.confirmButtonCoinIcon = Add<UISprite>("DialogConfirmCoinIcon", dialog.confirmButton);
        dialog.closeButton = AddButton("DialogClose", dialog.buttonGrid.gameObject);
        dialog.adCoinButton = AddButton("DialogAdCoin", dialog.buttonGrid.gameObject);
        inGame.dialogPopupManager = dialog;
        // The dialog root stays inactive, and all its children with it.
        inactive.Add(dialog.gameObject);

        ExitDialogManager exitDialog = Add<ExitDialogManager>("ExitDialog");
        exitDialog.gameObject.AddComponent<TweenAlpha>();
        exitDialog.titleLabel = Add<UILabel>("ExitDialogTitle", exitDialog.gameObject);
        exitDialog.contextLabel = Add<UILabel>("ExitDialogContext", exitDialog.gameObject);
        exitDialog.buttonGrid = Add<UIGrid>("ExitDialogButtons", exitDialog.gameObject);
        exitDialog.confirmButton = AddButton("ExitDialogConfirm", exitDialog.buttonGrid.gameObject);
        exitDialog.closeButton = AddButton("ExitDialogClose", exitDialog.buttonGrid.gameObject);
        exitDialog.moreGameButton = AddButton("ExitDialogMoreGame", exitDialog.buttonGrid.gameObject);
        inactive.Add(exitDialog.gameObject);

        RoulletteDrumController drum = Add<RoulletteDrumController>("RoulletteDrum");
        // Each of the three drums gets a Renderer, which Program.Describe reads as the shown face,
        // and a stop light that is switched off by hand.
        drum.drumTextureConts = new RoulletteDrumTextureController[3];
        for (int i = 0; i < drum.drumTextureConts.Length; i++)
        {
            GameObject drumObject = Add("Drum" + i, drum.gameObject);
            drumObject.AddComponent<Renderer>();
            drum.drumTextureConts[i] = drumObject.AddComponent<RoulletteDrumTextureController>();
            drum.drumTextureConts[i].stopLight = Add("StopLight" + i, drumObject);
            drum.drumTextureConts[i].stopLight.AddComponent<TweenAlpha>();
            drum.drumTextureConts[i].stopLight.SetActive(false);
        }
        drum.atariLineObject = Add("AtariLine", drum.gameObject);
        drum.atariLineObject.AddComponent<TweenAlpha>();
        drum.atariLineObject.SetActive(false);
        drum.darkShadowObject = Add("DarkShadow", drum.gameObject);
        // The drum's listener is the InGameManager object, which carries OnEndRoulletteDrum.
        drum.eventListenerObject = inGame.gameObject;
        inGame.roulletteDrumController = drum;

        RushGageController gage = Add<RushGageController>("RushGage");
        gage.gageBar = Add<UISprite>("GageBar", gage.gameObject);
        gage.gageBar.gameObject.AddComponent<TweenAlpha>();
        // The gauge starts empty, since a new UISprite has a fill of 1.
        gage.gageBar.fillAmount = 0f;
        gage.coinCountLabel = Add<UILabel>("GageLabel", gage.gameObject);

        inGame.wallController = Add<WallController>("Wall");
        // The Rigidbody is what Program.Describe prints a position for.
        inGame.wallController.gameObject.AddComponent<Rigidbody>();

        // This activates the roots not listed in inactive, here InGameManager, ShopGroups,
        // CoinLabel, RoulletteDrum, RushGage and Wall. Their children follow unless they were set
        // inactive above.
        foreach (GameObject go in Objects.Values)
        {
            if (go.transform.parent == null && !inactive.Contains(go))
                go.SetActive(true);
        }
    }
}
