/*
 * Drives the auto-spin buttons. Each button's position in AutoSpinButtons pairs it with the entry
 * at the same position in the unlock list from the game manager. That entry's level decides the
 * lock and its value is the number of spins. Init initialises each button, hooks its pressed and
 * locked-pressed handlers, applies locks and subscribes to level-up so locks are recomputed;
 * OnDestroy unsubscribes. A press stores the spin count as AutoSpinsRemaining, logs it and
 * dispatches a spin. Pressing a locked button toggles one shared tooltip that shows the unlock
 * level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	//=================================================================================
	//=================================================================================
	public class AutoSpinButtonStrategy : AViewStrategy
	{
		/// <summary>
		/// Created on the first locked press and reused, so later presses toggle the same tooltip.
		/// </summary>
		protected Tooltip 								tooltip;
		protected List<UIElementButtonStrategy>			autoSpinButtons;
		private List<MetaInfoUnlock>					autoSpinUnlocks;

		protected Vector3 tooltipOffset = new Vector3(0.0f, 10.0f, -10.0f);
		
		public AutoSpinButtonStrategy()
		{
		}
		
		//=================================================================================
		//=================================================================================
		public IEnumerator Init()
		{
			foreach (UIElementButtonStrategy button in AutoSpinButtons)
			{
				yield return StartCoroutine(button.Init());
				button.setButtonPressedEvent(HandlePressedEvent);
				button.setLockedButtonPressedEvent(HandleLockedButtonPressedEvent);
			}
			
			processLocks();
			EventManager.LevelUpStart += OnLevelUpStart;
			yield return null;
		}

		//=================================================================================
		//=================================================================================
		public void OnDestroy()
		{
			if(!GE2GameManager.isApplicationQuitting)
				EventManager.LevelUpStart -= OnLevelUpStart;
		}
		
		//=================================================================================
		//=================================================================================
		protected void processLocks()
		{
			int currentLevel = PlayerProgressManager.GetInstance().currentLevel;
			// Also refreshes the cached unlock list that both press handlers read.
			autoSpinUnlocks = GE2GameManager.GetInstance().GetAutoSpinUnlocks();

			List<int> autoSpinLockLevels = new List<int>();	
			foreach(MetaInfoUnlock info in autoSpinUnlocks)
			{
				autoSpinLockLevels.Add(info.level);
			}
			
			int autoSpinIndex = 0;
			foreach (UIElementButtonStrategy button in AutoSpinButtons)
			{
				// Locked while the current level is below the paired entry's level: level 9
				// against 10 locks, level 10 unlocks. The unlock list needs at least as many
				// entries as there are buttons, or this index throws.
				button.IsLocked = currentLevel < autoSpinLockLevels[autoSpinIndex];
				autoSpinIndex++;
			}
		}
		
		//=================================================================================
		//=================================================================================
		public void OnLevelUpStart(int newLevel, decimal chipAmount, decimal loyaltyAmount, decimal tokenAmount)
		{
			// The newLevel argument is not used; processLocks reads the level from the player
			// progress manager.
			processLocks();
		}
		
		//=================================================================================
		//=================================================================================
		public void HandlePressedEvent(BaseButton button)
		{
			// Finds the pressed button's position. If it is not in the list, buttonIndex ends
			// equal to Count and the press is ignored.
			int buttonIndex = 0;
			foreach (UIElementButtonStrategy b in AutoSpinButtons)
			{
				if (b.ButtonComponent == button)
				{
					break;
				}
				buttonIndex++;
			}
			
			if (buttonIndex < AutoSpinButtons.Count)
			{
				int breakNumber = 0;
				long autoSpinNumber = 0;
				// Walks to the unlock entry at the same position. If there are fewer entries, the
				// count stays 0.
				foreach(MetaInfoUnlock info in autoSpinUnlocks)
				{	
					if (breakNumber == buttonIndex)
					{	
						autoSpinNumber = info.value;		
					}

					breakNumber++;
					
				}
				
				// LogAutoSpin
				AnalyticsEventData EventData = new AnalyticsEventData();
				EventData.Handler = AnalyticsEventData.AnalyticsEventHandler.LogAutoSpinSelect;
				// The long spin count is narrowed to int here and again for the model.
				EventData.Value = (int)autoSpinNumber;
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.ANALYTICS_LOG_EVENT, EventData);
				
				// The model value is set before the spin event is dispatched.
				GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<int>("AutoSpinsRemaining", (int)autoSpinNumber);
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.DO_SPIN, "OnAutoSpin");
			}
		}
		
		//=================================================================================
		//=================================================================================
		public void HandleLockedButtonPressedEvent(BaseButton button)
		{
			int buttonIndex = 0;
			foreach (UIElementButtonStrategy b in AutoSpinButtons)
			{
				if (b.ButtonComponent == button)
				{
					break;
				}
				buttonIndex++;
			}
			
			// Unlike the pressed handler, this lookup runs before the bounds check. An unknown
			// button yields 0 here and is then ignored.
			int breakNumber = 0;
			int unlockLevel = 0;
			foreach(MetaInfoUnlock info in autoSpinUnlocks)
			{	
				if (breakNumber == buttonIndex)
				{	
					unlockLevel = info.level;		
				}

				breakNumber++;
			}
			
			if (buttonIndex < AutoSpinButtons.Count)
			{
				UIElementButtonStrategy uiButton = AutoSpinButtons[buttonIndex];
				
				// Toggles the tooltip: a hidden one is shown with the unlock level, a visible one
				// is hidden, so repeated presses alternate.
				var postCreateAction = new Action<Tooltip>(
					(tooltip)=>
				    {
						if(!tooltip.showing)
						{
							tooltip.Show("UNLOCKS AT LEVEL " + unlockLevel, 0.0f, 2.0f, null);
						}
						else
						{
							tooltip.Hide(true);
						}
				    }
				);
				
				if(this.tooltip == null)
				{
					// Creation reports back through a callback, which stores the tooltip and only
					// then runs the toggle. The tooltip is built on the first pressed locked
					// button's object at TooltipOffset.
					Tooltip.Create(uiButton.ButtonComponent.gameObject, TooltipOffset, 
						              (tooltip) => 
				              		  {
											this.tooltip = tooltip;
											postCreateAction(this.tooltip);
				              		  });
				} 
				else 
				{
					postCreateAction(this.tooltip);
				}
			}
		}

		#region Properties
		//=================================================================================
		//=================================================================================
		public List<UIElementButtonStrategy> AutoSpinButtons
		{
			get
			{
				return(autoSpinButtons);
			}
			
			set
			{
				autoSpinButtons = value;
			}
		}
		
		//=================================================================================
		//=================================================================================
		public Vector3 TooltipOffset
		{
			get
			{
				return(tooltipOffset);
			}
			
			set
			{
				tooltipOffset = value;
			}
		}

		#endregion
	}
}
