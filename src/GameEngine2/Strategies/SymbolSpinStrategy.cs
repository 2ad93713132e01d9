/*
 * Spins a texture strip on a symbol's shape child by moving the material's _MainTex vertical
 * offset. ShowSymbolOverlay either snaps the offset to the symbol's slot or, when the outcome
 * provider returns a different name, starts SpinSymbolToOutcome. That coroutine eases the offset
 * across SpinDownRotations whole strip lengths plus the slot over SpinDownTime. The
 * spinningSymbolCount counter tracks spins in progress, so WaitForSpinningSymbols can wait for all
 * of them and then stop the looping sound they share. Sounds are sent as SOUND_EVENT dispatches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	internal class SymbolSpinStrategy : ASlotSymbolSubStrategy 
	{
		#region public members

		/// <summary>
		/// List order defines the slot order on the texture, and slot i sits at offset i / Count.
		/// For example, "c" at index 2 of four names gives 0.5.
		/// </summary>
		protected List<string> stripSymbolNames = new List<string>();
		protected string shapeName = "Shape";
		protected float spinSpeed = 5.0f;
		protected int spinDownRotations = 3;
		protected float spinDownTime = 3.0f;
		protected string spinDownSoundName = string.Empty;
		protected string loopingSpinDownSoundName = string.Empty;
		protected string spinDownStartSoundName = string.Empty;
        #endregion

		#region protected members

		/// <summary>
		/// Raised when a spin starts and lowered when its easing loop ends. Spins that abort early
		/// never change it.
		/// </summary>
		protected int spinningSymbolCount = 0;
		/// <summary>
		/// Keeps the looping sound to one instance across overlapping spins. Only
		/// WaitForSpinningSymbols clears it.
		/// </summary>
		protected bool loopingSpinDownSoundIsPlaying = false;
		protected IGetSymbolSpinOutcome symbolSpinOutcomeProvider = null;

		#endregion

		#region constructors
		
		public SymbolSpinStrategy() 
		{
		}
		
		#endregion

		#region protected methods

		/// <summary>
		/// Snaps to symbol.
		/// </summary>
		/// <param name="shapeTransform">Shape transform.</param>
		/// <param name="symbolName">Symbol name.</param>
		protected void SnapToSymbol (Transform shapeTransform, string symbolName)
		{
			// A missing transform or empty name leaves the current offset untouched.
			if (shapeTransform == null || symbolName == string.Empty)
			{
				return;
			}

			// A name not on the strip gives -1, and nothing changes.
			int symbolIndex = this.StripSymbolNames.IndexOf(symbolName);

			if (this.StripSymbolNames != null && this.StripSymbolNames.Count > 0 && symbolIndex >= 0)
			{
				float yOffset = symbolIndex / (float) this.StripSymbolNames.Count;
				// Only the vertical component is replaced, so any horizontal offset is kept.
				Vector2 currentOffsets = shapeTransform.gameObject.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
				currentOffsets.y = yOffset;
				shapeTransform.gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", currentOffsets);
			}
		}
		
		#endregion

		#region public methods
		
		public IGetSymbolSpinOutcome SymbolSpinOutcomeProvider
		{
			get
			{
				return this.symbolSpinOutcomeProvider;
			}
			
			set
			{
				this.symbolSpinOutcomeProvider = value;
			}
		}

		public List<string> StripSymbolNames
		{
			get
			{
				return this.stripSymbolNames;
			}
			
			set
			{
				this.stripSymbolNames = value;
			}
		}
		
		public string ShapeName
		{
			get
			{
				return this.shapeName;
			}
			
			set
			{
				this.shapeName = value;
			}
		}
		
		public float SpinSpeed
		{
			get
			{
				return this.spinSpeed;
			}
			
			set
			{
				this.spinSpeed = value;
			}
		}

		public int SpinDownRotations
		{
			get
			{
				return this.spinDownRotations;
			}
			
			set
			{
				this.spinDownRotations = value;
			}
		}
		
		public float SpinDownTime
		{
			get
			{
				return this.spinDownTime;
			}
			
			set
			{
				this.spinDownTime = value;
			}
		}
		
		public string SpinDownSoundName
		{
			get
			{
				return this.spinDownSoundName;
			}
			
			set
			{
				this.spinDownSoundName = value;
			}
		}

		public string LoopingSpinDownSoundName
		{
			get
			{
				return this.loopingSpinDownSoundName;
			}
			
			set
			{
				this.loopingSpinDownSoundName = value;
			}
		}

		public string SpinDownStartSoundName
		{
			get
			{
				return this.spinDownStartSoundName;
			}
			
			set
			{
				this.spinDownStartSoundName = value;
			}
		}

		#region public overrides - AViewStrategy

		/// <summary>
		/// Shows the symbol overlay.
		/// </summary>
		/// <returns>The symbol overlay.</returns>
		/// <param name="slotSymbol">Slot symbol.</param>
		public override IEnumerator ShowSymbolOverlay(ASlotSymbolStrategy slotSymbol)
		{
			string symbolName = slotSymbol.CurrentSymbolName;
			GameObject symbol = slotSymbol.SymbolDictionary[symbolName];

			// The shape child is found by ShapeName. Without it, the method only yields one frame.
			Transform shapeTransform = symbol.transform.Find(this.ShapeName);

			if (shapeTransform != null)
			{
				// Symbols without a grid position always snap and never spin.
				if (slotSymbol.ReelIndex == -1 || slotSymbol.RowIndex == -1)
				{
					this.SnapToSymbol(shapeTransform, symbolName);
				}
				else
				{
					string symbolSpinOutcomeName = symbolName;

					if(this.SymbolSpinOutcomeProvider != null)
					{
						symbolSpinOutcomeName = this.SymbolSpinOutcomeProvider.GetSymbolSpinOutcome(symbolName, slotSymbol.ReelIndex, slotSymbol.RowIndex);
					}

					// A changed name, such as "wild" becoming "wild3", starts a separate coroutine
					// that this method does not wait for. The new name must be in
					// StripSymbolNames, or the spin returns at once.
					if (symbolSpinOutcomeName != symbolName)
					{
						this.StartCoroutine(this.SpinSymbolToOutcome(shapeTransform, symbolSpinOutcomeName));
					}
					else
					{
						this.SnapToSymbol(shapeTransform, symbolName);
					}
				}
			}

			yield return null;
		}

		/// <summary>
		/// Animates the texture offset. Used for spinning strip.
		/// </summary>
		/// <returns>The texture offset.</returns>
		/// <param name="shapeTransform">Shape transform.</param>
		/// <param name="symbolName">Symbol name.</param>
		public IEnumerator SpinSymbolToOutcome (Transform shapeTransform, string symbolName)
		{
            // An unknown name aborts before the counter is raised, so waiting callers are not held
            // up.
            int symbolIndex = this.StripSymbolNames.IndexOf(symbolName);

			if (shapeTransform == null || symbolIndex == -1) 
			{
				yield break;
			}

			this.spinningSymbolCount++;
			
			// get the position of the outcome: [value between 0.0 - 1.0] = [yOffset / StripSymbolNames.Count]
			float yOffset = (float)symbolIndex / (float) this.StripSymbolNames.Count;
			Vector2 initialOffsets = shapeTransform.gameObject.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");          
			Vector2 targetOffsets = initialOffsets;
			Vector2 currentOffsets = initialOffsets;
			
			// Truncating the start offset drops its fraction, so the landing value's fraction
			// equals the slot offset, as in SnapToSymbol. With a start of 0.3, 3 rotations and
			// slot 0.5, the target is 0 + 3 + 0.5 = 3.5 and the delta is 3.2.
			targetOffsets.y = (int)initialOffsets.y + this.SpinDownRotations + yOffset;
			
			float yOffsetDelta = targetOffsets.y - initialOffsets.y;

			// Sounds go out in this order: the start sound on every spin, the looping sound only
			// if not already playing, then the spin-down sound on every spin.
			if (this.SpinDownStartSoundName != string.Empty)
			{
				SoundEventData eventData = new SoundEventData();
				eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				eventData.SoundName = this.SpinDownStartSoundName;
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT,  eventData);
			}

			if (!this.loopingSpinDownSoundIsPlaying && this.LoopingSpinDownSoundName != string.Empty)
			{
				SoundEventData eventData = new SoundEventData();
				eventData.Handler = SoundEventData.SoundEventHandler.LoopSoundEffect;
				eventData.SoundName = this.LoopingSpinDownSoundName;
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT,  eventData);

				this.loopingSpinDownSoundIsPlaying = true;
			}

			if (this.SpinDownSoundName != string.Empty)
			{
				SoundEventData eventData = new SoundEventData();
				eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				eventData.SoundName = this.SpinDownSoundName;
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT,  eventData);
			}

			float spinDownStartTime = Time.time;
			float currentTime = 0.0f;
			
			// Each frame measures the time elapsed since the start and sets the eased offset. The
			// loop ends after the first frame whose elapsed time reaches SpinDownTime. With
			// SpinDownTime at zero or below the body never runs, and the offset stays put.
			while (currentTime < this.SpinDownTime)
			{
				currentTime = Time.time - spinDownStartTime;
				currentOffsets.y = GoEaseBack.EaseOutSmallBounce(currentTime, initialOffsets.y, yOffsetDelta, this.SpinDownTime);
				shapeTransform.gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", currentOffsets);
				
				yield return null;
			}

			// Lowered only after the easing loop ends.
			this.spinningSymbolCount--;
		}

		public IEnumerator WaitForSpinningSymbols()
		{
			// Polls once per frame and finishes at once when no spin is counted. It must start
			// after the spins have been started, or it sees zero.
			while (this.spinningSymbolCount > 0)
			{
				yield return null;
			}

			// The looping sound stops only once every counted spin has finished, and clearing the
			// flag lets a later spin start it again.
			if (this.loopingSpinDownSoundIsPlaying && this.LoopingSpinDownSoundName != string.Empty)
			{
				SoundEventData eventData = new SoundEventData();
				eventData.Handler = SoundEventData.SoundEventHandler.StopLoopingSoundEffect;
				eventData.SoundName = this.LoopingSpinDownSoundName;
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT,  eventData);

				this.loopingSpinDownSoundIsPlaying = false;
			}
		}
		#endregion

		#endregion
	}
}
