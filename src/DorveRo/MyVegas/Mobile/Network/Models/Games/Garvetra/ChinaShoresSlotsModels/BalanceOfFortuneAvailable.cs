/*
 * One Balance of Fortune entry, read from a dictionary in one of two shapes. The recovery flag
 * picks which keys are read; the other properties keep their defaults of false or zero.
 */
using System.Collections.Generic;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels
{
	public class BalanceOfFortuneAvailable
	{
		public BalanceOfFortuneAvailable(){}

		public BalanceOfFortuneAvailable(IDictionary<string, object> dictionary, bool recovery)
		{

			// A live spin or free-spin entry reads BScreen and the chip limits, while a recovered
			// entry reads BasisFreeSpinCount and MoneyLeft.
			if (!recovery)
			{
				BScreen = dictionary.GetBool("BScreen");
				MinChips = dictionary.GetLong("MinChips");
				MaxChips = dictionary.GetLong("MaxChips");
			}
			else
			{
				BasisFreeSpinCount = dictionary.GetInt("BasisFreeSpinCount");
				MoneyLeft = dictionary.GetDecimal("MoneyLeft");
			}
		}

		public long MinChips { get; private set; }
		public long MaxChips { get; private set; }
		public bool BScreen { get; private set; }
		public int BasisFreeSpinCount { get; private set; }
		public decimal MoneyLeft { get; private set; }
	}
}
