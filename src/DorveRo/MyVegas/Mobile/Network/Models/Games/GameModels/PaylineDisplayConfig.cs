/*
 * Read-only payline layout: the constructor copies rows, columns, paylines per page and total
 * paylines, and the lowercase property names are the keys JSON serialization writes.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels
{
	public class PaylineDisplayConfig : IPaylineDisplayConfig
    {
		
		public PaylineDisplayConfig(int r, int c, int payPerPage, int tPaylines)
		{
			rows = r;
			columns = c;
			paylinesPerPage = payPerPage;
			totalPaylines = tPaylines;
		}

		[JsonProperty]
		public int rows { get; private set; }
		[JsonProperty]
		public int columns { get; private set; }
		[JsonProperty]
		public int paylinesPerPage { get; private set; }
		[JsonProperty]
		public int totalPaylines { get; private set; }

    }
}
