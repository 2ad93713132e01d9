/*
 * Drives the top-bar token counter from the player's token balance in PlayerProgressManager. Awake
 * registers the single accessible instance, subscribes to the token display and claim events, and
 * hooks the meter button to an education dialog from the main asset bundle. A display event either
 * animates the roll-up toward the balance or jumps to it. AddClaim returns an id from the roll-up,
 * and OnClaimTokens hands an event's claim id to RedeemRollup.
 */
using UnityEngine;
using System.Collections;
using System;

public class TokenMeter : Meter
{
	/// <summary>
	/// Backing field for instance: the getter throws until Awake has assigned it, and the setter
	/// throws on a second assignment.
	/// </summary>
	private static TokenMeter _instance;
	
	public TokenMeter()
	{

	}

	public static TokenMeter instance
	{
		get
		{
			if (_instance == null)
			{
				throw new Exception("There is no instance of TokenMeter");
			}
			return _instance;
		}
		set
		{
			if (_instance != null)
			{
				throw new Exception("There can only be one instance of TokenMeter");
			}
			_instance = value;
		}
	}
	
	protected override void Awake()
	{
		// Setting the singleton first means a second TokenMeter throws here before it subscribes
		// to any event.
		instance = this;
		EventManager.UpdateTokenDisplay += OnRollUpTokens;
		EventManager.ClaimToken += OnClaimTokens;
		meterButton.ButtonPressedEvent += OpenMegaLuckyMachine;
		base.Awake();
	}

	public void OpenMegaLuckyMachine(BaseButton button)
	{
		DialogManager.GetInstance().ShowDialogInAssetBundle ("main", "prefabs/Dialogs/MLMEducationDialog", null, DialogManager.DialogTagEnum.None, null, false);
	}

	public GameObject GetBezierTarget ()
	{
		return meterBezierTarget;
	}

	public void UpdateTokenDisplay()
	{
		if (meterRollUp != null)
		{
			meterRollUp.SetRollUpTarget(PlayerProgressManager.GetInstance().tokenBalance);
		}
	}

	void OnClaimTokens(int claimId)
	{
		if (meterRollUp != null)
			meterRollUp.RedeemRollup(claimId);
	}

	private void OnRollUpTokens(bool rollup = true, bool playSound = true)
	{
		// Nothing happens when the roll-up already shows the current balance, so repeated display
		// events neither restart the roll-up nor bounce the icon.
		if (meterRollUp != null && meterRollUp.displayedValue != PlayerProgressManager.GetInstance().tokenBalance)
		{
			// rollup true animates toward the balance, and false calls ForceJumpToValue instead.
			if (rollup)
			{
				meterRollUp.SetRollUpTarget(PlayerProgressManager.GetInstance().tokenBalance);
			}
			else
			{
				meterRollUp.ForceJumpToValue(PlayerProgressManager.GetInstance().tokenBalance);
			}
			if (meterRollUp != null)
			{
				// The bounce effect runs only while the bezier target is active.
				if (this.meterBezierTarget.activeSelf)
					EffectsManager.GetInstance ().BounceTargetObject (this.meterBezierTarget);
			}
			if (playSound)
			{
				StartCoroutine(coStopSound());
			}
		}
	}

	private IEnumerator coStopSound()
	{
		yield return new WaitForSeconds(3);
	}

	public int AddClaim(long value)
	{
		return meterRollUp.AddClaim (value);
	}

	public void ResetMeter()
	{
		// Unlike UpdateTokenDisplay, this passes an extra true flag to SetRollUpTarget.
		meterRollUp.SetRollUpTarget(PlayerProgressManager.GetInstance().tokenBalance, true);
	}

	public void OnUpdateTokenDisplay()
	{
		if (meterRollUp != null)
		{
			meterRollUp.SetRollUpTarget(PlayerProgressManager.GetInstance().tokenBalance);
		}
	}
}
