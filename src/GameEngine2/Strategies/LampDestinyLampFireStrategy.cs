/*
 * Shows fire effects on the reel cells holding LAMP symbols and then triggers an explosion
 * animation. Init collects the fire objects once. Play lights the fires matching the current lamp
 * cells, plays sounds, starts the Explosion state and hides all fires a frame later.
 * WaitForExplosion lets other coroutines block until that point.
 */
using UnityEngine;

using System.Linq;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

using GameEngine2;
using GameEngine2.ModelStrategies;
using GameEngine2.Strategies;

namespace GameEngine2.Strategies
{
    public class LampDestinyLampFireStrategy : AViewStrategy
	{
		/// <summary>
		/// False from the start of Play until one frame after the explosion starts; Init sets it
		/// true so a wait before any play ends at once.
		/// </summary>
		protected bool explosionPlayed = false;
		
		protected List<GameObject> fireObjects = new List<GameObject>();

		public LampDestinyLampFireStrategy() {}
        public AReelSetStrategy ReelSet { get; set; }
		
		public GameObject LampFireObject { get; set; }
		
        public void Init()
        {
			// set up
			// get all fire children
			Transform transform = LampFireObject.transform.Find("Transform");

			// Fires are the direct children of LampFireObject's child named "Transform", all
			// hidden at the start.
			for(int i = 0; i < transform.childCount; i++)
			{
				GameObject fire = transform.GetChild(i).gameObject;
				fire.SetActive(false);
				fireObjects.Add(fire);
			}
			
			explosionPlayed = true;
        }
		
		private void PlaySoundEffect(string soundName, float volume = 0f)
        {
            SoundEventData soundEventData = new SoundEventData();
            soundEventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
            soundEventData.SoundName = soundName;
			soundEventData.Volume = volume;
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, soundEventData);
        }

		public IEnumerator Play()
		{
			this.explosionPlayed = false;
			List<GameObject> fires = new List<GameObject>();
			foreach (ASlotReelStrategy slotReel in this.ReelSet.SlotReelStrategies)
			{
				foreach (ASlotSymbolStrategy slotSymbol in slotReel.VisibleSymbols())
				{
					if (slotSymbol.CurrentSymbolName.Contains("LAMP"))
					{
						// A fire is matched by the name "reel_row", e.g. "2_1" for reel 2, row 1,
						// and any symbol whose name contains LAMP counts.
						GameObject fireObject = this.fireObjects.Where((GameObject x) => x.name == string.Concat(new object[]
						{
							slotSymbol.ReelIndex,
							"_",
							slotSymbol.RowIndex
						})).FirstOrDefault<GameObject>();
						if (fireObject != null)
						{
							fires.Add(fireObject);
						}
					}
				}
			}
			foreach (GameObject go in fires)
			{
				go.SetActive(true);
			}
			this.PlaySoundEffect("AddFeatures2", 0.375f);
			yield return new WaitForSeconds(0.419f);
			this.LampFireObject.GetComponent<Animator>().Play("Explosion");
			this.PlaySoundEffect("AddNumber2", 0.4f);
			this.PlaySoundEffect("AddNumberAdd", 0.475f);
			// One frame after the explosion starts the flag is set and every fire, not only the
			// lit ones, is hidden.
			yield return null;
			this.explosionPlayed = true;
			foreach (GameObject go2 in this.fireObjects)
			{
				go2.SetActive(false);
			}
			yield break;
		}

		public IEnumerator WaitForExplosion()
		{
			while (!this.explosionPlayed)
			{
				yield return null;
			}
			yield break;
		}
    }
}
