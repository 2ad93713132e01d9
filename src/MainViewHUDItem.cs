/*
 * A HUD element that disables its own button while the view is locked and, when its type is
 * POPSICLE, shows itself with a bounce instead of the base animation.
 */
using UnityEngine;

public class MainViewHUDItem : HUDItem
{
	[SerializeField] public Type	type 		= Type.GENERIC;

	private const	float			BACK_BUTTON_WIDTH			= 260f;
	private const	float			CHIP_ACCUMULATOR_WIDTH		= 596f;
	private const	float			MLM_ACCUMULATOR_WIDTH		= 440f;
	private const	float			LOYALTY_ACCUMULATOR_WIDTH	= 440f;
	private const	float			VIP_ACCUMULATOR_WIDTH		= 456f;
	public const	float			BOUNCE_POSITION_INTERVAL	= 0.25f;
	public const	float			BOUNCE_SHAKE_INTERVAL		= 0.125f;
	public const	float			BOUNCE_MAGNITUDE			= 20f;



	public void Start()
	{
		// Start subscribes and OnDestroy unsubscribes, so the element reacts to lock events only
		// while it exists.
		EventManager.LockView 	+= OnLockView;
		EventManager.UnlockView += OnUnlockView;
	}

	void OnUnlockView()
	{
		// The button is looked up on each event, so elements without one simply ignore locking.
		BaseButton button = this.gameObject.GetComponent<BaseButton>();
		if(button != null)
		{
			button.SetButtonEnabled(true);
		}
	}

	void OnLockView( bool shouldLockBackButton)
	{
		BaseButton button = this.gameObject.GetComponent<BaseButton>();
		if(button != null)
		{
			button.SetButtonEnabled(false);
		}
	}

	public override void Show () 
	{
		gameObject.SetActive(true);
		shown = true;
		// POPSICLE items jump to showingPosition and then bounce to visiblePosition with a 20-unit
		// vertical swing over the tuned 0.25 s and 0.125 s intervals; every other type uses the
		// base Show.
		transform.localPosition = showingPosition;
		switch (type) {
			case Type.POPSICLE:
				GoTweenEffects.BounceTransform(transform, visiblePosition, new Vector3(0, BOUNCE_MAGNITUDE, 0), ConfigManager.Config.MasterAnimationTuner(BOUNCE_POSITION_INTERVAL), ConfigManager.Config.MasterAnimationTuner(BOUNCE_SHAKE_INTERVAL), GoEaseType.ExpoInOut, GoEaseType.QuadOut, GoEaseType.QuadIn);
				break;
			default:
				base.Show();
				break;
		}
	}

	public void OnDestroy()
	{
		EventManager.LockView 	-= OnLockView;
		EventManager.UnlockView -= OnUnlockView;
	}

	[System.Serializable]
	public enum Type
	{
		POPSICLE,
		ACCUMULATOR,
		SPINBUTTON,
		GENERIC
	}
}
