/*
 * Plays the win celebration for the processed total in the total-win model. Play registers a chip
 * claim for the total, fades music to MinimumMusicVolume and, when the threshold model names a
 * level, uses its number to pick a count-up duration and a wait from two parallel tables. It shows
 * the counting overlay, for higher levels after a hit sound and with fireworks at the top, then
 * waits, hides the overlay and claims the chips. isRollingUp backs IsDoneRollingUp; CleanUp, which
 * Init also calls, claims pending chips, stops recorded sounds, removes effects, restores music
 * and stops every coroutine.
 */
namespace GameEngine2.Strategies {
	using System.Collections;
	using System.Collections.Generic;
	using GameEngine2.ModelStrategies;
	using UnityEngine;
	
	public class GarvetraWinCelebrationStrategy : AGarvetraWinCelebrationStrategy {
        /// <summary>
        /// -1 marks that no ID is held; any negative value makes ClaimChipsIfAny refresh the chip
        /// display instead of claiming by ID.
        /// </summary>
        private int claimID = -1;
        /// <summary>
        /// True between AddChipsClaim and the next ClaimChipsIfAny, so each added claim is claimed
        /// at most once.
        /// </summary>
        private bool hasChipsToClaim;
        protected bool isRollingUp;
        protected float minimumMusicVolume;

        protected List<GameObject> objectClearList = new List<GameObject>();

        /// <summary>
        /// Seconds Play waits after starting a level's effects, indexed by level number minus one;
        /// both tables hold 24 entries, and each roll-up length is below the sound length at the
        /// same index, so the count-up ends within the wait.
        /// </summary>
        private float[] soundsLengths = new float[] {
            1.872f, 2.016f, 2.196f, 2.268f, 2.268f, 2.628f, 2.916f, 3.024f,
            3.996f, 4.14f, 5.004f, 5.688f, 6.264f, 7.704f, 9.18f, 11.052f,
            15.192f, 18.684f, 24.876f, 29.772f, 34.992f, 38.304f, 55.512f, 58.644f
        };

        /// <summary>
        /// Seconds the overlay takes to count from 0 up to the total, indexed the same way as
        /// soundsLengths.
        /// </summary>
        private float[] rollUpLengths = new float[] {
            0.1f, 0.2f, 0.3f, 0.4f, 0.5f, 0.9f, 1.0f, 1.02f,
            1.52f, 2.14f, 2.96f, 3.8f, 4.0f, 5.8f, 7.73f, 9.0f,
            13.2f, 16.7f, 22.9f, 27.86f, 32.96f, 36.38f, 52.9f, 55.2f
        };

        /// <summary>
        /// Names sent by PlaySoundEffect, kept so StopSoundEffects can stop each one.
        /// </summary>
        protected List<string> soundsPlaying = new List<string>();
		protected string bundleName = "_games/commonkonami";
		protected string fireworksEffectPathName = "FX/GarvetraFireworksCelebration01";
		protected float hideTextDelay = 0.6f;
		protected float updateChipsDelay = 2f;
		protected string winThresholdModelName  = "GarvetraWinThresholdModelStrategy";
		protected string totalWinModelName		= "GarvetraTotalWinModelStrategy";

        /// <summary>
        /// Dialog holding a WinAmount child; when unset, no overlay is shown and hiding does
        /// nothing.
        /// </summary>
        public GameObject WinDialogObject {
			get;
			set;
		}

		public GarvetraWinCelebrationStrategy() {
		}

		/// <summary>
		/// Runs CleanUp, so initialising also claims any pending chips, resets the music volume and
		/// stops coroutines.
		/// </summary>
		public override void Init() {
			CleanUp();
		}

        /// <summary>
        /// Adds a chip claim to the current chip claim.
        /// </summary>
        /// <param name="totalWin">Total win.</param>
        private void AddChipsClaim(long totalWin)
        {
            // Any earlier unclaimed win is claimed first, so only one claim is pending at a time.
            ClaimChipsIfAny();
            claimID = ChipMeter.instance.AddClaim(totalWin);
            hasChipsToClaim = true;
        }

        /// <summary>
        /// Claims the chips if any.
        /// </summary>
        private void ClaimChipsIfAny()
        {
            if (hasChipsToClaim)
            {
                // With a negative stored ID the chip display is refreshed directly; otherwise the
                // claim is made by ID, and both paths clear the pending state.
                if (claimID < 0)
                {
                    EventManager.OnUpdateChipDisplay(true, true);
                }
                else
                {
                    EventManager.OnClaimChips(claimID);
                }

                claimID = -1;
                hasChipsToClaim = false;
            }
        }

        /// <summary>
        /// Show a win text display for a specified duration.
        /// </summary>
        /// <param name="totalPayout">Total payout.</param>
        /// <param name="duration">Duration.</param>
        private IEnumerator ShowWinTextOverlay(long totalPayout, float duration)
        {
            if (WinDialogObject == null)
            {
                yield break;
            }

            WinDialogObject.SetActive(true);
            GameObject textObject = WinDialogObject.transform.Find("WinAmount").gameObject;
            textObject.SetActive(true);
            textObject.GetComponent<tk2dTextMesh>().text = "0";
            textObject.transform.localScale *= 0.01f;

            textObject.transform.scaleTo(0.5f, 2.5f);

            long growingTotal = 0;
            float timeElapsed = 0F;
            while (timeElapsed < duration)
            {
                timeElapsed += Time.deltaTime;
                // Mathf.Lerp clamps the fraction at 1, so the count never passes the total; with
                // duration 1.0 and total 5000, half a second in shows 2500.
                growingTotal = (long)Mathf.Lerp(0F, totalPayout, timeElapsed / duration);
                SetText(textObject, Util.formatNumber(growingTotal), 1F);
                yield return null;
            }

            // The loop can end on a frame before the exact total is shown, so the final value is
            // written once more.
            SetText(textObject, Util.formatNumber(totalPayout), 1F);
        }

        /// <summary>
        /// Hides the overlay dialog.
        /// </summary>
        private void HideWinDialog()
        {
            if (WinDialogObject != null)
            {
                WinDialogObject.transform.Find("WinAmount").gameObject.SetActive(false);
                WinDialogObject.SetActive(false);
            }
        }

		private void SetText(GameObject textObject, string value, float scale) {
			tk2dTextMesh textMesh = textObject.GetComponent<tk2dTextMesh>();
			// The mesh's own scale is set uniformly to scale before the text changes.
			textMesh.scale = new Vector3(1f, 1f, 1f) * scale;
			tk2dTextMeshUtils.SetText(textMesh, value);
		}

		/// <summary>
		/// Plays the sound effect with name and adds it to the end of the sounds playing list.
		/// </summary>
		/// <param name="soundName">Sound name.</param>
		protected void PlaySoundEffect(string soundName) {
			SoundEventData soundEvent = new SoundEventData();
			soundEvent.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
			soundEvent.SoundName = soundName;
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, soundEvent);
			// Every name is dispatched, empty ones included, and recorded so StopSoundEffects can
			// stop it later.
			soundsPlaying.Add(soundName);
		}

		/// <summary>
		/// Stops the sound effects from the sounds playing list.
		/// </summary>
		protected void StopSoundEffects() {
			// One stop event per recorded name, duplicates included; the list is then emptied so
			// each play is stopped once.
			foreach (string soundName in soundsPlaying) {
				SoundEventData soundEvent = new SoundEventData();
				soundEvent.Handler = SoundEventData.SoundEventHandler.StopSoundEffect;
				soundEvent.SoundName = soundName;
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, soundEvent);
			}

			soundsPlaying.Clear();
		}

        /// <summary>
        /// Fades the background music volume to volume.
        /// </summary>
        /// <param name="volume">Volume.</param>
        protected void FadeMusic(float volume)
        {
            SoundEventData soundEvent = new SoundEventData();
            soundEvent.Handler = SoundEventData.SoundEventHandler.FadeMusic;
            soundEvent.Volume = volume;
            // Every fade, down at Play or back up at CleanUp, takes 1 second.
            soundEvent.FadeOutDuration = 1.0F;
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, soundEvent);
        }

        /// <summary>
        /// Add an object to be cleaned up after the epic win.
        /// </summary>
        /// <param name="objectToAdd">Object to add.</param>
        protected void AddObjectToEpicWinClearList(GameObject objectToAdd)
        {
            if (objectToAdd != null)
            {
                objectClearList.Add(objectToAdd);
            }
        }

		public override string BundleName {
			get {
				return bundleName;
			}
			set {
				bundleName = value;
			}
		}

		public override string FireworksEffectPathName {
			get {
				return fireworksEffectPathName;
			}
			set {
				fireworksEffectPathName = value;
			}
		}
		
		public override float HideTextDelay {
			get {
				return hideTextDelay;
			}
			set {
				hideTextDelay = value;
			}
		}
		
		public override float UpdateChipsDelay {
			get {
				return updateChipsDelay;
			}
			set {
				updateChipsDelay = value;
			}
		}

        public float MinimumMusicVolume {
            get {
                return minimumMusicVolume;
            }
            set {
                minimumMusicVolume = value;
            }
        }

		public override string WinThresholdModelName {
			get {
				return winThresholdModelName;
			}
			set {
				winThresholdModelName = value;
			}
		}
		
		public override string TotalWinModelName {
			get {
				return totalWinModelName;
			}
			set {
				totalWinModelName = value;
			}
		}

        public override IEnumerator Play()
        {
			// Reset at the start so IsDoneRollingUp reports done until an in-range level is found.
			isRollingUp = false;

			GarvetraWinThresholdModelStrategy winThresholdModel = GameEngine2.GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraWinThresholdModelStrategy>(WinThresholdModelName, string.Empty, true);
			GarvetraTotalWinModelStrategy totalWinModel = GameEngine2.GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraTotalWinModelStrategy>(TotalWinModelName, string.Empty, true);

            long totalWin = totalWinModel.ProcessedTotalWin;
				
			// A zero or negative total skips everything: no claim, music fade or overlay.
			if (totalWin > 0) {
                AddChipsClaim(totalWin);
                FadeMusic(MinimumMusicVolume);

                // Without a threshold model or level, the win is still claimed after the 2-second
                // wait, but no overlay or level sound plays.
                if (winThresholdModel != null && !string.IsNullOrEmpty(winThresholdModel.WinThreshold)) {
                    string level = winThresholdModel.WinThreshold;
                    // The level number is read from characters 4 and 5: Win_07 gives 07, so
                    // levelIndex 6, a 1.0-second count-up and a 2.916-second wait.
                    int levelIndex = System.Int32.Parse(level.Substring(4, 2)) - 1;

                    // Only an in-range level sets isRollingUp; it stays true through the sound
                    // wait and the 2-second wait until Play ends.
                    if (levelIndex < rollUpLengths.Length && levelIndex < soundsLengths.Length) {
                        isRollingUp = true;
                        float rollUpTime = rollUpLengths[levelIndex];
                        float soundTime = soundsLengths[levelIndex];

                        // A level inside the table range but matching no case starts no effects,
                        // yet Play still waits soundTime.
                        switch (level) {						
                            case "Win_01":
                            case "Win_02":
                            case "Win_03":
                            case "Win_04":
                            case "Win_05":
                            case "Win_06":
                            case "Win_07":
                            case "Win_08":
                            case "Win_09":
                            case "Win_10":
                            case "Win_11":
                            case "Win_12":
                            case "Win_13":
                            case "Win_14":
                            case "Win_15":
                            case "Win_16":
                            case "Win_17":
                                // The overlay runs as its own coroutine, so Play moves straight on
                                // to the level sound and the wait.
                                StartCoroutine(ShowWinTextOverlay(totalWin, rollUpTime));
                                PlaySoundEffect(level);
                                break;

                            case "Win_18":
                            case "Win_19":
                            case "Win_20":
                            case "Win_21":
                                PlaySoundEffect("HitP1");
                                // Levels 18 to 21 start the overlay 2.4 seconds after the HitP1
                                // sound.
                                yield return new WaitForSeconds(2.4f);
                                StartCoroutine(ShowWinTextOverlay(totalWin, rollUpTime));
                                PlaySoundEffect(level);
                                break;

                            case "Win_22":
                            case "Win_23":
                            case "Win_24":
                                PlaySoundEffect("HitP2");
                                // Levels 22 to 24 start the overlay 1.9 seconds after HitP2, then
                                // wait for the fireworks to load before the level sound plays.
                                yield return new WaitForSeconds(1.9f);
                                StartCoroutine(ShowWinTextOverlay(totalWin, rollUpTime));

                                GameObject fireworksEffectObject = null;

                                yield return GameObjectUtilities.BuildAndAnchorGameObject(BundleName,
                                                                                          FireworksEffectPathName,
											 												  delegate(GameObject returnValue) {
											 													if (returnValue != null) {
																									fireworksEffectObject = returnValue;
																									// Recording the loaded object lets
																									// ClearEpicWinEffects destroy it, including when
																									// CleanUp runs.
																									AddObjectToEpicWinClearList(fireworksEffectObject);
											 													}
											 												  }, 
                                                                                          NinePointAnchor.Location.MiddleCenter, 
                                                                                          Vector3.zero, 
                                                                                          GameObjectUtilities.LAYER.NGUI);
                                PlaySoundEffect(level);
                                break;
                        }

                        yield return new WaitForSeconds(soundTime);
                    }
                    else {
                        PSLog.LogError("Index out of bound! Unknown win threshold.", true, false);
                    }
                }

                // Runs for every positive win, after the level wait when there is one, before the
                // dialog is hidden and the chips claimed.
                yield return new WaitForSeconds(2.0f);
                HideWinDialog();
                ClaimChipsIfAny();
            }

            isRollingUp = false;
        }
		
		/// <summary>
        /// Stops the win sounds and hides the win dialog.
        /// </summary>
        public override void ClearEffects() {
            // Leaves the fireworks in place; ClearEpicWinEffects removes those.
            StopSoundEffects();
			HideWinDialog();
        }

        /// <summary>
        /// Destroys the objects added for the epic win.
        /// </summary>
        public override void ClearEpicWinEffects() {
			if (objectClearList != null)
            {
                // Destroy the fireworks
                foreach (GameObject gameObject in objectClearList)
                {
                    // Entries already destroyed compare equal to null in Unity and are skipped.
                    if (gameObject != null)
                    {
                        GameObject.Destroy(gameObject);
                    }
                }
                objectClearList.Clear();
            }
        }

		/// <summary>
   		/// Clean up this instance.
   		/// </summary>
   		public override void CleanUp() {
			isRollingUp = false;
            // Pending chips are claimed first, so an interrupted celebration still pays its claim.
            ClaimChipsIfAny();
            ClearEffects();
			ClearEpicWinEffects();
			// Music fades back to the stored setting from the minimum Play faded it to.
			FadeMusic(GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<float>("MusicVolume", 0));
			// Stopping coroutines last halts Play and any overlay count-up still running.
			StopAllCoroutines();
        }

        /// <summary>
        /// False only from the moment Play finds an in-range level until Play ends or CleanUp runs.
        /// </summary>
        public override bool IsDoneRollingUp() {
            return !isRollingUp;
        }
	}
}
