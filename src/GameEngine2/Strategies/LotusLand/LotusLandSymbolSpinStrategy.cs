/*
 * Loads four wild-symbol textures from the lotusland bundle once per instance. Whenever a JEWEL
 * symbol's overlay is shown, it picks one of those textures and a two-entry StripSymbolNames list
 * from the free-spin flag and the parent reel's index. The flag starts false and only
 * SetPlayingFreeSpins changes it. Finally the shape either snaps to a symbol or spins to the name
 * returned by SymbolSpinOutcomeProvider. LotusLandSymbolMultiplierDataProvider, as that provider,
 * returns JEWEL followed by the reel's multiplier whenever the multiplier exceeds 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine2.Strategies.LotusLand
{
	internal class LotusLandSymbolSpinStrategy : SymbolSpinStrategy
	{
		/// <summary>
		/// Guards the texture load so that repeated Init calls on one instance start
		/// LoadWildTextures only once.
		/// </summary>
		private bool wildTexturesInitialized = false;
		Texture wildTexture1x0x = null;
		Texture wildTexture2x3x = null;
		Texture wildTexture2x4x = null;
		Texture wildTexture2x5x = null;

		bool playingFreeSpins = false;

		public override void Init(ASlotSymbolStrategy slotSymbol)
		{
			if (!wildTexturesInitialized)
			{
				wildTexturesInitialized = true;
				StartCoroutine(LoadWildTextures());
			}
		}

		/// <summary>
		/// The loads run one after another, each yield waiting for the previous one, and a texture
		/// field stays null until its own callback assigns it.
		/// </summary>
		private IEnumerator LoadWildTextures()
		{
			string bundleName = "_games/lotusland";

			yield return AssetBundleManager.GetAssetFromBundle<Texture>(
				bundleName,
				"Textures/WildSymbol/1x0x.png",
				(prefab) => { wildTexture1x0x = prefab; }, false, false, false, true);

			yield return AssetBundleManager.GetAssetFromBundle<Texture>(
				bundleName,
				"Textures/WildSymbol/2x3x.png",
				(prefab) => { wildTexture2x3x = prefab; }, false, false, false, true);

			yield return AssetBundleManager.GetAssetFromBundle<Texture>(
				bundleName,
				"Textures/WildSymbol/2x4x.png",
				(prefab) => { wildTexture2x4x = prefab; }, false, false, false, true);

			yield return AssetBundleManager.GetAssetFromBundle<Texture>(
				bundleName,
				"Textures/WildSymbol/2x5x.png",
				(prefab) => { wildTexture2x5x = prefab; }, false, false, false, true);
	    }

		public void SnapToSymbol(GameObject symbol, string symbolName)
		{
			Transform shapeTransform = null;
			if (shapeTransform != null)
			{
				SnapToSymbol(shapeTransform, symbolName);
			}
		}

		public void SetPlayingFreeSpins(string[] parameters)
		{
			if (parameters.Length > 0)
			{
				// Only the exact string "true" turns free-spin mode on and any other first value
				// turns it off; an empty array leaves the mode unchanged.
				playingFreeSpins = (parameters[0] == "true");
			}
		}

		public override IEnumerator ShowSymbolOverlay(ASlotSymbolStrategy slotSymbol)
		{
			string symbolName = slotSymbol.CurrentSymbolName;
			// Symbols other than JEWEL wait one frame and end without touching textures or strip
			// names.
			if (symbolName != "JEWEL")
			{
				yield return null;
				yield break;
			}

			Transform wildTransform = slotSymbol.SlotSymbolObject.transform.Find("JEWEL");
			Transform idleTransform = wildTransform.Find("idle");
			Transform shapeTransform = idleTransform.Find("Shape");

			int reelIndex = (slotSymbol.GetParentStrategy as ASlotReelStrategy).ReelIndex;

			// A new list on each call keeps names from an earlier overlay from piling up.
			this.StripSymbolNames = new List<string>();

			if (playingFreeSpins)
			{
				// In free spins the snap target becomes JEWEL2 for every reel index, the default
				// case included.
				symbolName = "JEWEL2";

				// The cases repeat every five indices from 1 to 18: an index mod 5 of 1, 2 or 3
				// selects the 3x, 4x or 5x texture with JEWEL3, JEWEL4 or JEWEL5. For example,
				// index 12 gives 12 mod 5 = 2, so 2x4x with JEWEL4 then JEWEL2. Indices 0, 4, 5,
				// 9, 10, 14, 15 and anything past 18 fall to the default.
				switch (reelIndex)
				{
					case 1:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x3x);
						this.StripSymbolNames.Add("JEWEL3");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 2:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x4x);
						this.StripSymbolNames.Add("JEWEL4");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 3:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x5x);
						this.StripSymbolNames.Add("JEWEL5");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 6:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x3x);
						this.StripSymbolNames.Add("JEWEL3");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 7:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x4x);
						this.StripSymbolNames.Add("JEWEL4");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 8:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x5x);
						this.StripSymbolNames.Add("JEWEL5");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 11:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x3x);
						this.StripSymbolNames.Add("JEWEL3");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 12:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x4x);
						this.StripSymbolNames.Add("JEWEL4");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 13:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x5x);
						this.StripSymbolNames.Add("JEWEL5");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 16:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x3x);
						this.StripSymbolNames.Add("JEWEL3");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 17:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x4x);
						this.StripSymbolNames.Add("JEWEL4");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					case 18:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture2x5x);
						this.StripSymbolNames.Add("JEWEL5");
						this.StripSymbolNames.Add("JEWEL2");
						break;
					default:
						shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture1x0x);
						this.StripSymbolNames.Add("JEWEL0");
						this.StripSymbolNames.Add("JEWEL");
						break;
				}
			}
			else
			{
				// Outside free spins every reel gets the 1x0x texture and the JEWEL0, JEWEL strip.
				shapeTransform.gameObject.GetComponent<Renderer>().material.SetTexture("_MainTex", wildTexture1x0x);
				this.StripSymbolNames.Add("JEWEL0");
				this.StripSymbolNames.Add("JEWEL");
			}

			if (shapeTransform != null)
			{
				// Only need animation when not showing overview.
				if (slotSymbol.ReelIndex == -1 || slotSymbol.RowIndex == -1)
				{
					SnapToSymbol(shapeTransform, symbolName);
				}
				else
				{
					// The default name matches the test below, so with no provider set the shape
					// snaps instead of spinning.
					string symbolSpinOutcomeName = "JEWEL";

					if (this.SymbolSpinOutcomeProvider != null)
					{
						symbolSpinOutcomeName = this.SymbolSpinOutcomeProvider.GetSymbolSpinOutcome("JEWEL", slotSymbol.ReelIndex, slotSymbol.RowIndex);
					}

					// Any name other than plain JEWEL starts the spin coroutine without waiting
					// for it, such as JEWEL3 for a reel whose multiplier is 3.
					if (symbolSpinOutcomeName != "JEWEL")
					{
						this.StartCoroutine(this.SpinSymbolToOutcome(shapeTransform, symbolSpinOutcomeName));
					}
					else
					{
						SnapToSymbol(shapeTransform, symbolName);
					}
				}
			}
		}
	}
}
