/*
 * Runs the bet-max button. A press asks the wager system for the maximum bet. Every completed
 * wager change recolours the button and swaps its on and off labels, depending on whether the new
 * index matches GetHighestAchievedValidIndex. Init must finish first: it finds the gradient and
 * two text meshes under the button's element, then registers for CHANGE_WAGER_COMPLETE and the
 * bet-max tutorial event. OnDestroy unregisters every handler of this object. The shouldBetMax
 * flag ties a press to the next completed change, which then sends one more CHANGE_WAGER with 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	//=================================================================================
	//=================================================================================
	public class BetMaxButtonStrategy : AViewStrategy
	{
		/// <summary>
		/// Guards ConsumeBetMax so the follow-up CHANGE_WAGER goes out once per press. It is
		/// cleared before that dispatch, so a completion event raised during it finds the flag
		/// false and sends nothing further.
		/// </summary>
		protected bool					shouldBetMax		= false;
		
		protected GradientController 	betMaxGradient	= null;
		protected tk2dTextMesh			betMaxOffText	= null;
		protected tk2dTextMesh			betMaxOnText	= null;		
		
		private UIElementButtonStrategy betMaxButton;

		/// <summary>
		/// Channels are given as 0-255 values scaled to Unity's 0-1 range, e.g. 240/255 is about
		/// 0.94. The on pair is used at the matching index and the off pair otherwise; the
		/// properties below can replace them.
		/// </summary>
		protected Color betMaxOnStartColor   			= new Color(240f/255f, 146f/255f, 0f/255f);
		protected Color betMaxOnEndColor     			= new Color(204f/255f, 99f/255f, 2f/255f);
		protected Color betMaxOffStartColor  			= new Color(  0f/255f, 194f/255f, 240f/255f);
		protected Color betMaxOffEndColor    			= new Color(  2f/255f, 99f/255f, 204f/255f);
		
		public BetMaxButtonStrategy()
		{
		}
		
		//=================================================================================
		// Coroutine to handle Init() for the BetMax Buttons
		//=================================================================================
		public IEnumerator Init()
		{
			yield return StartCoroutine(BetMaxButton.Init());
			BetMaxButton.setButtonPressedEvent(HandlePressedEvent);
			
			// Expects children named Base/Fill, offText and onText under the button's element.
			// These fields are null until this point, so CheckBetMaxEnabled cannot run before
			// Init.
			betMaxGradient  = GameObjectUtils.GetChildGameObjectByName(BetMaxButton.UIElement, "Base/Fill").GetComponent<GradientController>();
			betMaxOffText   = GameObjectUtils.GetChildGameObjectByName(BetMaxButton.UIElement, "offText").GetComponent<tk2dTextMesh>();
			betMaxOnText    = GameObjectUtils.GetChildGameObjectByName(BetMaxButton.UIElement, "onText").GetComponent<tk2dTextMesh>();
			
			// Registered only after the lookups, so the handlers never see unset fields.
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.CHANGE_WAGER_COMPLETE, Handle_CHANGE_WAGER_COMPLETE);
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.TUTORIAL_STATE_BETMAX, Handle_TUTORIAL_STATE_BETMAX);
			yield return null;
		}

		//=================================================================================
		// Make sure we unregister during destruction
		//=================================================================================
		public void OnDestroy()
		{
			if(!GE2GameManager.isApplicationQuitting)
				GE2GameManager.GetInstance().Events.UnRegisterAll(this);
		}
		
		//=================================================================================
		//=================================================================================
		protected void ConsumeBetMax()
		{
			if(shouldBetMax)
			{
				shouldBetMax = false;
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_WAGER, 0);
			}
		}

		//=================================================================================
		//=================================================================================
		protected void CheckBetMaxEnabled(int wagerPerLineIndex)
		{
			// On when both indexes are equal and off otherwise: 4 and 4 show the on colours and
			// label, 3 and 4 the off ones.
			if(WagerController.GetHighestAchievedValidIndex() == wagerPerLineIndex)
			{
				betMaxGradient.startColor = betMaxOnStartColor;
				betMaxGradient.endColor  = betMaxOnEndColor;
				betMaxGradient.SetGradient(GradientController.Direction.TopToBottom, betMaxOnStartColor, betMaxOnEndColor, false);
				
				betMaxOnText.gameObject.SetActive(true);
				betMaxOffText.gameObject.SetActive(false);
			}
			else
			{
				betMaxGradient.startColor = betMaxOffStartColor;
				betMaxGradient.endColor  = betMaxOffEndColor;
				betMaxGradient.SetGradient(GradientController.Direction.TopToBottom, betMaxOffStartColor, betMaxOffEndColor, false);
			
				betMaxOnText.gameObject.SetActive(false);
				betMaxOffText.gameObject.SetActive(true);
			}
		}
		
		//=================================================================================
		//=================================================================================
		protected void Handle_CHANGE_WAGER_COMPLETE(object eventData)
		{
			// Anything but a boxed int, or a negative int, changes nothing and keeps a pending
			// bet-max. A null eventData throws at GetType.
			int wagerPerLineIndex = -1;
			if(eventData.GetType() == typeof(int))
			{
				wagerPerLineIndex = (int) eventData;
			}
		
			if(wagerPerLineIndex >= 0)
			{
				CheckBetMaxEnabled(wagerPerLineIndex);
				// Recolouring comes first, because ConsumeBetMax may dispatch another wager
				// change.
				ConsumeBetMax();
			}
		}

		//=================================================================================
		//=================================================================================
		protected void Handle_TUTORIAL_STATE_BETMAX(object eventData)
		{
			GameObject buttonShroud = BetMaxButton.UIElement;
			// Started on this component, so the shroud coroutine stops if this object is destroyed
			// or deactivated.
			StartCoroutine(SlotsTutorialManager.GetInstance().coShroudAutoSpinButtonGE2(buttonShroud));
		}
		
		//=================================================================================
		//=================================================================================
		public void HandlePressedEvent(BaseButton button)
		{
			// The index is read before and after CHANGE_WAGER, so analytics only fire when the max
			// bet actually changed the wager; this depends on the event being handled at once,
			// during the dispatch.
			int oldWagerPerLineIndex = WagerController.getCurretnWagerPerLineIndex();
			// Set before the dispatch, so a completion event raised during it already sees the
			// pending bet-max.
			shouldBetMax = true;
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_WAGER, WagerController.eWagerType.eBetMax);
			
			if (oldWagerPerLineIndex != WagerController.getCurretnWagerPerLineIndex())
			{
				// LogBetMax
				Debug.Log ("Logging LogBetMax!!!!");
				
				AnalyticsEventData EventData = new AnalyticsEventData();
				EventData.Handler = AnalyticsEventData.AnalyticsEventHandler.LogBetMax;
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.ANALYTICS_LOG_EVENT, EventData);
			}
		}

		
		#region Properties		
		//=================================================================================
		//=================================================================================
		public UIElementButtonStrategy BetMaxButton
		{
			get
			{
				return(betMaxButton);
			}
			
			set
			{
				betMaxButton = value;
			}
		}		
		
		//=================================================================================
		//=================================================================================
		public Color BetMaxOnStartColor
		{
			get
			{
				return(betMaxOnStartColor);
			}
			
			set
			{
				betMaxOnStartColor = value;
			}
		}		
		
		//=================================================================================
		//=================================================================================
		public Color BetMaxOnEndColor
		{
			get
			{
				return(betMaxOnEndColor);
			}
			
			set
			{
				betMaxOnEndColor = value;
			}
		}				
		
		//=================================================================================
		//=================================================================================
		public Color BetMaxOffStartColor
		{
			get
			{
				return(betMaxOffStartColor);
			}			
			
			set
			{
				betMaxOffStartColor = value;
			}
		}		
		
		//=================================================================================
		//=================================================================================
		public Color BetMaxOffEndColor
		{
			get
			{
				return(betMaxOffEndColor);
			}
			
			set
			{
				betMaxOffEndColor = value;
			}
		}	
		#endregion
	}
}
