/*
 * Shows the win amount of a payline in a chip widget placed over the last symbol of each run of
 * winning reels. Init loads the chip prefab once, hides it, and reads the stage's payline
 * definitions. CyclePaylineOutcome then runs TraceSinglePayline with the payline index, pay and
 * reel mask from the win parameters. EndCycleOutcomes stops that coroutine and hides the chip. A
 * single chip instance is moved and reused for every win, so only one amount is visible at a time.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using GameEngine2.Strategies;
using UnityEngine;

namespace GameEngine2.Strategies {

	class PaylineValueStrategy : AWinCyclerSubStrategy {

		/// <summary>
		/// Handle of the running trace, kept so EndCycleOutcomes can stop it part way through.
		/// </summary>
		protected Coroutine coPaylineTrace;

        /// <summary>
        /// The one chip widget that all traces share; null if the prefab failed to load.
        /// </summary>
        protected GameObject paylineValueInstance;
        /// <summary>
        /// For each payline, the symbol index on each reel. It stays null when the stage has no
        /// payline metadata.
        /// </summary>
        protected List<List<int>> parsedPaylines;
        
        protected GameObject paylineObject;
        protected float zDepth;

        protected List<GameObject> symbols = new List<GameObject>();

        protected string bonusSymbolName = "Bonus";

        protected string effectBundleName = "main";
        protected string effectPathName = "prefabs/widgets/ChipWinSmall";

        #region InitLogic
        /// <summary>
        /// Loads the chip by passing paylineObject to the loader, so PaylineObject should be set
        /// first. After loading, the chip is hidden and its local position reset, so traces start
        /// from a known state.
        /// </summary>
        public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
        {
            SlotReelStrategies = slotReelStrategies;
            ResolveSpeed = resolveSpeed;
            WaitTime = waitTime;

            yield return GameObjectUtilities.BuildGameObject(EffectBundleName, EffectPathName, returnValue =>
            {
                if (returnValue != null)
                {
                    paylineValueInstance = returnValue;
                }
            },
            paylineObject, new Vector3(), GameObjectUtilities.LAYER.UI);

            if (paylineValueInstance != null)
            {
                paylineValueInstance.layer = 16;
                paylineValueInstance.transform.localPosition = new Vector3(0, 0, 0);
                paylineValueInstance.SetActive(false);
            }

            if (GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines != null)
            {
                parsedPaylines = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;
            }
        }
        #endregion

        #region PublicMembers
        public GameObject PaylineObject
        {
            get { return paylineObject; }
            set { paylineObject = value; }
        }
        protected string evalType
        {
            get;
            set;
        }

        public override string EvalType
        {
            get { return evalType; }
            set { evalType = value; }
        }

        protected float resolveSpeed
        {
            get;
            set;
        }

        public override float ResolveSpeed
        {
            get { return resolveSpeed; }
            set { resolveSpeed = value; }
        }

        protected float waitTime
        {
            get;
            set;
        }

        public override float WaitTime
        {
            get { return waitTime; }
            set { waitTime = value; }
        }

        public override string BonusSymbolName
        {
            get { return bonusSymbolName; }
            set { bonusSymbolName = value; }
        }
        #endregion

        #region PublicParameters
        public float ZDepth
        {
            get { return zDepth; }
            set { zDepth = value; }
        }
        public string EffectBundleName
        {
            get { return effectBundleName; }
            set { effectBundleName = value; }
        }
        public string EffectPathName
        {
            get { return effectPathName; }
            set { effectPathName = value; }
        }
        #endregion

        #region PublicMethods
        public override IEnumerator ShowOutcomes()
        {
            yield return null;
        }

        public override IEnumerator HideOutcomes()
        {
            yield return null;
        }

        /// <summary>
        /// Stopping the trace part way through would leave the chip visible, so it is hidden here
        /// explicitly.
        /// </summary>
        public override IEnumerator EndCycleOutcomes()
        {
            if (coPaylineTrace != null)
            {
                StopCoroutine(coPaylineTrace);
            }
            paylineValueInstance.SetActive(false);
            yield return null;
        }

        /// <summary>
        /// winParameters holds the payline index, the pay and the reel mask, in that order. The
        /// caller waits for the whole trace, including both halves of the wait at its end.
        /// </summary>
        public override IEnumerator CyclePaylineOutcome(long[] winParameters)
        {
            coPaylineTrace = StartCoroutine(TraceSinglePayline((int)winParameters[0], winParameters[1], (int)winParameters[2]));
            yield return coPaylineTrace;
        }

        #endregion

        #region Bonus
        public override IEnumerator ShowBonusHighlight()
        {
            yield return null;
        }

        public override IEnumerator HideBonusHighlight()
        {
            yield return null;
        }

        #endregion

        /// <summary>
        /// Steps through the payline one reel at a time. Each step waits ResolveSpeed divided by
        /// the reel count, whether or not the reel won, so the walk always takes ResolveSpeed in
        /// total. Bit n of paylineMask marks reel n as winning.
        /// </summary>
        public virtual IEnumerator TraceSinglePayline(int paylineIndex, long paylinePay, int paylineMask)
        {         
            List<int> symbolIndecies = parsedPaylines[paylineIndex];
            symbols.Clear();

            for (int reelValue = 0; reelValue < symbolIndecies.Count; reelValue++)
            {
                // Fires only where bit n is set and bit n + 1 is clear, which is the last reel of
                // a run of winning reels. For example, on 5 reels mask 7 (binary 00111) triggers
                // only at reel 2. Mask 27 (binary 11011) triggers at reels 1 and 4, and the chip
                // moves each time.
                if (((paylineMask & (1 << reelValue)) >> reelValue) == 1 &&
                   ((paylineMask & (1 << (reelValue + 1))) >> (reelValue + 1)) == 0)
                {
                    ASlotSymbolStrategy symbolObject = SlotReelStrategies[reelValue].GetSlotSymbol(symbolIndecies[reelValue]);
                    GameObject symbolGo = symbolObject.SlotSymbolObject;
                    // World x and y come from the symbol. The next line then forces the local z to
                    // zDepth, replacing the world z set here.
                    paylineValueInstance.transform.position = new Vector3(symbolGo.transform.position.x, symbolGo.transform.position.y, zDepth);
                    paylineValueInstance.transform.localPosition = new Vector3(paylineValueInstance.transform.localPosition.x, paylineValueInstance.transform.localPosition.y, zDepth);
                    tk2dTextMeshUtils.SetText(GameObjectUtils.GetChildGameObjectByName(paylineValueInstance, "ChipWinAmount").GetComponent<tk2dTextMesh>(), global::Util.formatNumber(paylinePay));
                    // The chip starts at zero scale and is passed to scaleTo toward (1, 1, 1) with
                    // 0.1 as the duration, each time it moves to a new symbol.
                    paylineValueInstance.transform.localScale = Vector3.zero;
                    paylineValueInstance.transform.scaleTo(0.1f, new Vector3(1, 1, 1), false);
                    paylineValueInstance.SetActive(true);
                }

                yield return new WaitForSeconds(resolveSpeed / symbolIndecies.Count * 1.0f);
                    
            }

            // after we play with all payline symbols, cut the wait time here to aid in making sure the timing works out
            const float cutMaxWaitTimePercent = 1.0f;
            // With cutMaxWaitTimePercent at 1 the bracket is zero, so cutWaitTime is WaitTime / 2.
            // For WaitTime 2, the chip stays up 1 second after the walk, and then 1 more second
            // passes before the trace ends.
            float cutWaitTime = (WaitTime - (resolveSpeed * cutMaxWaitTimePercent - resolveSpeed)) / 2.0f; 

            // wait for the max animation is done with the ChipMover
            yield return new WaitForSeconds(cutWaitTime);

            // hide the chip mover
            paylineValueInstance.SetActive(false);

            
            // wait until it is time to resolve a new payline.
            yield return new WaitForSeconds(cutWaitTime);

        }

        /// <summary>
        /// The chip instance is not destroyed or hidden here.
        /// </summary>
        public override IEnumerator CleanUp()
        {
            yield return null;
        }
    }
}
