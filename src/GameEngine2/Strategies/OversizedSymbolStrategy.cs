/*
 * When a reel lands, brings its listed visible symbols forward by shifting their local z by -200.
 * Each moved object is recorded so that Reset shifts it back by the same amount.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class OversizedSymbolStrategy : AReelLandingStrategy
    {
        protected List<string> symbolNames = new List<string>();
        /// <summary>
        /// Objects shifted by OnLand, undone and cleared by Reset.
        /// </summary>
        private List<GameObject> SymbolsMovedUp = new List<GameObject>();
        public OversizedSymbolStrategy() { }

        override public List<string> SymbolNames
        {
            get { return symbolNames; }
            set { symbolNames = value; }
        }

        public override void OnLand(ASlotReelStrategy slotReel)
        {
            foreach (ASlotSymbolStrategy symbolStrategy in slotReel.VisibleSymbols())
            {
                if (symbolNames.Contains(symbolStrategy.CurrentSymbolName))
                {
                    // Only symbols with z above -100 move, so a symbol already brought forward,
                    // such as one at z -200, is not shifted again.
                    if (symbolStrategy.SlotSymbolObject.transform.localPosition.z > -100)
                    {
                        SymbolsMovedUp.Add(symbolStrategy.SlotSymbolObject);
                        symbolStrategy.SlotSymbolObject.transform.localPosition += new Vector3(0, 0, -200);
                    }
                }

            }
        }

        public override void Reset()
        {
            foreach (GameObject go in SymbolsMovedUp)
            {
                // Subtracting -200 adds 200, restoring each object's original z.
                go.transform.localPosition -= new Vector3(0, 0, -200);
            }
            SymbolsMovedUp.Clear();
        }
    }
}
