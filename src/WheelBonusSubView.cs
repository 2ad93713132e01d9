using UnityEngine;
using System.Collections;

/// <summary>
/// Base for wheel bonuses. It builds the shared WheelBonusCore, manages the spin button and
/// enforces a minimum spin time before stopping.
/// </summary>
public abstract class WheelBonusSubView : SubViewController
{
	private const float OFFSET_X = -140f;
	private const float OFFSET_Y = 110f;
	private const float MIN_SPIN_TIME = 2f;
	
	protected bool 				isWheelUpdateRequired;
	protected SpinButtonBase	spinButton;
	protected float				spinStartTime;
	
	// share the wheel core between here and the flipper.
	public WheelBonusCore wheelCore;
	
	protected bool isReadyToSpin= true;
	protected bool isReadyToExit = false;
	
	public IEnumerator Base_WheelBonusSubView_PrepareView()
	{
		// First, build the wheel
		yield return StartCoroutine(wheelCore.BuildWheel());
		// The wheel is parented and registered only after it is built, so BuildGameView can rely
		// on it.
		wheelCore.transform.parent = transform;
		// Make sure it get's destroyed properly
		viewObjects.Add(wheelCore.gameObject);
		
		// Now build the rest of the game
		yield return StartCoroutine(BuildGameView());
		
		// Call the base version
		yield return StartCoroutine(Base_ViewController_PrepareView());
	}
	
	public override IEnumerator PrepareView()
	{
		yield return StartCoroutine(Base_WheelBonusSubView_PrepareView());
	}
	
	public override void OnViewWillAppear()
	{
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
	}
	
	/// <summary>
	/// spinButton must be created through CreateSpinButton during BuildGameView, because this
	/// enables it and fails if it is null.
	/// </summary>
	public IEnumerator Base_WheelBonusSubView_PlayOpeningAnimation()
	{
		// Let's fly off the resources that where on the HUD while we were on the Main Game Page
		StartCoroutine(ShowSubViewHUDItems());
		
		//Now we call the base call
		yield return StartCoroutine(Base_SubViewController_PlayOpeningAnimation());
		
		//make sure the spin button is enabled or they can't play!
		EnableSpinButton(true);
	}

	public override IEnumerator PlayOpeningAnimation()
	{
		yield return StartCoroutine(Base_WheelBonusSubView_PlayOpeningAnimation());
	}
	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
		bool result = false;
		
		return result;
	}
	
	protected IEnumerator Base_WheelBonusSubView_BuildGameView()
	{
		yield return null;
		// This is a base implementation so we don't need to implement anything
	}
	
	// Called so that the child classes can go get whatever components they need to get to function
	protected virtual IEnumerator BuildGameView()
	{
		//Do the base class work first
		yield return StartCoroutine(Base_WheelBonusSubView_BuildGameView());
		
		// Remaining game specific stuff goes here - in child classes
	}
	
	
	protected GameObject CreateSpinButton(GameObject prefab, NinePointAnchor.Location location = NinePointAnchor.Location.LowerRight, float xOffset = OFFSET_X, float yOffset = OFFSET_Y)
	{
		GameObject spinGO = InstantiateAndAnchorPrefab(prefab, location, new Vector3(xOffset, yOffset, -394f));
		spinButton = (SpinButtonBase)spinGO.GetComponent(typeof(SpinButtonBase));
		
		spinButton.ButtonPressedEvent += (BaseButton src) => 
		{
			SpinButtonPressed();
		};
		
		viewObjects.Add(spinGO);
		
		// The spinner needs to be initially disabled so the player doesn't touch spin before we're done animating
		EnableSpinButton(false);
		
		return spinGO;
	}

	protected virtual void callAddGlowEffect(GameObject spinGO)
	{		
		EffectsManager.GetInstance().AddGlowEffectToButton(spinGO, "main", "prefabs/widgets/SpinButtonIdleEffect");	
	}
	
	
	/// <summary>
	/// This does not call wheelCore.Spin or assign spinStartTime.
	/// </summary>
	public virtual void SpinButtonPressed()
	{
		// Disable button until this wheel is done spinning
		EnableSpinButton(false);
		EffectsManager.GetInstance().ClearWheelEffects();
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_bonuswheel_spin_buttonclick, 0.5f, 0f, false, true, null, null);
		
		// Record the spin event
		SendBISpinEvent();
	}
	
	protected void EnableSpinButton(bool isEnabled)
	{
		spinButton.SetButtonEnabled(isEnabled);
	}
	
	protected virtual IEnumerator StopWheelAtIndex(int wheelIndex, System.Action completionCallback)
	{
		// A stop requested 0.5 s after spinStartTime first waits another 1.5 s.
		float spinTimeToElapsed = Time.time - spinStartTime;
		
		if (spinTimeToElapsed < MIN_SPIN_TIME)
		{
			yield return new WaitForSeconds(MIN_SPIN_TIME - spinTimeToElapsed);
		}
		
		yield return StartCoroutine(wheelCore.StopSpinAtWedgeIndex(wheelIndex));
		// A half-second rest after settling, before the wheel reports stopped.
		yield return new WaitForSeconds(0.5f);
		
		// Clears stopping, which the next Spin needs. Without this, its constant phase would end
		// at once.
		wheelCore.SetStatusStopped();
		
		if (completionCallback != null)
			completionCallback();
	}
	
	public override void Update()
	{
		base.Update();
		
		// Once isReadyToExit is set, any click or tap exits.
		if (isReadyToExit && Input.GetMouseButtonDown(0))
		{
			Exit();
			EffectsManager.GetInstance().ClearAllEffects();
		}
	}
	
	// Facebook
	protected void ShowFacebookShareDialog(int freeSpinWinTotal, string title)
	{
		//Show FB thing here
		DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/FreeSpinShareDialog", delegate(Dialog d)
		{
			d.shouldPauseGame = true;
			d.SetMessage(false, freeSpinWinTotal.ToString(), null);
			if (title != null)
			{
				d.SetTitle(false, title);
			}
			else
			{
				d.SetTitle(false, "HUGE WIN:");
			}
		});
	}
	
	protected abstract int GetLargestValueIndex();
	
	protected abstract string GameName();
	
	protected virtual void Exit()
	{
		// Override in child classes
	}
	
	
	// for legacy reasons, the mainViewManager allows use of back button to cancel past views, but this is problematic on the feature games, since
	// you can lose your spin.
	
	public override bool OnAndroidBackButtonPressed()
	{
		//we don't want to let the front end load prematurely
		return true;
	}
	
	protected void SendBISpinEvent()
	{
		
	}
	
}
