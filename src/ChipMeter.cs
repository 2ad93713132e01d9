using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.Analytics;

/// <summary>
/// One chip meter is expected per scene. Awake registers it through the instance setter, which
/// throws if another is already registered.
/// </summary>
public class ChipMeter : Meter
{

	[SerializeField] private BaseButton buyButton;
	private static ChipMeter _instance;

	/// <summary>
	/// The getter throws rather than returning null, so callers fail loudly when no chip meter
	/// exists. The setter only accepts a value while the slot is empty.
	/// </summary>
	public static ChipMeter instance
	{
		get
		{
			if (_instance == null)
			{
				throw new Exception("There is no instance of ChipMeter");
			}
			return _instance;
		}
		set
		{
			if (_instance != null)
			{
				throw new Exception("There can only be one instance of ChipMeter");
			}
			_instance = value;
		}
	}


	// Event handlers to handle store display requests.
	// Use static methods if necessary since non-static methods subscribing to a static event causes retain cycle. Meaning the object will not delete properly when scene changes.
	// Or create in sceen manager when scene starts and delete when scene ends.
	private delegate void DisplayStoreHandler( string source, System.Action<Dialog> loadedCallback = null, bool showDefaultStore = false);
	/// <summary>
	/// This starts with an empty handler, so DisplayStoreDialog can raise the event safely before
	/// any meter has subscribed.
	/// </summary>
	private static event DisplayStoreHandler DisplayStoreEvent = (a, b, c) => {};

	// Static function calls the static version that does not cause retain cycle.
	// Alternatively delete an object OnNotification or OnDestroy unbind for any cross scene event.
	public static void DisplayStoreDialog(string source, System.Action<Dialog> loadedCallback = null, bool showDefaultStore = false)
	{
		ChipMeter.DisplayStoreEvent(source, loadedCallback, showDefaultStore);
	}

	protected override void Awake()
	{
		// This runs before base.Awake. If a second ChipMeter appears, the setter throws here,
		// before any event subscriptions are made.
		ChipMeter.instance = this;
		base.Awake();
		
		EventManager.UpdateChipDisplay += OnRollUpChip;
		EventManager.ClaimChips += OnClaimChips;
		// Every ChipMeter that has woken adds itself to this static event, so one static call
		// reaches the meter in the scene.
		DisplayStoreEvent += DisplayStore;
		meterButton.ButtonPressedEvent += BuyButtonPressed;

		if (buyButton != null) {
			buyButton.ButtonPressedEvent += BuyButtonPressed;
		}
	}

	new public void OnDestroy()
	{
		base.OnDestroy();
		EventManager.UpdateChipDisplay -= OnRollUpChip;
		EventManager.ClaimChips -= OnClaimChips;
		DisplayStoreEvent -= DisplayStore;
	}


	public void OnUpdateChipDisplay () {
		
		if (meterRollUp != null){
			meterRollUp.SetRollUpTarget(PlayerProgressManager.GetInstance().creditsBalance);
		}
	}
	
	private void OnRollUpChip(bool rollup = true, bool playSound = true)
	{
		// Nothing happens if the displayed value already equals the balance. In that case there is
		// no bounce and no sound coroutine.
		if (meterRollUp != null && meterRollUp.displayedValue != PlayerProgressManager.GetInstance().creditsBalance)
		{

			if(rollup){
				meterRollUp.SetRollUpTarget(PlayerProgressManager.GetInstance().creditsBalance);
			}else{
				meterRollUp.ForceJumpToValue(PlayerProgressManager.GetInstance().creditsBalance);
			}

			// This checks meterRollUp, not meterBezierTarget, so a null bezier target would throw
			// on activeSelf.
			if (meterRollUp != null && meterBezierTarget.activeSelf)
			{
				EffectsManager.GetInstance().BounceTargetObject(meterBezierTarget, Vector3.zero, 1.5f, 16, 5); 
			}
			
			if (playSound) 
			{
				StartCoroutine(coStopSound());
			}
		}
	}
	
	private void OnClaimChips(int claimId)
	{
		if (meterRollUp != null)
		{
			meterRollUp.RedeemRollup(claimId);
		}
	}
	
	public void DisplayStore(string source, Action<Dialog> loadedCallback = null, bool showDefaultStore = false)
	{
		StartCoroutine(coDisplayStore(source, loadedCallback, showDefaultStore));	
	}

	/// <summary>
	/// The bundle name is resolved once, before the store variant is chosen, and the same bundle is
	/// used for both prefab paths.
	/// </summary>
	private IEnumerator coDisplayStore(string source, Action<Dialog> loadedCallback = null, bool showDefaultStore = false)
	{
		// This will set the config bundle for the default store based on data from the Promo Master tournament setup
		// If the config is set to main, assume this is not an online tournament and use the default store bundle
		string bundleName = ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT);
		AnalyticsConfig.LastStoreViewSource = source;
	

		//Override to new store if toggled on
		if (PlayerProgressManager.GetInstance().IsInPromoGroupOfSubstringPromoID("NewStore", "ShowNewStore"))
		{

			// Main store bundle
			Coroutine<GameObject> coStoreGO = AssetBundleManager.GetAssetFromBundle<GameObject>(
				bundleName, 
				"prefabs/Dialogs/VendingStoreDialog");
			yield return coStoreGO.coroutine;

			// A null asset means the bundle does not hold this dialog. The code then retries once
			// with the "main" bundle and showDefaultStore set to true, so the retry cannot recurse
			// again.
			if(null != coStoreGO.Value)  // If the dialogs are packaged together this is null
			{
				Dialog newDialog = DialogManager.GetInstance ().ShowDialog (coStoreGO.Value);

				// In this branch useDefaultStore is set on every VendingStoreDialog, whatever
				// showDefaultStore is.
				if(newDialog is VendingStoreDialog)
					(newDialog as VendingStoreDialog).useDefaultStore = true;

				// Send back the dialog reference in case there's additional set up to be done in the caller of DisplayStoreEvent
				if (loadedCallback != null)
					loadedCallback(newDialog);
			}
			else if(!showDefaultStore)
			{
				// Bundle doesn't contain the store. Try the default store
				DisplayStore ("main", loadedCallback, true);
			}
		}
		else
		{

			// We need to get this data once so it gets loaded up synchronously, before the dialog is asynchronously instantiated.
			Coroutine<SpriteDataReferences> coRetrieveSprRef = this.StartCoroutine<SpriteDataReferences>(
				SpriteCollectionRefUtil.LoadLocalPlaceholders());
			// The sprite references must be loaded before the dialog is instantiated, because the
			// setup callback on the new object reads them.
			yield return coRetrieveSprRef.coroutine;

			SpriteDataReferences sprDataRefsStore = coRetrieveSprRef.Value;

			// Main store bundle
			Coroutine<GameObject> coStoreGO = AssetBundleManager.GetAssetFromBundle<GameObject>(
				bundleName, 
				"prefabs/Dialogs/StoreDialog");
			yield return coStoreGO.coroutine;

			if(null != coStoreGO.Value)  // If the dialogs are packaged together this is null
			{
				// The callback runs on the instantiated object. It skips sprite setup if the
				// object has no StoreDialog or the placeholders failed to load.
				Dialog newDialog = DialogManager.GetInstance ().ShowDialog (coStoreGO.Value, DialogManager.DialogTagEnum.None, (go) => {
					if( null != go.GetComponent<StoreDialog>() && sprDataRefsStore != null )
					{ 
						// This SHOULD be set up before OnRegisterPlaceholders(..) is called, so let's run this before SpriteCollectionRefUtil.InitializePlaceholders(..).
						go.GetComponent<StoreDialog>().InitializeSpriteDataRefs (sprDataRefsStore);
						// This must come after InitializeSpriteDataRefs, because placeholder
						// registration depends on the references already being set.
						SpriteCollectionRefUtil.InitializePlaceholders(sprDataRefsStore, go);
					}
				});

				// Unlike the vending branch, this flag is only set when the request came from the
				// fallback path.
				if(showDefaultStore && newDialog is StoreDialog)
					(newDialog as StoreDialog).useDefaultStore = true;
				
				// Send back the dialog reference in case there's additional set up to be done in the caller of DisplayStoreEvent
				if (loadedCallback != null)
					loadedCallback(newDialog);
			}
			else if(!showDefaultStore)
			{
				// Bundle doesn't contain the store. Try the default store
				DisplayStore ("main", loadedCallback, true);
			}
		}
	}
	
	private IEnumerator coStopSound()
	{
		// This only waits three seconds and then ends, so it does not stop any sound itself.
		yield return new WaitForSeconds(3);
	}
	
	public void BuyButtonPressed(BaseButton button)
	{
		DisplayStore("Buy_Button");
	}
	
	protected override void OnUnlockView()
	{
		base.OnUnlockView();
		
		if (buyButton != null)
		{
			buyButton.SetButtonEnabled(true);
		}
	}
	
	protected override void OnLockView(bool shouldLockBackButton)
	{
		base.OnLockView(shouldLockBackButton);
		
		if (buyButton != null)
		{
			buyButton.SetButtonEnabled(false);
		}
		
	}
	
	public int AddClaim(int value)
	{
		return meterRollUp.AddClaim(value);
	}

	/// <summary>
	/// The long overload passes the value straight to the roll-up, so large chip amounts are not
	/// narrowed to int here.
	/// </summary>
	public int AddClaim(long value)
	{
		return meterRollUp.AddClaim(value);
	}
	
	public GameObject GetBezierTarget()
	{
		return meterBezierTarget;
	}

	public void ResetMeter()
	{
		// The second argument true is passed here and is not passed by the normal roll-up calls.
		meterRollUp.SetRollUpTarget(PlayerProgressManager.GetInstance().creditsBalance, true);
	}
}
