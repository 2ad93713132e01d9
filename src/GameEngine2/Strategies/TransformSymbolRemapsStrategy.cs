/*
 * Plays the symbol-transform feature before paylines are shown. PrePaylineEvent reads the first
 * remap grid from TransformSymbolRemapsModelStrategy, redraws the marked rows on each reel, spawns
 * one effect per column, starts looping animations and plays sound, then clears the model after
 * one second. The looping symbol objects are kept in LoopingAnimations, which CleanUp resets and
 * empties, so CleanUp is expected after each PrePaylineEvent. Init must run first to supply the
 * reel list; the other cycle hooks and payline helpers do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GameEngine2;
using GameEngine2.ModelStrategies;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class TransformSymbolRemapsStrategy : AWinCyclerSubStrategy
	{
		protected internal class SinglePayline
		{
			public GameObject containerObject;
		}

		protected List<List<int>> parsedPaylines;

		protected List<ASlotSymbolStrategy> MultiplierSymbols = new List<ASlotSymbolStrategy>();

		protected string bonusSymbolName = "WildSymbol";

		protected string soundEffect = string.Empty;

		protected string largeWinSoundEffect = string.Empty;

		protected string effectTagName = string.Empty;

		protected string bundleName = "_games/commonkonami";

		private List<GameObject> LoopingAnimations = new List<GameObject>();

		public TransformSymbolRemapsStrategy()
		{
		}

		public string SoundEffect
		{
			get
			{
				return this.soundEffect;
			}
			set
			{
				this.soundEffect = value;
			}
		}

		public string LargeWinSoundEffect
		{
			get
			{
				return this.largeWinSoundEffect;
			}
			set
			{
				this.largeWinSoundEffect = value;
			}
		}

		public string EffectTagName
		{
			get
			{
				return this.effectTagName;
			}
			set
			{
				this.effectTagName = value;
			}
		}

		public string BundleName
		{
			get
			{
				return this.bundleName;
			}
			set
			{
				this.bundleName = value;
			}
		}

		protected string evalType
		{
			get;
			set;
		}

		public override string EvalType
		{
			get
			{
				return this.evalType;
			}
			set
			{
				this.evalType = value;
			}
		}

		protected float resolveSpeed
		{
			get;
			set;
		}

		public override float ResolveSpeed
		{
			get
			{
				return this.resolveSpeed;
			}
			set
			{
				this.resolveSpeed = value;
			}
		}

		protected float waitTime
		{
			get;
			set;
		}

		public override float WaitTime
		{
			get
			{
				return this.waitTime;
			}
			set
			{
				this.waitTime = value;
			}
		}

		public override string BonusSymbolName
		{
			get
			{
				return this.bonusSymbolName;
			}
			set
			{
				this.bonusSymbolName = value;
			}
		}

		/// <summary>
		/// Only the reel list is kept; the speed and wait arguments are not stored, so ResolveSpeed
		/// and WaitTime keep their previous values.
		/// </summary>
		public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
		{
			this.SlotReelStrategies = slotReelStrategies;
			yield return null;
		}

		protected void HighlightPaylineSymbols(int paylineIndex, int paylineMask)
		{
		}

		protected void BuildAllPaylines()
		{
		}

		protected void BuildSinglePayline(ref TransformSymbolRemapsStrategy.SinglePayline payline, List<int> singlePayline, int paylineId)
		{
		}

		protected IEnumerator TraceSinglePayline(TransformSymbolRemapsStrategy.SinglePayline payline, int paylineMask)
		{
			yield return null;
		}

		public override IEnumerator ShowOutcomes()
		{
			yield return null;
		}

		public override IEnumerator HideOutcomes()
		{
			yield return null;
		}

		public override IEnumerator EndCycleOutcomes()
		{
			yield return null;
		}

		public override IEnumerator PrePaylineEvent(int[][] reelRowsContributing)
		{
			TransformSymbolRemapsModelStrategy transformSymbolModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<TransformSymbolRemapsModelStrategy>(string.Empty, string.Empty, true);
			SpinModelStrategy spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>(string.Empty, string.Empty, true);
			// Nothing happens unless the model exists and holds at least one remap grid; only the
			// first grid is used below.
			if (transformSymbolModel == null || transformSymbolModel.TransformSymbolRemaps.Count <= 0)
			{
				yield break;
			}

			// Finds the largest first element among the contributing reel-row pairs; for example,
			// pairs {1,0} and {3,2} give 3. Columns up to and including this value may take the
			// looping display.
			int tallSymbolsReelRows = 0;
			foreach (int[] reelRow in reelRowsContributing)
			{
				if (reelRow[0] > tallSymbolsReelRows)
				{
					tallSymbolsReelRows = reelRow[0];
				}
			}

			List<List<int>> transformSymbolRemapsTmp = transformSymbolModel.TransformSymbolRemaps.First();
			// The grid is indexed [column][row], with 1 marking a row to transform on that reel.
			for (int column = 0; column < transformSymbolRemapsTmp.Count; column++)
			{
				int transformAmount = 0;
				int transformSymbolTarget = 0;
				for (int symbolTarget = 0; symbolTarget < transformSymbolRemapsTmp[column].Count; symbolTarget++)
				{
					// True only when no row in this column is 0, meaning the whole reel is marked;
					// it is recomputed on each row with the same result.
					bool fullReelTransformation = true;
					foreach (int symbolTmp in transformSymbolRemapsTmp[column])
					{
						if (symbolTmp == 0)
						{
							fullReelTransformation = false;
						}
					}

					if (transformSymbolRemapsTmp[column][symbolTarget] == 1)
					{
						transformAmount++;
						// The first marked row is remembered as the anchor where the column's
						// effect is placed.
						if (transformAmount == 1)
						{
							transformSymbolTarget = symbolTarget;
						}

						ASlotSymbolStrategy slotSymbol = this.SlotReelStrategies[column].GetSlotSymbol(symbolTarget);
						// Looping display needs three things: the column is within the largest
						// contributing row value, the reel is fully marked, and at least one entry
						// contributes. The nth marked row then shows symbol 27 + n (28, 29, 30 for
						// three rows), and its object is queued for looping. Otherwise the row
						// shows symbol 0.
						if (tallSymbolsReelRows >= column && fullReelTransformation && reelRowsContributing.Any())
						{
							slotSymbol.DisplaySymbol(27 + transformAmount, -1, -1, true);
							this.LoopingAnimations.Add(slotSymbol.SymbolDictionary[slotSymbol.GetSymbolName(27 + transformAmount)]);
							slotSymbol.State = "Looping";
						}
						else
						{
							slotSymbol.DisplaySymbol(0, -1, -1, true);
						}
					}

					// This sits inside the row loop but runs only on the last row, so one effect
					// is created per column with transformed rows. It plays "Animation" +
					// count + "x", for example "Animation2x".
					if (transformAmount > 0 && symbolTarget == transformSymbolRemapsTmp[column].Count - 1)
					{
						// The effect is placed at the anchor symbol's world position, then shifted
						// by -205 on z.
						GameObject effect = UnityEngine.Object.Instantiate<GameObject>(TagComponent.GetObjectByTag(this.effectTagName));
						effect.transform.position = this.SlotReelStrategies[column].GetSlotSymbol(transformSymbolTarget).SlotSymbolObject.transform.position;
						effect.transform.position += new Vector3(0f, 0f, -205f);
						effect.GetComponent<Animator>().Play("Animation" + transformAmount + "x");
						// Enabling ObjectDestroyTimer hands the effect's removal to that
						// component; nothing here keeps a reference to it.
						effect.GetComponent<ObjectDestroyTimer>().enabled = true;
					}
				}
			}

			foreach (GameObject loopingAnimation in this.LoopingAnimations)
			{
				loopingAnimation.GetComponent<Animator>().Play("Animation");
				// The -200 z shift applies only to objects whose local z is above -100, so an
				// object already moved is not pushed again.
				if (loopingAnimation.transform.localPosition.z > -100f)
				{
					loopingAnimation.transform.localPosition += new Vector3(0f, 0f, -200f);
				}
			}

			this.PlaySoundEffect(this.soundEffect);

			long totalPayout = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0L);
			long lastLineBet = GE2GameManager.GetInstance().getBetAtIndex(PlayerPrefs.GetInt("LastBet", 0));
			int totalLines = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.NumberOfPaylines;
			int sideWager = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.SideWager;
			// The large-win sound plays when payout reaches 15 times the full bet. For example,
			// line bet 10, 50 paylines and side wager 0 give 10 × 50 × 15 = 7500. The line bet
			// comes from the bet table at the index saved under PlayerPrefs "LastBet", defaulting
			// to index 0.
			if (totalPayout >= lastLineBet * (totalLines + sideWager) * 15L)
			{
				this.PlaySoundEffect(this.largeWinSoundEffect);
			}

			yield return new WaitForSeconds(1f);
			transformSymbolModel.clearData();
		}

		public override IEnumerator CyclePaylineOutcome(long[] winParameters)
		{
			yield return null;
		}

		public override IEnumerator ShowBonusHighlight()
		{
			yield return null;
		}

		public override IEnumerator HideBonusHighlight()
		{
			yield return null;
		}

		public override IEnumerator CleanUp()
		{
			// Each looping object goes back to "Idle" and has 200 added to its local z; the list
			// is then emptied so the next feature starts fresh.
			foreach (GameObject loopingAnimation in this.LoopingAnimations)
			{
				loopingAnimation.GetComponent<Animator>().Play("Idle");
				loopingAnimation.transform.localPosition -= new Vector3(0f, 0f, -200f);
			}
			this.LoopingAnimations.Clear();
			yield return null;
		}

		protected void PlaySoundEffect(string soundName)
		{
			// An empty name sends no event; otherwise a PlaySoundEffect request goes out through
			// the game's event dispatcher.
			if (soundName == string.Empty)
			{
				return;
			}
			SoundEventData soundEventData = new SoundEventData();
			soundEventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
			soundEventData.SoundName = soundName;
			GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, soundEventData);
		}
	}
}
