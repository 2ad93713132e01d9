/*
 * Turns a GameObject into a button. Init finds or adds a ScalingButton and subscribes to its press
 * and release events. A press runs either the normal or the locked handler, each followed by its
 * own sound event. The IsLocked setter keeps the lock overlay and the greyed-out colouring in step
 * with the flag. Init must run before presses are handled, and OnDestroy removes the
 * subscriptions.
 */
using UnityEngine;
using static GameEngine2.GameEvents;
using System.Collections;

namespace GameEngine2.Strategies
{
	public class UIElementButtonStrategy : AUIElementStrategy
	{
		public override GameObject UIElement
		{
			get { return uiElement; }
			set { uiElement = value; }
		}

		public ScalingButton ButtonComponent
		{
			get { return buttonComponent; }
			set { buttonComponent = value; }
		}

		public GameObject ButtonLockObject
		{
			get { return buttonLockObject; }
			set { buttonLockObject = value; }
		}

		protected GameObject uiElement { get; set; }
		protected BaseButton.ButtonHandlerDelegate buttonHandler = null;
		protected BaseButton.ButtonHandlerDelegate lockedButtonHandler = null;
		protected ScalingButton buttonComponent = null;
		protected GameObject buttonLockObject = null;
		protected bool isLocked = false;
		/// <summary>
		/// An empty select sound name means no sound is dispatched on an unlocked press.
		/// </summary>
		protected string buttonSelectSoundName = string.Empty;
		/// <summary>
		/// Locked presses play this sound name unless it is set to an empty string.
		/// </summary>
		protected string buttonSelectionErrorSoundName = "SelectionError";

		public UIElementButtonStrategy()
		{
		}
		
		public override IEnumerator Init()
		{
			// A ButtonComponent assigned before Init is kept as-is and is not looked up on the
			// element.
			if(ButtonComponent == null) 
			{
				// Adds a ScalingButton whenever the element has none, even if it already has a
				// plain BaseButton.
				if(UIElement.GetComponent<ScalingButton>() == null)
				{
					ButtonComponent = UIElement.AddComponent<ScalingButton>();
				}
				else
				{
					ButtonComponent = UIElement.GetComponent<ScalingButton>();
				}
			}
			
			// Each Init call adds these handlers again, so Init should run once per instance.
			ButtonComponent.ButtonPressedEvent += HandlePressedEvent;
			ButtonComponent.ButtonUpEvent      += HandleUpEvent;
			// Assigning through the property, not the field, also hides the lock object and
			// refreshes the button colour.
			IsLocked = false;
			yield return null;
		}

		public void OnDestroy()
		{
			if(buttonComponent != null)
			{
				ButtonComponent.ButtonPressedEvent -= HandlePressedEvent;
				ButtonComponent.ButtonUpEvent      -= HandleUpEvent;
			}
		}

		/// <summary>
		/// A press takes exactly one of two paths. Unlocked, it runs the handler from
		/// setButtonPressedEvent and then the select sound. Locked, it runs the handler from
		/// setLockedButtonPressedEvent and then the error sound. One SoundEventData is built up
		/// front and filled only on the path that dispatches it.
		/// </summary>
		public void HandlePressedEvent(BaseButton button)
		{
			SoundEventData soundData = new SoundEventData();

			if(!IsLocked) {
				if(buttonHandler != null) {
					buttonHandler(ButtonComponent);	
				}

				// play sound if not empty
				if(ButtonSelectSoundName != string.Empty) 
				{
					soundData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
					soundData.SoundName = ButtonSelectSoundName;
					GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundData);
				}
			}
			else
			{
				if(lockedButtonHandler != null)
				{
					lockedButtonHandler(ButtonComponent);
				}
				
				// play sound if not empty
				if(ButtonSelectionErrorSoundName != string.Empty) 
				{
					soundData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
					soundData.SoundName = ButtonSelectionErrorSoundName;
					GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundData);
				}
			}
		}
		
		/// <summary>
		/// On release, the button is greyed when this strategy is locked or the released button
		/// reports disabled. The component's own release colouring is turned off while locked, so
		/// the grey stays.
		/// </summary>
		public void HandleUpEvent(BaseButton button)
		{
			if(ButtonComponent != null)
			{
				ButtonComponent.ColorButtonDeactivated(isLocked || !button.IsEnabled);
				ButtonComponent.IsHandlingButtonUpColor = !isLocked;
			}
		}

		/// <summary>
		/// Setting true shows ButtonLockObject and greys the button. Setting false hides the object
		/// and greys the button only if the component itself is disabled.
		/// </summary>
		public bool IsLocked {
			get{ return isLocked; }
			set{ 
				isLocked = value; 
				if(ButtonLockObject != null) 
				{
					ButtonLockObject.SetActive(value);
				}
				
				if(ButtonComponent != null)
				{
					ButtonComponent.ColorButtonDeactivated(value || !ButtonComponent.IsEnabled);
				}
			}
		}

		/// <summary>
		/// Replaces, not adds to, the single handler run on unlocked presses; null means presses
		/// only play the sound.
		/// </summary>
		public void setButtonPressedEvent(BaseButton.ButtonHandlerDelegate handler) {
			buttonHandler = handler;	
		}
		
		/// <summary>
		/// Replaces the single handler run on presses while locked.
		/// </summary>
		public void setLockedButtonPressedEvent(BaseButton.ButtonHandlerDelegate handler) {
			lockedButtonHandler = handler;	
		}

		public override string ButtonSelectSoundName {
			get {
				return buttonSelectSoundName;
			}
			set {
				buttonSelectSoundName = value;
			}
		}

		public override string ButtonSelectionErrorSoundName {
			get {
				return buttonSelectionErrorSoundName;
			}
			set {
				buttonSelectionErrorSoundName = value;
			}
		}
	}
}
