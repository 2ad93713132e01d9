namespace GameEngine2.Strategies
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using GameEngine2.ModelStrategies;

	/// <summary>
	/// A strategy to play five of a kind on the slot machine
	/// </summary>
	public class GarvetraNOfAKindStrategy : AGarvetraNOfAKindStrategy
	{
		/// <summary>
		/// List of SlotReelStrategies
		/// </summary>
		protected List<ASlotReelStrategy> slotReelStrategies;

		/// <summary>
		/// List of effects that need to be destroyed
		/// </summary>
		protected List<UnityEngine.GameObject> effectsList = new List<UnityEngine.GameObject>();

		/// <summary>
		/// Current sound to stop playing
		/// </summary>
		protected string SoundToStop = string.Empty;

		/// <summary>
		/// Length of time the symbols should animate for
		/// </summary>
		protected float symbolEffectDuration = 2.34f;

		/// <summary>
		/// How long the celebration effect plays for
		/// </summary>
		protected float celebrationEffectDuration = 4.70f;

		/// <summary>
		/// How long the music should fade for
		/// </summary>
		protected float musicFadeDuration = 1.0f;

		/// <summary>
		/// The layout to scan the reels for
		/// </summary>
		protected int paylineMaskTemplate = 31; // 11111

		/// <summary>
		/// The minimum amount of reels required for ways to trigger this strategy
		/// </summary>
		protected int minimumWaysReelsRequired = 5;

		/// <summary>
		/// List of names of symbols to check for on the reel
		/// </summary>
		protected List<string> symbolNames = new List<string>();

		/// <summary>
		/// List of names of Wild Symbols
		/// </summary>
		protected List<string> wildSymbolNames = new List<string>();

		/// <summary>
		/// The name of the symbol effect to trigger on winning reels
		/// </summary>
		protected string symbolEffectName = "FiveOfAKind";

		/// <summary>
		/// The bundle name for the celebration effect;
		/// </summary>
		protected string celebrationBundleName = "_games/commonkonami";

		/// <summary>
		/// The path name for the celebration effect;
		/// </summary>
		protected string celebrationPathName = "FX/FiveOfAKindEffect";

		/// <summary>
		/// A win multiplier required to trigger this strategy
		/// </summary>
		protected float winMultiplierThreshold = 5.0f;

		/// <summary>
		/// The win required to trigger this strategy
		/// </summary>
		protected string requiredWinType = "TotalWin";

		/// <summary>
		/// The list of possible celebration sounds to play when this strategy triggers
		/// </summary>
		protected List<string> celebrationSoundNames = new List<string>();

		/// <summary>
		/// The name of the sound to trigger in effects
		/// </summary>
		protected string symbolSoundName = string.Empty;

		/// <summary>
		/// The amount to fade the music with a min
		/// </summary>
		protected float minimumMusicVolume;

		/// <summary>
		/// The name of the payline model strategy
		/// </summary>
		protected string paylineModelName = "GarvetraPaylineModelStrategy";

		/// <summary>
		/// The name of the ways model strategy
		/// </summary>
		protected string waysModelName = "GarvetraWaysModelStrategy";

		/// <summary>
		/// The name of the win multiple model strategy
		/// </summary>
		protected string winMultipleModelName = "GarvetraWinMultipleModelStrategy";

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GameEngine2.Strategies.GarvetraNOfAKindStrategy"/> class.
		/// </summary>
		public GarvetraNOfAKindStrategy()
		{
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public override void Init()
		{
		}

		/// <summary>
		/// Gets the current total bet
		/// </summary>
		/// <returns>The total bet.</returns>
		protected long GetCurrentTotalBet() {
			// Total bet is the unlocked line bet picked by the saved "LastBet" index times the
			// count of paylines plus side wagers; a line bet of 10 with 25 lines and 1 side wager
			// gives 260.
			GameModel model = GE2GameManager.GetInstance().GameModel;
			int numPaylines = model.GameConfiguration.GameData.NumberOfPaylines;
			int numSideBets = model.GameConfiguration.GameData.SideWager;
			// With no saved bet the index is 0, so the first unlocked line bet is used; an index
			// past the end of the unlock list throws.
			int lineBetIndex = UnityEngine.PlayerPrefs.GetInt("LastBet", 0);
			List<MetaInfoUnlock> amounts = GE2GameManager.GetInstance().GetLineBetUnlocks();
			long lineBetAmount = amounts[lineBetIndex].value;

			return lineBetAmount * (numPaylines + numSideBets);
		}

		/// <summary>
		/// Returns true if one of the required symbols is present in the descendent will payline array
		/// </summary>
		/// <returns><c>true</c>, if contains required symbol was paylined, <c>false</c> otherwise.</returns>
		/// <param name="symbolIndices">Symbol indices.</param>
		protected virtual bool PaylineContainsRequiredSymbol(List<int> symbolIndices) {
			// An empty payline has no reels to check, so it can never trigger the effect.
			if (!symbolIndices.Any()) {
				return false;
			}

			int numWilds = 0;

			// The index into the payline list is the reel index, so entry n is the row on reel n.
			for (int reelIndex = 0; reelIndex < symbolIndices.Count; reelIndex++) {
				ASlotReelStrategy slotReelStrategy = SlotReelStrategies[reelIndex];
				ASlotSymbolStrategy slotSymbolStrategy = slotReelStrategy.GetSlotSymbol(symbolIndices[reelIndex]);
				string currentSymbol = slotSymbolStrategy.CurrentSymbolName;

				// Wilds are only counted here; a payline of wilds alone still qualifies through
				// the check at the end.
				if (WildSymbolNames.Contains(currentSymbol)) {
					numWilds++;
				} else if (SymbolNames.Contains(currentSymbol) &&
							(PaylineMaskTemplate & 1 << reelIndex) >> reelIndex == 1) {
					return true;
				}
			}

			// Reached only when no chosen symbol sits on a masked reel, so every reel must be wild
			// for a match.
			return numWilds >= symbolIndices.Count;
		}

		/// <summary>
		/// Returns true if a ways win contains one of the required symbols on a ways win
		/// </summary>
		/// <returns><c>true</c>, if conatins required symbol ways win, <c>false</c> otherwise.</returns>
		protected bool WaysWinContainsRequiredSymbol(int[][] reelRowsContributing) {
			// Each entry is a (reel, row) pair; one chosen symbol anywhere in the ways win is
			// enough.
			foreach (int[] reelRowContributing in reelRowsContributing) {
				int reelIndex = reelRowContributing[0];
				int row = reelRowContributing[1];
				ASlotReelStrategy slotReelStrategy = SlotReelStrategies[reelIndex];
				ASlotSymbolStrategy slotSymbolStrategy = slotReelStrategy.GetSlotSymbol(row);
				string currentSymbolName = slotSymbolStrategy.CurrentSymbolName;

				if (SymbolNames.Contains(currentSymbolName)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Plays the sound effect and stores the sound to stop
		/// </summary>
		/// <param name="soundName">Sound name.</param>
		protected void PlaySoundEffect(string soundName) {
			// An empty name plays nothing and leaves the remembered sound unchanged.
			if (soundName != string.Empty) {
				SoundEventData soundEventData = new SoundEventData();
				soundEventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				soundEventData.SoundName = soundName;
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, soundEventData);
				// Only the most recent sound is remembered, so calling this twice means only the
				// second sound is stopped by CleanUp.
				SoundToStop = soundName;
			}
		}

		/// <summary>
		/// Stops the last sound effect
		/// </summary>
		protected void StopLastSoundEffect() {
			// Nothing has been played yet, so there is nothing to stop.
			if (SoundToStop != string.Empty) {
				SoundEventData soundEventData = new SoundEventData();
				soundEventData.Handler = SoundEventData.SoundEventHandler.StopSoundEffect;
				soundEventData.SoundName = SoundToStop;
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, soundEventData);
			}
		}

		/// <summary>
		/// Fade Music to a new volume
		/// </summary>
		/// <param name="volume">Volume.</param>
		protected void FadeMusic(float volume) {
			SoundEventData soundEventData = new SoundEventData();
			soundEventData.Handler = SoundEventData.SoundEventHandler.FadeMusic;
			soundEventData.Volume = volume;
			// The configured fade duration is sent as the fade-out time of the music fade.
			soundEventData.FadeOutDuration = this.MusicFadeDuration;
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, soundEventData);
		}

		/// <summary>
		/// Gets the slot reels that should be animated
		/// </summary>
		/// <value>The slot reels.</value>
		public override List<ASlotReelStrategy> SlotReelStrategies
		{
			get
			{
				return this.slotReelStrategies;
			}
			set
			{
				this.slotReelStrategies = value;
			}
		}

		/// <summary>
		/// Gets or sets the symbol effect duration.
		/// </summary>
		/// <value>The symbol effect duration.</value>
		public override float SymbolEffectDuration
		{
			get
			{
				return this.symbolEffectDuration;
			}
			set
			{
				this.symbolEffectDuration = value;
			}
		}

		/// <summary>
		/// Gets or sets the celebration effect duration.
		/// </summary>
		/// <value>The celebration effect duration.</value>
		public override float CelebrationEffectDuration
		{
			get
			{
				return this.celebrationEffectDuration;
			}
			set
			{
				this.celebrationEffectDuration = value;
			}
		}

		/// <summary>
		/// Gets or sets the music fade duration.
		/// </summary>
		/// <value>The music fade duration.</value>
		public override float MusicFadeDuration
		{
			get
			{
				return this.musicFadeDuration;
			}
			set
			{
				this.musicFadeDuration = value;
			}
		}

		/// <summary>
		/// Gets the layout to scan the reels for.
		/// </summary>
		/// <value>The payline mask template.</value>
		public override int PaylineMaskTemplate
		{
			get
			{
				return this.paylineMaskTemplate;
			}
			set
			{
				this.paylineMaskTemplate = value;
			}
		}

		/// <summary>
		/// Gets the minimum amount of reels required for ways to trigger this strategy.
		/// </summary>
		/// <value>The minimum ways reels required.</value>
		public override int MinimumWaysReelsRequired
		{
			get
			{
				return this.minimumWaysReelsRequired;
			}
			set
			{
				this.minimumWaysReelsRequired = value;
			}
		}

		/// <summary>
		/// Gets the symbols that should be scanned for.
		/// </summary>
		/// <value>The symbol names.</value>
		public override List<string> SymbolNames
		{
			get
			{
				return this.symbolNames;
			}
			set
			{
				this.symbolNames = value;
			}
		}

		/// <summary>
		/// Gets the wild symbol names.
		/// </summary>
		/// <value>The wild symbol names.</value>
		public override List<string> WildSymbolNames
		{
			get
			{
				return this.wildSymbolNames;
			}
			set
			{
				this.wildSymbolNames = value;
			}
		}

		/// <summary>
		/// Gets the name of the symbol effect to trigger on winning reels
		/// </summary>
		/// <value>The name of the symbol effect.</value>
		public override string SymbolEffectName
		{
			get
			{
				return this.symbolEffectName;
			}
			set
			{
				this.symbolEffectName = value;
			}
		}

		/// <summary>
		/// Gets the name of the celebration bundle.
		/// </summary>
		/// <value>The name of the celebration bundle.</value>
		public override string CelebrationBundleName
		{
			get
			{
				return this.celebrationBundleName;
			}
			set
			{
				this.celebrationBundleName = value;
			}
		}

		/// <summary>
		/// Gets the name of the celebration path.
		/// </summary>
		/// <value>The name of the celebration path.</value>
		public override string CelebrationPathName
		{
			get
			{
				return this.celebrationPathName;
			}
			set
			{
				this.celebrationPathName = value;
			}
		}

		/// <summary>
		/// Gets a win multiplier required to trigger this strategy
		/// </summary>
		/// <value>The win multiplier threshold.</value>
		public override float WinMultiplierThreshold
		{
			get
			{
				return this.winMultiplierThreshold;
			}
			set
			{
				this.winMultiplierThreshold = value;
			}
		}

		/// <summary>
		/// Gets the win required to trigger this strategy.
		/// </summary>
		/// <value>The required win type.</value>
		public override string RequiredWinType
		{
			get
			{
				return this.requiredWinType;
			}

			set
			{
				this.requiredWinType = value;
			}
		}

		/// <summary>
		/// Gets the list of possible celebration sounds to play when this strategy triggers
		/// </summary>
		/// <value>The celebration sound names.</value>
		public override List<string> CelebrationSoundNames
		{
			get
			{
				return this.celebrationSoundNames;
			}
			set
			{
				this.celebrationSoundNames = value;
			}
		}

		/// <summary>
		/// Gets the name of the symbol sound.
		/// </summary>
		/// <value>The name of the symbol sound.</value>
		public override string SymbolSoundName
		{
			get
			{
				return this.symbolSoundName;
			}
			set
			{
				this.symbolSoundName = value;
			}
		}

		/// <summary>
		/// Gets the amount to fade the music with a min
		/// </summary>
		/// <value>The minumum music volume.</value>
		public override float MinimumMusicVolume
		{
			get
			{
				return this.minimumMusicVolume;
			}
			set
			{
				this.minimumMusicVolume = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the payline model.
		/// </summary>
		/// <value>The name of the payline model.</value>
		public override string PaylineModelName
		{
			get
			{
				return this.paylineModelName;
			}
			set
			{
				this.paylineModelName = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the ways model.
		/// </summary>
		/// <value>The name of the ways model.</value>
		public override string WaysModelName
		{
			get
			{
				return this.waysModelName;
			}
			set
			{
				this.waysModelName = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the win multiple model.
		/// </summary>
		/// <value>The name of the win multiple model.</value>
		public override string WinMultipleModelName
		{
			get
			{
				return this.winMultipleModelName;
			}
			set
			{
				this.winMultipleModelName = value;
			}
		}

		/// <summary>
		/// Reset this instance.
		/// </summary>
		public override void Reset()
		{
		}

		/// <summary>
		/// Play this instance.
		/// </summary>
		public override IEnumerator Play()
		{
			GameModel model = GE2GameManager.GetInstance().GameModel;
			PaylineModelStrategy paylineModel = model.ComponentModel.getModel<PaylineModelStrategy>(this.PaylineModelName);
			GarvetraWaysModelStrategy waysModel = GE2GameManager.GetInstance().GameModel.ComponentModel.
													getModel<GarvetraWaysModelStrategy>(this.WaysModelName);

			// Either model on its own is enough to go on; with both missing there is nothing to
			// scan.
			if (paylineModel == null && waysModel == null) {
				yield break;
			}

			// We dont have any symbol names to scan for, end
			if (!symbolNames.Any()) {
				yield break;
			}

			// Required win type is a total win and the win is below the win multiplier threshold, end
			GarvetraWinMultipleModelStrategy winMultipleModel = GE2GameManager.GetInstance().GameModel.
																	ComponentModel.getModel<GarvetraWinMultipleModelStrategy>(this.WinMultipleModelName);
			// A total-win check runs only when the win multiple model is present; without it the
			// total-win threshold is skipped.
			if (RequiredWinType == "TotalWin" && winMultipleModel != null && winMultipleModel.WinMultiple < (decimal)this.WinMultiplierThreshold) {
				yield break;
			}

			// Loop through each reel and populate a list of which reel rows match our critiera
			List<string> winningReelRowStrings = new List<string>();


			// Loop through paylines and add reel locations with active masks
			if (paylineModel != null && GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null) {
				// PLW holds three values per winning line: payline index, win amount and reel
				// mask.
				long[] payLineWins = paylineModel.PLW;
				List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

				// The step of 3 assumes the array length is a multiple of 3; any trailing extra
				// values make GetRange throw.
				for (int i = 0; i < payLineWins.Length; i += 3) {
					long[] winParameters = new List<long>(payLineWins).GetRange(i, 3).ToArray();
					int paylineMask = (int)winParameters[2];
					long paylineWin = winParameters[1];
					int paylineIndex = (int)winParameters[0];

					// Calculate the line win and make sure its above the threshold
					if (RequiredWinType == "LineWin" && ((double)paylineWin / (double)GetCurrentTotalBet()) < WinMultiplierThreshold) {
						continue;
					}

					List<int> symbolIndecies = parsedPaylines[paylineIndex];
					// The mask must equal the template exactly, so with 31 only lines covering all
					// five reels qualify, not partial wins.
					if (paylineMask == this.PaylineMaskTemplate && PaylineContainsRequiredSymbol(symbolIndecies)) {
						// This loop handles individual payline winning reels, and handles overriding wilds to work
						for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++) {
							// Each reel whose mask bit is set adds its (reel, row) once, so cells
							// shared by several lines are not doubled.
							if ((paylineMask & (1 << reelIndex)) >> reelIndex == 1) {
								string reelRowString = reelIndex + "," + symbolIndecies[reelIndex];
								if (!winningReelRowStrings.Contains(reelRowString)) {
									winningReelRowStrings.Add(reelRowString);
								}
							}
						}
					}
				}
			}


			// Loops through the ways model and looks for winning combos on the same reel
			if (waysModel != null && waysModel.ProcessedWays != null && waysModel.ProcessedWays.Any()) {
				foreach (SingleWaysModelStrategy way in waysModel.ProcessedWays) {
					// This uses a fixed five reels rather than MinimumWaysReelsRequired.
					if (way.ReelRowsContributing.Length >= 5 && WaysWinContainsRequiredSymbol(way.ReelRowsContributing)) {
						foreach (int[] reelRow in way.ReelRowsContributing) {
							// Ways cells use the same "reel,row" text key as paylines, so a cell
							// won both ways appears once.
							string reelRowString = reelRow[0].ToString() + "," + reelRow[1].ToString();
							if (!winningReelRowStrings.Contains(reelRowString)) {
								winningReelRowStrings.Add(reelRowString);
							}
						}
					}
				}
			}

			// Split all strings by the comma delimeter and convert to int
			int[][] reelRowsContributing = winningReelRowStrings.Select(tags => tags.Split(',').Select(s => int.Parse(s)).ToArray()).ToArray();

			// Clear the effects list
			this.effectsList = new List<UnityEngine.GameObject>();

			// Store the celebratins sound played so we can stop it later
			string soundName = string.Empty;

			// With no matching cells nothing is spawned, played or faded.
			if (reelRowsContributing.Length > 0) {
				// Spawn in the effect
				yield return GameObjectUtilities.BuildAndAnchorGameObject(
				    this.CelebrationBundleName,
				    this.CelebrationPathName,
				    returnValue => {
						// A failed load adds nothing to the list, and the sounds and symbol
						// effects still go ahead.
						if (returnValue != null) {
							UnityEngine.GameObject celebrationEffect = returnValue;
							this.effectsList.Add(celebrationEffect);
						}
					},
				    NinePointAnchor.Location.MiddleCenter,
				    new UnityEngine.Vector3(),
					GameObjectUtilities.LAYER.FUNCTIONAL
				);

				// Fade music to min volume
				FadeMusic(this.MinimumMusicVolume);

				// Play a celebration effect
				if (this.CelebrationSoundNames.Count > 0) {
					int index = UnityEngine.Random.Range(0, this.CelebrationSoundNames.Count);
					// Random.Range with int bounds excludes the upper bound, so any entry may be
					// picked; an empty list plays no celebration sound.
					soundName = this.CelebrationSoundNames[index];
					PlaySoundEffect(soundName);
				}

				// The symbol effects turn on only after the celebration has run for its full
				// duration.
				yield return new UnityEngine.WaitForSeconds(this.CelebrationEffectDuration);

				foreach (int[] reelRowContributing in reelRowsContributing) {
					// Entries shorter than two values give no reel and row, so they are skipped.
					if (reelRowContributing.Length >= 2) {
						ASlotReelStrategy slotReel = SlotReelStrategies[reelRowContributing[0]];
						ASlotSymbolStrategy slotSymbol = slotReel.GetSlotSymbol(reelRowContributing[1]);
						UnityEngine.GameObject slotSymbolObject = slotSymbol.SlotSymbolObject;

						UnityEngine.Transform symbolEffectTransform = slotSymbolObject.transform.Find(this.SymbolEffectName);
						if (symbolEffectTransform != null) {
							UnityEngine.GameObject symbolEffectObject = symbolEffectTransform.gameObject;
							symbolEffectObject.SetActive(true);
							this.effectsList.Add(symbolEffectObject);
						}

						// Enable the top highlight inside of a symbol
						UnityEngine.Transform currentSlotSymbolEffectTransform = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName].transform.Find(this.SymbolEffectName);
						if (currentSlotSymbolEffectTransform != null) {
							UnityEngine.GameObject currentSymbolEffectObject = currentSlotSymbolEffectTransform.gameObject;
							currentSymbolEffectObject.SetActive(true);
							this.effectsList.Add(currentSymbolEffectObject);
						}
					}
				}

				// Play a symbol animation

				PlaySoundEffect(this.SymbolSoundName);
				// CleanUp then turns off every effect, including the celebration object, and stops
				// the symbol sound.
				yield return new UnityEngine.WaitForSeconds(this.SymbolEffectDuration);

				CleanUp();
			}
		}

		/// <summary>
		/// Cleans up the object after it plays
		/// </summary>
		public override void CleanUp() {
			// The effects are only turned off, not destroyed, so the same objects can be turned on
			// again next time.
			foreach (UnityEngine.GameObject effect in effectsList) {
				effect.SetActive(false);
			}

			effectsList = new List<UnityEngine.GameObject>();
			StopLastSoundEffect();
			// Music fades back to the stored setting from the minimum Play faded it to.
			FadeMusic(GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<float>("MusicVolume", 0));
			// Stopping all coroutines also ends a Play still in progress when CleanUp is called
			// from outside.
			this.StopAllCoroutines();
		}
	}
}
