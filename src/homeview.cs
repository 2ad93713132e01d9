/*
 * Drives the home menu: a one-row card slider whose cards open games, store, rewards, the bonus
 * machine, the wallet and, on some platforms, a more-games destination. SetupLayoutConfig and
 * SetupCardConfig must agree on the card count, and DecorateCard reads back the HomeCardConfig
 * each card carries as its button tag. PlayOpeningAnimation runs on each appearance and takes one
 * branch of a fixed priority chain of startup dialogs. It may also queue a gift dialog, then waits
 * for all dialogs to close before setting homeViewStartingSequenceFinished. Blocker pacing
 * persists across sessions in PlayerPrefs counters and tick timestamps, while static flags carry
 * dialog state between HomeView instances.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using DorveRo.Analytics;
using DorveRo.Social;
using DorveRo.Segmentation;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Meta.Social.Views;
using Newtonsoft.Json;

public class HomeView : CardSliderView
{
	/// <summary>
	/// Static, so it survives between HomeView instances; the event blocker callback writes it and
	/// the re-entry store path sets it, and while it is true the pricing-test store dialog is
	/// skipped.
	/// </summary>
	protected static bool storeBlockerShown = false;
	/// <summary>
	/// Static flag cleared at the start of each opening sequence and set whenever a startup dialog
	/// is shown or is found still open.
	/// </summary>
	protected static bool anyDialogShown;

	/// <summary>
	/// False from the start of PlayOpeningAnimation until its final dialog wait ends, then true.
	/// </summary>
	public static bool homeViewStartingSequenceFinished = false;

	/* Facebook connect blocker will stop showing when the user connects */
	private int[] FACEBOOK_CONNECT_REMIND_DAYS = new int[] { 0, 1, 2, 3, 5 };

	/// <summary>
	/// Stores the time as a ticks string because PlayerPrefs has no 64-bit integer setter; a
	/// missing key reads back as DateTime.MinValue, meaning never shown.
	/// </summary>
	private DateTime PlayOnFacebookBlockerTimestamp
	{
		get
		{
			if (PlayerPrefs.HasKey("Last_PLAYONFBB_TimeStamp"))
			{
				return new DateTime(Convert.ToInt64(PlayerPrefs.GetString("Last_PLAYONFBB_TimeStamp")));
			}
			else
			{
				return DateTime.MinValue;
			}
		}

		set
		{
			DateTime dt = (DateTime)value;
			PlayerPrefs.SetString("Last_PLAYONFBB_TimeStamp", dt.Ticks.ToString());
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// True when no timestamp was stored, or when at least 7 days have passed since it; for
	/// example, 6.9 days since the last showing returns false.
	/// </summary>
	private bool OkToShowPlayOnFacebookBlocker
	{
		get
		{
			DateTime todayDateTime = DateTime.Now;

			if (PlayOnFacebookBlockerTimestamp != DateTime.MinValue)
			{
				TimeSpan timeSpan = todayDateTime.Subtract(PlayOnFacebookBlockerTimestamp);
				return timeSpan.TotalDays >= 7;
			}

			return true;
		}
	}

	private bool OkToShowFacebookConnectBlocker
	{
		get
		{
			bool ok = false;
			// The counter records how many times the connect dialog was cancelled and indexes the
			// remind-day table, so each cancel lengthens the required wait. After 2 cancels the
			// dialog needs 2 days since the last one; at 5 cancels the index reaches the table
			// length, and the dialog is never offered again.
			int remindedDay = PlayerPrefs.GetInt("INSTALL_FACEBOOK_BLOCKER", 0);
			if (remindedDay < FACEBOOK_CONNECT_REMIND_DAYS.Length)
			{
				if (!FacebookManager.Instance.IsLoggedIn)
				{
					// With no stored timestamp, the span from MinValue is huge, so the first
					// showing passes any threshold.
					DateTime lastTimeStamp = PlayerPrefs.HasKey("Last_CONNECTFBB_TimeStamp")
					? new DateTime(Convert.ToInt64(PlayerPrefs.GetString("Last_CONNECTFBB_TimeStamp")))
					: DateTime.MinValue;

					TimeSpan timeSpan = DateTime.Now.Subtract(lastTimeStamp);
					ok = timeSpan.TotalDays >= FACEBOOK_CONNECT_REMIND_DAYS[remindedDay];
				}
			}
			return ok;
		}
	}

	private bool OkToShowFacebookLikeBlocker
	{
		get
		{
			bool ok = false;
			int maxBlockerCount = 0;
			int blockerCount = PlayerPrefs.GetInt("LIKE_FACEBOOK_BLOCKER", 0);
			// The allowed number of showings comes from the player's FBLikeBlocker promo group
			// value; a missing or non-numeric value parses as 0, which disables the dialog. With a
			// value of 2 it shows on two visits, because the counter rises in the dialog callback.
			int.TryParse(PlayerProgressManager.GetInstance().GetPromoGroupValue("FBLikeBlocker", "0"), out maxBlockerCount);
			if (blockerCount < maxBlockerCount)
			{
				ok = true;
			}
			return ok;
		}
	}

	/// <summary>
	/// Adds nothing to the base slider build; the override only defers to it.
	/// </summary>
	protected override IEnumerator coBuildSlider()
	{
		yield return StartCoroutine(base.Base_CardSliderView_coBuildSlider());


	}

	/// <summary>
	/// Sets up the HUD and banner, plays the base animation and waits for dialog effects. It then
	/// takes one branch of the startup dialog chain and optionally shows the gift dialog. It waits
	/// until no dialog is visible before marking the sequence finished and tracking the navigation
	/// event.
	/// </summary>
	public override IEnumerator PlayOpeningAnimation()
	{
		homeViewStartingSequenceFinished = false;
        // This block of code should only be added in an editor build
        if (Application.isEditor)
        {
            StartCoroutine(SimulateLeanplum());
        }


        DebugTiming.PrintTime("Opening Animation Started");
		PopupMenuManager.GetInstance().ShowPopupMenu();

		StartCoroutine(TimedBonusManager.GetInstance().BuildTimedBonusHUDItems());

		TopNavController.instance.HideBackbutton();

		BottomBannerController bottomBanner = PromoManager.GetInstance().bottomBannerController;
		if (bottomBanner != null)
		{
			bottomBanner.CreateBanner();
		}

		// Cleared before the base animation, so the flag reflects only dialogs shown during this
		// appearance.
		anyDialogShown = false;
		yield return StartCoroutine(base.Base_CardSliderView_PlayOpeningAnimation());

		// Waits frame by frame so no startup dialog is queued while a dialog transition is still
		// animating.
		while (DialogManager.GetInstance().IsDialogEffectActive)
		{
			yield return null;
		}
		// Read once before the chain; the pack dialog is offered only when the product is active
		// and its blocker has not yet been shown.
		var SPPBlockerShown = DorveRo.Network.Singleton<SinglePurchasePackController>.Instance.BlockerShown;
		var firstPayerProduct = DorveRo.Network.Singleton<SinglePurchasePackController>.Instance.GetSinglePurchasePackProduct();

		PSLog.Log("firstPayerProduct: " + firstPayerProduct.Active + " " + (firstPayerProduct.Active ? firstPayerProduct.Product.Price.ToString() : "No Product Found!"));
        

        // Initializing pending purchases here

        if (PlayerPrefs.HasKey("showSpinBonusAfterBonusRecover"))
        {
            string data = PlayerPrefs.GetString("showSpinBonusAfterBonusRecover");

            // The stored value must hold the product id between the first '=' and the first ',',
            // followed by the package JSON. For "id=abc,{...}", firstIndex is 3, secondIndex is 6
            // and productId is "abc".
            int firstIndex = data.IndexOf('=') + 1;
            int secondIndex = data.IndexOf(',');
            string productId = data.Substring(firstIndex, secondIndex - firstIndex);
            PSLog.Log("Found product id stored after restore of purchase spin: " + productId);

            PurchasePackageSpin purchasedPackage = JsonConvert.DeserializeObject<PurchasePackageSpin>(data.Substring(secondIndex + 1));
            PSLog.Log("Found purchased package json after restore of purchase spin: " + data.Substring(secondIndex + 1));

            // A restored spin purchase outranks every other startup dialog in the chain.
            DialogManager.GetInstance().ShowDialogInAssetBundle(
                ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT),
                "prefabs/Dialogs/BonusPurchaseDialog",
                (d) =>
                {
                    BonusPurchaseDialog dialog = (BonusPurchaseDialog)d;
                    dialog.InitRestored(productId,
                            UniversalIAPManager.GetInstance().GetIAPProductWithIdentifier(productId),
                            purchasedPackage);
                });
        }
        else if (OkToShowFacebookLikeBlocker && AuthenticationUtils.ClientPlatform != PlatformType.Amazon)
        {
            // The like counter rises each time this dialog is set up, so the promo-group limit
            // caps how many visits show it.
            DialogManager.GetInstance().ShowDialogInAssetBundle("main"
                                                              , "prefabs/Dialogs/FacebookLikeDialog"
                                                              , (d) =>
                                                              {
                                                                  anyDialogShown = true;
                                                                  PlayerPrefs.SetInt("LIKE_FACEBOOK_BLOCKER", (PlayerPrefs.GetInt("LIKE_FACEBOOK_BLOCKER", 0) + 1));
                                                                  PlayerPrefs.Save();
                                                              });
        }
		else if (firstPayerProduct.Active && !SPPBlockerShown)
		{
			DialogManager.GetInstance().ShowDialogInAssetBundle(
				"store", "prefabs/dialogs/SinglePurchasePackDialog",
				(d) =>
				{
					// Passed to the pack dialog as its third Initialize argument; when invoked, it
					// tries the event blocker and lets the blocker's callback record whether the
					// store blocker is suppressed.
					Action openStoreForSinglePurchasePackPurchase = () =>
					{
						if (PromoManager.GetInstance().eventPromoController.ShowEventBlocker((suppressStore) =>
						{
							storeBlockerShown = suppressStore;
						}))
						{
							anyDialogShown = true;
						}
					};

					SinglePurchasePackDialog dialog = (SinglePurchasePackDialog)d;

					dialog.Initialize(firstPayerProduct.Product, "HomeView", openStoreForSinglePurchasePackPurchase);
				});
		}
		else if (OkToShowFacebookConnectBlocker)
		{
			DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/FacebookBenefitsDialog",
			(d) =>
			{
				anyDialogShown = true;
				// Only the cancel callback advances the remind counter and stamps the time that
				// the next wait is measured from.
				d.SetCancelCallback((dlg) =>
				{
					PlayerPrefs.SetInt("INSTALL_FACEBOOK_BLOCKER", PlayerPrefs.GetInt("INSTALL_FACEBOOK_BLOCKER", 0) + 1);
					PlayerPrefs.SetString("Last_CONNECTFBB_TimeStamp", DateTime.Now.Ticks.ToString());
					PlayerPrefs.Save();
				});
			});
		}
		else
		{
			// Fallback branch: offers the event blocker, whose callback decides storeBlockerShown,
			// then waits for any open dialog before the pricing-test store check.
			if (PromoManager.GetInstance().eventPromoController.ShowEventBlocker(suppressStore =>
			{
				storeBlockerShown = suppressStore;
			}))
			{
				anyDialogShown = true;
			}

			while (DialogManager.GetInstance().IsDialogVisible())
			{
				anyDialogShown = true;
				yield return null;
			}

			// Adds a 0.8 second gap between the last dialog closing and the possible store dialog.
			yield return new WaitForSeconds(0.8f);

			var promos = PlayerProgressManager.GetInstance().GetPromoGroups();

			// The re-entry store dialog needs all three conditions: membership in the
			// PricingBlockerTest promo with group show_store (the id compared case-insensitively),
			// no store blocker shown yet, and a spin tutorial step state of at least 2.
			if (promos.Any(x =>
				"PricingBlockerTest".Equals(x.Id, StringComparison.OrdinalIgnoreCase)
				&& x.Group == "show_store") && !storeBlockerShown
				&& SlotsTutorialManager.GetInstance().GetTutorialStepState(SlotsTutorialManager.TutorialStep.Spin) >= 2)
			{
				anyDialogShown = true;
				storeBlockerShown = true;
				ChipMeter.DisplayStoreDialog("Reentry_blocker");
			}
		}
		
		// Runs after whichever branch above was taken, so the gift dialog can queue alongside a
		// startup dialog; the saved payload is deserialized into the dialog before its
		// placeholders load.
		if (PlayerPrefs.HasKey("SendGiftAmount"))
        {
			DialogManager.GetInstance().ShowDialogInAssetBundle("main",
                "prefabs/Dialogs/Meta/PurchaseAndGift/SendGiftDialog",
                (d) =>
					{
						if (d != null)
						{
							if (d is DorveRo.MyVegas.Mobile.Meta.Social.Views.SendGiftDialog)
							{
								var storedSendGiftPayload = JsonConvert.DeserializeObject<GiftingDataInfo>(
                                                                        PlayerPrefs.GetString("SendGiftAmount"));
								PSLog.Log($"Retrieved gifting data info saved in PlayerPrefs: {storedSendGiftPayload.ToString()}");
								(d as DorveRo.MyVegas.Mobile.Meta.Social.Views.SendGiftDialog)
								    .GiftData = storedSendGiftPayload;
							}
							
							StartCoroutine(DialogManager.GetInstance().coLoadPlaceholdersForDialog(d.gameObject));
						}
					});
		}

        // Holds the sequence open until every dialog queued above is dismissed, so
        // homeViewStartingSequenceFinished turns true only once the screen is clear.
        while (DialogManager.GetInstance().IsDialogVisible())
        {
            anyDialogShown = true;
            yield return null;
        }

        DebugTiming.PrintTime("Opening Animation Complete");
		homeViewStartingSequenceFinished = true;
		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Navigation_HomeView);
		}
	}

	/// <summary>
	/// Started only in the editor; after 5 seconds it triggers the single offer dialog handler with
	/// an empty id, provided the config flag is on.
	/// </summary>
	private IEnumerator SimulateLeanplum()
    {
		yield return new WaitForSeconds(5f);
		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.OnSingleOfferDialog(string.Empty);
		}
	}

	/// <summary>
	/// Shows the new-features dialog and yields each frame until OK, cancel or the last callback of
	/// the call sets isDone; onOkClick runs only on OK, before the wait ends.
	/// </summary>
	private IEnumerator AskForPublishPermissions(Action onOkClick)
	{
		bool isDone = false;
		DialogManager.GetInstance().ShowDialogInAssetBundle("main",
                                                            "prefabs/Dialogs/FacebookNewFeaturesDialog",
                                                            (dialog) =>
                                                            {
                                                                dialog.SetOkCallback((d) =>
                								{
                									onOkClick();
                									isDone = true;
                								});
                								dialog.SetCancelCallback((d) =>
                								{
                									isDone = true;
                								});
                                                            }, DialogManager.DialogTagEnum.None, (dialog) =>
                                                            {
                                                                isDone = true;
                                                            });

		while (!isDone)
		{
			yield return 0;
		}

	}

    public override IEnumerator PlayClosingAnimation()
	{
		yield return StartCoroutine(base.Base_CardSliderView_PlayClosingAnimation());
	}

	/// <summary>
	/// False on three excluded platform types; it decides both the card count and whether card 5 is
	/// added.
	/// </summary>
	private bool ShowMoreGames
	{
		get
		{
			var platform = AuthenticationUtils.ClientPlatform;
			return platform != PlatformType.NovaDevice
			       && platform != PlatformType.NovaCashier
			       && platform != PlatformType.Amazon;
		}
	}

	/// <summary>
	/// Per-card data stored as the CardConfig button tag and read back by DecorateCard; the snipe
	/// flag defaults to false, and only the games card sets it.
	/// </summary>
	private class HomeCardConfig
	{
		public HomeCardConfig(string titleText, string foregroundImageName, string backgroundImageName)
		{
			this.titleText = titleText;
			this.foregroundImageName = foregroundImageName;
			this.backgroundImageName = backgroundImageName;
			showCardSnipe = false;
		}

		public string titleText      { get; private set; }
		public string foregroundImageName { get; private set; }
		public string backgroundImageName { get; private set; }
		public bool showCardSnipe { get; set; }
	}



    /// <summary>
    /// The entry count must equal the number of cards SetupCardConfig adds: indices 0 to 4 always,
    /// plus 5 when ShowMoreGames holds, giving 6 or 5.
    /// </summary>
    protected override void SetupLayoutConfig()
	{
	    if (ShowMoreGames)
	    {
	        NumCardDataEntries = 6;
	    }
	    else
	    {
	        NumCardDataEntries = 5;
	    }

        // One row of cards, three columns to a page, each cell 610 by 810.
        NumRows = 1;

		NumColumnsPerPage = 3;

		ColumnWidth = 610;
		RowHeight = 810;
	}

	/// <summary>
	/// Builds the index-to-card map for the slider and logs the home navigation event. The default
	/// config only names the main bundle; each specific card supplies the prefab, click handler and
	/// HomeCardConfig tag.
	/// </summary>
	protected override void SetupCardConfig()
	{
		PlayerProgressManager playerProgressManager = PlayerProgressManager.GetInstance();

		// A missing progress manager is logged, but setup continues.
		if (playerProgressManager == null)
		{
			PSLog.LogError("ProgressManagerInstance is null!", true, false);
		}

        DefaultCardConfig = new CardConfig("main", null, null);

		var specificCardConfigs = new Dictionary<Int32, CardConfig>();
		// The games card shows its snipe only while the progressive controller is enabled.
		var config = new HomeCardConfig("GAMES", "Games", "GamesBackground")
		{
		    showCardSnipe = MetaControllers.GetInstance().ProgressiveController.isEnabled
		};

		specificCardConfigs.Add(0, new CardConfig(null, "prefabs/Menus/Home/HomeCardV2", ShowGamesView, config));
		specificCardConfigs.Add(1, new CardConfig(null, "prefabs/Menus/Home/HomeCardV2", DisplayStore, new HomeCardConfig("STORE", "Store", "StoreBackground")));
		specificCardConfigs.Add(2, new CardConfig(null, "prefabs/Menus/Home/HomeCardV2", ShowRewardsView, new HomeCardConfig("REWARDS", "Rewards", "RewardsBackground")));
		specificCardConfigs.Add(3, new CardConfig(null, "prefabs/Menus/Home/HomeCardV2", ShowMegaLuckyMachineView, new HomeCardConfig("BONUS", "MLMForeground", "MLMBackground")));
		specificCardConfigs.Add(4, new CardConfig(null, "prefabs/Menus/Home/HomeCardV2", ShowWalletView, new HomeCardConfig("WALLET", "Wallet", "WalletBackground")));
		// Promo groups are checked in order: the more-games card goes to the cross-promo lobby,
		// else to the pop slots dialog, else to the other cross-promo bundle's dialog.
		if (ShowMoreGames)
		{
		    if (PlayerProgressManager.GetInstance().IsInPromoGroupOfSubstringPromoID("CrossPromoMenuCard", "CrossPromoLobby"))
		    {
		        specificCardConfigs.Add(5, new CardConfig(null, "prefabs/Menus/Home/HomeCardV2", ShowCrossPromoView, new HomeCardConfig("MORE GAMES", "MoreGames_FG", "MoreGames_BG")));
		    }
		    else if (PlayerProgressManager.GetInstance().IsInPromoGroupOfSubstringPromoID("CrossPromoMenuCard", "PopSlotsCard"))
		    {
		        specificCardConfigs.Add(5, new CardConfig(null, "prefabs/Menus/Home/HomeCardV2", ShowPopSlotsView, new HomeCardConfig("MORE GAMES", "Garvetra_POPLobbyCard_Logo", "Garvetra_POPLobbyCard")));
		    }
		    else
		    {
		        specificCardConfigs.Add(5, new CardConfig(null, "prefabs/Menus/Home/HomeCardV2", ShowMyVegasView, new HomeCardConfig("MORE GAMES", "PlayMyVegasForeground", "PlayMyVegasBackground")));
		    }
		}

		SpecificCardConfigs = specificCardConfigs;

		if (UniversalAnalyticsManager.Instance == null)
		{
			PSLog.LogError("UniversalAnalyticsManager is null!", true, false);
		}
		else
		{
		    // Logged on each card setup; st2 is sent as the string "1".
		    UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Navigation_HomeView), new Dictionary<string, string>() { { "st2", $"{1}" } });
		}
		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Navigation_HomeView);
		}
	}

	/// <summary>
	/// Applies a card's HomeCardConfig: images first, the snipe when flagged, unlocking, then the
	/// title on V2 cards. The tag cast requires every card to carry a HomeCardConfig.
	/// </summary>
	protected override void DecorateCard(GameObject go, CardConfig mergedCardConfig)
	{
		MenuCardV2 menuCard = go.GetComponent<MenuCardV2>();
		HomeCardConfig cnfg = (HomeCardConfig)mergedCardConfig.ButtonTag;

		menuCard.SetImages(((HomeCardConfig)mergedCardConfig.ButtonTag).foregroundImageName,
                          ((HomeCardConfig)mergedCardConfig.ButtonTag).backgroundImageName);   // Sets background and foreground images, kick off Button loading process

        if (cnfg.showCardSnipe)
        {
            // The snipe child is looked up by name and left alone when the prefab lacks it.
            GameObject cardSnipe = GameObjectUtils.GetChildGameObjectByName(menuCard.gameObject, "CardSnipe");
            if (cardSnipe != null) cardSnipe.SetActive(true);
        }

        menuCard.SetLocked(false);              // SetLocked has to be after SetImages


		// Do this differently for V2 cards.
		HomeCardV2 homeCard = go.GetComponent<HomeCardV2>();
		// Non-V2 cards keep their images but get no title; a null or empty title is set as an
		// empty string.
		if (homeCard != null)
		{
			if (string.IsNullOrEmpty(cnfg.titleText))
			{
				homeCard.SetTitle(string.Empty);
			}
			else
			{
				homeCard.SetTitle(cnfg.titleText);
			}
		}
	}


	/// <summary>
	/// Subscribes here and unsubscribes in OnViewWillDisappear; the pair must stay balanced, or the
	/// handler runs more than once per cancel.
	/// </summary>
	public override void OnViewWillAppear()
	{
		FacebookManager.Instance.OnLoginCancelled += OnLoginCancelled;
		base.OnViewWillAppear();
	}

	/// <summary>
	/// After a cancelled login, re-enables input and unlocks the view so the home screen responds
	/// again.
	/// </summary>
	private void OnLoginCancelled()
	{
		GuiWidgetManager.GetInstance().EnableInput(true);
		EventManager.OnUnlockView();
	}

	/// <summary>
	/// Unsubscribes itself first, so each wallet request leads to a single transition.
	/// </summary>
	private void OnPurchasedRewardsDataReady()
	{		
		RewardsManager.GetInstance().PurchasedRewardsDataReady -= OnPurchasedRewardsDataReady;

		// Broadcast an event to transition to the Wallet view Menu.
		EventManager.OnTransitionToMenu("RewardsWallet");
	}


	/// <summary>
	/// Reloads the slider, then shows the gift dialog if the SendGift key exists, deleting that key
	/// once the dialog is set up so it appears only once.
	/// </summary>
	public IEnumerator OnReloadView()
	{
        yield return StartCoroutine(coReloadView(null, null));

        
        if (PlayerPrefs.HasKey("SendGift"))
        {
			DialogManager.GetInstance().ShowDialogInAssetBundle("main",
                "prefabs/Dialogs/Meta/PurchaseAndGift/SendGiftDialog",
                (d) =>
					{
						if (d != null)
						{
							if (d is DorveRo.MyVegas.Mobile.Meta.Social.Views.SendGiftDialog)
							{
								var storedSendGiftPayload = JsonConvert.DeserializeObject<GiftingDataInfo>(
                                                                        PlayerPrefs.GetString("SendGiftAmount"));
								(d as DorveRo.MyVegas.Mobile.Meta.Social.Views.SendGiftDialog)
                                .GiftData = storedSendGiftPayload;
							}
							
							StartCoroutine(DialogManager.GetInstance().coLoadPlaceholdersForDialog(d.gameObject));
							PlayerPrefs.DeleteKey("SendGift");
						}
					});
		}
	}

	public override void OnViewWillDisappear()
	{
		FacebookManager.Instance.OnLoginCancelled -= OnLoginCancelled;
		base.OnViewWillDisappear();
	}

	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		return true;
	}

	public void ShowGamesView(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_click_generic);
		EventManager.OnTransitionToMenu("Games");
	}

	public void ShowRewardsView(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_click_generic);
		EventManager.OnTransitionToMenu("Rewards");
	}

	
	/// <summary>
	/// Skips the bonus menu and goes straight to the machine when Util.ShouldSkipMlmMenu returns
	/// true.
	/// </summary>
	public void ShowMegaLuckyMachineView(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_click_generic);

        if (Util.ShouldSkipMlmMenu())
        {
            EventManager.OnTransitionToMegaLuckyMachine("MegaLuckyMachine", ViewTransition.Type.MEGALUCKYMACHINE);
        }
        else
        {
            EventManager.OnTransitionToMenu("MegaLucky");
        }
	}

	public void ShowSocialView(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_click_generic);
	}


	public void ShowBlackjackView(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_click_generic);

	}

	public void ShowCrossPromoView(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_click_generic);
		EventManager.OnTransitionToMenu("CrossPromo");
	}

	public void ShowMyVegasView(BaseButton button)
	{
		StartCoroutine(LoadCrossPromoDialog("MyVegas"));
	}

	public void ShowPopSlotsView(BaseButton button)
	{
		StartCoroutine(LoadCrossPromoDialog("PopSlots"));
	}

	/// <summary>
	/// Loads the card data asset from the bundle folder for the given name and passes it to
	/// ShowCrossPromoDialog.
	/// </summary>
	private IEnumerator LoadCrossPromoDialog(string bundleName)
	{
		yield return AssetBundleManager.GetAssetFromBundle<CrossPromoMenuCardData>("_menus/_crosspromo/" + bundleName, "crosspromomenucarddata", ShowCrossPromoDialog);
	}

	private void ShowCrossPromoDialog(CrossPromoMenuCardData cardData)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_click_generic);

		// With no card data, only the click sound plays.
		if (cardData != null)
		{
		    DialogManager.GetInstance().ShowDialogInAssetBundle("main",
			    "prefabs/Dialogs/CrossPromoDialog", (d) =>
			    {
				    d.GetComponent<CrossPromoDialog>()
				     .Init(cardData, "PopSlots");
			    });
		}
	}

	/// <summary>
	/// Opens the store, passing Home_Card as the source.
	/// </summary>
	public void DisplayStore(BaseButton button)
	{
		ChipMeter.DisplayStoreDialog("Home_Card");
	}

	/// <summary>
	/// Logged-in players get a waiting alert whose callback subscribes and requests the wallet;
	/// others are shown the login dialog instead.
	/// </summary>
	public void ShowWalletView(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_card_click_generic);

		// Only show the wallet if this player is logged onto FB.
		if (FacebookManager.Instance.IsLoggedIn)
		{
			// Skipping while a request is pending avoids a second subscription and request; the
			// analytics event is logged either way.
			if (RewardsManager.GetInstance().IsWaitingOnRewardsWalletRequest == false)
			{
				EventManager.OnShowWaitingAlert(true, "Getting Purchased Rewards", (waitingAlert) =>
				{
					RewardsManager.GetInstance().PurchasedRewardsDataReady += OnPurchasedRewardsDataReady;
					RewardsManager.GetInstance().RequestRewardsWalletFromServer();
				});
			}

			UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Navigation_HomeView),
				new Dictionary<string, string>
				{
					{ "st1", "Navigation" },
					{ "st2", "home_view" },
					{ "st3", "Wallet" }
				});
		}
		else
		{
			DialogManager.GetInstance().ShowDialogInAssetBundle("main",
				"prefabs/Dialogs/FacebookLoginDialog", (d) => { }, DialogManager.DialogTagEnum.FacebookLogin);
		}
	}

	public override string GetSubviewName()
	{
		return "Home";
	}

	/// <summary>
	/// Asks for confirmation; the first callback quits the application, and the method returns true
	/// in every case.
	/// </summary>
	public override bool OnAndroidBackButtonPressed()
	{
		DialogManager.GetInstance().ShowDialog(false, ("QUIT?"), "Are you sure you want to quit\nmy GARVETRA Slots?",
			null, -1, false, 1, "YES", "NO",
			(dialog) =>
			{
				Application.Quit();
			},
			null,
			true, true);
		return true;
	}
}
