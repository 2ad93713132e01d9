/*
 * Draws payline paths over the reels and reveals them one at a time or all together. Init reads
 * the stage's payline definitions, loads a pattern prefab whose renderer material each line
 * borrows, and finds the tallest reel. BuildAllPaylines then creates one hidden mesh line per
 * definition, in definition order, so a payline's index in the metadata is also its index in
 * parsedPaylines. ShowOutcomes turns on every winning line at once, CyclePaylineOutcome traces one
 * line behind a moving mask, and HideOutcomes, EndCycleOutcomes and CleanUp hide or destroy the
 * lines. PaylineObject should be set before Init, because it is passed to the pattern load and
 * each line container is parented to it while building.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2.Strategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class PaylineStrategy : AWinCyclerSubStrategy
    {
        /// <summary>
        /// One entry per payline definition, in the same order as paylineList, so a payline index
        /// from win data indexes straight into it. It stays null when the pattern failed to load or
        /// there are no definitions.
        /// </summary>
        protected List<SinglePayline> parsedPaylines;

        /// <summary>
        /// Created on the first trace and reused by every later trace; only EndCycleOutcomes
        /// deactivates it.
        /// </summary>
        protected GameObject paylineMask;
        protected GameObject paylinePattern;

        /// <summary>
        /// Largest ReelBySymbolIndex length over all reels, found in Init and zero before that.
        /// Init only compares against the current value, so the value never shrinks.
        /// </summary>
        protected int maximumNumSymbols;
        /// <summary>
        /// Each inner list gives, for each reel in order, the symbol index the line passes through
        /// on that reel.
        /// </summary>
        protected List<List<int>> paylineList;

        // ReSharper disable once InconsistentNaming
        protected GameObject paylineObject;

        protected Color paylinePatternColor;

        /// <summary>
        /// Scales the total vertical spread of parallel lines. With 1, the offsets start at -50
        /// units and cover a span of 100 units.
        /// </summary>
        protected float paylineSpreadFactor = 1.0f;

        /// <summary>
        /// Only the x component is used. Half of it is added before the first reel and after the
        /// last reel as end caps, which is 150 units with the default.
        /// </summary>
        protected Vector3 symbolDimensions = new Vector3(300, 280, 0.0f);

        protected string bonusSymbolName = "Bonus";

        protected string paylinePatternBundle = "main";
        protected string paylinePatternAsset = "prefabs/GameEngine2/Payline/PaylinePattern";

        /// <summary>
        /// Local z given to a line's container each time that line is traced.
        /// </summary>
        protected float paylineZDepth = -30.0f;
        /// <summary>
        /// Z used for both ends of the mask's movement.
        /// </summary>
        protected float paylineMaskZDepth = -100.0f;


        /// <summary>
        /// Start and end local positions of the mask movement: x 0 to x 2500 at PaylineMaskZDepth.
        /// They are rewritten with the same values each time a line is built.
        /// </summary>
        protected Vector3 paylineMaskStart { get; set; }
        protected Vector3 paylineMaskEnd { get; set; }
        #region DTOs

        /// <summary>
        /// Built state for one payline: its container object, the mesh line on that container, and
        /// the points the line was drawn through.
        /// </summary>
        protected internal class SinglePayline
        {
            public GameObject containerObject;
            public SlotsMeshLineRenderer renderedLine;
            public List<Vector3> payLineControlPoints = new List<Vector3>();
        }
        #endregion

        #region InitLogic
        /// <summary>
        /// Stores the timings and reads the definitions. It then waits for the pattern load and
        /// measures the reels before building any line, because building reads both the pattern
        /// material and maximumNumSymbols. If the load gives nothing, no lines are built.
        /// </summary>
        public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
        {
            SlotReelStrategies = slotReelStrategies;
            ResolveSpeed = resolveSpeed;
            WaitTime = waitTime;
            
            paylineList = GE2GameManager.GetInstance().getCurrentStage().MetaData.Paylines.PaylineList;

            // The callback stores only a non-null result, so a failed load leaves paylinePattern
            // as it was.
            yield return GameObjectUtilities.BuildGameObject(PaylinePatternBundle, PaylinePatternAsset, returnValue =>
            {
                if (returnValue != null)
                {
                    paylinePattern = returnValue;
                }
            },
            PaylineObject, new Vector3(), GameObjectUtilities.LAYER.UI);
            
            // maximumNumSymbols is the largest symbol count over all reels and is used as the group
            // size in the spread formula.
            foreach (ASlotReelStrategy strategy in slotReelStrategies)
            {
                if (strategy.ReelBySymbolIndex.Length > maximumNumSymbols)
                {
                    maximumNumSymbols = strategy.ReelBySymbolIndex.Length;
                }                                   
            }                        

            if (paylinePattern != null)
            {
                BuildAllPaylines();
            }
        }
        #endregion

        #region PaylineBuilding
        /// <summary>
        /// Builds one SinglePayline per definition and numbers them from zero. The number is used
        /// both in the container's name and as the id in the spread calculation. Nothing is built
        /// when paylineList is null.
        /// </summary>
        protected virtual void BuildAllPaylines()
        {            
            if (paylineList != null)
            {
                int counter = 0;

                parsedPaylines = new List<SinglePayline>();
                foreach (List<int> singlePayline in paylineList)
                {
                    SinglePayline processedPaylinePath = new SinglePayline();
                    
                    BuildSinglePayline(ref processedPaylinePath, singlePayline, counter);
                    parsedPaylines.Add(processedPaylinePath);

                    counter++;
                }
            }
        }

        /// <summary>
        /// Creates the container and mesh line for one definition, draws the line through the
        /// current positions of the symbol objects, and leaves it inactive. Because the points are
        /// taken at build time, a line shows the reel layout as it was when Init ran.
        /// </summary>
        protected void BuildSinglePayline(ref SinglePayline payline, List<int> singlePayline, int paylineId)
        {
            payline.containerObject = new GameObject("PayLineRenderer+Line-" + paylineId);
            payline.containerObject.transform.parent = PaylineObject.transform;

            // The line shares the material of the loaded pattern's renderer. Without a pattern,
            // the line gets a null material.
            Material paylineMaterial = null;
            if (paylinePattern != null)
            {
                paylineMaterial = paylinePattern.GetComponent<Renderer>().material;
            }

            payline.renderedLine = payline.containerObject.AddComponent<SlotsMeshLineRenderer>();
            payline.renderedLine.gameObject.layer = 15;            
            payline.renderedLine.facingCamera = CameraManager.GetInstance().GetSubViewCamera();
            payline.renderedLine.SetMaterial(paylineMaterial);
            payline.renderedLine.SetLineWidth(15.0f);
            
            int numberOfParallelPaylines = paylineList.Count;
            // Offsets each line vertically so parallel lines don't overlap. The divisor is integer
            // division: with 20 lines, 5 reels and factor 1, the group size is 4, so ids 0..3 get
            // -50, -25, 0 and 25. Fewer lines than reels uses a group size of 1.
            int paylineGroupSize = Mathf.Max(1, numberOfParallelPaylines / maximumNumSymbols);
            float paylineSpread = paylineId % paylineGroupSize *(paylineSpreadFactor * 100.0f / paylineGroupSize) - paylineSpreadFactor * 50.0f;

            payline.payLineControlPoints = new List<Vector3>();
            if (paylineList != null && paylineList.Count >= paylineId)
            {
                // Points run from left to right. The first is an end cap half a symbol width left
                // of reel 0's symbol, then comes one point at each reel's symbol, and the last is
                // an end cap half a width right of the last reel's symbol. With 5 reels this gives
                // 7 points, each with z 0, and all shifted vertically by paylineSpread.
                int reelValue = 0;

                ASlotSymbolStrategy symbolStrategy = SlotReelStrategies[reelValue].GetSlotSymbol(singlePayline[reelValue]);
                GameObject symbol = symbolStrategy.SlotSymbolObject;
                payline.payLineControlPoints.Add(new Vector3(symbol.transform.position.x - symbolDimensions.x / 2, paylineSpread + symbol.transform.position.y));

                foreach (int symbolValue in singlePayline)
                {
                    if (SlotReelStrategies.Count >= reelValue)
                    {
                        symbolStrategy = SlotReelStrategies[reelValue].GetSlotSymbol(symbolValue);
                        symbol = symbolStrategy.SlotSymbolObject;
                        payline.payLineControlPoints.Add(new Vector3(symbol.transform.position.x, paylineSpread + symbol.transform.position.y));
                    }
                    reelValue++;
                }

                // After the loop, reelValue equals the number of entries in the definition, so
                // reelValue - 1 is the last reel.
                symbolStrategy = SlotReelStrategies[reelValue - 1].GetSlotSymbol(singlePayline[reelValue - 1]);
                symbol = symbolStrategy.SlotSymbolObject;
                payline.payLineControlPoints.Add(new Vector3(symbol.transform.position.x + symbolDimensions.x / 2, paylineSpread + symbol.transform.position.y));
            }
            
            paylineMaskStart = new Vector3(0, 0, PaylineMaskZDepth);
            paylineMaskEnd = new Vector3(2500, 0, PaylineMaskZDepth);

            payline.renderedLine.DrawLine(payline.payLineControlPoints, false);

            // Lines start hidden; ShowOutcomes or a trace turns them on.
            payline.containerObject.SetActive(false);
        }

        /// <summary>
        /// Shows one line and moves its container to PaylineZDepth. It resets the mask to
        /// paylineMaskStart and starts it toward paylineMaskEnd, passing ResolveSpeed as the
        /// duration. The line is hidden again after ResolveSpeed plus WaitTime, but the mask stays
        /// active.
        /// </summary>
        protected virtual IEnumerator TraceSinglePayline(SinglePayline payline)
        {
            payline.containerObject.SetActive(true);

            if (paylineMask == null)
            {
                // The mask prefab is loaded from Resources on first use, rather than through the
                // bundle loader used for the pattern.
                paylineMask = Instantiate(Resources.Load("Bundles/main/Prefabs/Effects/PaylineMask") as GameObject);
                paylineMask.transform.parent = PaylineObject.transform;
            }
            paylineMask.SetActive(true);

            payline.containerObject.transform.localPosition = new Vector3(payline.containerObject.transform.localPosition.x, payline.containerObject.transform.localPosition.y, PaylineZDepth);
            // Resetting the mask before each trace means every trace starts from the same
            // position.
            paylineMask.transform.localPosition = paylineMaskStart;

            paylineMask.transform.localPositionTo(ResolveSpeed, paylineMaskEnd, false);

            yield return new WaitForSeconds(ResolveSpeed + WaitTime);

            payline.containerObject.SetActive(false);
        }
        #endregion

        #region PublicMembers
        protected string evalType
        {
            get;
            set;
        }

        public override string EvalType
        {
            get { return evalType;}
            set { evalType = value; }
        }

        public GameObject PaylineObject
        {
            get { return paylineObject; }
            set { paylineObject = value; }
        }

        public float PaylineSpreadFactor
        {
            get { return paylineSpreadFactor; }
            set { paylineSpreadFactor = value; }

        }

        public Vector3 SymbolDimensions
        {
            get { return symbolDimensions; }
            set { symbolDimensions = value; }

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
        public string PaylinePatternBundle
        {
            get { return paylinePatternBundle; }
            set { paylinePatternBundle = value; }
        }
        public string PaylinePatternAsset
        {
            get { return paylinePatternAsset; }
            set { paylinePatternAsset = value; }
        }
        public Color PaylinePatternColor
        {
            get { return paylinePatternColor; }
            set { paylinePatternColor = value; }
        }
        public float PaylineZDepth
        {
            get { return paylineZDepth; }
            set { paylineZDepth = value; }
        }
        public float PaylineMaskZDepth
        {
            get { return paylineMaskZDepth; }
            set { paylineMaskZDepth = value; }
        }
        #endregion

        #region PublicMethods
        public override IEnumerator ShowOutcomes()
        {
            GameEngine2.ModelStrategies.PaylineModelStrategy paylineModelStrategy = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GameEngine2.ModelStrategies.PaylineModelStrategy>(string.Empty, string.Empty, true);
            if (paylineModelStrategy != null && paylineModelStrategy.PLW != null)
            {
                long[] paylineWins = paylineModelStrategy.PLW;
                for (int i = 0; i < paylineWins.Length; i += 3)
                {
                    parsedPaylines[(int) paylineWins[i]].containerObject.SetActive(true);
                }
            }
            yield return null;
        }

        /// <summary>
        /// Hides all lines but leaves the mask as it is.
        /// </summary>
        public override IEnumerator HideOutcomes()
        {
            foreach (SinglePayline processedPayline in parsedPaylines)
            {
                processedPayline.containerObject.SetActive(false);
            }
            yield return null;
        }

        /// <summary>
        /// Same as HideOutcomes, but also hides the mask that the last trace left active.
        /// </summary>
        public override IEnumerator EndCycleOutcomes()
        {
            foreach (SinglePayline processedPayline in parsedPaylines)
            {
                processedPayline.containerObject.SetActive(false);
            }
            if (paylineMask != null)
            {
                paylineMask.SetActive(false);
            }
            yield return null;
        }

        /// <summary>
        /// Only the first value, the payline index, is used. The caller waits until the traced line
        /// is hidden again.
        /// </summary>
        public override IEnumerator CyclePaylineOutcome(long[] winParameters)
        {
            yield return StartCoroutine(TraceSinglePayline(parsedPaylines[(int) winParameters[0]]));
        }
        #endregion

        #region Bonus
        /// <summary>
        /// Lines have no bonus highlight; both bonus methods finish after one frame.
        /// </summary>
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
        /// Destroys the line containers. parsedPaylines itself and the mask object are left as they
        /// are.
        /// </summary>
        public override IEnumerator CleanUp()
        {
            foreach (SinglePayline payline in parsedPaylines)
            {
                if (payline.containerObject != null)
                {
                    Destroy(payline.containerObject);
                }
            }
            yield return null;

        }
    }
}
