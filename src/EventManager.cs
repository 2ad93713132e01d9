/*
 * Acts as a program-wide publish and subscribe hub. Each notification is a public static event,
 * and each event is paired with a static On method that raises it with the arguments it was given.
 * C# lets code outside the declaring class only add or remove handlers on an event, so other
 * classes send notifications through the On methods and listen with += on the events. Raising an
 * event runs its handlers synchronously on the caller's thread, in the order they were added, so
 * an On call returns only after they finish. If one handler throws, the remaining handlers are
 * skipped and the exception reaches the caller of the On method.
 */
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models;
using IapProduct = DorveRo.Network.IapProduct;
using System.Collections.Generic;
using System;

public class EventManager : Manager
{
	/// <summary>
	/// Backing field for GetInstance only. No event or On method reads it, so every notification
	/// works whether or not an instance was ever created.
	/// </summary>
	protected static EventManager instance;

	/// <summary>
	/// The initializer puts a handler that does nothing into the invocation list. Raising the event
	/// with no subscribers therefore runs that no-op instead of throwing NullReferenceException.
	/// Outside code cannot name that anonymous handler, so it cannot remove it. Every event below
	/// is declared the same way, so no raiser here needs a null check.
	/// </summary>
	public static event AccountAuthenticatedHandler AccountAuthenticated = delegate() { };
	public delegate void AccountAuthenticatedHandler();

	/// <summary>
	/// The static event keeps a reference to each subscribed instance method's object for as long
	/// as the handler stays attached. An object that subscribes should remove its handler with -=
	/// when it is torn down, or it stays reachable and keeps receiving calls.
	/// </summary>
	public static event AccountResetHandler AccountReset = delegate() { };
	public delegate void AccountResetHandler();

	/// <summary>
	/// Both trailing parameters are always passed when the event is raised. OnAssetBundleError
	/// supplies null and false when its callers leave them out, so handlers must accept a null
	/// extraLog.
	/// </summary>
	public static event AssetBundleErrorHandler AssetBundleError = delegate(string bundle, string assetPath, string extraLog, bool shouldShowDialogue) { };
	public delegate void AssetBundleErrorHandler(string bundle, string assetPath, string extraLog, bool shouldShowDialogue);

	public static event AdManagerUpdateHandler AdManagerUpdate = delegate() { };
	public delegate void AdManagerUpdateHandler();

	public static event AnimateChallengeNodesInHandler AnimateChallengeNodesIn = delegate(int zoneIndex, bool releaveSuppression) { };
	public delegate void AnimateChallengeNodesInHandler(int zoneIndex, bool releaveSuppression);

	public static event AssetBundleCacheCleanHandler AssetBundleCacheClean = delegate () { };
	public delegate void AssetBundleCacheCleanHandler();

	public static event AssetManifestUpdatedHandler AssetManifestUpdated = delegate () { };
	public delegate void AssetManifestUpdatedHandler();

	public static event BalancesUpdateHandler BalancesUpdate = delegate(Balances balances) { };
	public delegate void BalancesUpdateHandler(Balances balances);

	public static event BetIndexSetHandler BetIndexSet = delegate(int betIndex) { };
	public delegate void BetIndexSetHandler(int betIndex);

	/// <summary>
	/// The chip count here is a long, while SpendChips and DoubleXPBonusChipsAwarded carry int. A
	/// value above 2,147,483,647 fits this event but cannot reach those two without an explicit
	/// cast.
	/// </summary>
	public static event BuyCreditsSuccessHandler BuyCreditsSuccess = delegate(long numChips) { };
	public delegate void BuyCreditsSuccessHandler(long numChips);

	public static event UpdateVipValueHandler UpdateVipValue = delegate(decimal newValue) { };
	public delegate void UpdateVipValueHandler(decimal newValue);

	public static event CardSlideInCompleteHandler CardSlideInComplete = delegate() { };
	public delegate void CardSlideInCompleteHandler();

	/// <summary>
	/// ClaimChips, ClaimLoyalty, ClaimToken and ClaimXp share one signature but are separate
	/// events. Each is raised only by its own On method, so a handler attached to one never hears
	/// the others.
	/// </summary>
	public static event ClaimChipsHandler ClaimChips = delegate(int claimId) { };
	public delegate void ClaimChipsHandler(int claimId);

	public static event ClaimLoyaltyHandler ClaimLoyalty = delegate(int claimId) { };
	public delegate void ClaimLoyaltyHandler(int claimId);

	public static event ClaimTokenHandler ClaimToken = delegate(int claimId) { };
	public delegate void ClaimTokenHandler(int claimId);

	public static event ClaimXpHandler ClaimXp = delegate(int claimId) { };
	public delegate void ClaimXpHandler(int claimId);

	public static event ConfigurationUpdateHandler ConfigurationUpdate = delegate() { };
	public delegate void ConfigurationUpdateHandler();

	public static event DailyBonusCompleteHandler DailyBonusComplete = delegate() { };
	public delegate void DailyBonusCompleteHandler();

	public static event DialogOpenedHandler DialogOpened = delegate(Dialog d) { };
	public delegate void DialogOpenedHandler(Dialog d);

	public static event DialogClosedHandler DialogClosed = delegate(Dialog d) { };
	public delegate void DialogClosedHandler(Dialog d);

	/// <summary>
	/// Alert notifications travel on AlertOpened and AlertClosed. They are separate from
	/// DialogOpened and DialogClosed, and each pair is raised only by its own On methods.
	/// </summary>
	public static event AlertOpenedHandler AlertOpened = delegate(Alert d) { };
	public delegate void AlertOpenedHandler(Alert d);

	public static event AlertClosedHandler AlertClosed = delegate(Alert d) { };
	public delegate void AlertClosedHandler(Alert d);

	public static event DooberFlyCompleteHandler DooberFlyComplete = delegate() { };
	public delegate void DooberFlyCompleteHandler();

	public static event DoubleXPBuffShownHandler DoubleXPBuffShown = delegate () { };
	public delegate void DoubleXPBuffShownHandler();

	public static event DoubleXPBuffHideHandler DoubleXPBuffHide = delegate() { };
	public delegate void DoubleXPBuffHideHandler();

	public static event DoubleXPBonusChipsAwardedHandler DoubleXPBonusChipsAwarded = delegate(int chipAward) { };
	public delegate void DoubleXPBonusChipsAwardedHandler(int chipAward);

	public static event DoubleXPBonusStartedHandler DoubleXPBonusStarted = delegate() { };
	public delegate void DoubleXPBonusStartedHandler();

	public static event DoubleXPBonusOverHandler DoubleXPBonusOver = delegate() { };
	public delegate void DoubleXPBonusOverHandler();

	public static event FatalFailureHandler FatalFailure = delegate() { };
	public delegate void FatalFailureHandler();

	public static event GameExitHandler GameExit = delegate(string gameName) { };
	public delegate void GameExitHandler(string gameName);

	public static event GameTransitionCompleteHandler GameTransitionComplete = delegate() { };
	public delegate void GameTransitionCompleteHandler();

	public static event HideMetaMetersHandler HideMetaMeters = delegate () { };
	public delegate void HideMetaMetersHandler();

	/// <summary>
	/// OnHideWaitingAlert defaults this callback to null. Handlers must check it before calling it.
	/// Nothing in this class invokes it, so with no subscribers it is never run.
	/// </summary>
	public static event HideWaitingAlertHandler HideWaitingAlert = delegate(System.Action dismissedCallback) { };
	public delegate void HideWaitingAlertHandler(System.Action dismissedCallback);

	/// <summary>
	/// Every handler receives the same List reference. Adding or removing items in one handler
	/// changes what the handlers after it, and the raiser, see.
	/// </summary>
	public static event IapProductsRecievedHandler IapProductsRecieved = delegate(List<IapProduct> products) { };
	public delegate void IapProductsRecievedHandler(List<IapProduct> products);

	/// <summary>
	/// This event is typed by InitialLoadCompleteHandler and raised by OnViewChangeComplete.
	/// Subscribers attach a parameterless method under the event's name, ViewChangeComplete.
	/// </summary>
	public static event InitialLoadCompleteHandler ViewChangeComplete = delegate() { };
	public delegate void InitialLoadCompleteHandler();

	public static event LanguageChangeHandler LanguageChange = delegate() { };
	public delegate void LanguageChangeHandler();

	/// <summary>
	/// The level arrives as an int, while the three reward amounts are decimal. Handlers receive
	/// exactly the values the raiser passed, with no conversion or rounding here.
	/// </summary>
	public static event LevelUpStartHandler LevelUpStart = delegate(int newLevel, decimal chipAmount, decimal loyaltyAmount, decimal tokenAmount) { };
	public delegate void LevelUpStartHandler(int newLevel, decimal chipAmount, decimal loyaltyAmount, decimal tokenAmount);

	public static event LevelUpEndHandler LevelUpEnd = delegate() { };
	public delegate void LevelUpEndHandler();

	public static event LockViewHandler LockView = delegate(bool shouldLockBackButton) { };
	public delegate void LockViewHandler(bool shouldLockBackButton);

	public static event LoyaltyAccumulatorHandler LoyaltyAccumulator = delegate(LoyaltyAccumulator accumulator, bool isLoyaltyAvailable) { };
	public delegate void LoyaltyAccumulatorHandler(LoyaltyAccumulator accumulator, bool isLoyaltyAvailable);

	public static event MultipleDeviceActivityHandler MultipleDeviceActivity = delegate() { };
	public delegate void MultipleDeviceActivityHandler();

	public static event NetworkDelaySeenHandler NetworkDelaySeen = delegate() { };
	public delegate void NetworkDelaySeenHandler();

	public static event NetworkPausedHandler NetworkPaused = delegate() { };
	public delegate void NetworkPausedHandler();

	public static event PendingPurchaseValidatedHandler PendingPurchaseValidated = delegate(int bundleType, decimal creditsPurchased, decimal loyaltyPurchased) { };
	public delegate void PendingPurchaseValidatedHandler(int bundleType, decimal creditsPurchased, decimal loyaltyPurchased);

	public static event PendingSpinPurchaseValidatedHandler PendingSpinPurchaseValidated = delegate(string productId, PurchasePackageSpin packageSpin) { };
	public delegate void PendingSpinPurchaseValidatedHandler(string productId, PurchasePackageSpin packageSpin);

	public static event PopsicleOpenedHandler PopsicleOpened = delegate() { };
	public delegate void PopsicleOpenedHandler();

	public static event PrepareNodesForZoneUnlockHandler PrepareNodesForZoneUnlock = delegate(int zoneToBeUnlocked) { };
	public delegate void PrepareNodesForZoneUnlockHandler(int zoneToBeUnlocked);

	public static event RefreshServerProductsHandler RefreshServerProducts = delegate () { };
	public delegate void RefreshServerProductsHandler();

	public static event SessionRestartHandler SessionRestart = delegate() { };
	public delegate void SessionRestartHandler();

	/// <summary>
	/// This event and SetJackpotValue are raised by OnIAPValuePercentage and OnJackpotValue. The
	/// raiser names drop the Set prefix, so searches for callers should use those names.
	/// </summary>
	public static event SetIAPValuePercentageHandler SetIAPValuePercentage = delegate(tk2dTextMesh textToModify) { };
	public delegate void SetIAPValuePercentageHandler(tk2dTextMesh textToModify);

	public static event SetJackpotValueHandler SetJackpotValue = delegate(tk2dTextMesh textToModify) { };
	public delegate void SetJackpotValueHandler(tk2dTextMesh textToModify);
	
	/// <summary>
	/// Raised by OnJackpotValueUpdated and carries no data. Handlers must read any jackpot value
	/// they need from elsewhere.
	/// </summary>
	public static event SetJackpotValueUpdatedHandler SetJackpotValueUpdated = delegate() { };
	public delegate void SetJackpotValueUpdatedHandler();

	public static event ShowActiveChallengeDialogHandler ShowActiveChallengeDialog = delegate () { };
	public delegate void ShowActiveChallengeDialogHandler();

	public static event ShowFirstChallengeHandler ShowFirstChallenge = delegate(string gameToReturnToName) { };
	public delegate void ShowFirstChallengeHandler(string gameToReturnToName);

	public static event ShowMetaMetersHandler ShowMetaMeters = delegate () { };
	public delegate void ShowMetaMetersHandler();

	/// <summary>
	/// The readyCallback is handed to handlers untouched. This class never calls it, so it runs
	/// only if a subscriber invokes it. With no subscribers, a caller waiting on it will never be
	/// called back.
	/// </summary>
	public static event ShowWaitingAlertHandler ShowWaitingAlert = delegate(bool isBlocking, string message, System.Action<Dialog> readyCallback) { };
	public delegate void ShowWaitingAlertHandler(bool isBlocking, string message, System.Action<Dialog> readyCallback);

	public static event SpendChipsHandler SpendChips = delegate(int amount) { };
	public delegate void SpendChipsHandler(int amount);

	/// <summary>
	/// The event name, SpinBonusPurchased, differs from its delegate name, SpinPurchaseHandler, and
	/// from the similar SpinPurchaseCompleted event below. Subscribe by the event name.
	/// OnSpinBonusPurchased is the only raiser.
	/// </summary>
	public static event SpinPurchaseHandler SpinBonusPurchased = delegate(string productID, string spinToken) { };
	public delegate void SpinPurchaseHandler(string productID, string spinToken);

	/// <summary>
	/// PendingSpinPurchaseValidated, SpinPurchaseCompleted and SpinRedeemFailed all take a product
	/// id and a PurchasePackageSpin. One method can be attached to any of them, but it cannot tell
	/// which event fired from the arguments alone.
	/// </summary>
	public static event SpinPurchaseComplete SpinPurchaseCompleted = delegate(string productId, PurchasePackageSpin packageSpin) { };
	public delegate void SpinPurchaseComplete(string productId, PurchasePackageSpin packageSpin);

	public static event SpinPurchaseFail SpinPurchaseFailed = delegate(string productId) { };
	public delegate void SpinPurchaseFail(string productId);

	public static event SpinRedeemFail SpinRedeemFailed = delegate(string productId, PurchasePackageSpin packageSpin) { };
	public delegate void SpinRedeemFail(string productId, PurchasePackageSpin packageSpin);

	public static event StarterPackRefreshHandler StarterPackRefresh = delegate() { };
	public delegate void StarterPackRefreshHandler();

	/// <summary>
	/// TimeSpan is a value type, so each handler gets its own copy of the remaining time. Changing
	/// it inside a handler affects nothing outside that handler.
	/// </summary>
	public static event StarterPackTimerTickHandler StarterPackTimerTick = delegate(TimeSpan timeRemaining) { };
	public delegate void StarterPackTimerTickHandler(TimeSpan timeRemaining);

	public static event SubViewLoadHandler SubViewLoad = delegate() { };
	public delegate void SubViewLoadHandler();

	/// <summary>
	/// SubViewLoad carries no data, while SubViewLoaded passes the controller. They are independent
	/// events, and this class does not require that one is raised before the other.
	/// </summary>
	public static event SubViewLoadedHandler SubViewLoaded = delegate(SubViewController subView) { };
	public delegate void SubViewLoadedHandler(SubViewController subView);

	public static event SuppressPopupHandler SuppressPopup = delegate(bool shouldSuppress) { };
	public delegate void SuppressPopupHandler(bool shouldSuppress);

	public static event SuppressionQueueDrainedHandler SuppressionQueueDrained = delegate() { };
	public delegate void SuppressionQueueDrainedHandler();

	public static event TimedPromotionRefreshHandler TimedPromotionRefresh = delegate() { };
	public delegate void TimedPromotionRefreshHandler();

	public static event BottomBannerRefreshHandler BottomBannerRefresh = delegate() { };
	public delegate void BottomBannerRefreshHandler();

	/// <summary>
	/// The state is typed object, so handlers must cast it to whatever type the raiser passed. A
	/// wrong cast throws inside the handler, which stops later handlers and propagates to the
	/// caller of OnTransitionToBonusGame.
	/// </summary>
	public static event TransitionToBonusGameHandler TransitionToBonusGame = delegate(string bonusGameName, object bonusGameState, ViewTransition.Type transitionType) { };
	public delegate void TransitionToBonusGameHandler(string bonusGameName, object bonusGameState, ViewTransition.Type transitionType);

	public static event TransitionToGameHandler TransitionToGame = delegate(string gameName, object gameState, ViewTransition.Type transitionType, bool shouldPopCurrentView) { };
	public delegate void TransitionToGameHandler(string gameName, object gameState, ViewTransition.Type transitionType, bool shouldPopCurrentView);

	public static event TransitionToMegaLuckyHandler TransitionToMegaLuckyMachine = delegate(string gameName, ViewTransition.Type transitionType) { };
	public delegate void TransitionToMegaLuckyHandler(string gameName, ViewTransition.Type transitionType);

	public static event TransitionToHomeHandler TransitionToHome = delegate() { };
	public delegate void TransitionToHomeHandler();

	/// <summary>
	/// shouldClearViewStack is always passed to handlers. OnTransitionToMenu fills in false when
	/// its caller omits it.
	/// </summary>
	public static event TransitionToMenuHandler TransitionToMenu = delegate(string menuViewName, bool shouldClearViewStack) { };
	public delegate void TransitionToMenuHandler(string menuViewName, bool shouldClearViewStack);

	public static event TransitionToDailyBonusHandler TransitionToDailyBonus = delegate() { };
	public delegate void TransitionToDailyBonusHandler();

	public static event TransitionToPreviousHandler TransitionToPrevious = delegate() { };
	public delegate void TransitionToPreviousHandler();

	public static event TutorialCompleteHandler TutorialComplete = delegate() { };
	public delegate void TutorialCompleteHandler();

	public static event UnlockViewHandler UnlockView = delegate() { };
	public delegate void UnlockViewHandler();

	public static event UpdateChipDisplayHandler UpdateChipDisplay = delegate(bool rollup, bool playSound) { };
	/// <summary>
	/// The default values on this delegate type apply only when the event is invoked directly with
	/// arguments left out. OnUpdateChipDisplay declares the same defaults and always passes both
	/// values. For example, OnUpdateChipDisplay() delivers true and true, and
	/// OnUpdateChipDisplay(false) delivers false and true.
	/// </summary>
	public delegate void UpdateChipDisplayHandler(bool rollup = true, bool playSound = true);

	public static event UpdatedUserLevelHandler UpdatedUserLevel = delegate (int newLevel) { };
	public delegate void UpdatedUserLevelHandler(int newLevel);

	public static event UpdateLoyaltyDisplayHandler UpdateLoyaltyDisplay = delegate () { };
	public delegate void UpdateLoyaltyDisplayHandler();

	public static event UpdateTokenDisplayHandler UpdateTokenDisplay = delegate(bool rollup, bool playSound) { };
	/// <summary>
	/// Token display updates use the same defaults as chip display updates.
	/// OnUpdateTokenDisplay(rollup: false) reaches handlers as false and true.
	/// </summary>
	public delegate void UpdateTokenDisplayHandler(bool rollup = true, bool playSound = true);

	public static event UpdateVipDisplayHandler UpdateVipDisplay = delegate() { };
	public delegate void UpdateVipDisplayHandler();

	public static event UpgradeRequiredHandler UpgradeRequired = delegate() { };
	public delegate void UpgradeRequiredHandler();

	public static event VideoAdStatusChangedHandler VideoAdStatusChanged = delegate() { };
	public delegate void VideoAdStatusChangedHandler();

	public static event VIPIconEffectForLevelUpHandler VIPIconEffectForLevelUp = delegate(int newLevel) { };
	public delegate void VIPIconEffectForLevelUpHandler(int newLevel);

	public static event WagerCompleteHandler WagerComplete = delegate() { };
	public delegate void WagerCompleteHandler();
	
	public static event WagerStartHandler WagerStart = delegate() { };
	public delegate void WagerStartHandler();

	public static event ZoneUnlockedHandler ZoneUnlocked = delegate() { };
	public delegate void ZoneUnlockedHandler();

	/// <summary>
	/// Returns the EventManager instance through the shared Manager helper. All notifications are
	/// static, so callers only need this when they want the instance itself.
	/// </summary>
	public static EventManager GetInstance()
	{
		// The field is passed by ref so the generic helper can read it and assign to it.
		return Manager.GetInstance<EventManager>(ref instance);
	}
	
	public static void OnAccountAuthenticated()
	{
		// Raising takes a snapshot of the current handler list. A handler that adds or removes
		// handlers during this call changes who is notified on the next raise, not this one.
		EventManager.AccountAuthenticated();
	}

	public static void OnAccountReset()
	{
		EventManager.AccountReset();
	}

	/// <summary>
	/// For example, OnAssetBundleError("b", "p") raises the event with "b", "p", null and false, so
	/// the dialogue flag is off unless a caller asks for it.
	/// </summary>
	public static void OnAssetBundleError(string bundle, string assetPath, string extraLog = null, bool shouldShowDialogue = false)
	{
        EventManager.AssetBundleError(bundle, assetPath, extraLog, shouldShowDialogue);
    }

	public static void OnAdManagerUpdate()
	{
        EventManager.AdManagerUpdate();
    }

	public static void OnAnimateChallengeNodesIn(int zoneIndex, bool releaveSuppression)
	{
        EventManager.AnimateChallengeNodesIn(zoneIndex, releaveSuppression);
    }

	public static void OnAssetBundleCacheClean()
	{
		EventManager.AssetBundleCacheClean();
	}

	public static void OnAssetManifestUpdated()
	{
		EventManager.AssetManifestUpdated();
	}

	public static void OnBalancesUpdate(Balances balances)
	{
		EventManager.BalancesUpdate(balances);
	}

	public static void OnBetIndexSet(int betIndex)
	{
		EventManager.BetIndexSet(betIndex);
	}

	public static void OnBuyCreditsSuccess(long numChips)
	{
		EventManager.BuyCreditsSuccess(numChips);
	}

	public static void OnUpdateVipValue(decimal newValue)
	{
		EventManager.UpdateVipValue(newValue);
	}

	public static void OnCardSlideInComplete()
	{
		EventManager.CardSlideInComplete();
	}

	public static void OnClaimChips(int claimId)
	{
		EventManager.ClaimChips(claimId);
	}
	
	public static void OnClaimLoyalty(int claimId)
	{
		EventManager.ClaimLoyalty(claimId);
	}
	
	public static void OnClaimToken(int claimId)
	{
		EventManager.ClaimToken(claimId);
	}
	
	public static void OnClaimXp(int claimId)
	{
		EventManager.ClaimXp(claimId);
	}
	
	public static void OnConfigurationUpdate()
	{
		EventManager.ConfigurationUpdate();
	}

	public static void OnDailyBonusComplete()
	{
		EventManager.DailyBonusComplete();
	}

	public static void OnDialogOpened(Dialog d)
	{
		EventManager.DialogOpened(d);
	}

	public static void OnDialogClosed(Dialog d)
	{
		EventManager.DialogClosed(d);
	}

	public static void OnAlertOpened(Alert d)
	{
		EventManager.AlertOpened(d);
	}

	public static void OnAlertClosed(Alert d)
	{
		EventManager.AlertClosed(d);
	}

	public static void OnDooberFlyComplete()
	{
		EventManager.DooberFlyComplete();
	}

	public static void OnDoubleXPBuffShown()
	{
		EventManager.DoubleXPBuffShown();
	}

	public static void OnDoubleXPBuffHide()
	{
		EventManager.DoubleXPBuffHide();
	}

	public static void OnDoubleXPBonusChipsAwarded(int chipAward)
	{
		EventManager.DoubleXPBonusChipsAwarded(chipAward);
	}

	public static void OnDoubleXPBonusStarted()
	{
		EventManager.DoubleXPBonusStarted();
	}

	public static void OnDoubleXPBonusOver()
	{
		EventManager.DoubleXPBonusOver();
	}
	
	public static void OnFatalFailure()
	{
		EventManager.FatalFailure();
	}
	
	public static void OnGameExit(string gameName)
	{
		EventManager.GameExit(gameName);
	}
	
	public static void OnGameTransitionComplete()
	{
		EventManager.GameTransitionComplete();
	}

	public static void OnHideMetaMeters()
	{
		EventManager.HideMetaMeters();
	}
	
	/// <summary>
	/// Callers may omit the callback. Handlers then receive null rather than a no-op action.
	/// </summary>
	public static void OnHideWaitingAlert(System.Action dismissedCallback = null)
	{
		EventManager.HideWaitingAlert(dismissedCallback);
	}
	
	public static void OnIapProductsRecieved(List<IapProduct> products)
	{
		EventManager.IapProductsRecieved(products);
	}
	
	public static void OnViewChangeComplete()
	{
		EventManager.ViewChangeComplete();
	}
	
	public static void OnLanguageChange()
	{
		EventManager.LanguageChange();
	}

	public static void OnLevelUpStart(int newLevel, decimal chipAmount, decimal loyaltyAmount, decimal tokenAmount)
	{
		EventManager.LevelUpStart(newLevel, chipAmount, loyaltyAmount, tokenAmount);
	}

	public static void OnLevelUpEnd()
	{
		EventManager.LevelUpEnd();
	}

	/// <summary>
	/// Omitting the argument locks the back button too. For example, OnLockView() delivers true and
	/// OnLockView(false) delivers false. Nothing here pairs the call with OnUnlockView, so a
	/// balanced unlock is the caller's responsibility.
	/// </summary>
	public static void OnLockView(bool shouldLockBackButton = true)
	{
		EventManager.LockView(shouldLockBackButton);
	}

	public static void OnLoyaltyAccumulator(LoyaltyAccumulator accumulator, bool isLoyaltyAvailable)
	{
		// Inside this method, LoyaltyAccumulator(...) invokes the static event. The accumulator
		// parameter's type is a different thing that shares the event's name.
		EventManager.LoyaltyAccumulator(accumulator, isLoyaltyAvailable);
	}

	public static void OnMultipleDeviceActivity()
	{
		EventManager.MultipleDeviceActivity();
	}
	
	public static void OnNetworkDelaySeen()
	{
		EventManager.NetworkDelaySeen();
	}
	
	public static void OnNetworkPaused()
	{
		EventManager.NetworkPaused();
	}
	
	public static void OnPendingPurchaseValidated(int bundleType, decimal creditsPurchased, decimal loyaltyPurchased)
	{
		EventManager.PendingPurchaseValidated(bundleType, creditsPurchased, loyaltyPurchased);
	}

	public static void OnPendingSpinPurchaseValidated(string productId, PurchasePackageSpin packageSpin)
	{
		EventManager.PendingSpinPurchaseValidated(productId, packageSpin);
	}

	public static void OnPopsicleOpened()
	{
		EventManager.PopsicleOpened();
	}

	public static void OnPrepareNodesForZoneUnlock(int zoneToBeUnlocked)
	{
		EventManager.PrepareNodesForZoneUnlock(zoneToBeUnlocked);
	}

	public static void OnRefreshServerProducts()
	{
		EventManager.RefreshServerProducts();
	}

	public static void OnSessionRestart()
	{
		EventManager.SessionRestart();
	}

	public static void OnIAPValuePercentage(tk2dTextMesh textToModify)
	{
        EventManager.SetIAPValuePercentage(textToModify);
    }
    
	public static void OnJackpotValue(tk2dTextMesh textToModify)
	{
		EventManager.SetJackpotValue(textToModify);
	}
	
	public static void OnJackpotValueUpdated()
	{
		EventManager.SetJackpotValueUpdated();
	}

	public static void OnShowActiveChallengeDialog()
	{
		EventManager.ShowActiveChallengeDialog();
	}

	public static void OnShowFirstChallenge(string gameToReturnToName)
	{
		EventManager.ShowFirstChallenge(gameToReturnToName);
	}

	public static void OnShowMetaMeters()
	{
		EventManager.ShowMetaMeters();
	}

	/// <summary>
	/// All three arguments go to handlers unchanged. Whether the message is shown and readyCallback
	/// is run depends entirely on the subscribers.
	/// </summary>
	public static void OnShowWaitingAlert(bool isBlocking, string message, System.Action<Dialog> readyCallback)
	{
		EventManager.ShowWaitingAlert(isBlocking, message, readyCallback);
	}

	public static void OnSpendChips(int amount)
	{
		EventManager.SpendChips(amount);
	}

	public static void OnSpinBonusPurchased(string productID, string spinToken)
	{
		// This unqualified name refers to the same static event as
		// EventManager.SpinBonusPurchased. The next three raisers are written the same way and
		// behave identically to the qualified form used elsewhere.
		SpinBonusPurchased(productID, spinToken);
	}

	public static void OnSpinPurchaseComplete(string productId, PurchasePackageSpin packageSpin)
	{
		SpinPurchaseCompleted(productId, packageSpin);
	}

	public static void OnSpinPurchaseFailed(string productId)
	{
		SpinPurchaseFailed(productId);
	}

	public static void OnSpinRedeemFailed(string productId, PurchasePackageSpin packageSpin)
	{
		SpinRedeemFailed(productId, packageSpin);
	}

	public static void OnStarterPackRefresh()
	{
		EventManager.StarterPackRefresh();
	}

	public static void OnStarterPackTimerTick(TimeSpan timeRemaining)
	{
		EventManager.StarterPackTimerTick(timeRemaining);
	}

	public static void OnSubViewLoad()
	{
		EventManager.SubViewLoad();
	}

	public static void OnSubViewLoaded(SubViewController subView)
	{
		EventManager.SubViewLoaded(subView);
	}

	public static void OnSuppressPopup(bool shouldSuppress)
	{
		EventManager.SuppressPopup(shouldSuppress);
	}

	public static void OnSuppressionQueueDrained()
	{
		EventManager.SuppressionQueueDrained();
	}

	public static void OnTimedPromotionRefresh()
	{
		EventManager.TimedPromotionRefresh();
	}

	public static void OnBottomBannerRefresh()
	{
		EventManager.BottomBannerRefresh();
	}

	public static void OnTransitionToBonusGame(string bonusGameName, object bonusGameState, ViewTransition.Type transitionType)
	{
		EventManager.TransitionToBonusGame(bonusGameName, bonusGameState, transitionType);
	}

	/// <summary>
	/// shouldPopCurrentView defaults to false. For example, OnTransitionToGame(name, state, type)
	/// reaches handlers with false as the fourth argument, and the game state is forwarded as the
	/// same object reference.
	/// </summary>
	public static void OnTransitionToGame(string gameName, object gameState, ViewTransition.Type transitionType, bool shouldPopCurrentView = false)
	{
		EventManager.TransitionToGame(gameName, gameState, transitionType, shouldPopCurrentView);
	}

	public static void OnTransitionToMegaLuckyMachine(string gameName, ViewTransition.Type transitionType)
	{
		EventManager.TransitionToMegaLuckyMachine(gameName, transitionType);
	}

	public static void OnTransitionToHome()
	{
		EventManager.TransitionToHome();
	}

	/// <summary>
	/// For example, OnTransitionToMenu(name) delivers false for shouldClearViewStack, and
	/// OnTransitionToMenu(name, true) delivers true.
	/// </summary>
	public static void OnTransitionToMenu(string menuViewName, bool shouldClearViewStack = false)
	{
		EventManager.TransitionToMenu(menuViewName, shouldClearViewStack);
	}

	public static void OnTransitionToDailyBonus()
	{
		EventManager.TransitionToDailyBonus();
	}

	public static void OnTransitionToPrevious()
	{
		EventManager.TransitionToPrevious();
	}

	public static void OnTutorialComplete()
	{
		EventManager.TutorialComplete();
	}

	public static void OnUnlockView()
	{
		EventManager.UnlockView();
	}

	/// <summary>
	/// The defaults repeat the ones on the delegate type, so direct callers and event subscribers
	/// see the same values. Changing one without the other gives different results depending on how
	/// the event is raised.
	/// </summary>
	public static void OnUpdateChipDisplay(bool rollup = true, bool playSound = true)
	{
        EventManager.UpdateChipDisplay(rollup, playSound);
	}

	public static void OnUpdatedUserLevel(int newLevel)
	{
        EventManager.UpdatedUserLevel(newLevel);
	}

	public static void OnUpdateLoyaltyDisplay()
	{
        EventManager.UpdateLoyaltyDisplay();
	}

	/// <summary>
	/// Same default pattern as the chip display: with no arguments, both rollup and playSound are
	/// true.
	/// </summary>
	public static void OnUpdateTokenDisplay(bool rollup = true, bool playSound = true)
	{
        EventManager.UpdateTokenDisplay(rollup, playSound);
	}

	public static void OnUpdateVipDisplay()
	{
        EventManager.UpdateVipDisplay();
	}

	public static void OnUpgradeRequired()
	{
		EventManager.UpgradeRequired();
	}

	public static void OnVideoAdStatusChanged()
	{
		EventManager.VideoAdStatusChanged();
	}

	public static void OnVIPIconEffectForLevelUp(int newLevel)
	{
        EventManager.VIPIconEffectForLevelUp(newLevel);
	}

    /// <summary>
    /// These two events are declared after the raisers, which changes nothing. They use the same
    /// no-op initializer as every other event and are raised by OnAutoDismissDialog and
    /// OnTopNavBackButtonPressed.
    /// </summary>
    public static event AutoDismissDialogHandler AutoDismissDialog = delegate () { };
    public delegate void AutoDismissDialogHandler();

	public static event TopNavBackButtonPressedHandler TopNavBackButtonPressed = delegate () { };
	public delegate void TopNavBackButtonPressedHandler();

	public static void OnWagerComplete()
	{
		EventManager.WagerComplete();
	}
	
	/// <summary>
	/// This class keeps no state between raises. It does not check that WagerStart came before
	/// WagerComplete, or that starts and completions match in number, so handlers that depend on
	/// that order must track it themselves.
	/// </summary>
	public static void OnWagerStart()
	{
		EventManager.WagerStart();
	}

    public static void OnZoneUnlocked()
	{
		EventManager.ZoneUnlocked();
	}

	public static void OnAutoDismissDialog()
	{
		EventManager.AutoDismissDialog();
	}

	public static void OnTopNavBackButtonPressed()
	{
		// Like every other raiser, this returns only after all attached handlers have run. A
		// handler that throws stops the rest and passes the exception back to whoever called this
		// method.
		EventManager.TopNavBackButtonPressed();
	}
}
