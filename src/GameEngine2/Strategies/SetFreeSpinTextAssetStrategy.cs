/*
 * Fills text meshes with words joined by spaces. Tokens starting with # are replaced by free-spin
 * values read from the game model. Set builds the string and commits it to each tk2dTextMesh among
 * TextAssets. EvaluateEnum drops the # and matches the rest against the private enum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using GameEngine2;

// SetFreeSpinTextAssetStrategy. This is a not so clever hack to render the free spin count and total free spin winnings on the screen while in the free spins mode
namespace GameEngine2.Strategies
{
	class SetFreeSpinTextAssetStrategy : ASetTextAssetStrategy
	{
		protected List<GameObject> textAssets;
		
		private enum eFreeSpinDynamicText
		{
			eNumFreeSpins,		// This replaces: #NumFreeSpins
			eWinAmount			// This replaces: #WinAmount
		}
		
		public SetFreeSpinTextAssetStrategy()
		{
		}
		
		/// <summary>
		/// Names match case-sensitively, and digits also parse as the member with that number. A
		/// token naming no member comes back unchanged, # included. When FreeSpinsRemaining is 0,
		/// the count falls back to returnedFreeSpins on the free-spin state model if both exist: 0
		/// remaining and 5 returned shows 5.
		/// </summary>
		protected string EvaluateEnum(string value)
		{
			string retString = value;
			// A lone # leaves an empty name, which Enum.Parse rejects with ArgumentException, so
			// the token stays as given.
			value = value.Remove(0,1);
			
			try
			{
				eFreeSpinDynamicText enumValue = (eFreeSpinDynamicText) Enum.Parse(typeof(eFreeSpinDynamicText), value);
				switch(enumValue)
				{
					case eFreeSpinDynamicText.eNumFreeSpins:
					{
						int numFreeSpins = GameEngine2.GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsRemaining", 0);
						if (numFreeSpins == 0)
						{
							var model = GameEngine2.GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GameEngine2.ModelStrategies.FreeSpinStateModelStrategy>();
							if (model != null)
							{
								if (model.returnedFreeSpins != null)
								{
									numFreeSpins = (int)model.returnedFreeSpins;
								}
							}
						}

						retString = numFreeSpins.ToString();
					}
					break;
						
					case eFreeSpinDynamicText.eWinAmount:
					{
						long totalWinAmount = GameEngine2.GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("FreeSpinTotalWinAmount", 0); 
						retString = Util.formatNumber(totalWinAmount);
					}
					break;
				}
			}
			catch(ArgumentException)
			{
				// parameter was not a value of the enum, just use what is there
			}
			
			return retString;
		}
		
		#region ISetTextAssetStrategy implimentation
		public override List<GameObject> TextAssets
		{
			get
			{
				return(textAssets);
			}
			
			set
			{
				textAssets = value;
			}
		}
		
		public override IEnumerator Set(string[] stringParams)
		{
			string textTo = string.Empty;
			
			if (stringParams.Length > 0)
			{
				int index = 0;
				foreach (string str in stringParams)
				{
					if (index != 0)
					{
						textTo += " ";
					}
					// An empty string parameter throws here on str[0].
					if (str[0] == '#')
					{
						textTo += EvaluateEnum(str);
					}
					else
					{
						textTo += str;
					}
					index++;
				}
			}
			
			foreach (GameObject obj in TextAssets)
			{
				tk2dTextMesh text = obj.GetComponent<tk2dTextMesh>();
				if (text != null)
				{
					// The character limit is set to the string's exact length before committing,
					// whether that is longer or shorter than before.
					text.maxChars = textTo.Length;
					text.text = textTo;
					text.Commit();
				}
			}
			
			yield return null;
		}
		#endregion
	}
}
