/*
 * Spins a slot reel that can stop on multi-part giant symbols. Spin starts SpinReel, which speeds
 * the reel up and keeps scrolling it. StopSpin waits until isSpinning is set, ends that loop and
 * runs FinishSpinToVisibleIndices, which slows the reel and feeds the target symbols in at the
 * top. normalSpinning is shared by these methods and controls the SpinReel loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class GiantSlotReel: SlotReel
{
	public override void Spin()
	{
		isSpinning = true;
		// The IEnumerator is kept so StopSpin can stop this exact coroutine.
		SpinReelIE = SpinReel(ReelSpeed);
		StartCoroutine(SpinReelIE);
	}

	/// <summary>
	/// Waits until Spin has set isSpinning, so a stop request cannot run before the spin starts.
	/// </summary>
	public override IEnumerator StopSpin(int[] visibleSymbolIndices, System.Action<int, List<int>, float> ReelStop)
	{
		while (!isSpinning)
		{
			yield return null;
		}

		normalSpinning = false;
		StopCoroutine(SpinReelIE);

		yield return StartCoroutine(FinishSpinToVisibleIndices(visibleSymbolIndices, ReelStop));
	}

	/// <summary>
	/// Speed drops by 40 each frame down to a floor of 300; for example, from 3000 it goes below
	/// 2200 after 21 frames. Target symbols are placed only after that point.
	/// </summary>
	public override IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices, System.Action<int, List<int>, float> ReelStop)
	{
		float tmpSpeed = ReelSpeed;
		normalSpinning = true;

		float spinAccel = -40f;
		Queue<int> symbolQueue = new Queue<int>(visibleSymbolIndices);
		// The order is reversed, so the last visible index enters the reel first and ends lowest.
		symbolQueue = new Queue<int>(symbolQueue.Reverse<int>());
		int fixTearing = 0;
		bool fixTearingFlag = false;

		SlotSymbolController markerSymbol = null;
		while (true)
		{
			if (tmpSpeed > 300f)
			{
				tmpSpeed += spinAccel;
			}
			else
			{
				tmpSpeed = 300f;
			}

			if (null != markerSymbol)
			{
				if (markerSymbol.transform.localPosition.y <= symbolHeight && symbolQueue.Count == 0)
				{
					break;
				}
			}

			foreach (SlotSymbolController sc in symbolControllers)
			{
				float newY = sc.transform.localPosition.y - slotReelClampedDeltaTime * tmpSpeed;
				if (newY < -symbolHeight)
				{
					newY += reelHeight;
					int result;
					//Hack add in so that it doesnt show a blank placeholder symbol by error in the middle of reels stopping
					if (symbolQueue.Count > 0 && tmpSpeed < 2200 && !int.TryParse(IndexedSymbols[reelStrip.PeekNext()].Substring(IndexedSymbols[reelStrip.PeekNext()].Length-1,1), out result))
					{
						int peekResult = 0;
						if (!fixTearingFlag)
						{
							if (int.TryParse(IndexedSymbols[symbolQueue.Peek()].Substring(IndexedSymbols[symbolQueue.Peek()].Length-1,1), out peekResult))
							{
								if(peekResult != 0)
								{
									fixTearing = peekResult;
									fixTearingFlag = true;
								}
							}
						}
						if (fixTearing > 0)
						{
							sc.SetSymbol(symbolQueue.Peek()-fixTearing, -1, -1, true);
							fixTearing--;
						}
						else
						{
							int symbolIndex = symbolQueue.Dequeue(); // This leaves the final symbol on top of the reel
							sc.SetSymbol(symbolIndex, symbolQueue.Count, reelIndex, false);
							if (null == markerSymbol)
							{
								fixTearingFlag = true;
								// The first dequeued symbol becomes the marker; the reel stops
								// when the marker is at or below symbolHeight and the queue is
								// empty.
								markerSymbol = sc;
							}
						}
					}
					else if (null != reelStrip)
					{
						int symbol = reelStrip.FetchNext();
						sc.SetSymbol(symbol, -1, -1, true);
					}
					else 
					{
						sc.SetFakeSymbol(ref AvailableSpinningSymbols, false);
					}
				}

				sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
			}
			if (null != markerSymbol)
			{
				if (markerSymbol.transform.localPosition.y <= symbolHeight && symbolQueue.Count == 0)
				{
					break;
				}
			}

			yield return null;
		}

		normalSpinning = false;
		isSpinning = false;

		anticipationState = AnticipationState.NONE;
	}

	public override IEnumerator SpinReel(float spinSpeed)
	{
		float topSpeed = spinSpeed;
		normalSpinning = true;
		// Starts at a tenth of the target speed and adds 60 each frame; for example, 3000 starts
		// at 300 and reaches full speed after 45 frames.
		spinSpeed /= 10;
		float spinAccel = 60f;
		int reelStripResetPosition = -1;

		foreach (SlotSymbolController sc in symbolControllers)
		{
			sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, OriginalZPos);
		}

		if (null != reelStrip)
		{
			reelStrip.Reset();
			if (reelStripResetPosition != -1)
			{
				reelStrip.SetPointerToSpecificSymbol(reelStripResetPosition);
			}
		}

		while (normalSpinning)
		{
			if (spinSpeed < topSpeed)
			{
				spinSpeed += spinAccel;
			}
			else 
			{
				spinSpeed = topSpeed;
			}

			foreach (SlotSymbolController sc in symbolControllers)
			{
				float newY = sc.transform.localPosition.y - slotReelClampedDeltaTime* spinSpeed;
				// A symbol that passes below -symbolHeight wraps to the top by reelHeight and
				// takes the next strip symbol, or a fake symbol when there is no strip.
				if (newY < -symbolHeight)
				{
					newY += reelHeight;
					if (null != reelStrip)
					{
						int symbol = reelStrip.FetchNext();
						sc.SetSymbol(symbol, -1, -1, true);
					}
					else 
					{
						sc.SetFakeSymbol(ref AvailableSpinningSymbols, false);
					}
				}

				sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
			}
			yield return null;
		}
	}
	

}
