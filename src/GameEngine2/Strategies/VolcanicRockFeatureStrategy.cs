/*
 * Stages a falling-wild feature over a 5x3 reel grid. ProcessInfo reads the first possible wild
 * outcome from RevealOutcomesModelStrategy and stores which cells get wilds, whether the animation
 * waits for the reels to stop, and an optional multiplier. A caller then runs both
 * PlayVolcanoAnimOverSpinningReels and PlayVolcanoAnimOverStoppedReels, and playAfterSpin makes
 * exactly one of them proceed; PlayMultiplierAnimAfterSpin follows. The falling animation
 * activates overlay cells. SetWildsOnReel, run on REEL_STOPPED or after the stopped-reel
 * animation, swaps the real symbol under each active cell and then hides that cell. Reset must run
 * between spins, because ProcessInfo leaves old state untouched when there is no outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
    internal class VolcanicRockFeatureStrategy : AViewStrategy
    {
        /// <summary>
        /// Holds one array per reel of the row indices that get a wild, taken from the outcome.
        /// Null means no feature this spin.
        /// </summary>
        private int[][] wildPerReelRowIndices = null;
        /// <summary>
        /// True when the outcome's first Aux entry is "VolcanoDelay". It picks the stopped-reels
        /// path over the spinning-reels path.
        /// </summary>
        private bool playAfterSpin = false;
        /// <summary>
        /// A value of 0 means no multiplier, and PlayMultiplierAnim then does nothing.
        /// </summary>
        private int wildMultiplier = 0;
        private bool showMultiplierAfterSpin = false;

        /// <summary>
        /// Each row is an ordering of the cell indices 0 to 14, and GetOrderedWildReelRows maps an
        /// index x to reel x / 3 and row x % 3. The first row, for example, steps through row 0
        /// from reel 0 to reel 4, back along row 1, then forward along row 2. That fixes the order
        /// in which wilds fall.
        /// </summary>
        private readonly int[][] gemPatterns = new[]
        {
            new[] { 0, 3, 6, 9, 12, 13, 10, 7, 4, 1, 2, 5, 8, 11, 14 },
            new[] { 0, 3, 6, 9, 10, 7, 4, 1, 2, 5, 8, 11, 14, 13, 12 },
            new[] { 0, 1, 2, 5, 4, 3, 6, 9, 12, 13, 10, 7, 8, 11, 14 },
            new[] { 0, 1, 2, 5, 4, 3, 6, 7, 8, 11, 10, 9, 12, 13, 14 },
            new[] { 2, 5, 8, 11, 14, 13, 10, 7, 4, 1, 0, 3, 6, 9, 12 },
            new[] { 2, 5, 8, 11, 10, 7, 4, 1, 0, 3, 6, 9, 12, 13, 14 },
            new[] { 2, 1, 0, 3, 4, 5, 8, 11, 14, 13, 10, 7, 6, 9, 12 },
            new[] { 2, 1, 0, 3, 4, 5, 8, 7, 6, 9, 10, 11, 14, 13, 12 },
            new[] { 14, 11, 8, 5, 2, 1, 4, 7, 10, 13, 12, 9, 6, 3, 0 },
            new[] { 14, 11, 8, 5, 4, 7, 10, 13, 12, 9, 6, 3, 0, 1, 2 },
            new[] { 14, 13, 12, 9, 10, 11, 8, 5, 2, 1, 4, 7, 6, 3, 0 },
            new[] { 14, 13, 12, 9, 10, 11, 8, 7, 6, 3, 4, 5, 2, 1, 0 },
            new[] { 12, 9, 6, 3, 0, 1, 4, 7, 10, 13, 14, 11, 8, 5, 2 },
            new[] { 12, 9, 6, 3, 4, 7, 10, 13, 14, 11, 8, 5, 2, 1, 0 },
            new[] { 12, 13, 14, 11, 10, 9, 6, 3, 0, 1, 4, 7, 8, 5, 2 },
            new[] { 12, 13, 14, 11, 10, 9, 6, 7, 8, 5, 4, 3, 0, 1, 2 },
        };

        /// <summary>
        /// Init method for anything that needs to happen on initization,
        /// such as registering to a GE2GameManager Event
        /// </summary>
        public void Init()
        {
            // Lets stopped reels turn any already-active overlay cells into real symbols.
            GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.REEL_STOPPED, Handle_REEL_STOPPED);

            // Build the reel overlays
            for (var reelIndex = 0; reelIndex < OverlayObject.transform.childCount; reelIndex++)
            {
                // Each child of OverlayObject gets its own clone of the template. GetOverlayWild
                // looks these children up later by names such as "c2r1".
                var reelOverlayObject = OverlayObject.transform.GetChild(reelIndex).gameObject;
                var overlayWildObject = GameObject.Instantiate(OverlayWildTemplate);
                overlayWildObject.name = "Wild";
                overlayWildObject.transform.SetParent(reelOverlayObject.transform);
                // Resetting the local position and scale after parenting puts the clone at the
                // child's origin at its template size.
                overlayWildObject.transform.localPosition = Vector3.zero;
                overlayWildObject.transform.localScale = Vector3.one;
                // The clone itself stays active, so a child is shown or hidden just by toggling
                // the child, as PlayFallingWilds and SetWildsOnReel do.
                overlayWildObject.SetActive(true);
            }

            // Every cell starts hidden, because SetWildsOnReel treats an active cell as a wild
            // still to be applied.
            DisableOverlayWilds();
        }


        public void OnDestroy()
        {
            // Unregistering happens only while the application is not quitting.
            if (!GE2GameManager.isApplicationQuitting)
            {
                GE2GameManager.GetInstance().Events.UnRegisterAll(this);
            }
        }

        /// <summary>
        /// Sounds are not played directly but sent as SOUND_EVENT data, with a default volume of
        /// 0.5 and no delay.
        /// </summary>
        private void PlaySoundEffect(String soundName, float volume = 0.5f, float delay = 0.0f)
        {
            var soundEvent = new SoundEventData();
            soundEvent.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
            soundEvent.SoundName = soundName;
            soundEvent.Volume = volume;
            soundEvent.AfterDelay = delay;
            GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEvent);
        }

        private void DisableOverlayWilds()
        {
            for (var i = 0; i < OverlayObject.transform.childCount; i++)
            {
                OverlayObject.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        private GameObject GetOverlayWild(int reel, int row)
        {
            // Reel 2, row 1 looks up "c2r1". A name without a slash matches only direct children
            // of OverlayObject, and null comes back when no child has that name.
            var symbolTransform = OverlayObject.transform.Find("c" + reel + "r" + row);

            return symbolTransform != null ? symbolTransform.gameObject : null;
        }

        private void SetWildsOnReel(ASlotReelStrategy slotReel)
        {
            var symbols = slotReel.VisibleSymbols();
            foreach (var symbol in symbols)
            {
                var overlayWild = GetOverlayWild(slotReel.ReelIndex, symbol.RowIndex);
                // Only cells whose overlay is still active are swapped, so running this again for
                // the same reel changes nothing.
                if (overlayWild == null || !overlayWild.activeSelf) continue;

                // A VOLCANO under the wild becomes "STARandBALL", and any other symbol becomes
                // "GEM".
                if (symbol.CurrentSymbolName == "VOLCANO")
                {
                    symbol.DisplaySymbol("STARandBALL", slotReel.ReelIndex, symbol.RowIndex, true);
                }
                else
                {
                    symbol.DisplaySymbol("GEM", slotReel.ReelIndex, symbol.RowIndex, true);
                }
                // Hiding the cell marks it as applied.
                overlayWild.SetActive(false);
            }
        }

        /// <summary>
        /// Takes a pattern, and returns an array of arrays.
        /// Each element describes the reel and row index where a volcano will land
        /// </summary>
        private int[][] GetOrderedWildReelRows(int[] pattern, int[][] perReelRowIndices)
        {
            // Pattern order is kept while cells without a wild are dropped. perReelRowIndices
            // needs an entry for each reel index 0 to 4, or indexing it throws.
            return pattern
                .Select(x => new[] { x / 3, x % 3 })
                .Where(y => perReelRowIndices[y[0]].Contains(y[1]))
                .ToArray();
        }

        /// <summary>
        /// Intro where the butterflies are shown on top of the reels
        /// </summary>
        private IEnumerator PlayButterflyIntro()
        {
            PlaySoundEffect("FlowerFeature");
            PlaySoundEffect("WildFtSyn");

            IntroObject.SetActive(true);
            // The intro stays visible for 0.9 seconds.
            yield return new WaitForSeconds(0.9f);
            IntroObject.SetActive(false);
        }

        private IEnumerator PlayFallingWilds(int[][] reelRows, bool stoppedReels)
        {
            foreach (var reelRow in reelRows)
            {
                var overlayReel = reelRow[0];
                var overlayRow = reelRow[1];
                // Each cell in reelRows needs a matching "cXrY" child; otherwise overlay is null
                // and the next line throws.
                var overlay = GetOverlayWild(overlayReel, overlayRow);
                overlay.SetActive(true);

                overlay.transform.Find("Wild/WILD Scatter/Wild").gameObject.SetActive(false);
                overlay.transform.Find("Wild/WILD Scatter/Scatter").gameObject.SetActive(false);

                // During the spin, every cell shows the Wild art. Once the reels have stopped, a
                // cell over a VOLCANO shows the Scatter art instead.
                if (stoppedReels &&
                    ReelSet.SlotReelStrategies[overlayReel].GetSlotSymbol(overlayRow).CurrentSymbolName == "VOLCANO")
                {
                    overlay.transform.Find("Wild/WILD Scatter/Scatter").gameObject.SetActive(true);
                }
                else
                {
                    overlay.transform.Find("Wild/WILD Scatter/Wild").gameObject.SetActive(true);
                }

                PlaySoundEffect("RockFall", 0.1f);

                var time = 0.0f;
                var sfxPlayed = false;
                // Each cell takes at least 0.24 seconds, counted frame by frame, before the next
                // one falls. The second sound fires once, on the first frame at or after 0.18
                // seconds.
                while (time < 0.240f)
                {
                    yield return null;
                    time += Time.deltaTime;

                    if (time >= 0.180f && !sfxPlayed)
                    {
                        PlaySoundEffect("RockIn2");
                        sfxPlayed = true;
                    }
                }
            }

            // A 0.5-second pause after the last cell lets the fall settle before the caller goes
            // on.
            yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator PlayMultiplierAnim()
        {
            // A multiplier of 0 or less skips the whole sequence.
            if (wildMultiplier <= 0) yield break;

            PlaySoundEffect("XFire1850", 0.635f);
            PlaySoundEffect("Timp", 0.5f, 1.524f);

            // Only 2, 3, 5 and 10 add extra sounds; any other positive value still plays the
            // animation with just the two base sounds.
            switch (wildMultiplier)
            {
                case 2:
                    PlaySoundEffect("2xSyn", 0.5f, 1.524f);
                    break;

                case 3:
                    PlaySoundEffect("HitX", 0.635f, 1.524f);
                    PlaySoundEffect("3xSyn", 0.5f, 1.524f);
                    break;

                case 5:
                    PlaySoundEffect("HitXX", 0.635f, 1.524f);
                    PlaySoundEffect("5xSyn", 0.5f, 1.524f);
                    break;

                case 10:
                    PlaySoundEffect("HitXXX", 0.635f, 1.524f);
                    PlaySoundEffect("10xSyn", 0.5f, 1.524f);
                    break;
            }

            MultiplierIntroObject.SetActive(true);
            MultiplierIntroObject.GetComponent<Animator>().Play("VolcanoIntroActive");
            yield return new WaitForSeconds(1.5f);

            // Setting parent keeps the world position, which is why the local position and scale
            // are reset right after.
            MultiplierContainer.transform.parent = MultiplierDisplay.transform;
            MultiplierContainer.transform.localPosition = Vector3.zero;
            MultiplierContainer.transform.localScale = Vector3.one;

            // A multiplier of 3 looks for an object named "3x". If there is none, the result is
            // null and the next line throws.
            var multiplierObject = MultiplierObjects.Where(x => x.name == wildMultiplier + "x").FirstOrDefault();
            multiplierObject.SetActive(true);

            yield return new WaitForSeconds(1f);
            // After one second on the display, the container is moved under the sidebar and
            // tweened into place.
            MultiplierContainer.transform.parent = MultiplierSidebarObject.transform;
            MultiplierContainer.transform.localPositionTo(0.25f, new Vector3(-16, 0, 0), false);
            MultiplierContainer.transform.scaleTo(0.25f, 0.2f, false);

            yield return new WaitForSeconds(0.25f);
            MultiplierFlash.SetActive(true);
            MultiplierRoundel.SetActive(true);

            yield return new WaitForSeconds(0.8f);
            MultiplierFlash.SetActive(false);
            // The flash and intro are hidden, but the roundel and the chosen multiplier object
            // stay visible until Reset.
            MultiplierIntroObject.SetActive(false);
        }

        private IEnumerator ShowShroud()
        {
            ShroudObject.SetActive(true);
            yield return FadeSpriteRendererStrategy.AlphaTweenTo(ShroudObject.GetComponent<SpriteRenderer>(), 0.4f, 0.2f);
        }

        private IEnumerator HideShroud()
        {
            yield return FadeSpriteRendererStrategy.AlphaTweenTo(ShroudObject.GetComponent<SpriteRenderer>(), 0.0f, 0.2f);
            // The shroud is deactivated only after its fade-out finishes.
            ShroudObject.SetActive(false);
        }

        /// <summary>
        /// With ShowMultiplierAfterSpin, exactly one of the pair plays the multiplier each spin,
        /// depending on showMultiplierAfterSpin.
        /// </summary>
        private IEnumerator ShowMultiplierDuringSpin()
        {
            if (showMultiplierAfterSpin) yield break;
            yield return StartCoroutine(PlayMultiplierAnim());
        }
        private IEnumerator ShowMultiplierAfterSpin()
        {
            if (!showMultiplierAfterSpin) yield break;
            yield return StartCoroutine(PlayMultiplierAnim());
        }


        /// <summary>
        /// Common handler for stopping reels
        /// </summary>
        /// <param name="eventData"> the stopped reel strategy in object format </param>
        protected void Handle_REEL_STOPPED(object eventData)
        {
            // Event data that is not a reel strategy is ignored.
            var slotReel = eventData as ASlotReelStrategy;
            if (slotReel == null) return;
            SetWildsOnReel(slotReel);
        }

        #region public properties

        /// <summary>
        /// Used to read the symbol under a cell in PlayFallingWilds and to walk every reel after
        /// the stopped-reels animation.
        /// </summary>
        public AReelSetStrategy ReelSet { get; set; }

		/// <summary>
		/// The volume the music shuld drop to when the boost is playing.
		/// </summary>
		protected float minimumMusicVolume = 0.1f;
		public float MinimumMusicVolume { get { return this.minimumMusicVolume; } set { this.minimumMusicVolume = value; } }

		/// <summary>
		/// WILD reel overlays that house the wild objects above each reel
		/// </summary>
		public GameObject OverlayObject { get; set; }

		/// <summary>
		/// Template for the wild object placed in each reel overlay
		/// </summary>
		public GameObject OverlayWildTemplate { get; set; }

		/// <summary>
		/// Shroud object that darkens the game
		/// </summary>
		public GameObject ShroudObject { get; set; }

        /// <summary>
        /// Object that houses the butterfly intro on top of the reels
        /// </summary>
        public GameObject IntroObject { get; set; }

        public GameObject MultiplierIntroObject { get; set; }

        /// <summary>
        /// Entries are matched by name, such as "2x", against wildMultiplier.
        /// </summary>
        public List<GameObject> MultiplierObjects { get; set; }

        public GameObject MultiplierDisplay { get; set; }

        public GameObject MultiplierContainer { get; set; }

        public GameObject MultiplierSidebarObject { get; set; }

        public GameObject MultiplierFlash { get; set; }

        public GameObject MultiplierRoundel { get; set; }

		#endregion public properties

        public void ProcessInfo()
        {
            var model = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<RevealOutcomesModelStrategy>();
            // Only the first possible wild outcome is used. A missing model, list or entry returns
            // early and leaves the fields as they were.
            var firstWildFeatureOutcome = model?.PossibleWildFeature?.FirstOrDefault();

            if (firstWildFeatureOutcome == null) return;

            wildPerReelRowIndices = firstWildFeatureOutcome.PerReelRowIndicesForOverlay;
            playAfterSpin = firstWildFeatureOutcome.Aux.FirstOrDefault() == "VolcanoDelay";

          // Without a multiplier list, wildMultiplier keeps its current value, which is 0 after
          // Reset.
          if (firstWildFeatureOutcome.PossibleMultiplier == null) return;
          var winMultipleModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraWinMultipleModelStrategy>();
          wildMultiplier = firstWildFeatureOutcome.PossibleMultiplier.FirstOrDefault();
          // A win multiple of 20 or more gives a 50% chance, since Range(0, 2) returns 0 or 1, of
          // moving the multiplier after the spin. Smaller wins, or no win model, always show it
          // during the wild animation.
          showMultiplierAfterSpin = winMultipleModel != null && winMultipleModel.WinMultiple >= 20.0m ? UnityEngine.Random.Range(0, 2) == 0 :false;
        }

        public IEnumerator PlayVolcanoAnimOverSpinningReels()
        {
            // Runs only when there are wilds and playAfterSpin is false, so it never overlaps the
            // stopped-reels path.
            if (wildPerReelRowIndices == null || !wildPerReelRowIndices.Any() || playAfterSpin) yield break;

            var pattern = gemPatterns[UnityEngine.Random.Range(0, gemPatterns.Length)];
            var wildReelRows = GetOrderedWildReelRows(pattern, wildPerReelRowIndices);

            // The shroud fade is started but not awaited, so it overlaps the intro.
            StartCoroutine(ShowShroud());
            yield return StartCoroutine(PlayButterflyIntro());
            yield return StartCoroutine(ShowMultiplierDuringSpin());
            yield return StartCoroutine(PlayFallingWilds(wildReelRows, false));
            yield return StartCoroutine(HideShroud());
        }

        public IEnumerator PlayVolcanoAnimOverStoppedReels()
        {
            if (wildPerReelRowIndices == null || !wildPerReelRowIndices.Any() || !playAfterSpin) yield break;

            var pattern = gemPatterns[UnityEngine.Random.Range(0, gemPatterns.Length)];
            var wildReelRows = GetOrderedWildReelRows(pattern, wildPerReelRowIndices);

            // A 0.4-second pause comes before the stopped-reels sequence starts.
            yield return new WaitForSeconds(0.4f);

            StartCoroutine(ShowShroud());
            yield return StartCoroutine(PlayButterflyIntro());
            yield return StartCoroutine(ShowMultiplierDuringSpin());
            yield return StartCoroutine(PlayFallingWilds(wildReelRows, true));
            yield return StartCoroutine(HideShroud());

            // The REEL_STOPPED handler swaps only cells active at that moment, and these cells
            // were activated later, so each reel is swapped here.
            foreach (var slotReel in ReelSet.SlotReelStrategies)
            {
                SetWildsOnReel(slotReel);
            }
        }

        public IEnumerator PlayMultiplierAnimAfterSpin()
        {
            yield return StartCoroutine(ShowMultiplierAfterSpin());
        }

        /// <summary>
        /// Clears everything ProcessInfo set and hides the cells, multiplier objects and roundel.
        /// Call it before ProcessInfo for the next spin.
        /// </summary>
        public void Reset()
        {
            DisableOverlayWilds();
            wildPerReelRowIndices = null;
            playAfterSpin = false;
            wildMultiplier = 0;
            showMultiplierAfterSpin = false;

            foreach (var mult in MultiplierObjects)
            {
                mult.SetActive(false);
            }
           
            MultiplierRoundel.SetActive(false);
        }



    }
}
