/*
 * Holds the shared settings for slot symbols: the template object, sub-strategies common to all
 * symbols, extra symbol names, and names of sub-strategies to skip. The template, common
 * sub-strategies and extra names start as null, while the ignore list starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public class SlotSymbolConfiguration : AViewStrategy
	{
		protected GameObject slotSymbolTemplate;
		private List<ASlotSymbolSubStrategy> commonSubStrategies;

		protected List<string> additionalSymbolNames;
		private List<string> ignoredSubStrategyNames = new List<string>();

		#region Public Methods

		public SlotSymbolConfiguration()
		{
		}

		#region Properties

		public GameObject SlotSymbolTemplate
		{
			get
			{
				return slotSymbolTemplate;
			}
			set
			{
				slotSymbolTemplate = value;
			}
		}

		public List<ASlotSymbolSubStrategy> CommonSubStrategies
		{
			get
			{
				return commonSubStrategies;
			}
			set
			{
				commonSubStrategies = value;
			}
		}
		
		public List<string> AdditionalSymbolNames
		{
			get
			{
				return additionalSymbolNames;
			}
			set
			{
				additionalSymbolNames = value;
			}
		}

		public List<string> IgnoredSubStrategyNames
		{
			get
			{
				return ignoredSubStrategyNames;
			}
			set
			{
				ignoredSubStrategyNames = value;
			}
		}

		/// <summary>
		/// Replaces the list instead of appending, so a reference to the old list keeps its old
		/// contents. A null array makes the foreach throw.
		/// </summary>
		public void SetIgnoredSubStrategies(string[] parameters)
		{
			IgnoredSubStrategyNames = new List<string> ();
			foreach(string subStrategyName in parameters)
			{
				IgnoredSubStrategyNames.Add(subStrategyName);
			}
		}

		/// <summary>
		/// Also gives a new empty list rather than clearing the existing one.
		/// </summary>
		public void ClearIgnoredSubStrategies()
		{
			IgnoredSubStrategyNames = new List<string> ();
		}
		#endregion
		#endregion
	}
}
