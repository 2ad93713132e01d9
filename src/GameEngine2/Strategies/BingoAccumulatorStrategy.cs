/*
 * Connects the accumulator strategy calls to the bingo feature. It forwards them to the
 * BingoController taken from MetaControllers in Init, to that controller's Accumulator, and to its
 * ReelController. Every forwarding method checks for null first, so when no bingo controller
 * exists the calls do nothing and ShouldShowSymbolAtIndex returns false. Init must run before the
 * other calls, since it fills BingoCtrl and ReelCtrl.
 */
namespace GameEngine2.Strategies
{
    using GameEngine2;
    using System.Collections;

    public class BingoAccumulatorStrategy : BaseAccumulatorStrategy
    {
        public BingoAccumulatorStrategy()
        {
        }

        public BingoController BingoCtrl
        {
            get;
            set;
        }

        public BingoReelController ReelCtrl
        {
            get;
            set;
        }

        /// <summary>
        /// Replaces the base Init entirely, so none of the base bar and meter fields or button
        /// subscriptions are set up.
        /// </summary>
        public override IEnumerator Init()
        {
            this.BingoCtrl = MetaControllers.GetInstance().BingoCtrl;

            if (this.BingoCtrl == null)
            {
                yield break;
            }

            this.ReelCtrl = this.BingoCtrl.ReelController;
            // The bingo accumulator is built with whatever AttachToAnchorStrategy was assigned
            // before Init.
            yield return this.StartCoroutine(this.BingoCtrl.CreateBingoAccumulatorForGE2(this.AttachToAnchorStrategy));
        }

        public override IEnumerator Accumulate()
        {
            if (this.BingoCtrl != null && this.BingoCtrl.Accumulator != null)
            {
                yield return this.StartCoroutine(this.BingoCtrl.Accumulator.Accumulate());
            }
        }

        public override IEnumerator CloseTray()
        {
            if (this.BingoCtrl != null && this.BingoCtrl.Accumulator != null)
            {
                yield return this.StartCoroutine(this.BingoCtrl.Accumulator.hideBar());
            }
        }

        /// <summary>
        /// Only waits a frame: objectsToClear and effects are left untouched.
        /// </summary>
        public override IEnumerator Clear()
        {
            yield return null;
        }

        public override void Lock()
        {
            if (this.BingoCtrl != null && this.BingoCtrl.Accumulator != null)
            {
                this.BingoCtrl.Accumulator.OnLockView(true);
            }
        }

        public override void Unlock()
        {
            if (this.BingoCtrl != null && this.BingoCtrl.Accumulator != null)
            {
                this.BingoCtrl.Accumulator.OnUnlockView();
            }
        }

        public bool ShouldShowSymbolAtIndex(int reelIndex, int columnIndex)
        {
            bool shouldShowSymbol = false;

            if (this.ReelCtrl == null)
            {
                return false;
            }

            // A reelIndex of -1 asks for the fake symbol and ignores columnIndex.
            if (reelIndex == -1)
            {
                shouldShowSymbol = this.ReelCtrl.ShouldShowFakeSymbol();
            }
            else
            {
                shouldShowSymbol = this.ReelCtrl.ShouldShowSymbolAtIndex(reelIndex, columnIndex);
            }

            return shouldShowSymbol;
        }

        public IEnumerator ProcessSpinEnd()
        {
            if (this.ReelCtrl != null)
            {
                yield return this.StartCoroutine(this.ReelCtrl.ProcessEndOfGE2Spin());
            }
        }

        public void ViewInitComplete()
        {
            if (this.BingoCtrl != null && this.BingoCtrl.Accumulator != null)
            {
                this.BingoCtrl.Accumulator.viewInitComplete = true;
            }
        }
    }
}
