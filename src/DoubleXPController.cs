/*
 * Tracks a timed experience multiplier. Setup picks 2x or 3x from promo ids, records the end time
 * and the event flag, then runs CheckState, which maps these to one of three states and notifies
 * StatusChange listeners. CreateDoubleXPReward moves the end time later, loads and places a reward
 * prefab, and switches to Running once that reward's coroutine calls back.
 */
using DorveRo.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DoubleXPController : Singleton<DoubleXPController> 
{
    public enum ActiveStates { Disabled, WaitingForPurchase, Running }
	public enum ExperienceMultiplier {  X2, X3 }

	public delegate void DoubleXPStatusChange();

	/// <summary>
	/// Setup and CheckState check it for null, but GetTimeRemaining, Cheat_SetTime and the reward
	/// callback invoke it directly, so a listener must be attached before those run.
	/// </summary>
	public DoubleXPStatusChange StatusChange;

	private DateTime? DoubleXPEndTime = null;

	/// <summary>
	/// True when no promo matches in Setup or the matching promo's Group is "off".
	/// </summary>
	private bool eventOver = false;

    public ActiveStates State { get; private set; }
    public ExperienceMultiplier Multiplier { get; private set; }

    public void Setup(List<IPromo> promos, DateTime? experienceMultiplierUntil) 
	{
		// Check promos to determine which multiplier is active //
		var multiplierPromo = promos.Where(x => (x.Id.Contains("DoubleXP") || x.Id.Contains("TripleXP")) && (x.Group == "on" || x.Group == "off")).FirstOrDefault();
		// Uses the first promo whose id contains DoubleXP or TripleXP and whose Group is "on" or
		// "off". A TripleXP id gives X3, and anything else, including no match, gives X2. Example:
		// a TripleXP promo with Group "off" still selects X3 but marks the event over.
		Multiplier = multiplierPromo != null && multiplierPromo.Id.Contains("TripleXP") ? ExperienceMultiplier.X3 : ExperienceMultiplier.X2;


		DoubleXPEndTime = experienceMultiplierUntil;

		if (multiplierPromo != null && multiplierPromo.Group != "off" )
		{
			eventOver = false;
		}
		else
		{
			eventOver = true;
		}

		CheckState();

		if (StatusChange != null)
		{
			// StatusChange fires twice per Setup: once inside CheckState and once here.
			StatusChange();
		}
	}

	public TimeSpan GetTimeRemaining()
	{
		TimeSpan timeRemaining;
		if (DoubleXPEndTime == null)
		{
			timeRemaining = TimeSpan.Zero;
		}
		else
		{
			// After expiry, every call sets WaitingForPurchase and raises StatusChange again.
			timeRemaining = DoubleXPEndTime.Value.ToUniversalTime().Subtract(DateTime.UtcNow);
			if (timeRemaining.TotalSeconds < 0)
			{
				timeRemaining = TimeSpan.Zero;
				State = ActiveStates.WaitingForPurchase;
				StatusChange();
			}
		}

		return timeRemaining;
	}

	public void CheckState()
	{
		// Example: event over and end time past gives Disabled; event over with a future end time
		// gives Running; event on with no end time or a past one gives WaitingForPurchase.
		if (eventOver && ( DoubleXPEndTime == null || DoubleXPEndTime.Value.ToUniversalTime().Subtract(DateTime.UtcNow).TotalSeconds < 0) )
		{
			State = ActiveStates.Disabled;
		}
		else if (DoubleXPEndTime != null && DoubleXPEndTime.Value.ToUniversalTime() > DateTime.UtcNow)
		{
			State = ActiveStates.Running;
		}
		else
		{
			State = ActiveStates.WaitingForPurchase;
		}

		if (StatusChange != null)
		{
			StatusChange();
		}
	}

	public void Cheat_SetTime() 
	{
		DoubleXPEndTime = DateTime.UtcNow.AddMinutes(1);
		State = ActiveStates.Running;
		StatusChange();
	}

	public IEnumerator CreateDoubleXPReward(DateTime experienceMultiplierUntil, Vector3 effectPosition) 
	{	
		// Ignore case where reward is older than current one //
		if (DoubleXPEndTime != null && DoubleXPEndTime >= experienceMultiplierUntil)
		{
			yield break;
		}

		// The end time is extended before the prefab loads, while State changes only when the
		// reward callback runs.
		DoubleXPEndTime = experienceMultiplierUntil;

		GameObject prefab = null;
        yield return AssetBundleManager.GetAssetFromBundle("main", Multiplier == ExperienceMultiplier.X3 ? "prefabs/2XP/TripleXPReward" : "prefabs/2XP/DoubleXPReward",
            (GameObject loadedFile) => 
			{
				prefab = loadedFile;
			}, false, false);
		
		GameObject instantiatedReward = GameObject.Instantiate(prefab) as GameObject;
		instantiatedReward.transform.position = effectPosition;

		// Grab 'reward' from instantiated object //
		var reward = instantiatedReward.GetComponent<DoubleXPReward>();
		StartCoroutine(reward.coShowReward(() =>
			{
				// Running is set only after the reward's own coroutine invokes this callback.
				State = ActiveStates.Running;
				StatusChange();
			}));
	}
}
