/*
 * Lobby card for one slot game: it loads its art from an asset bundle, shows the download state
 * until that bundle is present, and can display a live progressive jackpot. Init records the game
 * name and unlock level, then either applies availability at once or keeps it and polls the
 * download every 2 seconds. Once the bundle is loaded, CheckCardReady fires OnCardReady a single
 * time, which loads SlotsGameCardData. GameCardDataCallback then builds background, foreground and
 * logo sprite objects under topTransform. coSpriteLoadedCallback greys out coming-soon cards, runs
 * the flip-in effect, feeds the parallaxer and sets prepared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo;
using UnityEngine;
using LiteConfig = DorveRo.LiteConfig;

public class SlotsGameCard : ProgressCard
{
    #region Fields + Properties
    /// <summary>
    /// Null when the loaded asset is not a SlotsGameCardData; the card then disables its collider
    /// instead of building art.
    /// </summary>
    protected SlotsGameCardData cardData;
    /// <summary>
    /// Built lazily by GetDownloadBundles with the game's single bundle, then reused.
    /// </summary>
    protected List<string> downloadBundleNames;
    public bool isLocked;
    public bool IsProgressiveSlotGame;
    [SerializeField] private GameObject lastPlayedIcon;
    protected GameObject LogoGo;
    protected GameObject ForgroundGo;
    protected GameObject BackgroundGo;
    private Tooltip tooltip;
    protected tk2dTextMesh progressiveCounter;
    /// <summary>
    /// Last jackpot value written to the counter, so Update rewrites the text only when the value
    /// changes.
    /// </summary>
    protected long currentDisplayedProgressiveValue;
    /// <summary>
    /// Seconds for each half of the flip effect; squash plus expand take 0.25 s in total.
    /// </summary>
    private float showEffectDelay = 0.125f;
    public bool playAnimation = true;
    /// <summary>
    /// Set once the art is built, or once card data failed to load.
    /// </summary>
    public bool prepared { get; protected set; }
    #endregion

    #region Unity Lifecycle - Update()
    protected virtual void Update()
    {
        if (initialized && IsProgressiveSlotGame)
        {
            // Polled every frame. If the controller returns 1000 on two frames in a row, SetText
            // runs only on the first.
            long progressiveValue = MetaControllers.GetInstance().ProgressiveController.getProgressiveValue(this.gameName);
            if (progressiveCounter != null && currentDisplayedProgressiveValue != progressiveValue)
            {
                currentDisplayedProgressiveValue = progressiveValue;
                tk2dTextMeshUtils.SetText(progressiveCounter, Util.formatNumber(currentDisplayedProgressiveValue).ToString());
            }
        }
    }
    #endregion

    #region Public Methods
    public override void Init(GameCardData cardConfig)
    {
        base.Init(cardConfig);
        gameName = cardConfig.GameId;
        unlockLevel = cardConfig.UnlockLevel;
        // If the bundle is already present, availability is applied now; otherwise it is kept for
        // StartCardDownload and coMonitorCardDownload to apply later.
        if (AssetBundleManager.IsBundleLoaded(this.GetCardBundle()))
        {
            this.ConfigureAvailability(cardConfig.Availability);
        }
        else
        {
            this.availability = cardConfig.Availability;
            this.StartCoroutine(this.waitForDownload());
        }
        // A game counts as progressive only if it has a progressive and that progressive is not
        // disabled.
        if (MetaControllers.GetInstance().ProgressiveController.getGameHasProgressive(this.gameName) && !MetaControllers.GetInstance().ProgressiveController.getProgressiveDisabled(this.gameName))
        {
            this.IsProgressiveSlotGame = true;
            GameObject childGameObject1 = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Top/ProgressiveSnipe/JackpotCounter");
            if (childGameObject1 != null)
                this.progressiveCounter = childGameObject1.GetComponent<tk2dTextMesh>();
            if (this.progressiveCounter != null)
            {
                // Shows the current value at once, but initProgressive hides the counter again
                // until the jackpot data has loaded.
                this.progressiveCounter.transform.parent.gameObject.SetActive(true);
                tk2dTextMeshUtils.SetText(this.progressiveCounter, Util.formatNumber(MetaControllers.GetInstance().ProgressiveController.getProgressiveValue(this.gameName)).ToString());
            }
            this.StartCoroutine(this.initProgressive());
        }
        // Coming-soon cards get no bingo decoration; the decoration is placed at a fixed local
        // offset on the card.
        if (MetaControllers.GetInstance().BingoCtrl.IsBingoEventActiveForGame(this.gameName) && cardConfig.Availability != LiteConfig.Availability.ComingSoon)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(MetaControllers.GetInstance().BingoCtrl.Config.BingoGameCardDecoration);
            gameObject.transform.SetParent(this.transform);
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localPosition = new Vector3(-260f, -20f, -10f);
        }
        // The last-played icon is switched on only when the stored game name matches this card;
        // otherwise it is left untouched.
        if (!(this.lastPlayedIcon != null) || !(PlayerPrefs.GetString("lastplayedgame", string.Empty) == this.gameName))
            return;
        if (PlayerPrefs.GetString("lastplayedgame", string.Empty) == this.gameName)
            this.lastPlayedIcon.SetActive(true);
        else
            this.lastPlayedIcon.SetActive(false);
    }

    /// <summary>
    /// Creates the tooltip if needed, shows the required level and plays the error sound.
    /// </summary>
    public void DisplayUnlockMessage(int unlockLevel)
    {
        this.AddTooltip();
        this.ShowTooltip(unlockLevel, this.gameObject.transform, 0.0f);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_selection_error);
    }

    /// <summary>
    /// Instantiated from Resources the first time and reused afterwards.
    /// </summary>
    private void AddTooltip()
    {
        if (!(this.tooltip == null))
            return;
        GameObject original = (GameObject)Resources.Load("Prefabs/Widgets/Tooltip");
        this.tooltip = ((GameObject)UnityEngine.Object.Instantiate(original, this.gameObject.transform.position, Quaternion.identity)).GetComponent<Tooltip>();
    }

    private void ShowTooltip(int level, Transform parent, float offset)
    {
        // A tooltip that is already showing is not restarted, so repeated taps do not stack it.
        if (this.tooltip.showing)
            return;
        this.tooltip.transform.parent = parent;
        this.tooltip.transform.localPosition = new Vector3(10f, -250f, -10f);
        this.tooltip.background.transform.localScale = new Vector3(0.85f, 1f, 1f);
        this.tooltip.Show("UNLOCKS AT LEVEL " + level.ToString(), offset, 1.75f, new Action(this.CloseTooltip));
    }

    /// <summary>
    /// Needs AddTooltip to have run first; tooltip is null before then.
    /// </summary>
    public void CloseTooltip()
    {
        this.tooltip.Hide(true);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Keeps the counter hidden while ProgressiveGameData loads from this game's progressive
    /// bundle. If no jackpot level is present, it loads the progressive data once; if the level is
    /// still missing, it stops and the counter stays hidden.
    /// </summary>
    public IEnumerator initProgressive()
    {
        string str = "_menus/_progressive/" + this.gameName;
        this.progressiveCounter.gameObject.transform.parent.gameObject.SetActive(false);
        Coroutine<ProgressiveGameData> gameCor = AssetBundleManager.GetAssetFromBundle<ProgressiveGameData>(str, "progressivegamedata", true, true, false, true);
        yield return gameCor.coroutine;
        if (gameCor.Value != null && this.progressiveCounter != null)
        {
            if (gameCor.Value.getJackpotLevel() == null)
            {
                yield return this.StartCoroutine(MetaControllers.GetInstance().ProgressiveController.LoadProgressiveData(gameCor.Value));
                if (gameCor.Value.getJackpotLevel() == null)
                    yield break;
            }

            // Both tint sprites take the controller's progressiveLevelData letter colour.
            GameObject child1 = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Top/ProgressiveSnipe/Tint");
            if (child1 != null)
                child1.GetComponent<tk2dSprite>().color = MetaControllers.GetInstance().ProgressiveController.progressiveLevelData.LetterColor;
            GameObject child2 = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Top/ProgressiveSnipe/InnerBannerTint");
            if (child2 != null)
                child2.GetComponent<tk2dSlicedSprite>().color = MetaControllers.GetInstance().ProgressiveController.progressiveLevelData.LetterColor;
            this.progressiveCounter.gameObject.transform.parent.gameObject.SetActive(true);
        }
        yield return null;
    }

    /// <summary>
    /// Hides the title and shows download-required. Every 2 seconds it then shows downloading,
    /// failed or required until the bundle reports loaded.
    /// </summary>
    public IEnumerator waitForDownload()
    {
        yield return null;
        this.titleText.gameObject.SetActive(false);
        this.ConfigureCardDownloadRequired();
        yield return new WaitForSeconds(2f);
        while (!AssetBundleManager.IsBundleLoaded(this.GetCardBundle()))
        {
            if (AssetBundleManager.IsBundleDownloading(this.GetCardBundle()))
                this.ConfigureCardDownloading();
            else if (AssetBundleManager.DidBundleLoadFail(this.GetCardBundle()))
                this.ConfigureCardDownloadFailed();
            else
                this.ConfigureCardDownloadRequired();
            yield return new WaitForSeconds(2f);
        }
    }

    protected override void StartCardDownload()
    {
        // Only a card in the download-required state starts a download.
        if (this.status != ProgressCard.Status.CARD_DOWNLOAD_REQUIRED)
            return;
        // When LoadBundleIfRequired returns false, the card skips the downloading state and goes
        // straight to building sprites and applying the stored availability.
        if (AssetBundleManager.LoadBundleIfRequired(this.GetCardBundle(), false, true))
        {
            this.ConfigureCardDownloading();
        }
        else
        {
            this.CreateCardDownloadSprites();
            this.ConfigureAvailability(this.availability);
        }
    }

    protected override IEnumerator coMonitorCardDownload()
    {
        // The base monitor runs first; sprites and availability are applied only if the bundle
        // ended up loaded.
        yield return this.StartCoroutine(base.coMonitorCardDownload());
        if (!AssetBundleManager.IsBundleLoaded(this.GetCardBundle()))
            yield break;
        this.CreateCardDownloadSprites();
        this.ConfigureAvailability(this.availability);
    }

    protected override bool CheckCardReady()
    {
        if (!AssetBundleManager.IsBundleLoaded(this.GetCardBundle()))
            return false;
        // This guard makes OnCardReady run a single time even though CheckCardReady may be called
        // repeatedly.
        if (!this.onCardReadyNotificationFired)
        {
            this.onCardReadyNotificationFired = true;
            this.OnCardReady();
        }
        return true;
    }

    public string GetGameName()
    {
        return this.gameName;
    }

    protected override string GetCardDownloadBundle()
    {
        return ConfigManager.Config.GetBundleForGameCardDownload(this.gameName);
    }

    protected override string GetCardBundle()
    {
        return ConfigManager.Config.GetBundleForGameCard(this.gameName);
    }

    protected override List<string> GetDownloadBundles()
    {
        if (this.downloadBundleNames == null)
        {
            this.downloadBundleNames = new List<string>();
            this.downloadBundleNames.Add(ConfigManager.Config.GetBundleForGame(this.gameName));
        }
        return this.downloadBundleNames;
    }
    
    protected override void OnCardReady()
    {
        // Loads the card's data asset and hands it to GameCardDataCallback, which builds the art.
        this.LoadCardDataFromAssetBundle<SlotsGameCardData>(this.GetCardBundle(), "slotsgamecarddata", new Action<SlotsGameCardData>(this.GameCardDataCallback<SlotsGameCardData>));
    }

    private void SpriteLoadedCallback()
    {
        this.StartCoroutine(this.coSpriteLoadedCallback());
    }

    private IEnumerator coSpriteLoadedCallback()
    {
        if (this.cardData != null)
        {
            if (this.availability == LiteConfig.Availability.ComingSoon)
            {
                if (this.ForgroundGo != null)
                    this.ForgroundGo.GetComponent<Renderer>().material.shader = Shader.Find("tk2d/BlackAndWhite");
                if (this.BackgroundGo != null)
                    this.BackgroundGo.GetComponent<Renderer>().material.shader = Shader.Find("tk2d/BlackAndWhite");
                if (this.LogoGo != null)
                    this.LogoGo.GetComponent<Renderer>().material.shader = Shader.Find("tk2d/BlackAndWhite");
            }
            // The flip effect runs only with playAnimation set and timeScale of at least 0.25.
            // Below that, for example at 0.1, the art stays visible without the flip.
            if (this.playAnimation && Time.timeScale >= 0.25)
            {
                if (this.BackgroundGo != null)
                    this.BackgroundGo.SetActive(false);
                if (this.ForgroundGo != null)
                    this.ForgroundGo.SetActive(false);
                if (this.LogoGo != null)
                    this.LogoGo.SetActive(false);
                if (this.defaultSprite != null && this.defaultSprite.gameObject != null)
                    this.defaultSprite.gameObject.SetActive(false);
                // Started by name, so renaming coShowGamecardLoadedEffects would stop the effect
                // from starting.
                this.StartCoroutine("coShowGamecardLoadedEffects");
            }
            GameCardParallaxer component = this.GetComponent<GameCardParallaxer>();
            // Missing foreground or logo objects are passed as null transforms.
            if (component != null)
                component.Initialize(!(this.ForgroundGo == null) ? this.ForgroundGo.transform : null, !(this.LogoGo == null) ? this.LogoGo.transform : null);
            // Set before the started flip effect has finished.
            this.prepared = true;
        }
        yield break;
    }
    
    private void GameCardDataCallback<T>(T cardDataObject)
    {
        try
        {
            // A failed cast is caught and treated like missing data.
            this.cardData = (SlotsGameCardData)(object)cardDataObject;
        }
        catch
        {
            this.cardData = null;
        }
        if (this.cardData != null)
        {
            // The created sprite objects share the card's layer.
            int layer = this.gameObject.layer;
            // Each sprite present in the data gets its own object under topTransform, placed with
            // the stored local position and scale; absent sprites get no object.
            if (this.cardData.backgroundTexture != null)
            {
                this.BackgroundGo = new GameObject();
                this.BackgroundGo.layer = layer;
                SpriteRenderer spriteRenderer = this.BackgroundGo.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = this.cardData.backgroundTexture;
                this.BackgroundGo.name = "background";
                this.BackgroundGo.transform.parent = this.topTransform;
                this.BackgroundGo.transform.localPosition = this.cardData.backgroundPosition;
                this.BackgroundGo.transform.localRotation = Quaternion.identity;
                this.BackgroundGo.transform.localScale = this.cardData.backgroundScale;
            }
            if (this.cardData.foregroundTexture != null)
            {
                this.ForgroundGo = new GameObject();
                this.ForgroundGo.layer = layer;
                SpriteRenderer spriteRenderer = this.ForgroundGo.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = this.cardData.foregroundTexture;
                this.ForgroundGo.name = "foreground";
                this.ForgroundGo.transform.parent = this.topTransform;
                this.ForgroundGo.transform.localPosition = this.cardData.foregroundPosition;
                this.ForgroundGo.transform.localRotation = Quaternion.identity;
                this.ForgroundGo.transform.localScale = this.cardData.foregroundScale;
            }
            if (this.cardData.LogoTexture != null)
            {
                this.LogoGo = new GameObject();
                this.LogoGo.layer = layer;
                SpriteRenderer spriteRenderer = this.LogoGo.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = this.cardData.LogoTexture;
                this.LogoGo.name = "logo";
                this.LogoGo.transform.parent = this.topTransform;
                this.LogoGo.transform.localPosition = this.cardData.LogoPosition;
                this.LogoGo.transform.localRotation = Quaternion.identity;
                this.LogoGo.transform.localScale = this.cardData.LogoScale;
            }
            this.SpriteLoadedCallback();
        }
        else
        {
            // Without data the collider is disabled, but prepared is still set.
            if (this.gameObject.GetComponent<BoxCollider>() != null)
                this.gameObject.GetComponent<BoxCollider>().enabled = false;
            this.prepared = true;
        }
    }

    protected IEnumerator coShowGamecardLoadedEffects()
    {
        // Squashes the card's x scale to 0, swaps the default sprite for the art while the card is
        // edge-on, then expands back to scale 1.
        GoTween tweenOut = this.transform.scaleTo(showEffectDelay, new Vector3(0.0f, 1f, 1f));
        tweenOut.easeType = GoEaseType.SineIn;
        yield return this.StartCoroutine(EffectsManager.GetInstance().coForceTweenPlay(tweenOut));
        if (this.defaultSprite != null && this.defaultSprite.gameObject != null)
            this.defaultSprite.gameObject.SetActive(false);
        if (this.BackgroundGo != null)
            this.BackgroundGo.SetActive(true);
        if (this.ForgroundGo != null)
            this.ForgroundGo.SetActive(true);
        if (this.LogoGo != null)
            this.LogoGo.SetActive(true);
        // Locked cards get the locked colour on each art sprite while the card is at zero width.
        if (this.isLocked)
        {
            if (this.ForgroundGo != null)
                this.ForgroundGo.GetComponent<SpriteRenderer>().color = MenuCardV2.COLOR_LOCKED;
            if (this.BackgroundGo != null)
                this.BackgroundGo.GetComponent<SpriteRenderer>().color = MenuCardV2.COLOR_LOCKED;
            if (this.LogoGo != null)
                this.LogoGo.GetComponent<SpriteRenderer>().color = MenuCardV2.COLOR_LOCKED;
        }
        GoTween tweenIn = this.transform.scaleTo(showEffectDelay, new Vector3(1f, 1f, 1f));
        tweenIn.easeType = GoEaseType.SineInOut;
        yield return this.StartCoroutine(EffectsManager.GetInstance().coForceTweenPlay(tweenIn));
    }

    protected override void CreateCardDownloadSprites()
    {
        // Guard flag, so the data load below is issued at most once.
        if (this.cardDownloadSpritesCreated)
            return;
        this.cardDownloadSpritesCreated = true;
        // The loaded data is ignored here; the callback only calls CheckCardReady, whose
        // OnCardReady loads the data again and builds the art.
        this.LoadCardDataFromAssetBundle<SlotsGameCardData>(this.GetCardBundle(), "slotsgamecarddata", (Action<SlotsGameCardData>) (cardData => this.CheckCardReady()));
    }

    protected override bool CheckLocked()
    {
        // Locked when the player's level is below the unlock level: level 5 with unlock 10 is
        // locked and shows 10. A negative unlock level is passed on as 99.
        this.isLocked = PlayerProgressManagerBase.GetInstance().currentLevel < this.unlockLevel;
                if (this.isLocked)
        {
            this.status = ProgressCard.Status.LOCKED;
            this.ConfigureLocked(true, this.unlockLevel >= 0 ? this.unlockLevel : 99);
        }
        else
            this.ConfigureLocked(false, 0);
        return this.isLocked;
    }
    #endregion
}
