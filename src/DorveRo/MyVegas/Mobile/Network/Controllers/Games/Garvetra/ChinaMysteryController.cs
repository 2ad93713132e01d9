/*
 * Builds server transactions for the ChinaMystery game: reading state, paid and free spins, and
 * setting, clearing and claiming the Balance of Fortune screen. Each request targets a path under
 * this controller's base. Spins and SetBalanceOfFortune recover through the slot-game recovery
 * handler, while the state read, clear and claim recover by restarting through Bootstrap. Every
 * transaction is built with the same trailing true flag.
 */
namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
  using DorveRo.Network;
  using DorveRo.Network.Models;
  using DorveRo.MyVegas.Mobile.Network.Controllers.Games;
  using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
  using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryBonusModels;
  using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryGameModels;
  using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels;
  using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
  using System.Collections.Generic;
  using MetaData = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryGameModels.MetaData;
  using SpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels.SpinResult;

  public class ChinaMysteryController : ApiController, IGameController
  {
    public ChinaMysteryController(string path) : base(path)
    {
    }

    public Transaction<MetaData> GetMetaData()
    {
      RequestBuilder builder = RequestBuilder.Get(base.GetPath("state"));
      return new Transaction<MetaData>(builder, new Transaction.CustomRecoveryDelegate(Bootstrap.Instance.StartUp), true);
    }

    public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
    {
      // Paid spins send no int values and three longs: total wager, line count and wager per line;
      // for example, 30 lines at 100 gives {3000, 30, 100}.
      SpinRequest serializable = new SpinRequest(new int[0], new long[] { payLines * wagerPerLine, payLines, wagerPerLine }, new int[0]);
      RequestBuilder builder = RequestBuilder.Post<SpinRequest>(base.GetPath("spin"), serializable);
      return new Transaction<SpinResult>(builder, new Transaction.CustomRecoveryDelegate(DotNetMobileServer.GetInstance().RecoverForSlotGameAction), true);
    }

    public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
    {
      // Free spins send the remaining count followed by the given totals, so 5 remaining with
      // totals {10, 15} gives {5, 10, 15}, together with the single value 2 and the wager.
      List<int> list = new List<int> {
        freeSpinsRemaining
      };
      list.AddRange(freeSpinTotals);
      SpinRequest serializable = new SpinRequest(new int[] { 2 }, new long[] { wager }, list.ToArray());
      RequestBuilder builder = RequestBuilder.Post<SpinRequest>(base.GetPath("spin"), serializable);
      return new Transaction<SpinResult>(builder, new Transaction.CustomRecoveryDelegate(DotNetMobileServer.GetInstance().RecoverForSlotGameAction), true);
    }

    public Transaction SetBalanceOfFortune()
    {
      return new Transaction(RequestBuilder.Post(base.GetPath("SetInBScreen")), new Transaction.CustomRecoveryDelegate(DotNetMobileServer.GetInstance().RecoverForSlotGameAction), true);
    }

    public Transaction ClearBalanceOfFortune()
    {
      return new Transaction(RequestBuilder.Post(base.GetPath("ClearInBScreen")), new Transaction.CustomRecoveryDelegate(Bootstrap.Instance.StartUp), true);
    }

    public Transaction<BalanceClaimResult> ClaimBalanceOfFortune(bool cashOutAndClear)
    {
      RequestBuilder builder;
      // True calls the cash-out-and-clear endpoint and false calls CreateBalanceOfFortune; both
      // return a BalanceClaimResult.
      if (cashOutAndClear)
      {
        builder = RequestBuilder.Post(base.GetPath("BalanceOfFortuneCashOutAndClear"));
      }
      else
      {
        builder = RequestBuilder.Post(base.GetPath("CreateBalanceOfFortune"));
      }
      return new Transaction<BalanceClaimResult>(builder, new Transaction.CustomRecoveryDelegate(Bootstrap.Instance.StartUp), true);
    }
  }
}
