/*
 * Extends the sliding panel with a vertical drag gesture, sounds, and responses to global
 * UI-control events. Init runs the base setup, then configures a vertical-only Slider, hooks its
 * drag events and the toggle button's down event, and registers handlers for the show, hide, lock
 * and unlock UI-control events. Dragging past 60 units up shows the panel and past 60 down hides
 * it. A press of the toggle button toggles only if it started with a button-down that no handled
 * drag cancelled. Opening and closing also switch the first message bar between the prompt and
 * cycling marketing messages, and they dispatch wager-related events.
 */
using System.Collections;
using System.Collections.Generic;
using static GameEngine2.GameEvents;
using GameEngine2.Strategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	internal class UIElementSliderStrategy : UIElementHideableStrategy
	{
		public GameObject AnchorTransform 
		{
			get{ return anchorTransform; }
			set{ anchorTransform = value; }
		}
		
		public GameObject UITransform 
		{
			get{ return uiTransform; }
			set{ uiTransform = value; }
		}

		public GameObject Collider 
		{
			get{ return aCollider; }
			set{ aCollider = value; }
		}
		
		public string OpenSoundName
		{
			get{ return openSoundName; }
			set{ openSoundName = value; }
		}

		public string CloseSoundName
		{
			get{ return closeSoundName; }
			set{ closeSoundName = value; }
		}

		public override List<AMessageBarStrategy> MessageBarStrategies 
		{
			get{ return messageBarStrategies; }
			set{ messageBarStrategies = value; }
		}
		
		// PROTECTED
		protected GameObject anchorTransform;
		protected GameObject uiTransform;
		private GameObject aCollider;
		protected Coroutine ShowCo = null;
		protected Coroutine HideCo = null;
		protected Slider slider;
		/// <summary>
		/// Set on button-down and cleared when a drag opens or closes the panel, so a drag that
		/// ends as a press does not toggle again.
		/// </summary>
		protected bool shouldToggle;
		protected string openSoundName;
		protected string closeSoundName;
		protected List<AMessageBarStrategy> messageBarStrategies;

		public UIElementSliderStrategy()
		{
		}
		
		public override IEnumerator Init()
		{
			// The base must finish first so that button is resolved before OnButtonDown is
			// attached to it.
			yield return StartCoroutine(base.Init());

			slider = UIElement.GetComponent<Slider>();
			if(slider == null) {
				slider = UIElement.AddComponent<Slider>();
			}
			slider.verticalEnabled = true;
			slider.horizontalEnabled = false;
			// Only vertical drags are allowed, and vertical stretch is capped at 40.
			slider.maxStretchY = 40;

			Transform AnchorTransformT = null;
			Transform UITransformT = null;
			Transform ColliderT = null;
			if(AnchorTransform != null) {
				AnchorTransformT = AnchorTransform.transform;
			}
			if(UITransform != null) {
				UITransformT = UITransform.transform;
			}
			if(Collider != null) {
				ColliderT = Collider.transform;
			}

			if(slider != null)
			{
				// Any of the three GameObjects left unset is passed as a null transform.
				slider.setTransforms(AnchorTransformT, UITransformT, ColliderT);
				slider.endDragEvent += OnSliderEndDrag;
				slider.draggingEvent += OnSliderDragging;
			}
			
			if(button != null)
			{
				button.ButtonDownEvent += OnButtonDown;
			}
			
			// Register for events
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.SHOW_UI_CONTROLS, Handle_SHOW_UI_CONTROLS);
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.HIDE_UI_CONTROLS, Handle_HIDE_UI_CONTROLS);
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.LOCK_UI_CONTROLS, Handle_LOCK_UI_CONTROLS);
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.UNLOCK_UI_CONTROLS, Handle_UNLOCK_UI_CONTROLS);
			yield return null;
		}
		
		public void OnDestroy()
		{
			if(slider != null) 
			{
				slider.endDragEvent -= OnSliderEndDrag;	
				slider.draggingEvent -= OnSliderDragging;
			}
			
			// Unregister for events
			if(!GE2GameManager.isApplicationQuitting) {
				GE2GameManager.GetInstance().Events.UnRegisterAll(this);
			}
		}
		
		protected void Handle_SHOW_UI_CONTROLS(object eventData) {
			StartCoroutine(Show());
		}
		
		protected void Handle_HIDE_UI_CONTROLS(object eventData) {
			StartCoroutine(Hide());
		}
		
		protected void Handle_LOCK_UI_CONTROLS(object eventData) {
			StartCoroutine(Lock());
		}
		
		protected void Handle_UNLOCK_UI_CONTROLS(object eventData) {
			StartCoroutine(UnLock());
		}
		
		private void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
		{
		}
		
		/// <summary>
		/// Example: a dragOffset.y of 75 locks sliding, ends the drag and opens the panel, while
		/// -61 does the same but closes it. Offsets from -60 to 60 do nothing. Sliding is turned
		/// back on by Show, or by Hide when unlocked.
		/// </summary>
		private void OnSliderDragging(Slider slider, Vector2 dragOffset)
		{
			if(dragOffset.y > 60) {
					slider.SetSlideable(false);
					slider.ForceEndDrag();
					StartCoroutine(Show());
					shouldToggle = false;
			}
			else if(dragOffset.y < -60) {
					slider.SetSlideable(false);
					slider.ForceEndDrag();
					StartCoroutine(Hide());
					shouldToggle = false;
			}
		}
		
		private void OnButtonDown(BaseButton button)
		{
			shouldToggle = true;
		}
		
		/// <summary>
		/// Requires messageBarStrategies to hold at least one entry. Opening stops marketing
		/// cycling and shows the prompt before sliding. Closing restarts cycling only after the
		/// slide ends.
		/// </summary>
		public override IEnumerator ToggleHidden()
		{
			if(shouldToggle && !isLocked)
			{
				if(isHidden) 
				{
					messageBarStrategies[0].StopCyclingMarketingMessages();
					messageBarStrategies[0].ShowPromptMessage();
					yield return StartCoroutine(Show());
				}
				else 
				{
					yield return StartCoroutine(Hide());
					
					messageBarStrategies[0].StartCyclingMarketingMessages();
				}
			}
		}

		public override IEnumerator Show()
		{
			if(HideCo != null)
			{
				StopCoroutine(HideCo);
			}
			
			// Only the hidden state is checked here, so the open sound is dispatched before
			// base.Show applies the lock check.
			if(isHidden) {
				// Play open sound
				SoundEventData eventData = new SoundEventData();
				eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				eventData.SoundName = OpenSoundName;
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
			}

			yield return StartCoroutine(base.Show());
			// Sliding is re-enabled here whether or not the base slide ran.
			slider.SetSlideable(true);

			if(!isLocked) {
				// Switches the wager type to Slider only while unlocked.
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SET_CURRENT_WAGER_TYPE, WagerController.eWagerType.Slider);
			}
		}
		
		public override IEnumerator Hide()
		{
			if(ShowCo != null)
			{
				StopCoroutine(ShowCo);
			}
			
			// The close sound follows the visible state alone; the lock is checked inside
			// base.Hide.
			if(!isHidden) {
				// Play close sound
				SoundEventData eventData = new SoundEventData();
				eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				eventData.SoundName = CloseSoundName;
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
			}

			yield return StartCoroutine(base.Hide());
			
			if(!isLocked) {
				slider.SetSlideable(true);
			}

			// Dispatched after every Hide call with no event data, whether or not the panel moved.
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.DISABLE_FIND_USER_WAGER, null);
		}
		
		public override void ForceStartingPosition()
		{
			base.ForceStartingPosition();
		}
		
		/// <summary>
		/// This method is not an iterator, so sliding is disabled as soon as it is called, before
		/// the returned base coroutine sets isLocked.
		/// </summary>
		public override IEnumerator Lock()
		{
			slider.SetSlideable(false);
			return base.Lock();
		}

		public override IEnumerator UnLock()
		{
			// Re-enables sliding immediately on call, before the returned coroutine clears the
			// lock.
			slider.SetSlideable(true);
			return base.UnLock();
		}
	}
}
