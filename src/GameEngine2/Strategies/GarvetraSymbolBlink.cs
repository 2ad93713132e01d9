/*
 * Blinks a highlighted slot symbol by fading its alpha out and back in BlinkCount times, using
 * four configurable durations. Only symbols whose current name is in SymbolNames are affected.
 * Each fade coroutine is recorded against its slot symbol in enumeratorDictionary.
 * BlinkCoroutineCleanup uses that record to stop the fades and restore full alpha, and
 * ShowHighlight and HideHighlight both call it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
	internal class GarvetraSymbolBlink : ASlotSymbolSubStrategy
	{
		protected bool blinkChildren;
		/// <summary>
		/// Keyed by the slot symbol component; each list holds the fade enumerators started for
		/// that symbol and is emptied, not removed, on cleanup.
		/// </summary>
		private Dictionary<MonoBehaviour, List<IEnumerator>> enumeratorDictionary = new Dictionary<MonoBehaviour, List<IEnumerator>>();

		protected float blinkFadeOutDuration = 0.35f;
		protected float blinkFadeOutHoldDuration = 0.1f;
		protected float blinkFadeInDuration = 0.35f;
		protected float blinkFadeInHoldDuration = 0.2f;
		protected int blinkCount = 2;
		protected List<string> symbolNames = new List<string>();

		public GarvetraSymbolBlink() : base()
		{
		}

		public override void Init(ASlotSymbolStrategy slotSymbol)
		{
			// no implementation needed
		}

		/// <summary>
		/// Lerps alpha using t = timer / duration, so halfway through a 0.35 s fade from 1 to 0 the
		/// alpha is 0.5. It then holds for holdDuration and finally sets endingAlpha exactly,
		/// because the loop stops before t reaches 1. A zero duration skips the lerp, and only the
		/// final set applies.
		/// </summary>
		private IEnumerator Fade(GameObject obj, float startingAlpha, float endingAlpha, float duration, float holdDuration)
		{
			float _timer = 0f;
			while (_timer < duration)
			{
				float _alpha = Mathf.Lerp(startingAlpha, endingAlpha, _timer / duration);
				GameObjectUtilities.SetAlpha(obj, _alpha, BlinkChildren);

				_timer += TimeManager.GetInstance().DeltaTime;
				yield return null;
			}

			_timer = 0f;
			while (_timer < holdDuration)
			{
				_timer += Time.deltaTime;
				yield return null;
			}

			GameObjectUtilities.SetAlpha(obj, endingAlpha, BlinkChildren);
		}

		/// <summary>
		/// Resets the current symbol's alpha value to 1.
		/// </summary>
		/// <param name="slotSymbol">Slot symbol.</param>
		protected void ResetSymbolAlpha(ASlotSymbolStrategy slotSymbol)
		{
			GameObject _symbol = null;
			// An unknown current name leaves alpha untouched instead of throwing.
			if (slotSymbol.SymbolDictionary.ContainsKey(slotSymbol.CurrentSymbolName))
			{
				_symbol = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];
			}
		
			if (_symbol != null)
			{
				GameObjectUtilities.SetAlpha(_symbol, 1f, BlinkChildren);
			}
		}

		protected Coroutine BlinkCoroutineStart(ASlotSymbolStrategy slotSymbol, IEnumerator enumerator)
		{
			if (!enumeratorDictionary.ContainsKey(slotSymbol))
			{
				enumeratorDictionary[slotSymbol] = new List<IEnumerator>();
			}
			enumeratorDictionary[slotSymbol].Add(enumerator);
			return StartCoroutine(enumerator);
		}

		protected void BlinkCoroutineCleanup(ASlotSymbolStrategy slotSymbol)
		{
			List<IEnumerator> _enumerators = null;
			enumeratorDictionary.TryGetValue(slotSymbol, out _enumerators);

			if (_enumerators != null)
			{
				foreach (IEnumerator _enumerator in _enumerators)
				{
					StopCoroutine(_enumerator);
				}

				_enumerators.Clear();
			}
			// Alpha is reset even when nothing was running, so a symbol stopped mid-fade never
			// stays partly transparent.
			ResetSymbolAlpha(slotSymbol);

		}

		public float BlinkFadeOutDuration
		{
			get { return blinkFadeOutDuration; }
			set { blinkFadeOutDuration = value; }
		}

		public float BlinkFadeOutHoldDuration
		{
			get { return blinkFadeOutHoldDuration; }
			set { blinkFadeOutHoldDuration = value; }
		}

		public float BlinkFadeInDuration
		{
			get { return blinkFadeInDuration; }
			set { blinkFadeInDuration = value; }
		}

		public float BlinkFadeInHoldDuration
		{
			get { return blinkFadeInHoldDuration; }
			set { blinkFadeInHoldDuration = value; }
		}

		public int BlinkCount
		{
			get { return blinkCount; }
			set { blinkCount = value; }
		}

		public override List<string> SymbolNames
		{
			get { return symbolNames; }
			set { symbolNames = value; }
		}

		public bool BlinkChildren
		{
			get { return blinkChildren; }
			set { blinkChildren = value; }
		}

		public override IEnumerator ShowHighlight(ASlotSymbolStrategy slotSymbol)
		{
			if (!SymbolNames.Contains(slotSymbol.CurrentSymbolName))
				yield break;
			

			// Stops any blink already running on this symbol before starting a new one.
			BlinkCoroutineCleanup(slotSymbol);

			GameObject _symbol = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];
			if (SymbolNames.Contains(slotSymbol.CurrentSymbolName) || SymbolNames[0] == AllSymbolsName)
			{
				if (_symbol.activeInHierarchy)
				{
					GameObject _symbolObject = null;
					if (slotSymbol.SymbolDictionary.ContainsKey(slotSymbol.CurrentSymbolName))
					{
						_symbolObject = slotSymbol.SymbolDictionary[slotSymbol.CurrentSymbolName];
					}
					if (_symbolObject != null)
					{
						for (int i = 0; i < BlinkCount; i++)
						{
							IEnumerator _fadeOut = Fade(_symbolObject, 1f, 0f, BlinkFadeOutDuration, BlinkFadeOutHoldDuration);
							// Yielding the started Coroutine makes this loop wait for each fade to
							// finish, so the fades run one after another. With the defaults one
							// blink takes 0.35 + 0.1 + 0.35 + 0.2 = 1.0 s, so two blinks take
							// about 2 s.
							yield return BlinkCoroutineStart(slotSymbol, _fadeOut);

							IEnumerator _fadeIn = Fade(_symbolObject, 0f, 1f, BlinkFadeInDuration, BlinkFadeInHoldDuration);
							yield return BlinkCoroutineStart(slotSymbol, _fadeIn);

						}
					}
				}
			}
			// The final cleanup empties the finished enumerator list and leaves the symbol at
			// alpha 1.
			BlinkCoroutineCleanup(slotSymbol);

		}

		public override IEnumerator HideHighlight(ASlotSymbolStrategy slotSymbol)
		{
			if (!SymbolNames.Contains(slotSymbol.CurrentSymbolName))
				yield break;
			// Hiding needs no waiting: stopping the fades and restoring alpha happen at once.
			BlinkCoroutineCleanup(slotSymbol);
			yield break;
		}
	}
}
