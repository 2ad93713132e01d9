/*
 * Shows a promotional dialog for one game, places that game's background and logo sprites, and
 * uses a single button as a download progress bar and then a play button. SetupDialog records the
 * game, hooks the button and reads the game's asset bundle state. After that, the press handler
 * and the monitor coroutine drive the same three button states, and ProceedToGame hands control to
 * the game once the bundle is cached. SetupDialogForAll instead hides the button and shows the
 * all-games sprite.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BingoAvailableDialog : Dialog
{
    public ScalingButton PlayButton;
    public GameObject MaskGameObject;
    public GameObject BGImage;	
    public GameObject FGLogoText;
    public tk2dTextMesh PlayButtonText;
    public tk2dSlicedSprite DownloadButtonSprite;

    /// <summary>
    /// Set by the mask creation callback in Start; it stays null until that coroutine has delivered
    /// the mask object.
    /// </summary>
    private GameObject maskObject;
    public GameObject BingoAllSprite;
    
    /// <summary>
    /// Game id used for every bundle lookup and for the transition in ProceedToGame; set by
    /// SetupDialog or SetupDialogForAll.
    /// </summary>
    private string game;

    /// <summary>
    /// Holds the logo sprite added in SetupDialog; DestroyDynamicSprites empties it when the dialog
    /// is destroyed.
    /// </summary>
    public List<Sprite> spritesFromTextures = new List<Sprite>();

    protected override void Start()
    {
        // The mask is built by a coroutine. Its callback names the created object, parents it
        // under MaskGameObject at unit scale and moves it and its children to layer 14 before
        // storing it.
        DialogMask dialogMask = MaskGameObject.AddComponent<DialogMask>();
        StartCoroutine(dialogMask.coCreate(DialogMask.AnchorType.GAMEOBJECT, 0f, 0f, 0f, dialogMask.insetBottom, Vector3.zero, x =>
            {
                x.name = "DialogMask";
                x.transform.parent = this.MaskGameObject.transform;
                x.transform.localScale = Vector3.one;
                CameraUtils.SetLayerRecursively(x, 14);
                maskObject = x;
            }));
        // The base Start runs right after the mask coroutine is started, so it does not wait for
        // the mask to exist.
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Runs after the base teardown; it is virtual so derived dialogs can release more sprites
        // here.
        DestroyDynamicSprites();
    }

    public void SetupDialog(string gameName, SpriteRenderer spriteBG, SpriteRenderer spriteFG, SlotsGameCardData cardData)
    {
        game = gameName;

        // The handler is subscribed here rather than in Start, so the button does nothing until
        // SetupDialog has run.
        PlayButton.ButtonPressedEvent += PlayButtonPressed;

        // Both sprites are reparented into this dialog and take its layers. Their scale and
        // position come from the card data, with fixed offsets added on top.
        spriteBG.gameObject.name = "BG Game Image";
        spriteBG.transform.SetParent(BGImage.transform);
        spriteBG.transform.localScale = cardData.foregroundScale;
        spriteBG.transform.localPosition = new Vector3(cardData.foregroundPosition.x + 7f, cardData.foregroundPosition.y - 325f, 0);
        spriteBG.gameObject.layer = BGImage.gameObject.layer;

        spriteFG.gameObject.name = "FG Logo Image";
        spriteFG.transform.SetParent(FGLogoText.transform);
        spriteFG.transform.localScale = cardData.LogoScale;
        spriteFG.transform.localPosition = new Vector3(cardData.LogoPosition.x + 7f , 0, 0);
        spriteFG.gameObject.layer = FGLogoText.gameObject.layer;
        spritesFromTextures.Add(spriteFG.sprite);
        BingoAllSprite.SetActive(false);
        
        // The starting button state follows the bundle. A cached bundle shows Play Now!, a
        // download in flight shows progress from zero and starts watching it, and anything else
        // shows Download.
        if (AssetBundleManager.IsBundleCached(ConfigManager.Config.GetBundleForGame(game)))
        {
            SetButtonStateReady();
        }
        else if (AssetBundleManager.IsBundleDownloading(ConfigManager.Config.GetBundleForGame(game)))
        {
            SetButtonStateDownloading(0);
            // Started by name so that PlayButtonPressed can stop it with StopCoroutine using the
            // same name; Unity stops a coroutine by name only if it was started by name.
            StartCoroutine("coMonitorGameBundleDownload");
        }
        else
        {
            SetButtonStateNotReady();
        }
    }

    public void SetupDialogForAll()
    {
        game = "all";
        PlayButton.gameObject.SetActive(false);
        BingoAllSprite.SetActive(true);
    }

    private void PlayButtonPressed(BaseButton b)
    {
        // A cached bundle goes straight to the game. Otherwise the old monitor is stopped before
        // the download is requested and a new one is started, so one monitor updates the button at
        // a time.
        if (AssetBundleManager.IsBundleCached(ConfigManager.Config.GetBundleForGame(game)))
        {
            SetButtonStateReady();
            ProceedToGame();
        }
        else
        {
            SetButtonStateDownloading(0);
            StopCoroutine("coMonitorGameBundleDownload");
            AssetBundleManager.StartBundleDownloadIfRequired(ConfigManager.Config.GetBundleForGame(game), loadAfterDownload: true, persistent: false, bypassQueue: true);
            StartCoroutine("coMonitorGameBundleDownload");
        }
    }

    protected void SetButtonStateNotReady()
    {
        tk2dTextMeshUtils.SetText(PlayButtonText, "Download");
        // The progress sprite is hidden in this state, but it is still resized to its
        // zero-progress width.
        DownloadButtonSprite.gameObject.SetActive(false);

        // resize the button to the smaller size
        DownloadButtonSprite.dimensions = new Vector2(100, 100);
        DownloadButtonSprite.Build();
        // force gradient update so the view isn't black hole
        DownloadButtonSprite.GetComponent<GradientController>().RefreshGradient();
    }

    protected void SetButtonStateReady()
    {
        tk2dTextMeshUtils.SetText(PlayButtonText, "Play Now!");

        DownloadButtonSprite.gameObject.SetActive(true);

        // resize the button to fit the size of the button
        DownloadButtonSprite.dimensions = new Vector2(500, 100);
        DownloadButtonSprite.Build();
        // force gradient update so the view isn't black hole
        DownloadButtonSprite.GetComponent<GradientController>().RefreshGradient();
    }

    protected void SetButtonStateDownloading(int progress)
    {
        tk2dTextMeshUtils.SetText(PlayButtonText, "Downloading...");

        DownloadButtonSprite.gameObject.SetActive(true);

        // The width grows by 4 units per progress step from 100: progress 0 gives 100, 50 gives
        // 300, and 100 gives 500, the width SetButtonStateReady uses.
        DownloadButtonSprite.dimensions = new Vector2(100 + (progress * 4), 100);
        DownloadButtonSprite.Build();
        // force gradient update so the view isn't black hole
        DownloadButtonSprite.GetComponent<GradientController>().RefreshGradient();
    }

    protected void ProceedToGame()
    {
        // All dialogs are dismissed, and the game is stored as both the current and the previous
        // game and saved under lastplayedgame in PlayerPrefs before the transition event is
        // raised.
        DialogManager.GetInstance().DismissAllDialogs();
        GameManager.GetInstance().GameID = game;
        GameManager.GetInstance().PreviousGameID = game;
        PlayerPrefs.SetString("lastplayedgame", game);
        EventManager.OnTransitionToGame(game, null, ViewTransition.Type.GAME);

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_spin_forward, 0.5f);

        // Analytics.
        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Bingo_Loading), new Dictionary<string, string>() { { "st2", game } });
        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Promo_BlockerClick), new Dictionary<string, string>() { { "st2", "Games_Blocker_Bingo_" + game } }, new Dictionary<string, string>() { { "Bingo_Blocker", "play" } });
    }

    protected virtual void DestroyDynamicSprites()
    {
        if(spritesFromTextures != null)
        {
            spritesFromTextures.Clear();
        }
    }

    protected IEnumerator coMonitorGameBundleDownload()
    {
        yield return AssetBundleManager.WaitForBundle(ConfigManager.Config.GetBundleForGame(game),
            progressCallback: progress =>
            {
                SetButtonStateDownloading(progress);
            },
            loadedCallback: loadSuccess =>
            {
                // Download progress drives the button width. When loading ends, the button goes
                // back to Download only if the load reported failure and the manager also records
                // the bundle as failed; any other outcome shows Play Now!.
                if (!loadSuccess && AssetBundleManager.DidBundleLoadFail(ConfigManager.Config.GetBundleForGame(game)))
                {
                    SetButtonStateNotReady();
                }
                else
                {
                    SetButtonStateReady();
                }
            },
            loadAfterDownload: true,
            persistent: false,
            bypassLoadQueue: true,
            timeout: 60f);
    }
}
