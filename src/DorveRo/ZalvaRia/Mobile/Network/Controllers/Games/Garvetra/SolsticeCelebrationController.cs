using UnityEngine;
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels;
using DorveRo.MyVegas.Mobile.Network.Controllers.Games;

namespace DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra
{
	//This class builds the game's server requests: getting the metadata and sending spins
	public class SolsticeCelebrationController : ApiController, IGameController
	{
		public SolsticeCelebrationController( string path ) :
			base(path)
		{
		}

		/*****XXX***XXX***XXX*****
		 * WARNING: The URL MUST contain path!!!!! The request builder will not automatically insert it.
		 * ****XXX****XXX****XXX****/
		public Transaction<MetaData> GetMetaData()
		{
			RequestBuilder request = RequestBuilder.Get(GetPath( "state" ) );

			return new Transaction<MetaData>(
				request,
				global::Bootstrap.Instance.StartUp,
				true
			);
		}

		public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
		{
			//For the JSON to be valid, we need no elements inside the paytables at all!!!
			int[] paytables = {};
			// The wager array holds total bet, line count and bet per line; for 30 lines at 10 it
			// sends {300, 30, 10}, with 150 as the last argument.
			SpinRequest spinRequest = new SpinRequest( paytables, new long[] { payLines * wagerPerLine, payLines, wagerPerLine }, new int[] {}, wagerPerLine * 15 );

			RequestBuilder request = RequestBuilder.Post( GetPath( "spin" ), spinRequest );

			return new Transaction<SpinResult>(
				request,
				global::DotNetMobileServer.GetInstance().RecoverForSlotGameAction,
				true
			);
		}

		public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals )
		{
			// The remaining count goes first, followed by the running totals in the order given.
			var totals = new List<int>{ freeSpinsRemaining };
			totals.AddRange( freeSpinTotals );
			// The last argument is ten times the wager here, not fifteen times as in SpinReel.
			SpinRequest spinRequest = new SpinRequest(new int[]{ 2 }, new long[]{ wager }, totals.ToArray(), wager * 10 );

			RequestBuilder request = RequestBuilder.Post( GetPath( "spin" ), spinRequest );

			return new Transaction<SpinResult>(
				request,
				global::DotNetMobileServer.GetInstance().RecoverForSlotGameAction,
				true
			);

		}
	}
}
