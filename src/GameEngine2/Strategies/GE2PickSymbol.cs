/*
 * Drives one selectable symbol on a pick screen. Init finds the tk2dTextMesh for the win label and
 * attaches a BaseButton whose press raises OnPickSymbolSelected with this object's name, tag and
 * DisplayPosition. SetValue stores the pick values and writes a display string, shortening collect
 * amounts through ConcatNumbers when ConcatValueDisplay is on. The reveal and recovery coroutines
 * dispatch sound events through the GE2GameManager event hub and play named animations on the
 * AnimationControllerStrategy; RevealSelected reads the stored values to choose its sound. Enable
 * and ShowSymbol use ButtonComponent, which Init fills when it adds a button, and OnDestroy
 * detaches the press handler.
 */
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

// GameEngine2.Strategies section
namespace GameEngine2.Strategies
{
	// Helper objects for the strategy dealing with pick symbols
	public class GE2PickSymbol : AGE2PickSymbol, IGE2PickSymbol
	{
		#region Member Variables
		/// <summary>
		/// When true, most methods write a trace line naming the GameObject; ShowValue,
		/// RevealSymbolAnticipation and Reset never trace.
		/// </summary>
		protected bool debugOutput;
		/// <summary>
		/// Sent as the third argument of OnPickSymbolSelected so listeners can tell which slot was
		/// pressed.
		/// </summary>
		protected int displayPosition;
		/// <summary>
		/// Multicast delegate raised by OnPickButtonPressed; adding through
		/// RegisterPickSymbolHandler does not stack duplicates of the same handler.
		/// </summary>
		protected GE2PickSymbolSelected onPickSymbolSelected;
		protected GameObject pickSymbolObject;
		protected GameObject pickSymbolButtonObject;
		protected GameObject winTextObject;
		protected tk2dTextMesh winTextMesh;
		/// <summary>
		/// Copy of the array last passed to SetValue, or an empty list for null; RevealSelected
		/// searches it for a collect award to choose the sound.
		/// </summary>
		protected List<PickValue> pickValues;
		/// <summary>
		/// Init sets this only when it adds a new BaseButton to the target object; Enable and
		/// ShowSymbol dereference it without a null check.
		/// </summary>
		protected BaseButton buttonComponent;
		/// <summary>
		/// When true, SetValue shortens collect values with the K/M/G thresholds instead of
		/// printing the full number.
		/// </summary>
		protected bool concatValueDisplay;
		/// <summary>
		/// Only read when concatenation is on, and then only passed as true for values at or above
		/// the K threshold.
		/// </summary>
		protected bool punctuateOnConcat;
		#endregion

		#region [MethodDescription("AP:Concat Value Display", "Tells us if we should be concatenating values with K/M.")]
		public virtual bool ConcatValueDisplay
		{
			get
			{
				return this.concatValueDisplay;
			}
			set
			{
				this.concatValueDisplay = value;
			}
		}
		#endregion

		#region [MethodDescription("AP:Concat value punctuation", "Tells if we should punctuate the concatenated value (show 0.0 if .0, etc.")]
		public virtual bool PunctuateOnConcat
		{
			get
			{
				return this.punctuateOnConcat;
			}
			set
			{
				this.punctuateOnConcat = value;
			}
		}
		#endregion

		#region Properties
		#region [MemberOrder(0), MethodDescription("AP:Debug Output", "Setting to tell us if we want debug output from this.")]
		public bool DebugOutput
		{
			get
			{
				return this.debugOutput;
			}
			set
			{
				this.debugOutput = value;
			}
		}
		#endregion

		#region [MethodDescription("AP:Display Position", "A ordinate based on the position that the symbol is displayed at.")]
		public override int DisplayPosition
		{
			get
			{
				return this.displayPosition;
			}
			set
			{
				this.displayPosition = value;
			}
		}
		#endregion

		#region [MethodDescription("AP:On Pick Symbol Selected", "The delegate get/set for the event for when we have selected a prize to pick.")]
		public virtual GE2PickSymbolSelected OnPickSymbolSelected
		{
			get
			{
				return this.onPickSymbolSelected;
			}

			set
			{
				this.onPickSymbolSelected = value;
			}
		}
		#endregion

		#region [MethodDescription("AP:Pick Object", "The GameObject representing the pick (the symbol, etc.)")]
		public override GameObject PickSymbolObject
		{
			get
			{
				return this.pickSymbolObject;
			}

			set
			{
				this.pickSymbolObject = value;
			}
		}
		#endregion

		#region [MethodDescription("AP:Pick Button Object", "The GameObject representing the button item for the pick (button).")]
		public override GameObject PickSymbolButtonObject
		{
			get
			{
				return this.pickSymbolButtonObject;
			}

			set
			{
				this.pickSymbolButtonObject = value;
			}
		}
		#endregion

		#region [MethodDescription("AP:Win Text Object", "The GameObject representing the pick (the symbol, etc.)")]
		public override GameObject WinTextObject
		{
			get
			{
				return this.winTextObject;
			}

			set
			{
				this.winTextObject = value;
			}
		}
		#endregion

		#region [MethodDescription("AP:Win Text Mesh", "The GameObject representing the pick (the symbol, etc.)")]
		protected tk2dTextMesh WinTextMesh
		{
			get
			{
				return this.winTextMesh;
			}

			set
			{
				this.winTextMesh = value;
			}
		}
		#endregion

		#region [MethodDescription(@"AP:Animation Strategy", @"Animations, selected, not selected, recover selected, recover not selected, etc..")]
		/// <summary>
		/// When null, every reveal and recovery coroutine skips its animation and only the sound,
		/// if any, is dispatched.
		/// </summary>
		public AAnimationControllerStrategy AnimationControllerStrategy { get; set; }
		#endregion

		#region [MethodDescription(@"AP:Animation Reveal Selected", @"Animation to use in the animation controller when we select this item.")]
		public string AnimationNameRevealSelected { get; set; }
		#endregion

		#region [MethodDescription(@"AP:Animation Anticipation Selected", @"Animation to use in the animation controller when we have an anticipation event on this item.")]
		public string AnimationNameAnticipationSelected { get; set; }
		#endregion

		#region [MethodDescription(@"AP:Animation Reveal Not Selected", @"Animation to use in the animation controller when we do not select this item.")]
		public string AnimationNameRevealNotSelected { get; set; }
		#endregion

		#region [MethodDescription(@"AP:Animation Recover Selected", @"Animation to use in the animation controller when we recover a selected item.")]
		public string AnimationNameRecoverSelected { get; set; }
		#endregion

		#region [MethodDescription(@"AP:Animation Recover Not Selected", @"Animation to use in the animation controller when we recover a non selected item.")]
		public string AnimationNameRecoverNotSelected { get; set; }
		#endregion

		#region [MethodDescription(@"A:Audio Name Revealed Selected", @"Name of the audio to play when we reveal a pick item.")]
		public string AudioNameRevealSelected { get; set; }
		#endregion

		#region [MethodDescription(@"A:Audio Name Revealed Selected", @"Name of the audio to play when we reveal anticipation for a pick item.")]
		public string AudioNameAnticipationSelected { get; set; }
		#endregion

		#region [MethodDescription(@"A:Audio Name Not Revealed Selected", @"Name of the audio to play when we reveal a pick item that was not selected.")]
		public string AudioNameRevealNotSelected { get; set; }
		#endregion

		#region [MethodDescription(@"A:Audio Name Revealed Collect", @"Name of the audio to play when we reveal pick item that is a collect.")]
		public string AudioNameRevealCollect { get; set; }
		#endregion

		#region [MethodDescription("AP:Number Formatting String K", "Value greater than this to be formatted with K")]
		/// <summary>
		/// Parsed with Convert.ToInt32 in SetValue; null or empty falls back to 10000, and text
		/// that is not an integer throws FormatException there.
		/// </summary>
		public string FormatStringMinK { get; set; }
		#endregion

		#region [MethodDescription("AP:Number Formatting String M", "Value greater than this to be formatted with M")]
		/// <summary>
		/// Threshold for the M suffix, parsed the same way as the K threshold. The G threshold
		/// keeps its default.
		/// </summary>
		public string FormatStringMinM { get; set; }
		#endregion

		#region [MethodDescription("AP:Button Component", "The button component that receives the pick input.")]
		public virtual BaseButton ButtonComponent
		{
			get
			{
				return this.buttonComponent;
			}

			set
			{
				this.buttonComponent = value;
			}
		}
		#endregion
		#endregion

		#region Unity Methods
		/// <summary>
		/// Called when the main game object that we are attached is destroyed.
		/// </summary>
		public void OnDestroy()
		{
			// Detaching here stops the button from calling OnPickButtonPressed on this destroyed
			// component.
			if (ButtonComponent != null)
			{
				this.ButtonComponent.ButtonPressedEvent -= this.OnPickButtonPressed;
				this.ButtonComponent.ClearButtonPressedEvent();
			}
		}
		#endregion

		#region Public Methods
		#region IGE2PickSymbol Methods
		#region [MethodDescription("AP:Enable", "Simple method to set our runtime state as visible or invisible.")]
		/// <summary>
		/// Enables or disables the button of the pick symbol and its input.
		/// </summary> 
		public virtual void Enable(bool enable)
		{
			if (this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickSymbol.Enable (" + enable + "): " + this.gameObject.name);
			}

			// Both the visual enabled state and the input flag are switched, so a disabled symbol
			// cannot raise a pick.
			this.ButtonComponent.SetButtonEnabled(enable);
			this.ButtonComponent.IsAcceptingInput = enable;
		}
		#endregion

		#region [MethodDescription("AP:Init","Initializes this pick symbol.")]
		/// <summary>
		/// This methods sets up the configuration of the pick symbol.
		/// </summary> 
		public virtual void Init()
		{
			if (this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickSymbol.Init: " + this.gameObject.name);
			}

			if (this.WinTextObject != null)
			{
				// If the object carries no tk2dTextMesh, WinTextMesh ends up null and SetValue
				// just skips writing text.
				this.WinTextMesh = this.WinTextObject.GetComponent<tk2dTextMesh>();
			}

			// A dedicated button object takes precedence; the symbol object itself is used only
			// when no button object is assigned.
			if (this.PickSymbolButtonObject != null)
			{
				if (this.PickSymbolButtonObject.GetComponent<BaseButton>() == null)
				{
					this.ButtonComponent = this.PickSymbolButtonObject.AddComponent<BaseButton>();

					// Cleanup me in case we are getting added twice.
					this.ButtonComponent.ButtonPressedEvent -= this.OnPickButtonPressed;
					this.ButtonComponent.ClearButtonPressedEvent();

					// This subscription is the only link in this class from a press to the
					// OnPickSymbolSelected delegate.
					this.ButtonComponent.ButtonPressedEvent += this.OnPickButtonPressed;
				}
			}
			else if (this.PickSymbolObject != null && this.PickSymbolObject.GetComponent<BaseButton>() == null)
			{
				// Same setup as the button-object branch, applied to the symbol object when it has
				// no BaseButton yet.
				this.ButtonComponent = this.PickSymbolObject.AddComponent<BaseButton>();

				// Cleanup me in case we are getting added twice.
				this.ButtonComponent.ButtonPressedEvent -= this.OnPickButtonPressed;
				this.ButtonComponent.ClearButtonPressedEvent();

				this.ButtonComponent.ButtonPressedEvent += this.OnPickButtonPressed;
			}
		}
		#endregion

		#region [MethodDesription("AP:Reset", "Resets the state of this symbol as necessary without having left the scene.")]
		/// <summary>
		/// Implement as necessary
		/// </summary>
		public virtual void Reset()
		{}
		#endregion

		#region [MethodDescription("AP:Set Value", "Sets the value of this object on the screen.")]
		/// <summary>
		/// Each value overwrites displayString, so only the last value in the array reaches the
		/// text mesh, though every value is traced when DebugOutput is on. A null or empty array
		/// leaves the label empty.
		/// </summary>
		public virtual void SetValue(PickValue[] pickValues)
		{
			string displayString = string.Empty;

			if (pickValues != null)
			{
				this.pickValues = new List<PickValue>(pickValues);

				foreach (PickValue p in pickValues)
				{
					if (p.AwardType == PickAwardType.Collect)
					{
						if (this.ConcatValueDisplay)
						{
							// Example: FormatStringMinK of "5000" gives a K threshold of 5000,
							// null or empty gives 10000; Convert.ToInt32 limits both parsed
							// thresholds to the int range even though they are held as long.
							long minNumForKFormatting = (this.FormatStringMinK != null && this.FormatStringMinK.Length > 0) ? Convert.ToInt32(this.FormatStringMinK) : 10000;
							long minNumForMFormatting = (this.FormatStringMinM != null && this.FormatStringMinM.Length > 0) ? Convert.ToInt32(this.FormatStringMinM) : 1000000;
							long minNumForGFormatting = 100000000;

							bool punctuateConcatValue = false;

							if (this.PunctuateOnConcat)
							{
								// With the default thresholds, a 25000 collect passes true and a
								// 5000 collect passes false.
								punctuateConcatValue = p.Value.Value >= minNumForKFormatting;
							}

							displayString = ConcatNumbers.formatNumberShort(p.Value.Value, minNumForKFormatting, minNumForMFormatting, minNumForGFormatting, punctuateConcatValue);
						}
						else
						{
							// Without concatenation the full value is shown through its own
							// ToString.
							displayString = p.Value.ToString();
						}
						}
					else
					{
						// Non-collect awards show their Alternate text instead of a number.
						displayString = p.Alternate;
					}

					if (this.DebugOutput)
					{
						Trace.TraceInformation("GE2PickSymbol.SetValue (" + this.gameObject.name + "): " + displayString);
					}
				}
			}
			else
			{
				this.pickValues = new List<PickValue>();
			}

			// Skipped when Init found no text mesh; the stored values are still updated.
			if (this.WinTextMesh != null)
			{
				tk2dTextMeshUtils.SetText(this.WinTextMesh, displayString);
			}
		}
		#endregion

		#region [MethodDescription("AP:Show Symbol", "Used to show the symbol (Not the value.)")]
		public virtual void ShowSymbol(bool show)
		{
			if (this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickSymbol.ShowSymbol: " + this.gameObject.name);
			}

			// Toggles whichever GameObject carries the button, which is the button object or the
			// symbol object depending on where Init attached it.
			this.ButtonComponent.gameObject.SetActive(show);
		}
		#endregion

		#region [MethodDescription("AP:Show Value", "Used to show the value of the symbol.")]
		public virtual void ShowValue(bool show)
		{
			if (this.WinTextObject != null)
			{
				this.WinTextObject.SetActive(show);
			}
		}
		#endregion

		#region [MethodDescription("AP:Register OnPickSymbolSelected", "Used to register for the pick symbol selected event.")]
		public virtual void RegisterPickSymbolHandler(GE2PickSymbolSelected onPickSymbolSelected)
		{
			if (this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickSymbol.RegisterPickSymbolHandler: " + this.gameObject.name);
			}

			// Removing first means registering the same handler twice leaves a single
			// subscription; removing a handler that is not present does nothing.
			this.OnPickSymbolSelected -= onPickSymbolSelected;
			this.OnPickSymbolSelected += onPickSymbolSelected;
		}
		#endregion

		#region [MethodDescription("AP:Unregister OnPickSymbolSelected", "Used to unregister for the pick sumbol selected event.")]
		public virtual void UnregisterPickSymbolHandler(GE2PickSymbolSelected onPickSymbolSelected)
		{
			if (this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickSymbol.UnregisterPickSymbolHandler: " + this.gameObject.name);
			}

			// Removes one occurrence of the handler; a handler that was never added is ignored.
			this.OnPickSymbolSelected -= onPickSymbolSelected;
		}
		#endregion
		#endregion

		#region IGE2AnimationControllerStrategy Methods
		#region [MethodDescription("AP:Reveal Selected", "Concrete implemention of the revealing of a a selected prize.")]
		public override IEnumerator RevealSelected()
		{
            if (this.DebugOutput)
            {
                Trace.TraceInformation("GE2PickSymbol.RevealSelected: " + this.gameObject.name);
            }

            // Starts with the normal reveal sound and switches to AudioNameRevealCollect when any
            // stored value is a collect award.
            string soundName = this.AudioNameRevealSelected;

            if (this.pickValues != null)
            {
                if (this.pickValues.Exists(x => x.AwardType == PickAwardType.Collect))
                {
                    soundName = this.AudioNameRevealCollect;
                }
            }

            // The dispatch is gated on AudioNameRevealSelected being non-empty even when the
            // collect sound was chosen, so the collect sound plays only if the normal reveal sound
            // is also configured.
            if (this.AudioNameRevealSelected != null && this.AudioNameRevealSelected.Length > 0)
            {
                SoundEventData soundEvent = new SoundEventData();
                soundEvent.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                soundEvent.SoundName = soundName;
                GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEvent);
            }

            if (this.AnimationControllerStrategy != null)
            {
                // Wrapping in StartCoroutine and yielding it makes this reveal wait until the
                // animation coroutine finishes.
                yield return StartCoroutine(AnimationControllerStrategy.Play(new string[] { this.AnimationNameRevealSelected }));
            }

			// One last frame yield before the coroutine ends.
			yield return null;
		}
		#endregion

		#region [MethodDescription("AP:Reveal Not Selected", "Concrete implemention of the revealing of a non selected prize.")]
		public override IEnumerator RevealNotSelected()
		{
			if (this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickSymbol.RevealNotSelected: " + this.gameObject.name);
			}

			// Unlike RevealSelected there is no collect choice here; only
			// AudioNameRevealNotSelected is dispatched.
			if (this.AudioNameRevealNotSelected != null && this.AudioNameRevealNotSelected.Length > 0)
			{
				SoundEventData soundEvent = new SoundEventData();
				soundEvent.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				soundEvent.SoundName = this.AudioNameRevealNotSelected;
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEvent);
			}

			if (this.AnimationControllerStrategy != null)
			{
				// Here the animation enumerator is yielded directly rather than started through
				// StartCoroutine.
				yield return this.AnimationControllerStrategy.Play(new string[] { this.AnimationNameRevealNotSelected });
			}

			yield return null;
		}
		#endregion
		
		#region [MethodDescription("AP:Recovery Reveal Selected", "Concrete implemention of the recovery revealing of a selected prize.")]
		/// <summary>
		/// Plays only the recover-selected animation and dispatches no sound.
		/// </summary>
		public override IEnumerator RecoveryRevealSelected()
		{
			if (this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickSymbol.RecoveryRevealSelected: " + this.gameObject.name);
			}

			if (this.AnimationControllerStrategy != null)
			{
				yield return StartCoroutine(AnimationControllerStrategy.Play(new string[] { this.AnimationNameRecoverSelected }));
			}

			yield return null;
		}
		#endregion

		#region [MethodDescription("AP:Recovery Reveal Not Selected", "Concrete implemention of the recovery revealing of a non selected item.")]
		/// <summary>
		/// Plays only the recover-not-selected animation and dispatches no sound.
		/// </summary>
		public override IEnumerator RecoveryRevealNotSelected()
		{
			if (this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickSymbol.RecoveryRevealNotSelected: " + this.gameObject.name);
			}

			if (this.AnimationControllerStrategy != null)
			{
				yield return StartCoroutine(AnimationControllerStrategy.Play(new string[] { this.AnimationNameRecoverNotSelected }));
			}

			yield return null;
		}
		#endregion

		#region [MethodDescription("AP:Anticipation Selected", "Plays the anticipation animation on a selected symbol.")]
		/// <summary>
		/// Not a coroutine: the animation is started with StartCoroutine and this method returns at
		/// once without waiting for it.
		/// </summary>
		public override void RevealSymbolAnticipation()
		{
			if (this.AudioNameAnticipationSelected != null && this.AudioNameAnticipationSelected.Length > 0)
			{
				SoundEventData soundEvent = new SoundEventData();
				soundEvent.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				soundEvent.SoundName = this.AudioNameAnticipationSelected;
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEvent);
			}

			if (this.AnimationControllerStrategy != null && this.AnimationNameAnticipationSelected != string.Empty)
			{
				StartCoroutine(AnimationControllerStrategy.Play(new string[] { this.AnimationNameAnticipationSelected }));
			}
		}
		#endregion
		#endregion
		#endregion

		#region Protected Methods
		/// <summary>
		/// Called when the pick button is pressed; raises the pick symbol selected event
		/// with the name, tag and display position of this symbol.
		/// </summary>
		/// <param name="button">The button that was pressed.</param>
		protected virtual void OnPickButtonPressed(BaseButton button)
		{
			if (this.DebugOutput)
			{
				Trace.TraceInformation("GE2PickSymbol.OnPickButtonPressed: " + button.name);
			}

			if (this.OnPickSymbolSelected != null)
			{
				// Passes this component's GameObject name and tag, not the pressed button's, so
				// listeners identify the symbol even when the button sits on a separate object.
				this.OnPickSymbolSelected(this.name, this.tag, this.DisplayPosition);
			}
		}
		#endregion
	}
}
