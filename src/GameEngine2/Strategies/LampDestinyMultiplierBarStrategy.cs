/*
 * Animates a multiplier bar that runs a highlight across its multiplier objects and settles on the
 * value the win multiplier model reports. Init resolves one object per entry of MultiplierValues
 * by tag, so MultiplierValues and MultiplierObjectPrefix must be set first. Play reads the model
 * named by WinMultiplierModelName, and CleanUp returns every object to its Disable state.
 */
using UnityEngine;

using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using GameEngine2;
using GameEngine2.ModelStrategies;
using GameEngine2.Strategies;

namespace GameEngine2.Strategies
{
    public class LampDestinyMultiplierBarStrategy : AViewStrategy
	{
		protected List<GameObject> multiplierObjects = new List<GameObject>();

		protected string winMultiplierModelName = "GarvetraWinMultiplierModelStrategy";
		protected string multiplierObjectPrefix = "X_";
		protected List<string> multiplierValues = new List<string>();

		public LampDestinyMultiplierBarStrategy() {}
		
		public void Init()
		{
			// With prefix "X_" and values ["2", "3", "5"] this finds the objects tagged X_2, X_3
			// and X_5 in that order, dropping any tag with no object; that order is the path the
			// highlight takes.
			multiplierObjects = MultiplierValues
				.Select(x => TagComponent.GetObjectByTag(MultiplierObjectPrefix + x))
				.Where(y => y != null).ToList();
		}

		private void PlaySoundEffect(string soundName, float volume = 0f)
        {
            SoundEventData soundEventData = new SoundEventData();
            soundEventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
            soundEventData.SoundName = soundName;
			soundEventData.Volume = volume;
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, soundEventData);
        }

		public string WinMultiplierModelName
		{
			get
			{
				return this.winMultiplierModelName;
			}
			set
			{
				this.winMultiplierModelName = value;
			}
		}

		public string MultiplierObjectPrefix
		{
			get
			{
				return this.multiplierObjectPrefix;
			}
			set
			{
				this.multiplierObjectPrefix = value;
			}
		}

		public List<string> MultiplierValues
		{
			get
			{
				return this.multiplierValues;
			}
			set
			{
				this.multiplierValues = value;
			}
		}

		public IEnumerator Play()
		{
			GarvetraWinMultiplierModelStrategy multiplierModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraWinMultiplierModelStrategy>(this.WinMultiplierModelName, string.Empty, true);
			decimal? processedWinMultiplier = multiplierModel.ProcessedWinMultiplier;
			// Goes on only for a multiplier that is both present and non-zero.
			if (processedWinMultiplier != null && !((processedWinMultiplier.GetValueOrDefault() == 0m) & (processedWinMultiplier != null)))
			{
				// Truncated to a whole number, so 2.5 becomes "2"; a value not listed in
				// MultiplierValues plays nothing.
				string target = ((int)multiplierModel.ProcessedWinMultiplier.Value).ToString();
				if (this.MultiplierValues.Contains(target))
				{
					// Three full passes with each object lit for duration; after the first two
					// passes the duration grows by a random factor of 1.1 to 1.5, e.g. 0.04, then
					// about 0.052, then about 0.068.
					float duration = 0.04f;
					for (int i = 0; i < 3; i++)
					{
						foreach (GameObject m in this.multiplierObjects)
						{
							m.GetComponent<Animator>().Play("Highlight");
							this.PlaySoundEffect("MultiMoveMono", 0.29f);
							yield return new WaitForSeconds(duration);
							m.GetComponent<Animator>().Play("Disable");
						}
						if (i < 2)
						{
							duration *= UnityEngine.Random.Range(1.1f, 1.5f);
						}
					}
					// This final, slower pass stops at the object whose tag matches prefix plus
					// target, ignoring case, and plays Active; if no object matches, it walks the
					// whole bar and none becomes active.
					duration *= UnityEngine.Random.Range(1.5f, 2.5f);
					foreach (GameObject m2 in this.multiplierObjects)
					{
						string objectTag = m2.GetComponent<TagComponent>().Tag;
						if (string.Compare(objectTag, this.multiplierObjectPrefix + target, true) == 0)
						{
							m2.GetComponent<Animator>().Play("Active");
							this.PlaySoundEffect("MultiWinStereo", 0.35f);
							yield return null;
							break;
						}
						m2.GetComponent<Animator>().Play("Highlight");
						this.PlaySoundEffect("MultiMoveMono", 0.29f);
						yield return new WaitForSeconds(duration);
						m2.GetComponent<Animator>().Play("Disable");
					}
					yield return new WaitForSeconds(0.5f);
				}
			}
			yield break;
		}

		public IEnumerator CleanUp()
		{
			foreach (GameObject m in this.multiplierObjects)
			{
				m.GetComponent<Animator>().Play("Disable");
			}
			yield return null;
			yield break;
		}
	}
}
