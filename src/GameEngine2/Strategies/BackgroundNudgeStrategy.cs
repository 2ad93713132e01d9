/*
 * Animates a reel nudge and a bonus-symbol transformation from the background nudge model's data.
 * Play walks the reels in order; for each reel with an above or below nudge value, it gathers the
 * reel's visible symbols named BonusSymbolName and starts a nudge. A nudge parents three temporary
 * chip stacks under one of the reel's symbols and slides them with Move coroutines. Then the model
 * is cleared and, if any reel nudged, each gathered symbol gets a triple chip, its own child
 * hidden and a timed run of sounds. Two lists keep spawned objects and changed states for CleanUp.
 */
namespace GameEngine2.Strategies {
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using GameEngine2.ModelStrategies;
	using UnityEngine;   
	
	public class BackgroundNudgeStrategy : ABackgroundNudgeStrategy {
		protected List<List<int>> parsedPaylines;
		protected List<ASlotReelStrategy> slotReelStrategies;
		
		protected List<ASlotSymbolStrategy> MultiplierSymbols = new List<ASlotSymbolStrategy>();

        // Optional parameters
        protected string bonusSymbolName = "WildSymbol";
        /// <summary>
        /// Both sound names start empty, and PlaySoundEffect skips an empty name, so the nudge and
        /// transform sounds stay silent until these are set.
        /// </summary>
        protected string nudgeSoundEffect = string.Empty;
		protected string transformSoundEffect = string.Empty;
        /// <summary>
        /// Vertical spacing between the three temporary chip stacks and the length of one nudge
        /// step; with 300 and a nudge value of 2 the stacks slide 600 units.
        /// </summary>
        protected float nudgeAmount = 300;
        /// <summary>
        /// Holds each triple chip and each chip stack holder created by Play or the nudge methods,
        /// for CleanUp to destroy.
        /// </summary>
        private List<GameObject> TransformSymbolsToCleanUp = new List<GameObject>();
        /// <summary>
        /// Symbols whose State Play set while transforming them; CleanUp sets their State back to
        /// an empty string.
        /// </summary>
        private List<ASlotSymbolStrategy> AnimationsToCleanUp = new List<ASlotSymbolStrategy>();


        public BackgroundNudgeStrategy() {
		}
		
		public override void Init() {		
		}
		
		protected string evalType { get; set; }
		public override string EvalType {
			get {
				return evalType;
			}
			set {
				evalType = value;
			}
		}
		
		protected float waitTime { get; set; }
		public override float WaitTime {
			get {
				return waitTime;
			}
			set {
				waitTime = value;
			}
		}

        /// <summary>
        /// Used twice: compared with each visible symbol's CurrentSymbolName to choose bonus
        /// symbols, and as the name of the child object hidden under a transformed symbol.
        /// </summary>
        public string BonusSymbolName {
            get {
                return bonusSymbolName;
            }
            set {
                bonusSymbolName = value;
            }
        }

        public string NudgeSoundEffect {
            get {
                return nudgeSoundEffect;
            }
            set {
                nudgeSoundEffect = value;
            }
        }
		
        public string TransformSoundEffect {
			get {
				return transformSoundEffect;
			}
			set {
				transformSoundEffect = value;
			}
		}

        public float NudgeAmount {
            get {
                return nudgeAmount;
            }
            set {
                nudgeAmount = value;
            }
        }

		public override List<ASlotReelStrategy> SlotReelStrategies {
			get {
				return slotReelStrategies;
			}
			set {
				slotReelStrategies = value;
			}
		}

		/// <summary>
		/// The nudges animate in their own coroutines and are not awaited, while the transformation
		/// loop yields 0.9 seconds per gathered symbol, so two symbols hold Play for 1.8 seconds.
		/// </summary>
		public override IEnumerator Play() {
			BackgroundNudgeModelStrategy nudgeModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<BackgroundNudgeModelStrategy>(string.Empty, string.Empty, true);
			TransformSymbolRemapsModelStrategy transformSymbolModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<TransformSymbolRemapsModelStrategy>(string.Empty, string.Empty, true);

			if ( nudgeModel != null) {
            // Nothing is nudged, cleared or transformed unless at least one direction list has
            // entries.
            if(nudgeModel.ReelsBySymbolIndexAbove.Count > 0 || nudgeModel.ReelsBySymbolIndexBelow.Count > 0)
            {
           
              	// Set on the first reel that nudges in either direction, so the nudge sound plays
              	// once per Play however many reels move.
              	bool nudgeWillHappen= false;
	            List<List<int>> ReelsBySymbolIndexAbove = nudgeModel.ReelsBySymbolIndexAbove;
                List<List<int>> ReelsBySymbolIndexBelow = nudgeModel.ReelsBySymbolIndexBelow;
		
                List<ASlotSymbolStrategy> BonusSymbolsToTransform = new List<ASlotSymbolStrategy>();

                // A non-empty direction list is read at every reel index, so it needs one entry,
                // possibly empty, per reel.
                for (int reelIndex = 0; reelIndex < SlotReelStrategies.Count; reelIndex++)
                {
                    if (ReelsBySymbolIndexAbove.Any())
                    {
				       	// Only the first value of the reel's entry is used as the nudge amount; an
				       	// empty entry leaves that reel without an upward nudge.
				       	List<int> nudgeBy = ReelsBySymbolIndexAbove[reelIndex];
                        if (nudgeBy.Any())
                        {
                            
                            if (!nudgeWillHappen) 
                            {
                                 PlaySoundEffect(nudgeSoundEffect);    
                                 nudgeWillHappen = true;   
                            }
                            //Get Bonus Symbols to transform.
                            foreach (ASlotSymbolStrategy symbol in SlotReelStrategies[reelIndex].VisibleSymbols())
                            {
                                // Symbols are gathered only from reels that nudge, so the list can
                                // be non-empty only when nudgeWillHappen is already true.
                                if (symbol.CurrentSymbolName == BonusSymbolName)
                                {
                                    BonusSymbolsToTransform.Add(symbol);
                                }
                            }
                       
                            //Actually Nudge
                            NudgeUpToVisibleIndices(nudgeBy.First(), SlotReelStrategies[reelIndex]);
                        }
                    }

                    // Checked independently of the above list, so one reel can start both an
                    // upward and a downward nudge in the same Play.
                    if (ReelsBySymbolIndexBelow.Any())
                    {
                        List<int> nudgeBy = ReelsBySymbolIndexBelow[reelIndex];
                        if (nudgeBy.Any())
                        {


                            if (!nudgeWillHappen)
                            {
                                PlaySoundEffect(nudgeSoundEffect);
                                nudgeWillHappen = true;
                            }
                            //Get Bonus Symbols to transform.
                            foreach (ASlotSymbolStrategy symbol in SlotReelStrategies[reelIndex].VisibleSymbols())
                            {
                                if (symbol.CurrentSymbolName == BonusSymbolName)
                                {
                                    BonusSymbolsToTransform.Add(symbol);
                                }
                            }

                            //Actually Nudge
                             NudgeDownToVisibleIndices(nudgeBy.First(), SlotReelStrategies[reelIndex]);
                        }
                    }


                }

				// The model is cleared once every reel has been read and before any transformation
				// begins.
				nudgeModel.clearData();

                if (nudgeWillHappen == true)
                {

                    //Transform them
                    foreach (ASlotSymbolStrategy bonusSymbol in BonusSymbolsToTransform)
                    {
                        // Each bonus symbol gets its own copy of the object tagged TripleChip,
                        // recorded before any yield so CleanUp can destroy it even if Play stops
                        // midway.
                        GameObject TripleChip = (GameObject)GameObject.Instantiate(TagComponent.GetObjectByTag("TripleChip"));
                        TransformSymbolsToCleanUp.Add(TripleChip);

                        TripleChip.transform.position = bonusSymbol.SlotSymbolObject.transform.position + new Vector3(0, 0, -300);

                        // With at least one transform remap the chip plays AnimationSmall and the
                        // symbol keeps its State; otherwise the symbol is marked
                        // BeingAnimatedOver, recorded for reset, and the chip plays AnimationBig.
                        if (transformSymbolModel != null && transformSymbolModel.TransformSymbolRemaps.Count > 0)
                        {
                            GarvetraScatterPayModelStrategy scatterPay = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraScatterPayModelStrategy>(string.Empty, string.Empty, true);
                            // Numbering continues after the contributing reel rows: with 2 of
                            // them, bonusNum starts at 3 and the sounds are FSBonusSymbol03,
                            // FSBonusSymbol04 and FSBonusSymbol05.
                            int bonusNum = scatterPay.ReelRowsContributing.Length + 1;

                           PlaySoundEffect(transformSoundEffect);      
                            TripleChip.transform.Find("CHIP").GetComponent<Animator>().Play("AnimationSmall");
                            // Hides the symbol's child named bonusSymbolName, leaving the triple
                            // chip in its place.
                            bonusSymbol.SlotSymbolObject.transform.Find(bonusSymbolName).gameObject.SetActive(false);
                            // Three 0.3-second waits space the numbered sounds, giving 0.9 seconds
                            // per symbol before the next one starts.
                            yield return new WaitForSeconds(0.3f);
                            PlaySoundEffect("FSBonusSymbol0" + bonusNum);
                            bonusNum++;
                            yield return new WaitForSeconds(0.3f);
                            PlaySoundEffect("FSBonusSymbol0" + bonusNum);
                            bonusNum++;
                            yield return new WaitForSeconds(0.3f);
                            PlaySoundEffect("FSBonusSymbol0" + bonusNum);                       
                        }
                        else
                        {

                            GarvetraScatterPayModelStrategy scatterPay = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GarvetraScatterPayModelStrategy>(string.Empty, string.Empty, true);
                            int bonusNum = scatterPay.ReelRowsContributing.Length + 1;
                            PlaySoundEffect(transformSoundEffect);
                            bonusSymbol.State = "BeingAnimatedOver";
                            AnimationsToCleanUp.Add(bonusSymbol);
                            TripleChip.transform.Find("CHIP").GetComponent<Animator>().Play("AnimationBig");

                            bonusSymbol.SlotSymbolObject.transform.Find(bonusSymbolName).gameObject.SetActive(false);
                            yield return new WaitForSeconds(0.3f);
                            PlaySoundEffect("FSBonusSymbol0" + bonusNum);
                            bonusNum++;
                            yield return new WaitForSeconds(0.3f);
                            PlaySoundEffect("FSBonusSymbol0" + bonusNum);
                            bonusNum++;
                            yield return new WaitForSeconds(0.3f);
                            PlaySoundEffect("FSBonusSymbol0" + bonusNum);
                        }
                    } 
            }
            }
            }
		}


		/// <summary>
		/// Slides three chip stacks downward by amount steps of nudgeAmount; returns as soon as
		/// their Move coroutines have started, with the holder kept for CleanUp.
		/// </summary>
		public void NudgeDownToVisibleIndices(int amount, ASlotReelStrategy slotReel) {
            List<GameObject> FakeSymbols = new List<GameObject>();
            // An empty holder named Junk parents the stacks, so destroying it in CleanUp removes
            // the stacks with it.
            GameObject ParentGameobject= new GameObject();
            TransformSymbolsToCleanUp.Add(ParentGameobject);

            // A one-step nudge anchors the holder at symbol index 1; any other amount anchors it
            // at index 0.
            if (amount == 1)
            {
                ParentGameobject.transform.parent = slotReel.GetSlotSymbol(1).SlotSymbolObject.transform;
                ParentGameobject.transform.localPosition = new Vector3(0, 0, 0);
                ParentGameobject.transform.localScale = new Vector3(1, 1, 1);
                ParentGameobject.name = "Junk";
            }
            else
            {
                ParentGameobject.transform.parent = slotReel.GetSlotSymbol(0).SlotSymbolObject.transform;
                ParentGameobject.transform.localPosition = new Vector3(0, 0, 0);
                ParentGameobject.transform.localScale = new Vector3(1, 1, 1);
                ParentGameobject.name = "Junk";
            }

            for (int count = 0; count <= 2; count ++)
            {
                GameObject FakeChipObject = (GameObject)GameObject.Instantiate(TagComponent.GetObjectByTag("ChipStackBG"));
                if (amount == 1)
                {
                    FakeChipObject.transform.parent = ParentGameobject.transform;
                }
                else
                {
                    FakeChipObject.transform.parent = ParentGameobject.transform;
                }
                // Stacks sit upward from the holder: with nudgeAmount 300 their local y values are
                // 0, 300 and 600, at z 1.
                FakeChipObject.transform.localPosition = new Vector3(0, nudgeAmount*count, 1);
                FakeSymbols.Add(FakeChipObject);

            }      
            
            foreach (GameObject fakeObject in FakeSymbols)
            {
                // Each target is the start minus amount steps; for amount 1 and spacing 300, 0,
                // 300 and 600 become -300, 0 and 300.
                float dist = fakeObject.transform.localPosition.y- (nudgeAmount*amount);
                StartCoroutine(Move(fakeObject, dist));
            }
       	}
        /// <summary>
        /// Mirror of NudgeDownToVisibleIndices: stacks are laid out downward and slide upward by
        /// amount steps of nudgeAmount.
        /// </summary>
        public void NudgeUpToVisibleIndices(int amount, ASlotReelStrategy slotReel)
        {
            List<GameObject> FakeSymbols = new List<GameObject>();
            GameObject ParentGameobject = new GameObject();
            TransformSymbolsToCleanUp.Add(ParentGameobject);

            if (amount == 1)
            {
                ParentGameobject.transform.parent = slotReel.GetSlotSymbol(1).SlotSymbolObject.transform;
                ParentGameobject.transform.localPosition = new Vector3(0, 0, 0);
                ParentGameobject.transform.localScale = new Vector3(1, 1, 1);
                ParentGameobject.name = "Junk";
            }
            else
            {
                // A one-step nudge anchors at symbol index 1, any other amount at index 2.
                ParentGameobject.transform.parent = slotReel.GetSlotSymbol(2).SlotSymbolObject.transform;
                ParentGameobject.transform.localPosition = new Vector3(0, 0, 0);
                ParentGameobject.transform.localScale = new Vector3(1, 1, 1);
                ParentGameobject.name = "Junk";
            }

            for (int count = 0; count <= 2; count ++)
            {
                GameObject FakeChipObject =  (GameObject)GameObject.Instantiate(TagComponent.GetObjectByTag("ChipStackBG"));
                if (amount == 1)
                {
                    FakeChipObject.transform.parent = ParentGameobject.transform;
                }
                else
                {
                    FakeChipObject.transform.parent = ParentGameobject.transform;
                }
                FakeChipObject.transform.localPosition = new Vector3(0, -nudgeAmount * count, 1);
                FakeSymbols.Add(FakeChipObject);

            }

            foreach (GameObject fakeObject in FakeSymbols)
            {
                // With spacing 300 the stacks start at 0, -300 and -600; for amount 2 their
                // targets are 600, 300 and 0.
                float dist = fakeObject.transform.localPosition.y + (nudgeAmount * amount);
                StartCoroutine(Move(fakeObject, dist));
            }
        }
        /// <summary>
        /// Steps the object's local y by 80 units per frame toward target, stopping when the next
        /// step would pass it and then snapping onto target exactly.
        /// </summary>
        protected IEnumerator Move(GameObject GO, float target)
        {
            if (GO != null)
            {
                      
                
                // Direction is fixed once from the start position; an object already at target
                // breaks out on the first check and is just set to target.
                float speed = 80;
                bool positive = true;
                if (GO.transform.localPosition.y > target)
                {
                    speed = -80;
                    positive = false;
                }
                while(true)
                {
                    float newY = GO.transform.localPosition.y + speed;
                    // From 0 to -300 the object moves to -80, -160 and -240 over three frames;
                    // -320 would overshoot, so the loop ends and the snap below sets -300.
                    if(newY > target && positive)
                    {
                        break;
                    }
                    if (newY < target && !positive)
                    {
                        break;
                    }
                    GO.transform.localPosition = new Vector3(GO.transform.localPosition.x, newY, GO.transform.localPosition.z);
                    yield return null;
                }
                GO.transform.localPosition = new Vector3(GO.transform.localPosition.x, target, GO.transform.localPosition.z);
            }

        }

        public override void CleanUp()
        {
            // The triple chips and the fake chip stack holders, with their stacks, are destroyed
            // here.
            foreach (GameObject go in TransformSymbolsToCleanUp)
            {
                GameObject.Destroy(go);
            }
            // Symbols marked BeingAnimatedOver during Play get their State reset to an empty
            // string.
            foreach (ASlotSymbolStrategy st in AnimationsToCleanUp)
            {
                st.State = string.Empty;
            }

            // Emptied so a later CleanUp does not touch objects already destroyed or symbols
            // already reset.
            TransformSymbolsToCleanUp.Clear();
            AnimationsToCleanUp.Clear();
        }


        /// <summary>
        /// Sends a SOUND_EVENT asking for soundName to be played; empty names are skipped rather
        /// than dispatched.
        /// </summary>
        protected void PlaySoundEffect(string soundName)
        {
			if (soundName != string.Empty) {
	            SoundEventData soundEvent = new SoundEventData();
	            soundEvent.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
	            soundEvent.SoundName = soundName;
	            GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, soundEvent);
			}
        }
	}
}
