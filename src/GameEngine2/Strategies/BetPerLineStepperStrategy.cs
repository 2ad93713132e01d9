using System;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2;
using GameEngine2.ModelStrategies;
using System.Diagnostics;

namespace GameEngine2.Strategies
{
public class BetPerLineStepperStrategy : StepperStrategy
{
	protected List<MetaInfoUnlock> lineBets;
	
	protected Tooltip tooltip;
	protected Vector3 tooltipOffset = new Vector3(0, 10, -10);

	public override void Init ()
	{
		// query unlocks
		lineBets = GE2GameManager.GetInstance().GetLineBetUnlocks();
		
		// setup validValues
		SpinMetaDataModelStrategy modelStrategy = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinMetaDataModelStrategy>(String.Empty, String.Empty);
		if (modelStrategy != null)
		{
			if (modelStrategy.ValidPaylineWagers != null)
			{
				long[] bets = modelStrategy.ValidPaylineWagers;
				ValidValues = new long[lineBets.Count];
				int index = 0;
				foreach (MetaInfoUnlock bet in lineBets)
				{
					ValidValues[index] = (int)bet.value;
					index++;
				}
				
				int indexLow = Array.IndexOf(ValidValues, (int)bets[0]); 
				if (indexLow == -1)
				{
					Trace.TraceWarning("BetPerLineStepperStrategy.Init: The lowest ValidPaylineWagers value of " + bets[0] + "is not a valid value in the line bets.");
				}
				else
				{
					MinimumValueIndex = indexLow;
				}
				
				int indexHigh = Array.IndexOf(ValidValues, (int)bets[bets.Length - 1]); 
				if (indexHigh == -1)
				{
					Trace.TraceWarning("BetPerLineStepperStrategy.Init: The highest ValidPaylineWagers value of " + bets[bets.Length - 1] + "is not a valid value in the line bets.");
				}
				else
				{
					MaximumValueIndex = indexHigh;
				}
			}
		}
		
		// do base init
		base.Init();
		#if !UNITY_FLASH
		int loadLast = PlayerPrefs.GetInt("LastBet", 0);
		#else
		int loadLast = 0;
		#endif
		CurrentValueIndex = loadLast;
		if (CurrentValueIndex != loadLast)
		{
			#if !UNITY_FLASH
			PlayerPrefs.SetInt("LastBet", CurrentValueIndex);
			#endif
		}
		initUpButtonLock();
		
		// register events
		GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eNone);
		GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.CHANGE_WAGER_COMPLETE, Handle_CHANGE_WAGER_COMPLETE);
		EventManager.LevelUpStart += OnLevelUpStart;
	}
	
	public void OnDestroy()
	{
		if (!GE2GameManager.isApplicationQuitting)
		{
			GE2GameManager.GetInstance().Events.UnRegisterAll(this);
			EventManager.LevelUpStart -= OnLevelUpStart;
		}
	}
	
	protected void Handle_CHANGE_WAGER_COMPLETE(System.Object eventData)
	{
		int currentBetIndex = -1;
		if (eventData.GetType() == typeof(int))
		{
			currentBetIndex = (int)eventData;
		}
		
		if (currentBetIndex >= 0)
		{
			CurrentValueIndex = currentBetIndex;
			initUpButtonLock();
		}
	}
	
	protected void initUpButtonLock()
	{
		if (CurrentValueIndex >= ValidValues.Length - 1)
		{
			UpButtonLocked = true;
		}
		else
		{
			UpButtonLocked = (CurrentValueIndex >= getMaxBetIndexByLevel());
		}
	}
	
	protected int getMaxBetIndexByLevel()
	{
		int currentLevel = PlayerProgressManager.GetInstance().currentLevel;
		for (int index = 0; index < lineBets.Count; ++index)
		{
			if (lineBets[index].level > currentLevel)
			{
				return index - 1;
			}
		}
		return lineBets.Count - 1;
	}

	private int getNextUnlockLevel()
	{
		int currBetIndex = getMaxBetIndexByLevel();
		if (currBetIndex < lineBets.Count - 1)
		{
			return lineBets[currBetIndex + 1].level;
		}
		return 0;
	}
	
	public override void UpButtonPressed ()
	{
		base.UpButtonPressed ();
		
		GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetIncrease);
		
		AnalyticsEventData analyticsEventData = new AnalyticsEventData();
		analyticsEventData.Handler = AnalyticsEventData.AnalyticsEventHandler.LogBetIncrease;
		GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.ANALYTICS_LOG_EVENT, analyticsEventData);
		
		if (WagerController.GetHighestAchievedValidIndex() == CurrentValueIndex)
		{
			analyticsEventData = new AnalyticsEventData();
			analyticsEventData.Handler = AnalyticsEventData.AnalyticsEventHandler.LogBetMax;
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.ANALYTICS_LOG_EVENT, analyticsEventData);
		}
	}
	
	public override void LockedUpButtonPressed ()
	{
		int nextUnlockLevel = getNextUnlockLevel();
		Action<Tooltip> postCreateAction = (tooltip) => {
			if (!tooltip.showing)
			{
				tooltip.Show("UNLOCKS AT LEVEL " + nextUnlockLevel, 0, 2f);
			}
			else
			{
				tooltip.Hide(true);
			}
		};
		if (this.tooltip == null)
		{
			Tooltip.Create(UpButton.UIElement.gameObject, TooltipOffset, (tooltip) => {
				this.tooltip = tooltip;
				postCreateAction(this.tooltip);
			});
		}
		else
		{
			postCreateAction(this.tooltip);
		}
	}
	
	public override void DownButtonPressed ()
	{
		base.DownButtonPressed ();
		if (tooltip != null && tooltip.showing)
		{
			tooltip.Hide(true);
		}
		GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetDecrease);
		
		AnalyticsEventData analyticsEventData = new AnalyticsEventData();
		analyticsEventData.Handler = AnalyticsEventData.AnalyticsEventHandler.LogBetDecrease;
		GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.ANALYTICS_LOG_EVENT, analyticsEventData);
	}
	
	public void OnLevelUpStart(int newLevel, decimal chipAmount, decimal loyaltyAmount, decimal tokenAmount)
	{
		initUpButtonLock();
	}
	
	public override int CurrentValueIndex
	{
		set
		{
			base.CurrentValueIndex = value;
			initUpButtonLock();
		}
		get
		{
			return base.CurrentValueIndex;
		}
	}
	
	public Vector3 TooltipOffset
	{
		get { return this.tooltipOffset; }
		set { this.tooltipOffset = value; }
	}
}
}
