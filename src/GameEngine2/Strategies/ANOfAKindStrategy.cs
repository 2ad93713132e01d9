/*
 * Declares the settings for a celebration that plays when N matching symbols win. Symbol names,
 * effect and celebration asset locations, sounds, a win-multiplier threshold and a minimum music
 * volume are plain virtual properties. Durations, the payline mask and the Init, Reset, Play and
 * CleanUp lifecycle are left to subclasses. SetSymbolEffectDuration is the one implemented method.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;

namespace GameEngine2.Strategies
{
	public abstract class ANOfAKindStrategy : AViewStrategy
	{
		/************ Implemented Interface ******************/

		// Public
		public virtual List<string> SymbolNames { get; set; }
		public virtual string SymbolEffectName { get; set; }
		public virtual string CelebrationBundleName { get; set; }
		public virtual string CelebrationPathName { get; set; }
		public virtual float WinMultiplierThreshold { get; set; }
		public virtual List<string> CelebrationSoundNames { get; set; }
		public virtual string SymbolSoundName { get; set; }
		public virtual float MinimumMusicVolume { get; set; }

		// Methods
		public virtual void SetSymbolEffectDuration(string[] parameters)
		{
			if ((parameters != null) && (parameters.Length > 0)){
				// Only the first parameter is read, and it is parsed with the invariant culture,
				// so "2.5" parses to 2.5 whatever the device locale. A null or empty array leaves
				// the duration unchanged.
				SymbolEffectDuration = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		/************ Abstract Interface *********************/
		// Public
		public abstract List<ASlotReelStrategy> SlotReelStrategies { get; set; }
		public abstract float SymbolEffectDuration { get; set;}
		public abstract float CelebrationEffectDuration { get; set;}
		public abstract float MusicFadeDuration { get; set; }
		public abstract int PaylineMaskTemplate { get; set; }

		// Methods

		public abstract void Init();
		public abstract void Reset();
		public abstract IEnumerator Play();
		public abstract void CleanUp();
	}
}
