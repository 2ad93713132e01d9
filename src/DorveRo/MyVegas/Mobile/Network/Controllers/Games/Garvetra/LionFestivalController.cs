/*
 * Builds the REST requests for the LionFestival game: reading game state, spinning, free spins and
 * the Balance of Fortune bonus screen. Each method picks an endpoint through GetPath, attaches a
 * request model where one is needed, and wraps it in a Transaction with a recovery delegate.
 * Reading state and the two Balance of Fortune calls that clear or claim recover by restarting
 * through Bootstrap. Spins and SetBalanceOfFortune recover through the slot-game recovery of
 * DotNetMobileServer.
 */
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalSlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
    public class LionFestivalController : ApiController, IGameController
    {
        public LionFestivalController(string path)
            : base(path) { }

        #region Interface implementation ------------------------------------
        #region IGame implementation for the REST interface
        public Transaction<MetaData> GetMetaData()
        {
            // A plain GET with no body; the response is parsed into this game's MetaData.
            RequestBuilder builder = RequestBuilder.Get(GetPath("state"));

            return new Transaction<MetaData>(builder, new Transaction.CustomRecoveryDelegate(Bootstrap.Instance.StartUp));
        }
        #endregion

        #region ISlotsController implementation for the REST interface
        public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
        {
            // Canonically, SuppressedOutcomes are used in Slots.  Unlike the data
            // that was use to score your spin, this is data used by the Studio to suppress certain
            // player experiences.
            int[] suppressedOutcomes = { };
            // CLP holds total wager, line count and wager per line, and SW is fifteen times the
            // per-line wager. For example, 30 lines at 100 gives CLP {3000, 30, 100} and SW 1500.
            // Because wagerPerLine is long, payLines * wagerPerLine is computed in long
            // arithmetic. FSRT is sent empty on a paid spin.
            SpinRequest dataModel = new SpinRequest(suppressedOutcomes, new long[] { payLines * wagerPerLine, payLines, wagerPerLine }, new int[0],(wagerPerLine*15));

            RequestBuilder builder = RequestBuilder.Post(GetPath("spin"), dataModel);

            return new Transaction<SpinResult>(builder, new Transaction.CustomRecoveryDelegate(DotNetMobileServer.GetInstance().RecoverForSlotGameAction));
        }

        public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
        {
            // FSRT is the remaining free-spin count followed by the running totals. For example, 5
            // remaining with totals {10, 20} gives {5, 10, 20}.
            System.Collections.Generic.List<int> totals = new System.Collections.Generic.List<int> { freeSpinsRemaining };
            totals.AddRange(freeSpinTotals);

            // A free spin sends suppressed outcome 2, the single wager as CLP, and ten times the
            // wager as SW. A wager of 200 gives SW 2000.
            SpinRequest dataModel = new SpinRequest(new int[] { 2 }, new long[] { wager }, totals.ToArray(), (wager*10));
            RequestBuilder builder = RequestBuilder.Post(GetPath("spin"), dataModel);

            return new Transaction<SpinResult>(builder, new Transaction.CustomRecoveryDelegate(DotNetMobileServer.GetInstance().RecoverForSlotGameAction));
        }
        #endregion

        #region BalanceOfFortune implementation for the REST interface
        public Transaction SetBalanceOfFortune()
        {
            // A POST with no body that marks the player as being on the Balance of Fortune screen.
            RequestBuilder builder = RequestBuilder.Post(GetPath("SetInBScreen"));

            return new Transaction(builder, new Transaction.CustomRecoveryDelegate(DotNetMobileServer.GetInstance().RecoverForSlotGameAction));
        }

        public Transaction ClearBalanceOfFortune()
        {
            RequestBuilder builder = RequestBuilder.Post(GetPath("ClearInBScreen"));

            return new Transaction(builder, new Transaction.CustomRecoveryDelegate(Bootstrap.Instance.StartUp));
        }

        public Transaction<BalanceClaimResult> ClaimBalanceOfFortune(bool cashOutAndClear)
        {
            RequestBuilder builder;
            // The flag only picks the endpoint; both branches post with no body and share the same
            // result type and recovery.
            if(cashOutAndClear)
            {
                builder = RequestBuilder.Post(GetPath("BalanceOfFortuneCashOutAndClear"));
            }
            else
            {
                builder = RequestBuilder.Post(GetPath("CreateBalanceOfFortune"));
            }

            return new Transaction<BalanceClaimResult>(builder, new Transaction.CustomRecoveryDelegate(Bootstrap.Instance.StartUp));
        }
        #endregion
        #endregion

    }
}
