/*
 * Holds the progressive jackpot entries for each game, keyed by a string id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorveRo.MyVegas.Mobile.Meta.Progressive.Models
{
	public class ProgressiveDataModel
	{
		public Dictionary<string, ProgressiveDataModelElement> GameJackpots;
	}
}
