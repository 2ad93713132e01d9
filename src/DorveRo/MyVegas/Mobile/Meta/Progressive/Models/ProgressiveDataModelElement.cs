using DorveRo.Network;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorveRo.MyVegas.Mobile.Meta.Progressive.Models
{
  // Represents an overall progressive element for a specific game
  public class ProgressiveDataModelElement
  {
    /// <summary>
    /// GameId, Balance, Disabled, MinLineBet and WinEvents are marked as JSON members; the other
    /// public fields are local display state.
    /// </summary>
    [JsonProperty]
    public string            GameId;
    public string            ServerGameId;
		[JsonProperty]
		public long              Balance;
    public decimal           DisplayedBalance;
		[JsonProperty]
		public bool              Disabled;
		[JsonProperty]
		public long              MinLineBet;
		[JsonProperty]
		public List<ProgressiveWinEventModel> WinEvents;

    /// <summary>
    /// Defaults to -1 rather than 0, so an unset start value is distinguishable from a zero
    /// balance.
    /// </summary>
    public long              StartDisplayedBalance = -1;

    public ProgressiveDataModelElement()
    {
      // Starts empty so callers can iterate or add without a null check.
      WinEvents = new List<ProgressiveWinEventModel>();
    }

    public ProgressiveDataModelElement(object parsedJson)
    {
    }
  }

	/// <summary>
	/// Progressive win event model.  Used to provide players with
	/// a notification when the game they are playing pays off.
	/// </summary>
	public class ProgressiveWinEventModel
	{
		/// <summary>
		/// Nullable: null means a guest winner. The parameterless constructor stores 0, not null,
		/// so ProgressiveWinner treats that entry as a Facebook id.
		/// </summary>
		[JsonProperty]
		public long? facebookId;
		[JsonProperty]
		public long  amountWon;

    public bool hasBeenDisplayedToUser;

		/// <summary>
		/// Initializes a new instance of the <see cref="DorveRo.MyVegas.Mobile.Meta.Progressive.Models.ProgressiveWinEventModel"/> class.
		/// </summary>
		public ProgressiveWinEventModel()
		{
			facebookId  = 0;
			amountWon   = 0;

      hasBeenDisplayedToUser = false;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DorveRo.MyVegas.Mobile.Meta.Progressive.Models.ProgressiveWinEventModel"/> class.
		/// </summary>
		/// <param name="facebookId">Facebook identifier.</param>
		/// <param name="amountWon">Amount won.</param>
		public ProgressiveWinEventModel(long? facebookId, long amountWon)
		{
      this.facebookId = facebookId;
      this.amountWon  = amountWon;

      hasBeenDisplayedToUser = false;
    }

    public ProgressiveWinEventModel(object parsedJson)
		{
		}
	}
}
