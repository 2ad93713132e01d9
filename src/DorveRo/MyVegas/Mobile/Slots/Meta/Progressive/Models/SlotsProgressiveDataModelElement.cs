/*
 * Holds one game's slots jackpot state, built from a GameJackpot and refreshed through setBalance,
 * which copies balance, disabled flag and minimum line bet. It also picks where the displayed
 * counter restarts and can rebuild the list of win events. resetBalance forces the counter back to
 * the starting percentage of the balance.
 */
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Meta.Progressive.Models;

namespace DorveRo.MyVegas.Mobile.Slots.Meta.Progressive.Models {
	public class SlotsProgressiveDataModelElement : ProgressiveDataModelElement {
		public SlotsProgressiveDataModelElement (GameJackpot element) : base() {
			this.GameId = element.GameId;
			this.Balance = element.Balance.AsLong();
			this.Disabled = element.Disabled;
			this.MinLineBet = element.MinLineBet.AsInt();
		}

		public void setBalance(GameJackpot element, decimal startPercentage, bool shouldClearWinEvents) {
			long newBalance = 0;
			// A balance above long.MaxValue is pinned to long.MaxValue before the conversion.
			if (element.Balance > long.MaxValue) {
				newBalance = long.MaxValue;
			} else {
				newBalance = element.Balance.AsLong ();
			}
			this.Balance = newBalance;
			this.Disabled = element.Disabled;
			this.MinLineBet = element.MinLineBet.AsInt();
			// If the balance has dropped below what is on screen, the counter restarts. For
			// example, a balance of 1,000,000 with startPercentage 0.9 starts at 900,000;
			// otherwise it keeps counting from the current displayed value.
			if (Balance < DisplayedBalance) {
				StartDisplayedBalance = -1;
			}
			if (StartDisplayedBalance == -1) {
				StartDisplayedBalance = (long)(Balance*startPercentage);
			} else {
				StartDisplayedBalance = (long)DisplayedBalance;
			}
			DisplayedBalance = StartDisplayedBalance;
			if (shouldClearWinEvents) {
				WinEvents.Clear ();
				foreach (var winEvent in element.WinEvents) {
					// Each win amount is pinned to long.MaxValue before the conversion, and the
					// pinned value is written back onto the incoming event.
					if (winEvent.AmountWon > long.MaxValue) {
						winEvent.AmountWon = long.MaxValue;
					}
					var eventModel = new ProgressiveWinEventModel (winEvent.FacebookAppScopedId, winEvent.AmountWon.AsLong ());
					WinEvents.Add (eventModel);
				}
			}
		}

		public void resetBalance(GameJackpot element, decimal startPercentage) {
			StartDisplayedBalance = -1;
			setBalance (element, startPercentage, true);
		}
	}
}
