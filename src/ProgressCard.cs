/*
 * Runs a menu card through two asset-bundle stages: first the card's own art bundle, then the game
 * bundles behind it. ConfigureAvailability is the usual entry point. It calls CheckCardReady,
 * which either fires OnCardReady once the card bundle is loaded, or shows placeholder sprites and
 * a card-download state. Once the card is ready, the stored availability chooses the available,
 * new or coming-soon setup, and ConfigureAvailable sorts the game bundles into ready, downloading,
 * failed or required. Coroutines started by name watch each download, feed the progress meter and
 * re-run configuration when it ends. The resulting status drives the snipe text, button enablement
 * and the Is* queries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ProgressCard : MenuCardV2 {
    public enum Status {
        INITIALIZED,
        CARD_DOWNLOAD_REQUIRED,
        CARD_DOWNLOADING,
        COMING_SOON,
        LOCKED,
        GAME_DOWNLOAD_REQUIRED,
        GAME_DOWNLOADING,
        READY
    }

    /// <summary>
    /// Passed as the last argument to WaitForBundle and WaitForBundles in both monitoring
    /// coroutines.
    /// </summary>
    protected const float BUNDLE_LOAD_TIME = 30f;

    protected string id;

    protected GameObject top;

    protected Transform topTransform;

    protected GameObject bottom;

    protected GameObject title;

    protected tk2dTextMesh titleText;

    protected tk2dTextMesh headerText;

    protected tk2dTextMesh statusText;

    protected tk2dSprite snipeIcon;

    protected tk2dSprite vipPlaque;

    protected tk2dSprite defaultSprite;

    protected tk2dTextMesh vipLevelText;

    protected GameObject progressPanel;

    protected tk2dTextMesh progressText;

    protected ProgressBarController progressBar;

    protected tk2dSprite logo;

    /// <summary>
    /// Last value given to ConfigureAvailability; Refresh, IsLaunchable and the card-monitor
    /// callback reuse it to re-run configuration.
    /// </summary>
    protected DorveRo.LiteConfig.Availability availability;

    protected Status status;

    /// <summary>
    /// Makes CreateCardDownloadSprites run at most once per instance.
    /// </summary>
    protected bool cardDownloadSpritesCreated;

    /// <summary>
    /// Ensures placeholder teardown and OnCardReady happen once, the first time CheckCardReady sees
    /// the card bundle loaded.
    /// </summary>
    protected bool onCardReadyNotificationFired;

    /// <summary>
    /// Set by StartDownload; when the card bundle finishes loading without failing, the
    /// card-monitor callback starts the game download.
    /// </summary>
    protected bool downloadWhenCardReady;

    protected string gameName;

    /// <summary>
    /// CheckLocked shows a negative value as 99 on the VIP plaque.
    /// </summary>
    protected int unlockLevel;

    /// <summary>
    /// Only the two config-object Init overloads set this; Init(string) leaves it unchanged.
    /// </summary>
    protected bool initialized;

    /// <summary>
    /// Bundle that supplies the "menucarddata" used for placeholder sprites while the card bundle
    /// is absent.
    /// </summary>
    protected abstract string GetCardDownloadBundle();

    /// <summary>
    /// Bundle whose loaded state makes the card count as ready in CheckCardReady.
    /// </summary>
    protected abstract string GetCardBundle();

    /// <summary>
    /// Game bundles that must all be cached before ConfigureAvailable reaches READY.
    /// </summary>
    protected abstract List<string> GetDownloadBundles();

    /// <summary>
    /// Child lookups that find nothing leave their field null, and later code checks most of them
    /// before use. Flags and status are then reset to their start values.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        top = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "Top");
        if (top != null) {
            topTransform = top.transform;
        }

        bottom = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "Bottom");
        title = GameObjectUtils.GetChildGameObjectByName(base.gameObject, "Title");
        if (title != null)
            titleText = title.GetComponent<tk2dTextMesh>();

        Transform transform = base.transform.FindChild("Bottom/Header");
        if (transform != null) {
            headerText = transform.GetComponent<tk2dTextMesh>();
        }

        transform = base.transform.FindChild("Bottom/Status");
        if (transform != null) {
            statusText = transform.GetComponent<tk2dTextMesh>();
        }

        transform = base.transform.FindChild("Bottom/SnipeIcon");
        if (transform != null) {
            snipeIcon = transform.GetComponent<tk2dSprite>();
            transform = base.transform.FindChild("Bottom/SnipeIcon/VipPlaque");
            if (transform != null) {
                vipPlaque = transform.GetComponent<tk2dSprite>();
                // The level text sits inside the plaque and is written by ConfigureLocked.
                vipLevelText = vipPlaque.transform.FindChild("Level").GetComponent<tk2dTextMesh>();
            }
        }

        transform = base.transform.FindChild("Bottom/ProgressPanel");
        if (transform != null) {
            progressPanel = transform.gameObject;
            progressText = progressPanel.transform.FindChild("ProgressText").GetComponent<tk2dTextMesh>();
            progressBar = progressPanel.transform.FindChild("ProgressBar").GetComponent<ProgressBarController>();
            if (progressText != null) {
                tk2dTextMeshUtils.SetText(progressText, "0%");
            }
        }

        transform = base.transform.FindChild("Top/Logo");
        if (transform != null) {
            logo = transform.GetComponent<tk2dSprite>();
        }

        // Searched under the Top child rather than the card root.
        transform = topTransform.FindChild("DefaultSprite");
        if (transform != null) {
            defaultSprite = transform.GetComponent<tk2dSprite>();
        }

        cardDownloadSpritesCreated = false;
        onCardReadyNotificationFired = false;
        downloadWhenCardReady = false;
        status = Status.INITIALIZED;
    }

    /// <summary>
    /// Availability is stored first so later re-runs use it. The switch runs only once the card
    /// bundle is loaded; otherwise CheckCardReady has already shown a card-download state. Other
    /// availability values leave the display unchanged.
    /// </summary>
    protected virtual void ConfigureAvailability(DorveRo.LiteConfig.Availability availability) {
        if (IsDestroyed())
            return;

        this.availability = availability;
        if (CheckCardReady()) {
            switch (this.availability) {
                case DorveRo.LiteConfig.Availability.Available:
                    ConfigureAvailable();
                    break;
                case DorveRo.LiteConfig.Availability.New:
                    ConfigureNew();
                    break;
                case DorveRo.LiteConfig.Availability.ComingSoon:
                    ConfigureComingSoon();
                    break;
            }
        }
    }

    public virtual void Init(GameCardData cardConfig) {
        id = cardConfig.GameId;
        initialized = true;
    }

    public virtual void Init(DorveRo.LiteConfig.MegaLuckyCardConfig cardConfig) {
        id = cardConfig.GameId;
        initialized = true;
    }

    public virtual void Init(string name) {
        id = name;
    }

    /// <summary>
    /// Returns true only when the card bundle is loaded. On the first such call it destroys any
    /// placeholder sprites and clears foreground and background before calling OnCardReady. When
    /// the bundle is absent, it hides the title, shows the card unlocked, makes placeholders and
    /// picks downloading, failed or required from the bundle's state.
    /// </summary>
    protected virtual bool CheckCardReady() {
        if (IsDestroyed())
            return false;

        if (AssetBundleManager.IsBundleLoaded(GetCardBundle())) {
            if (!onCardReadyNotificationFired) {
                onCardReadyNotificationFired = true;
                if (base.spritesFromTextures != null) {
                    DestroyDynamicSprites();
                    if (foreground != null) {
                        Destroy(foreground);
                        foreground = null;
                    }

                    if (background != null) {
                        Destroy(background);
                        background = null;
                    }
                }

                OnCardReady();
            }

            return true;
        }

        if (titleText != null && titleText.gameObject != null) {
            titleText.gameObject.SetActive(false);
        }

        ConfigureLocked(false);
        CreateCardDownloadSprites();
        if (AssetBundleManager.IsBundleDownloading(GetCardBundle()))
            ConfigureCardDownloading();
        else if (AssetBundleManager.DidBundleLoadFail(GetCardBundle()))
            ConfigureCardDownloadFailed();
        else
            ConfigureCardDownloadRequired();

        return false;
    }

    /// <summary>
    /// Skipped while the card is downloading. A download starts only on the change into
    /// CARD_DOWNLOAD_REQUIRED, which bounds the loop through StartCardDownload and
    /// ConfigureAvailability. On the second pass the status already matches, so no new download
    /// starts. A failed load sets this status directly, so a retry comes only from StartDownload.
    /// </summary>
    protected virtual void ConfigureCardDownloadRequired() {
        if (!IsDestroyed() && status != Status.CARD_DOWNLOADING) {
            SetLocked(false);
            if (progressPanel != null) {
                progressPanel.SetActive(false);
            }
            SetSnipeInfo("GAME", "LOADING", string.Empty);
            if (status != Status.CARD_DOWNLOAD_REQUIRED) {
                status = Status.CARD_DOWNLOAD_REQUIRED;
                StartCardDownload();
            }
        }
    }

    protected virtual void ConfigureCardDownloading() {
        if (!IsDestroyed()) {
            SetLocked(false);
            tk2dTextMeshUtils.SetText(progressText, string.Empty);
            if (progressPanel != null) {
                progressPanel.SetActive(true);
            }
            SetSnipeInfo(string.Empty, string.Empty, "Snipe_Load");
            status = Status.CARD_DOWNLOADING;
            // Stopping by name first keeps one monitor running; this works because the coroutine
            // is also started by name.
            StopCoroutine("coMonitorCardDownload");
            StartCoroutine("coMonitorCardDownload");
        }
    }

    protected virtual void ConfigureCardDownloadFailed() {
        if (!IsDestroyed()) {
            SetLocked(false);
            if (progressPanel != null) {
                progressPanel.SetActive(false);
            }
            SetSnipeInfo("LOAD FAILED", "TRY AGAIN", "Snipe_Load");
            status = Status.CARD_DOWNLOAD_REQUIRED;
        }
    }

    /// <summary>
    /// When LoadBundleIfRequired returns true, configuration is re-run so CheckCardReady reads the
    /// bundle's new state.
    /// </summary>
    protected virtual void StartCardDownload() {
        if (!IsDestroyed() && status == Status.CARD_DOWNLOAD_REQUIRED && AssetBundleManager.LoadBundleIfRequired(GetCardBundle(), false, true)) {
            ConfigureAvailability(availability);
        }
    }

    /// <summary>
    /// The bundle name is read once, before the wait. Both callbacks check IsDestroyed because the
    /// card may be destroyed while waiting. On completion, availability is re-applied, and a game
    /// download starts if StartDownload asked for one and the card load did not fail.
    /// </summary>
    protected IEnumerator Base_ProgressCard_coMonitorCardDownload() {
        string cardBundleName = GetCardBundle();
        yield return AssetBundleManager.WaitForBundle(cardBundleName,
            delegate(int progress) {
                if (!IsDestroyed()) {
                    ConfigureProgressMeter(progress);
                }
            },
            delegate {
                if (!IsDestroyed()) {
                    ConfigureAvailability(availability);
                    if (downloadWhenCardReady && !AssetBundleManager.DidBundleLoadFail(cardBundleName)) {
                        StartDownload();
                    }
                }
            },
            true, false, true, BUNDLE_LOAD_TIME);
    }

    /// <summary>
    /// Started by its string name, so subclasses can override it while the base body stays
    /// reachable through the prefixed method.
    /// </summary>
    protected virtual IEnumerator coMonitorCardDownload() {
        yield return StartCoroutine(Base_ProgressCard_coMonitorCardDownload());
    }

    /// <summary>
    /// The flag is set before the asynchronous load, so calls made while it runs do nothing, and a
    /// null cardData is not retried. Sprites are created under Top in list order, which makes index
    /// 0 the background and index 1 the foreground. Each gets its scale from the card data, and the
    /// parallaxer gets the foreground transform or null.
    /// </summary>
    protected virtual void CreateCardDownloadSprites() {
        if (cardDownloadSpritesCreated)
            return;

        cardDownloadSpritesCreated = true;
        LoadCardDataFromAssetBundle(GetCardDownloadBundle(), "menucarddata",
            delegate(MenuCardData cardData) {
                if (cardData != null) {
                    Transform parent = base.gameObject.transform.FindChild("Top");
                    DynamicSpriteManager.GetInstance()
                        .CreateSpritesFromTextures(new List<string> { "Background", "Foreground" },
                            new List<Texture2D> { cardData.backgroundTexture, cardData.foregroundTexture },
                            new List<Transform> { parent, parent },
                            new List<Vector3> { cardData.backgroundPosition, cardData.foregroundPosition },
                            delegate(List<tk2dSprite> cardSprites) {
                                spritesFromTextures = cardSprites;
                                if (cardSprites[0] != null) {
                                    background = cardSprites[0];
                                    background.scale = cardData.backgroundScale;
                                }

                                if (cardSprites[1] != null) {
                                    foreground = cardSprites[1];
                                    foreground.scale = cardData.foregroundScale;
                                }

                                GameCardParallaxer component = GetComponent<GameCardParallaxer>();
                                if (component != null) {
                                    component.Initialize((foreground == null) ? null : foreground.transform, null);
                                }
                            });
                }
            });
    }

    /// <summary>
    /// Hook that CheckCardReady calls once, after placeholders are removed.
    /// </summary>
    protected virtual void OnCardReady() {
    }

    /// <summary>
    /// Returns at once for coming-soon cards. Game bundles are classified only when the card is
    /// ready and CheckLocked reports unlocked, in this order: cached gives ready, downloading gives
    /// downloading, failed gives failed, otherwise download required. The button is enabled from
    /// IsClickable whatever branch ran.
    /// </summary>
    protected virtual void ConfigureAvailable() {
        if (IsDestroyed() || availability == DorveRo.LiteConfig.Availability.ComingSoon)
            return;

        if (titleText != null && titleText.gameObject != null) {
            titleText.gameObject.SetActive(false);
        }

        if (CheckCardReady() && !CheckLocked()) {
            if (AssetBundleManager.AreBundlesCached(GetDownloadBundles()))
                ConfigureReady();
            else if (AssetBundleManager.AreBundlesDownloading(GetDownloadBundles()))
                ConfigureDownloading();
            else if (AssetBundleManager.DidBundleLoadsFail(GetDownloadBundles()))
                ConfigureDownloadFailed();
            else
                ConfigureDownloadRequired();
        }

        BaseButton component = base.gameObject.GetComponent<BaseButton>();
        if (component != null) {
            component.SetButtonEnabled(IsClickable());
        }
    }

    /// <summary>
    /// Sets GAME_DOWNLOAD_REQUIRED without checking the bundle cache or lock state.
    /// </summary>
    protected virtual void ConfigureNew() {
        if (IsDestroyed() || !CheckCardReady())
            return;

        SetLocked(false);
        if (titleText != null && titleText.gameObject != null) {
            titleText.gameObject.SetActive(false);
        }

        if (progressPanel != null) {
            progressPanel.SetActive(false);
        }

        SetSnipeInfo("NEW GAME", "DOWNLOAD NOW", "Snipe_New");
        status = Status.GAME_DOWNLOAD_REQUIRED;
    }

    protected virtual void ConfigureComingSoon() {
        if (IsDestroyed() || !CheckCardReady())
            return;

        SetLocked(false);
        SetComingSoonTitle();
        if (progressPanel != null) {
            progressPanel.SetActive(false);
        }

        // Null arguments hide the header, the status text and the icon.
        SetSnipeInfo(null, null, null);
        status = Status.COMING_SOON;
    }

    protected virtual void SetComingSoonTitle() {
        if (titleText != null && titleText.gameObject != null) {
            titleText.gameObject.SetActive(true);
            tk2dTextMeshUtils.SetText(titleText, "COMING\nSOON");
        }
    }

    protected virtual void ConfigureReady() {
        if (!IsDestroyed()) {
            status = Status.READY;
            SetLocked(false);
            if (progressPanel != null) {
                progressPanel.SetActive(false);
            }

            SetSnipeInfo("GAME", "READY", "Snipe_Play");
        }
    }

    protected virtual void ConfigureDownloadRequired() {
        if (!IsDestroyed()) {
            SetLocked(false);
            if (progressPanel != null) {
                progressPanel.SetActive(false);
            }

            SetSnipeInfo("GAME AVAILABLE", "DOWNLOAD NOW", "Snipe_Load");
            status = Status.GAME_DOWNLOAD_REQUIRED;
        }
    }

    protected virtual void ConfigureDownloading() {
        if (!IsDestroyed()) {
            SetLocked(false);
            if (progressText != null) {
                tk2dTextMeshUtils.SetText(progressText, string.Empty);
            }

            if (progressPanel != null) {
                progressPanel.SetActive(true);
            }

            SetSnipeInfo(string.Empty, string.Empty, "Snipe_PlayDisabled");
            status = Status.GAME_DOWNLOADING;
            StopCoroutine("coMonitorDownloads");
            StartCoroutine("coMonitorDownloads");
        }
    }

    protected virtual void ConfigureDownloadFailed() {
        if (!IsDestroyed()) {
            SetLocked(false);
            if (progressPanel != null) {
                progressPanel.SetActive(false);
            }

            SetSnipeInfo("DOWNLOAD FAILED", "TRY AGAIN", "Snipe_Load");
            status = Status.GAME_DOWNLOAD_REQUIRED;
        }
    }

    /// <summary>
    /// Changes visuals only; CheckLocked is what sets the LOCKED status. Unlocking restores the
    /// logo color and hides the VIP plaque.
    /// </summary>
    protected virtual void ConfigureLocked(bool locked, int unlockLevel = 0) {
        if (IsDestroyed())
            return;

        SetLocked(locked);
        if (progressPanel != null) {
            progressPanel.SetActive(false);
        }

        if (locked) {
            if (logo != null) {
                logo.color = COLOR_LOCKED;
            }

            if (titleText != null && titleText.gameObject != null) {
                titleText.gameObject.SetActive(false);
            }

            SetSnipeInfo("GAME", "LOCKED", "Snipe_Lock");
            if (vipPlaque != null) {
                vipPlaque.gameObject.SetActive(true);
                vipLevelText.text = Util.formatNumber(unlockLevel);
                vipLevelText.Commit();
            }
        } else {
            if (logo != null) {
                logo.color = COLOR_UNLOCKED;
            }

            if (vipPlaque != null) {
                vipPlaque.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Every call also redraws the lock visuals. For example, with unlockLevel -1 a locked card
    /// shows 99 on the plaque.
    /// </summary>
    protected virtual bool CheckLocked() {
        bool isLocked = !PlayerProgressManagerBase.GetInstance().Unlocks.IsUnlocked(gameName);
        if (isLocked) {
            status = Status.LOCKED;
            ConfigureLocked(true, ((unlockLevel >= 0) ? unlockLevel : 99));
        } else {
            ConfigureLocked(false);
        }

        return isLocked;
    }

    /// <summary>
    /// The flag is recorded first, so a card still downloading its own bundle starts the game
    /// download once that bundle finishes. When the card is ready, ConfigureAvailable refreshes the
    /// status. If that is still download-required and downloads actually start, a second pass moves
    /// the card to downloading and starts the monitor.
    /// </summary>
    protected void StartDownload() {
        downloadWhenCardReady = true;
        if (CheckCardReady()) {
            if (status != Status.COMING_SOON) {
                ConfigureAvailable();
                if (status == Status.GAME_DOWNLOAD_REQUIRED && AssetBundleManager.StartBundleDownloadsIfRequired(GetDownloadBundles(), false, false, true)) {
                    ConfigureAvailable();
                }
            }
        } else if (status == Status.CARD_DOWNLOAD_REQUIRED) {
            StartCardDownload();
        }
    }

    /// <summary>
    /// On completion, ConfigureAvailable re-classifies the bundles, so the card ends ready, failed
    /// or otherwise as their state dictates.
    /// </summary>
    protected IEnumerator coMonitorDownloads() {
        List<string> bundleNames = GetDownloadBundles();
        yield return AssetBundleManager.WaitForBundles(bundleNames, delegate(int progress) {
            if (!IsDestroyed()) {
                ConfigureProgressMeter(progress);
            }
        }, delegate {
            if (!IsDestroyed()) {
                ConfigureAvailable();
            }
        }, false, false, true, BUNDLE_LOAD_TIME);
    }

    private void loadComplete(bool loadSuccess) {
    }

    /// <summary>
    /// Progress is a percentage; 45 sets the bar to 0.45 and the text to "45%". Nothing happens
    /// when progressText is null. Exceptions are logged, not rethrown. Passing false hides the
    /// panel's StatusText child.
    /// </summary>
    protected void ConfigureProgressMeter(int progress, bool showStatusText = true) {
        float percent = progress / 100f;
        try
        {
            if (progressText != null)
            {
                progressBar.SetProgressMeter(percent);
                tk2dTextMeshUtils.SetText(progressText, progress + "%");
                if (progressPanel != null)
                {
                    progressPanel.SetActive(true);
                }

                if (progressPanel != null && !showStatusText)
                {
                    progressPanel.transform.FindChild("StatusText").gameObject.SetActive(false);
                }
            }
        }
        catch (System.Exception ex)
        {
            PSLog.LogError("Caught Exception:" + ex.ToString(), true, false);
        }
    }

    /// <summary>
    /// A null header or status hides that text, while an empty string shows it blank. The icon is
    /// hidden for null or empty names, otherwise set by sprite name.
    /// </summary>
    protected void SetSnipeInfo(string headerText, string statusText, string snipeIconSpriteName) {
        if (this.headerText != null) {
            if (headerText != null) {
                this.headerText.gameObject.SetActive(true);
                tk2dTextMeshUtils.SetText(this.headerText, headerText);
            } else {
                this.headerText.gameObject.SetActive(false);
            }
        }

        if (this.statusText != null) {
            if (statusText != null) {
                this.statusText.gameObject.SetActive(true);
                tk2dTextMeshUtils.SetText(this.statusText, statusText);
            } else {
                this.statusText.gameObject.SetActive(false);
            }
        }

        if (snipeIcon != null) {
            if (snipeIconSpriteName != string.Empty && snipeIconSpriteName != null) {
                snipeIcon.gameObject.SetActive(true);
                snipeIcon.spriteId = snipeIcon.GetSpriteIdByName(snipeIconSpriteName);
            } else {
                snipeIcon.gameObject.SetActive(false);
            }
        }
    }

    public virtual string GetId() {
        return id;
    }

    /// <summary>
    /// Skipped during either download, since re-running configuration then would stop and restart
    /// the running monitor coroutine.
    /// </summary>
    public virtual void Refresh() {
        if (!IsCardDownloading() && !IsDownloading())
            ConfigureAvailability(availability);
    }

    public virtual void HideAllButBackface() {
        top.SetActive(false);
        bottom.SetActive(false);
        title.SetActive(false);
        if (locks != null) {
            locks.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Clickable in READY, both download-required states and LOCKED; INITIALIZED, downloading and
    /// coming-soon cards are not.
    /// </summary>
    public virtual bool IsClickable() {
        return status == Status.READY || status == Status.GAME_DOWNLOAD_REQUIRED || status == Status.CARD_DOWNLOAD_REQUIRED || status == Status.LOCKED;
    }

    public virtual bool IsCardDownloading() {
        return status == Status.CARD_DOWNLOADING;
    }

    /// <summary>
    /// ConfigureAvailable reaches CheckCardReady, which starts a card download when the card bundle
    /// is missing; coming-soon cards return before that.
    /// </summary>
    public virtual void DownloadCardIfRequired() {
        ConfigureAvailable();
    }

    /// <summary>
    /// Re-applies availability first, so the answer reflects current bundle state and may change
    /// the display.
    /// </summary>
    public virtual bool IsLaunchable() {
        ConfigureAvailability(availability);
        return status == Status.READY;
    }

    public virtual void DownloadIfRequired() {
        StartDownload();
    }

    public virtual bool IsDownloading() {
        return status == Status.GAME_DOWNLOADING;
    }

    public virtual bool IsReady() {
        return status == Status.READY;
    }

    public virtual bool IsComingSoon() {
        return status == Status.COMING_SOON;
    }
}
