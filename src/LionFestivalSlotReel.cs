using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
public class LionFestivalSlotReel : SlotReel
{
	public bool progressiveSymbolPush = false;

	public override void CreateReel (SlotsSubView parentSubView,
	                                 GameObject symbolPrefab,
	                                 List<string> indexedSymbols,
	                                 int totalVisibleSymbols,
	                                 int reelIndex,
	                                 float symbolHeight,
	                                 string[] AvailableSpinningSymbols,
	                                 int[] visibleSymbolIndices = null,
	                                 ReelStrip reelstrip = null,
	                                 float yOffset = 0,
	                                 float progressiveSymbolWidth = 256f,
	                                 float progressiveSymbolHeight = 300f)
	{
		// Reel 2 is the middle column. Half-height symbols with twice the count keep the same
		// visible height, for example 3 symbols of 300 become 6 of 150.
		if(reelIndex == 2)
		{
			// middle reel symbols are half height
			symbolHeight /= 2;
			totalVisibleSymbols *= 2;
		}

		if (symbolPrefab == null)
		{
			PSLog.LogError("Symbol Prefab is null and won't be able to instantiate.  [ParentSubView: " +
				parentSubView + " ParentSubviewName: " + parentSubView.GameID);
		} // check symbol prefab

		// Set Values
		this.parentSubView = parentSubView;
		this.symbolHeight = symbolHeight;
		// Symbols wrap once they fall two symbol heights plus 53 below the origin.
		this.lowerWrapTrigger = ( -symbolHeight * 2 ) - 53;
		// The reel holds two more symbols than are visible, one hidden above and one hidden below.
		reelHeight = symbolHeight * ( totalVisibleSymbols + 2 );
		this.AvailableSpinningSymbols = AvailableSpinningSymbols;

		// SYMBOL COUNT LOGIC
		// Invisible top symbol + visible symbols + invisible bottom symbol
		this.totalVisibleSymbols = totalVisibleSymbols;

		this.reelIndex = reelIndex;
		this.reelStrip = reelstrip;
		this.YOffset = yOffset;

		Queue<int> symbolQueue = new Queue<int>();
		if ( visibleSymbolIndices != null )
		{
			// A 6-symbol reel gets its extra blank after the results instead of before them.
			// Either way the queue ends up with totalVisibleSymbols + 2 entries when the indices
			// fill the visible rows.
			if(totalVisibleSymbols != 6)
			{
				symbolQueue.Enqueue(-1); // manual push of a blank symbol that will be set off screen
			}
			foreach(int i in visibleSymbolIndices.AsEnumerable<int>().Reverse())
            {
				symbolQueue.Enqueue(i);
            }
			
			if(totalVisibleSymbols == 6)
			{
				symbolQueue.Enqueue(-1); // manual push of a blank symbol that will be set off screen
			}
			symbolQueue.Enqueue(-1); // manual push of a blank symbol that will be set off screen
		}
		else
		{
			// push extra fakes to the stack
			for ( int i = 0;  i < (totalVisibleSymbols + 2); i++ )
			{
				symbolQueue.Enqueue(-1);
			}
		}

		// Index 0 is the bottom symbol, because each symbol's y is i * symbolHeight.
		this.symbolControllers = new SlotSymbolController[totalVisibleSymbols + 2];
		// INSTANTIATE SYMBOLS
		// Symbols are stacked vertically starting from the bottom
		// Note we need 2 more symbols than the displayed amount to account for wrap around
		for ( int i = 0; i < (totalVisibleSymbols + 2); i++ )
		{
			// instantiate symbols within reel
			GameObject symbolGO = parentSubView.InstantiateAndAnchorPrefab( symbolPrefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero );
			if ( symbolGO != null )
			{
				symbolGO.transform.parent = transform;
				symbolGO.transform.localPosition = new Vector3( 0, (i * symbolHeight) + YOffset, 0);
				symbolGO.name = "symbol-" + (totalVisibleSymbols + 2 - i);

				symbolControllers[i] = symbolGO.GetComponent<SlotSymbolController>();
				if(symbolControllers[i] != null)
				{
					// The symbol size is passed as fixed values, so the progressive size
					// parameters of this method are never used here.
					symbolControllers[i].Initialize(indexedSymbols, 3,
						256f, 300f);
				}
				else
				{
					PSLog.LogWarning("Symbol gameobject didn't have the component SlotSymbolController. Check the prefab!");
				}

				// for none / beginning we want to show a random symbol for animation reasons
				symbolControllers[i].SetFakeSymbol(ref AvailableSpinningSymbols);
			}
		}

		// The middle reel sits 20 units lower than the others.
		float offset = (reelIndex==2) ? 20.0f : 0.0f;
		transform.localPosition = new Vector3(transform.localPosition.x, reelHeight-300 - offset, transform.localPosition.z);

		// Every object in the reel is put on layer 9.
		CameraUtils.SetLayerRecursively(gameObject, 9);
		
	} // end CreateReel

    public static bool IsOdd(int value)
    {
		return value % 2 != 0;
    }

	public override IEnumerator FinishSpinToVisibleIndices( int[] visibleSymbolIndices , System.Action< int, List<int>, float > ReelStop)
	{
		// The middle reel is detected by result length: anything other than 3 indices counts as
		// the center reel.
		bool IsCenterReel = visibleSymbolIndices.Count() != 3;

		Queue<int> symbolQueue = new Queue<int>(visibleSymbolIndices.Reverse());
		SlotSymbolController markerSymbol = null;
		float fudgeDelta = 0.0f;

		int symbolsPassedThreshold = 0;

		PSLog.LogWarning("indices->"+visibleSymbolIndices.ToMyString());

		//This part updates symbols AFTER the spin movement is complete
		//It does one symbol at a time to match the backend results
		while(true)
		{
			foreach ( SlotSymbolController sc in symbolControllers )
			{
				float newY = sc.transform.localPosition.y - (slotReelClampedDeltaTime * ReelSpeed);

				if ( newY < (-symbolHeight) )
				{
					newY += reelHeight;
					// this probably needs frame distance settings
					if ( symbolQueue.Count > 0 && symbolsPassedThreshold > totalVisibleSymbols )
					{
						int symbolIndex = symbolQueue.Dequeue();
						if ( !progressiveSymbolPush )
						{
							sc.SetSymbol( symbolIndex, symbolQueue.Count, reelIndex, false );
						}
						//else we push a top symbol,
						else
						{
							// With progressiveSymbolPush, entries alternate between offsets of 130
							// and -200 depending on how many results are still queued.
							if(IsOdd(symbolQueue.Count))
							{
								sc.SetSymbol( symbolIndex, symbolQueue.Count, reelIndex, false, 130.0f );
							}
							else
							{
								sc.SetSymbol( symbolIndex, symbolQueue.Count, reelIndex, false, -200.0f );
							}
						}

						if ( null == markerSymbol )
						{
							// The first result symbol placed becomes the marker. The stop callback
							// is called once, with the time the marker needs to travel its
							// distance plus 0.03 seconds.
							markerSymbol = sc;
							Debug.Log(markerSymbol);
							ReelStop(reelIndex, visibleSymbolIndices.ToList(), determineTimeTilSymbolStop( Mathf.Abs(newY - symbolHeight), ReelSpeed) + 0.03f);
						}
					}
					// else we push a real reel if possible
					else if ( reelStrip != null )
					{
						int symbol = reelStrip.FetchNext();
						if ( !progressiveSymbolPush )
						{
							sc.SetSymbol( symbol, -1, -1, true );
						}
						//else we push a top symbol,
						else
						{
							sc.SetSymbol( symbol, -1, -1, true, 130.0f );
						}
					}
					// else we push a fake
					else
                    {
						//push to symbol list
						if ( !progressiveSymbolPush )
						{
							sc.SetFakeSymbol( ref AvailableSpinningSymbols );
						}
					}

					symbolsPassedThreshold++;
				} // out of bounds check

				sc.transform.localPosition = new Vector3( sc.transform.localPosition.x, newY + YOffset, sc.transform.localPosition.z );
			} // end for each symbol in reel

			if (null != markerSymbol)
			{
				//We get this out of the way, and work on the stop animation, so we don't miss
				//Specially in the edge case of the soft switch, the timing is critical, so we make a delta and apply it later
				if(markerSymbol.transform.localPosition.y <= symbolHeight)
				{
					if(IsCenterReel)
					{
						fudgeDelta = (symbolHeight * 0) - (markerSymbol.transform.localPosition.y);
					}
					else
					{
						fudgeDelta = (symbolHeight * 1) - (markerSymbol.transform.localPosition.y);
					}
					break;
				}
			}

			yield return null;
		}

		normalSpinning = false;
		// The target is symbolHeight / -1 for the center reel and symbolHeight / 2 for the others,
		// measured from the marker's current y.
		float gotoPos = (symbolHeight / (IsCenterReel ? -1 : 2)) - (markerSymbol.transform.localPosition.y);

		// ReelSpeed / magicNumber is always 0.1, so the first move takes 0.1 and the second takes
		// 0.2, whatever the speed.
		float magicNumber = ReelSpeed / 0.1f;

		yield return StartCoroutine(animateToDelta( gotoPos, ReelSpeed / (magicNumber)));
		// The second move first removes gotoPos and then adds fudgeDelta, so the net travel is
		// fudgeDelta.
		yield return StartCoroutine(animateToDelta( fudgeDelta - gotoPos, 2.0f * (ReelSpeed / (magicNumber))));

		isSpinning = false;
		anticipationState = AnticipationState.NONE;
	}

}
