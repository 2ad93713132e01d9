/*
 * Plays an N-of-a-kind celebration after a spin when the total payout reaches a set multiple of
 * the bet and a payline win covering the full reel mask includes a configured symbol. Init
 * subscribes to state changes so that an OnSkip state sets skipPressed and cleans up at once;
 * Reset clears the flag. Play gathers the winning reel/row cells, spawns the celebration effect,
 * lowers the music and plays a sound. It then lights each cell's symbol effect and plays the
 * symbol sound. Effects and sounds are tracked in effectsList and SoundToStop so that CleanUp can
 * turn them off and restore the music volume.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameEngine2;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class NOfAKindStrategy : ANOfAKindStrategy
	{
		protected List<ASlotReelStrategy> slotReelStrategies;

		/// <summary>
		/// Set by the OnSkip state and checked at the start of Play and in each of its wait loops.
		/// Only Reset clears it.
		/// </summary>
		protected bool skipPressed = false;

		/// <summary>
		/// Holds every object Play turns on, both the spawned celebration and the per-symbol
		/// effects, so CleanUp can deactivate them.
		/// </summary>
		protected List<GameObject> effectsList = new List<GameObject>();

		protected float minimumMusicVolume;
		/// <summary>
		/// Name of the last sound started by PlaySoundEffect; only the most recent one is kept.
		/// </summary>
		protected string SoundToStop = string.Empty;

		protected float symbolEffectDuration = 2.34f;
		protected float celebrationEffectDuration = 4.7f;
		protected float musicFadeDuration = 1f;
		protected int paylineMaskTemplate = 31; //target only the first 5 bits for 5 reels
		protected List<string> symbolNames = new List<string>() {};
		protected string symbolEffectName = "FiveOfAKind";
		protected string celebrationBundleName = "_games/commonkonami";
		protected string celebrationPathName = "FX/FiveOfAKindEffect";

		protected float winMultiplierThreshold = 5;
		protected List<string> celebrationSoundNames = new List<string>() {};
		protected string symbolSoundName = string.Empty;

		public NOfAKindStrategy()
		{
		}

		// implemented public
		public override void Init()
		{
			// Must be called before Play for skipping to work. It pairs with the unregistering in
			// OnDestroy.
			GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.CHANGE_STATE, Handle_CHANGE_STATE);
		}

		public void OnDestroy()
		{
			// Skipped while the application is quitting, so the game manager is not looked up
			// then.
			if (!GE2GameManager.isApplicationQuitting)
			{
				GE2GameManager.GetInstance().Events.UnRegisterAll(this);
			}
		}

		// protected
		protected bool PaylineContainsRequiredSymbol(List<int> symbolIndecies)
		{
			// Returns true at the first reel whose bit is set in PaylineMaskTemplate and whose
			// current symbol is listed in SymbolNames. With the default empty SymbolNames, it
			// always returns false.
			for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++){
				ASlotReelStrategy reel = SlotReelStrategies[reelIndex];
				ASlotSymbolStrategy slot = reel.GetSlotSymbol(symbolIndecies[reelIndex]);
				string currentSymbolName = slot.CurrentSymbolName;
				if (SymbolNames.Contains(currentSymbolName) && (((PaylineMaskTemplate & (1 << reelIndex)) >> reelIndex) == 1)){
					return true;
				}
			}
			return false;
		}

		protected void PlaySoundEffect(string soundName)
		{
			// An empty name, such as the default SymbolSoundName, plays nothing and leaves
			// SoundToStop as it was.
			if (soundName != string.Empty){
				SoundEventData soundData = new SoundEventData();
				soundData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
				soundData.SoundName = soundName;
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, soundData);
				SoundToStop = soundName;
			}
		}

		protected void StopLastSoundEffect()
		{
			if (SoundToStop != string.Empty){
				SoundEventData soundData = new SoundEventData();
				soundData.Handler = SoundEventData.SoundEventHandler.StopSoundEffect;
				soundData.SoundName = SoundToStop;
				GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, soundData); 
			}

		}

		protected void FadeMusic(float volume)
		{
			SoundEventData soundData = new SoundEventData();
			soundData.Handler = SoundEventData.SoundEventHandler.FadeMusic;
			soundData.Volume = volume;
			// The same MusicFadeDuration is used when Play lowers the music and when CleanUp
			// restores it.
			soundData.FadeOutDuration = MusicFadeDuration;
			GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, soundData);
		}

		protected void Handle_CHANGE_STATE(object eventData)
		{
			string changeStateString = eventData as string;
			// Any other state string, or data that is not a string, is ignored.
			if (changeStateString == "OnSkip") {
				skipPressed = true;
				CleanUp();
			}
		}

		/*************** Implemented Interface ******************/
		// Public
		public override List<ASlotReelStrategy> SlotReelStrategies { 
			get { return this.slotReelStrategies; }
			set { this.slotReelStrategies = value; }
		}

		public override float SymbolEffectDuration 
		{ 
		  	get { return this.symbolEffectDuration; }
		  	set { this.symbolEffectDuration = value; }
		}

		public override float CelebrationEffectDuration { 
			get { return this.celebrationEffectDuration; }
			set { this.celebrationEffectDuration = value; }
		} 

		public override float MusicFadeDuration { 
			get { return this.musicFadeDuration; }
			set { this.musicFadeDuration = value; }
		}

		public override int PaylineMaskTemplate { 
			get { return this.paylineMaskTemplate; }
			set { this.paylineMaskTemplate = value; }
		}

		public override List<string> SymbolNames { 
			get { return this.symbolNames; }
			set { this.symbolNames = value; }
		}

		public override string SymbolEffectName { 
			get { return this.symbolEffectName; }
			set { this.symbolEffectName = value; }
		}

		public override string CelebrationBundleName { 
			get { return this.celebrationBundleName; }
			set { this.celebrationBundleName = value; }
		}
			
		public override string CelebrationPathName { 
			get { return this.celebrationPathName; }
			set { this.celebrationPathName = value; }
		}

		public override float WinMultiplierThreshold { 
			get { return this.winMultiplierThreshold; }
			set { this.winMultiplierThreshold = value; }
		}

		public override List<string> CelebrationSoundNames { 
			get { return this.celebrationSoundNames; }
			set { this.celebrationSoundNames = value; }
		}

		public override string SymbolSoundName { 
			get { return this.symbolSoundName; }
			set { this.symbolSoundName = value; }
		}

		public override float MinimumMusicVolume { 
			get { return this.minimumMusicVolume; }
			set { this.minimumMusicVolume = value; }
		}

		// Methods
		public override void Reset()
		{
			this.skipPressed = false;
		}

		public override IEnumerator Play()
		{
			// A skip that arrives before the celebration starts suppresses it until Reset.
			if (skipPressed == true) { yield break; }
			GameModel gameModel = GE2GameManager.GetInstance().GameModel;
			PaylineModelStrategy paylineModel = gameModel.ComponentModel.getModel<PaylineModelStrategy>(string.Empty, string.Empty, true);

			if (paylineModel == null) {
				yield break;
			}
				
			// PLW holds wins as consecutive triples of longs, read below as payline index, unused
			// value and reel mask.
			long[] payLineWins = paylineModel.PLW;
            int i = 0;

            //grab win total
            long totalPayout = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);

            //calculate wager bet value
            List<MetaInfoUnlock> lineBets = GameEngine2.GE2GameManager.GetInstance().GetLineBetUnlocks();
            // The saved bet index picks the line-bet multiplier. With no saved value, the first
            // entry is used.
            int lastBetIndex = PlayerPrefs.GetInt("LastBet", 0);
            long lastBetMultiplier = lineBets[lastBetIndex].value;
            int baseBet = GameEngine2.WagerController.GetCostToPlay();
            long bet = lastBetMultiplier * baseBet;

            //calculate win multiplier
            float winMultiplier = (float)totalPayout / (float)bet;

            //exit unless win multiplier meets celebration threshold
            if (winMultiplier < WinMultiplierThreshold)
            {
                yield break;
            }

			List<string> winningReelRowStrings = new List<string>();
            if (GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null)
            {
                List<List<int>> parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
                for (i = 0; i < payLineWins.Length; i = i + 3)
                {
                    long[] winParameters = new List<long>(payLineWins).GetRange(i, 3).ToArray();
                    int paylineMask = (int)winParameters[2];
                    int paylineIndex = (int)winParameters[0];
                    List<int> symbolIndecies = parsedPaylines[paylineIndex];

                    // Only wins whose mask equals the template exactly qualify. With template 31,
                    // a win covering reels 0 to 3 (mask 15) is rejected.
                    if (paylineMask == PaylineMaskTemplate && PaylineContainsRequiredSymbol(symbolIndecies))
                    {
                        for (int reelIndex = 0; reelIndex < symbolIndecies.Count; reelIndex++)
                        {
                            if (((paylineMask & (1 << reelIndex)) >> reelIndex) == 1)
                            {
                                string reelRowString = reelIndex.ToString() + "," + symbolIndecies[reelIndex].ToString();
                                // Cells are keyed as "reel,row" strings so that a cell shared by
                                // several winning paylines is added only once.
                                if (!winningReelRowStrings.Contains(reelRowString))
                                {
                                    winningReelRowStrings.Add(reelRowString);
                                }
                            }
                        }
                    }
                }
            }

            // Turns each "reel,row" string back into a two-element int array, so "2,1" becomes {2,
            // 1}.
            int[][] reelRowsContributing = winningReelRowStrings.Select(tags => tags.Split(',').Select(s => int.Parse(s)).ToArray()).ToArray();

            effectsList = new List<GameObject>();
            float currentTime = 0;
            float targetTime = 0;
            string soundName = string.Empty;

            // Nothing is shown when no payline qualifies, and CleanUp is not called in that case.
            if (reelRowsContributing.Length > 0 && !skipPressed)
            {
				// The callback adds the spawned celebration to effectsList only when loading
				// returned an object.
				yield return GameObjectUtilities.BuildAndAnchorGameObject(CelebrationBundleName, CelebrationPathName, delegate (GameObject returnValue){
					if (returnValue != null) {
						GameObject effect = returnValue;
						effectsList.Add(effect);
					}
				}, NinePointAnchor.Location.MiddleCenter, new Vector3(0,0,0), GameObjectUtilities.LAYER.CUSTOM_LAYER);

                FadeMusic(MinimumMusicVolume);

                // Picks a random celebration sound. If CelebrationSoundNames is empty no sound
                // is played.
                if (CelebrationSoundNames.Count > 0) {
                    // Unity's integer Random.Range excludes the upper bound, so index is always a
                    // valid position.
                    int index = Random.Range(0, CelebrationSoundNames.Count);
                    soundName = CelebrationSoundNames[index];
                    PlaySoundEffect(soundName);
                }

                currentTime = Time.time;
                targetTime = currentTime + CelebrationEffectDuration;
                // Polls Time.time once per frame so a skip ends the wait on the next frame rather
                // than after the full duration.
                while (currentTime < targetTime && !skipPressed){
                    yield return null;
                    currentTime = Time.time;
                }

                foreach (int[] reelRowContributing in reelRowsContributing)
                {
                    if (reelRowContributing.Length >= 2)
                    {
                        ASlotReelStrategy slotReel = SlotReelStrategies[reelRowContributing[0]];
                        ASlotSymbolStrategy slotSymbol = slotReel.GetSlotSymbol(reelRowContributing[1]);
                        GameObject slotSymbolObject = slotSymbol.SlotSymbolObject;
                        // The effect is a child of the symbol object named SymbolEffectName.
                        // Symbols without such a child are passed over.
                        Transform symbolEffectTransform = slotSymbolObject.transform.Find(SymbolEffectName);
                        if (symbolEffectTransform != null)
                        {
                            GameObject symbolEffectObject = symbolEffectTransform.gameObject;
                            symbolEffectObject.SetActive(true);
                            effectsList.Add(symbolEffectObject);
                        }
                    }
                }

                PlaySoundEffect(SymbolSoundName);

                currentTime = Time.time;
                targetTime = currentTime + SymbolEffectDuration;
                while (currentTime < targetTime && !skipPressed) {
                    yield return null;
                    currentTime = Time.time;
                }

                // Reached after both waits, or right after a skip. In the skip case, the skip
                // handler has already called CleanUp once.
                CleanUp();
            }
		}

		public override void CleanUp()
		{
			// Deactivates the objects rather than destroying them, then starts a fresh list.
			foreach (GameObject effect in effectsList) {
				effect.SetActive (false);
			}
			effectsList = new List<GameObject>();
			StopLastSoundEffect ();
            // Fades the music back to the stored MusicVolume value, or to 0 when none is stored.
            float currentMusicVolume = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<float>("MusicVolume", 0);
            FadeMusic(currentMusicVolume);
		}
	}
}
