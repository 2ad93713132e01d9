/*
 * Shows the player's loyalty balance as a single-instance Meter. It animates toward the balance
 * held by PlayerProgressManager when update events arrive, and passes claim redemptions on to its
 * roll-up field. Pressing the meter button opens a rewards education dialog.
 */
using System;
using UnityEngine;

public class LoyaltyMeter : Meter
{
	private static LoyaltyMeter _instance;

	/// <summary>
	/// The setter throws if a second instance is assigned, and the getter throws if none exists
	/// yet.
	/// </summary>
	public static LoyaltyMeter instance
	{
		get
		{
			if (_instance == null)
			{
				throw new Exception("There is no instance of LoyaltyMeter");
			}
			return _instance;
		}
		set
		{
			if (_instance != null)
			{
				throw new Exception("There can only be one instance of LoyaltyMeter");
			}
			_instance = value;
		}
	}

	protected override void Awake()
	{
		// The instance is registered before base.Awake, so a duplicate meter fails before it
		// subscribes to any events.
		LoyaltyMeter.instance = this;
		base.Awake();
		
		EventManager.UpdateLoyaltyDisplay += OnRollUpLoyalty;
		EventManager.ClaimLoyalty += OnClaimLoyalty;
		meterButton.ButtonPressedEvent += OpenRewardsEducationDialog;
	}
	
	public void UpdateLoyaltyDisplay () {
		if (meterRollUp != null){
			meterRollUp.SetRollUpTarget(PlayerProgressManager.GetInstance().loyaltyBalance);
		}
	}
	
	private void OnClaimLoyalty(int claimId)
	{
		if (meterRollUp != null)
		{
			meterRollUp.RedeemRollup(claimId);
		}
	}
	
	private void OnRollUpLoyalty()
	{
		// Nothing happens unless the roll-up's currentValue differs from the balance, so repeated
		// events with no change do not trigger the bounce or the sound.
		if (meterRollUp != null && meterRollUp.currentValue != PlayerProgressManager.GetInstance().loyaltyBalance)
		{
			meterRollUp.SetRollUpTarget(PlayerProgressManager.GetInstance().loyaltyBalance );

			if (meterBezierTarget != null && meterBezierTarget.activeSelf)
			{
				EffectsManager.GetInstance().BounceTargetObject(meterBezierTarget, Vector3.zero, 1.5f, 16, 5);
			}
			
			// Plays the coin-count loop on each real balance change.
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_generic_coin_count_loop_V2, 0.5f, 0, false, true);
		}
	}
	
	public void OpenRewardsEducationDialog(BaseButton button)
	{
		DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Rewards/RewardEducationDialog");
	}
	
	public int AddClaim(int value)
	{
		return meterRollUp.AddClaim(value);
	}
	
	public GameObject GetBezierTarget()
	{
		return meterBezierTarget;
	}

	public void ResetMeter()
	{
		meterRollUp.SetRollUpTarget(PlayerProgressManager.GetInstance().loyaltyBalance, true);
	}
}
