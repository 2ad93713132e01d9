/*
 * Toggles a pink background on every symbol of reels 1 and 3. The flag comes from the first string
 * parameter. Enabling turns on each symbol's PinkBGEnabler, and disabling also turns off the
 * PinkBG child of each slot's PRINCESS symbol.
 */
using System.Linq;

namespace GameEngine2.Strategies
{
	internal class SpellboundPrincessWildStackStrategy : AViewStrategy
	{
		#region Get / Set

		/// <summary>
		/// Must be set before EnableWildStackSymbolBackground runs, since its reels are the ones
		/// filtered.
		/// </summary>
		public AReelSetStrategy ReelSet { get; set; }

		#endregion
		
		#region Public Methods

		public void EnableWildStackSymbolBackground(string[] stringParams)
		{
			if (stringParams == null || !stringParams.Any())
				return;

			// bool.Parse accepts "true" or "false" in any letter case and throws on other text.
			bool enable = bool.Parse(stringParams.FirstOrDefault());

			foreach (ASlotSymbolStrategy slotSymbol in this.ReelSet.SlotReelStrategies.Where(x => x.ReelIndex == 1 || x.ReelIndex == 3).SelectMany(y => y.SlotSymbolStrategies))
			{
				slotSymbol.SlotSymbolObject.transform.Find("PinkBGEnabler").gameObject.SetActive(enable);

				if (!enable)
					slotSymbol.SymbolDictionary["PRINCESS"].transform.Find("PinkBG").gameObject.SetActive(enable);
			}
		}

		#endregion
	}
}
