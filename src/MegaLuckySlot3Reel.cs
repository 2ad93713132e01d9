using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MegaLuckySlot3Reel : MonoBehaviour
{
	protected const float minimumTimestep = 1f/30f; // there have been issues with the physics engine freaking out and elastics tearing with low frame rates.
	
	public MegaLuckySlot3SubView parentSubView;
	protected float symbolHeight = 0;
	protected float reelHeight;
	protected float lowerWrapTrigger;
	protected int totalVisibleSymbols;
	protected List<string> SymbolsThatFinishInFrontOfReels = new List<string>();
	
	public MegaLuckySlotSymbolController[] symbolControllers;
	
	public int reelIndex;
	protected float OriginalZPos;
	
	public bool isSpinning { get; protected set; }
	
	public float ReelSpeed = 5000f;
	
	public AnticipationState anticipationState = AnticipationState.NONE;
	
	public bool isExpandedWild = false;
	
	public enum AnticipationState
	{
		NONE,
		ANTICIPATION_FAIL,
		ANTICIPATION_HIT
	}
	
	protected bool normalSpinning = false;
	protected string[] AvailableSpinningSymbols;
	
	protected ReelStrip reelStrip = null;
	
	protected int OffsetReelResultIndex = 1;
	protected float YOffset = 0;
	
	public void SetReelStrip(ReelStrip newStrip)
	{
		reelStrip = newStrip;
	}
	
	public virtual void CreateReel(MegaLuckySlot3SubView parentSubView, GameObject symbolPrefab, List<string> indexedSymbols, int totalVisibleSymbols, int reelIndex, float symbolHeight, string[] AvailableSpinningSymbols, int[] visibleSymbolIndices = null, ReelStrip reelstrip = null, float yOffset = 0)
	{
		if(symbolPrefab == null)
		{
			PSLog.LogError("Symbol Prefab is null and won't be able to instantiate.  [ParentSubView: "+parentSubView + " ParentSubviewName: " + parentSubView.GameID, true, false);
		}
		this.parentSubView = parentSubView;
		this.symbolHeight = symbolHeight;
		// Reels start below the mask's lower edge, so with symbolHeight 100 this is -253.
		lowerWrapTrigger = -(symbolHeight*2f) - 53; // 53 = bottom edge of mask
		// Two extra rows beyond the visible ones give a hidden buffer that is re-skinned while off
		// screen. With 3 visible symbols of height 100, the loop length is 500.
		reelHeight = symbolHeight*(totalVisibleSymbols+2);
		
		this.AvailableSpinningSymbols = AvailableSpinningSymbols;
		this.totalVisibleSymbols = totalVisibleSymbols;
		
		this.reelIndex = reelIndex;
		
		// set up reelstrip if we have one
		reelStrip = reelstrip;
		
		YOffset = yOffset;
		
		// The queue must hold exactly totalVisibleSymbols+2 entries because one is dequeued per
		// controller below. A -1 entry means a fake symbol.
		Queue<int> symbolQueue = new Queue<int>();
		if(visibleSymbolIndices != null)
		{
			if(reelStrip != null)
			{
				reelStrip.InsertSymbols(visibleSymbolIndices.AsEnumerable());
				
				// The pointer is placed so the following fetches read the visible result together
				// with its padding rows from the strip.
				reelStrip.SetPointerLast(OffsetReelResultIndex);
				for(int i=0; i < totalVisibleSymbols + 2; i++)
				{
					symbolQueue.Enqueue(reelStrip.FetchNext());
				}
			}
			else
			{
				symbolQueue.Enqueue(-1);				// make an extra fake symbol for the very top of the reel
				// Controllers are built bottom-up (i=0 at y 0), so reversing the indices puts the
				// last visible index at the bottom.
				foreach(int symbolIndex in visibleSymbolIndices.AsEnumerable().Reverse())
				{
					symbolQueue.Enqueue(symbolIndex);
				}
				symbolQueue.Enqueue(-1);				// make an extra fake symbol for the very bottom of the reel
			}
		}
		else
		{
			// fill the queue with fake symbols
			for(int i=0; i<totalVisibleSymbols+2; i++)
			{
				symbolQueue.Enqueue( -1);
			}
		}
		
		// Slots stay null if instantiation or GetComponent fails. Later loops do not check for
		// null.
		symbolControllers = new MegaLuckySlotSymbolController[totalVisibleSymbols + 2];
		for(int i=0; i< totalVisibleSymbols+2; i++)
		{
			GameObject symbolObject = parentSubView.InstantiateAndAnchorPrefab(symbolPrefab, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
			if(symbolObject != null)
			{
				symbolObject.transform.parent = transform;
				// Spacing of symbolHeight from y 0 upward must match reelHeight, or the wrap in
				// the spin loops would leave gaps or overlaps.
				symbolObject.transform.localPosition = new Vector3(0, i*symbolHeight, 0);
				symbolObject.transform.localScale = Vector3.one;
				// Names count down from the top, so the bottom object is
				// "symbol-(totalVisibleSymbols+2)".
				symbolObject.name = "symbol-" + (totalVisibleSymbols + 2 - i);
				
				symbolControllers[i] = symbolObject.GetComponent<MegaLuckySlotSymbolController>();
				if(symbolControllers[i] != null)
				{
					symbolControllers[i].Initialize(indexedSymbols, totalVisibleSymbols, 256f, 300f);
					
					int si = symbolQueue.Dequeue();
					if(si > -1)
					{
						// After the leading -1 is dequeued, real symbols receive Count-1 values
						// running down to 0. With 3 visible symbols these are 2, 1 and 0.
						symbolControllers[i].SetSymbol(si, symbolQueue.Count-1, reelIndex, false);
					}
					else
					{
						symbolControllers[i].SetFakeSymbol(ref AvailableSpinningSymbols);
					}
				}
				else
				{
					PSLog.LogWarning("Symbol gameobject didn't have the component SlotSymboldController. Check the prefab!");
				}
			}
		}
		
		CameraUtils.SetLayerRecursively(gameObject, 9);
		
		// reposition the reel so it's right outside the mask
		transform.localPosition = new Vector3(transform.localPosition.x, lowerWrapTrigger - (((totalVisibleSymbols+1)%2)*(symbolHeight/2)) + YOffset, transform.localPosition.z);
		OriginalZPos = transform.localPosition.z;
	}
	
	public void SetReelStripReadIndexStart(int val)
	{
		OffsetReelResultIndex = val;
	}
	
	public virtual void SkipIntro(float yOffset = 0)
	{
		PutSymbolsInFront();
	}
	
	public void SetSymbolsThatFinishInFrontOfReels(List<string> target)
	{
		SymbolsThatFinishInFrontOfReels = target;
	}
	
	public IEnumerator IntroAnimation(float yOffset = 0)
	{
		yield return null;
		// animate the reel to it's idle position
		transform.localPositionTo(0.65f, new Vector3(transform.localPosition.x, lowerWrapTrigger - (((totalVisibleSymbols+1)%2)*(symbolHeight/2)) + yOffset + YOffset, transform.localPosition.z));
		PutSymbolsInFront();
	}
	
	public GameObject getSymbolByLocation(int yVal)
	{
		GameObject symbol = null;
		// If several controllers share yVal, the last one wins. The result is null if none match.
		foreach(MegaLuckySlotSymbolController sc in symbolControllers)
		{
			if(sc.yPosition == yVal)
			{
				symbol = sc.gameObject;
			}
		}
		return symbol;
	}
	
	public GameObject getSymbolByIndex(int index)
	{
		GameObject symbol = null;
		foreach(MegaLuckySlotSymbolController sc in symbolControllers)
		{
			// Fake symbols can share an index, so only real-index controllers count.
			if(sc.currentSymbolIndex == index && sc.usingRealIndex == true)
			{
				symbol = sc.gameObject;
			}
		}
		return symbol;
	}
	
	public List<GameObject> getVisibleSymbols()
	{
		List<GameObject> result = new List<GameObject>();
		foreach(MegaLuckySlotSymbolController sc in symbolControllers)
		{
			if(sc.yPosition != -1)
			{
				result.Add(sc.gameObject);
			}
		}
		return result;
	}
	
	public void PrimeReel()
	{
		StartCoroutine(animateToDelta(85f, 0.25f));
	}
	
	public void Spin()
	{
		isSpinning = true;
		StartCoroutine(SpinReel(ReelSpeed));
	}
	
	public IEnumerator StopSpin(int[] visibleSymbolIndices)
	{
		// This waits in case StopSpin is called before Spin, and clearing normalSpinning ends the
		// SpinReel loop.
		while(!isSpinning)
		{
			yield return null;
		}
		normalSpinning = false;
		yield return StartCoroutine(FinishSpinToVisibleIndices(visibleSymbolIndices));
	}
	
	public virtual IEnumerator FinishSpinToVisibleIndices(int[] visibleSymbolIndices)
	{
		// Reversed so that the bottom visible result is dequeued first, because it is the first to
		// wrap in and travels lowest.
		Queue<int> symbolQueue = new Queue<int>(visibleSymbolIndices.AsEnumerable().Reverse());
		
		float dTime = Time.deltaTime;
		//slow reels down to certian spot
		SlotSymbolController markerSymbol = null;
		float fudgeDelta = 0;
		int symbolsPassedThreshold=0;
		
		while(true)
		{
			dTime = Time.deltaTime;
			// Capping the step keeps each frame's move small next to reelHeight. At 10 fps with
			// ReelSpeed 5000, a step is 166.7 rather than 500.
			dTime = (dTime > minimumTimestep) ? minimumTimestep : dTime; // protection from shortcuts due to big dTimes
			
			foreach(MegaLuckySlotSymbolController sc in symbolControllers)
			{
				float newY = sc.transform.localPosition.y - dTime * ReelSpeed;
				if(newY < -symbolHeight) // if it's off the bottom edge
				{
					newY += reelHeight; // wrap down
					
					// The first symbol to wrap after the stop request stays fake, so real results
					// only enter from the second wrap onward.
					if(symbolQueue.Count > 0 && symbolsPassedThreshold > 0)
					{
						// set the symbol to the next real symbol
						int si = symbolQueue.Dequeue();
						sc.SetSymbol(si, symbolQueue.Count, reelIndex, false); 
						
						if(null == markerSymbol)
						{
							// The first real symbol decides the stop. Once it reaches y <=
							// symbolHeight, the loop breaks.
							markerSymbol = sc; // when  he first real symbol hits the edge we want it to stop right there
						}
					}
					else
					{
						sc.SetFakeSymbol(ref AvailableSpinningSymbols);			// set the symbol to a fake symbol
					}
					
					symbolsPassedThreshold++;
				}
				sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
			}
			
			if(null != markerSymbol)
			{
				if(markerSymbol.transform.localPosition.y <= symbolHeight)
				{
					//get how far off that symbol is and then move to that place
					fudgeDelta = symbolHeight-markerSymbol.transform.localPosition.y;
					break;
				}
			}
			yield return null;
		}
		normalSpinning = false;
		// do an elastic jiggle to stop it
		yield return StartCoroutine(animateToDelta(fudgeDelta, 0.02f));
		// The amount is 5 to 9, since the int Random.Range excludes 10.
		yield return StartCoroutine(Jiggle(15, UnityEngine.Random.Range(5,10), 0.02f));
		
		foreach(MegaLuckySlotSymbolController sc in symbolControllers)
		{
			if(sc.yPosition != -1)
			{
				foreach(string Symbol in SymbolsThatFinishInFrontOfReels)
				{
					if(sc.GetActiveSymbol().name == Symbol)
					{
						// A z of -50 draws these symbols in front of the other reels. SpinReel
						// restores OriginalZPos.
						sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, -50);
					}
				}
			}
		}
		
		isSpinning = false;
		anticipationState = AnticipationState.NONE;
	}
	
	// jiggle the reel up and down, decrease amount on each iteration until it's back to place
	protected IEnumerator Jiggle(float delta, int amount, float speed)
	{
		float jiggleStartY = symbolControllers[0].transform.localPosition.y;
		yield return StartCoroutine(animateToDelta(delta, speed));
		
		float negative = -1;
		// Steps alternate in sign and shrink by 0.1*delta each time. With delta 15 and amount 5,
		// the moves are +15, -7.5, +6, -4.5, +3, -1.5, followed by a final move back to the start.
		for(float i=amount; i>0; i--)
		{
			yield return StartCoroutine(animateToDelta(negative * delta * (i*0.1f), speed));
			negative = -negative;
		}
		// The last move returns the reel to the height it had before the jiggle.
		yield return StartCoroutine(animateToDelta(jiggleStartY - symbolControllers[0].transform.localPosition.y, speed));
	}
	
	public virtual void PutSymbolsInFront()
	{
		foreach(MegaLuckySlotSymbolController sc in symbolControllers)
		{
			if(sc.yPosition != -1)
			{
				foreach(string Symbol in SymbolsThatFinishInFrontOfReels)
				{
					if(sc.GetActiveSymbol().name == Symbol)
					{
						sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, -50);
					}
				}
			}
		}
	}
	
	// over shoot a desired place then bounce back and stop.  
	protected virtual IEnumerator bounceToStop(float targetDelta, float overshoot, float bounceOutDuration, float bounceBackDuration)
	{
		// With targetDelta 100 and overshoot 0.25, the reel moves 25 and then 75, ending at the
		// target.
		float overshootDelta = targetDelta * overshoot; // if overshoot is 0.25 f we're going to go .25 further and then come .25 back for a total of 25% overshoot
		float returnDelta = targetDelta - overshootDelta;
		// Dividing by timeScale keeps the duration in real time. A timeScale of 0 gives an
		// infinite duration.
		yield return StartCoroutine(animateToDelta(overshootDelta, bounceOutDuration * (1.0f / Time.timeScale)));
		yield return StartCoroutine(animateToDelta(returnDelta, bounceBackDuration * (1.0f / Time.timeScale)));
	}
	
	// animate by a certian distance
	protected IEnumerator animateToDelta(float targetDelta, float duration)
	{
		// Every delta is measured from the positions captured here, so nested calls chain their
		// moves.
		setStartY();
		float timeElapsed = 0f;
		float dTime = Time.deltaTime;
		// If the duration is 0 or less, the loop is skipped and the final snap moves straight to
		// the target.
		while(timeElapsed < duration)
		{
			dTime = Time.deltaTime;
			float percent = (timeElapsed/duration < 1) ? timeElapsed/duration : 1;
			foreach(MegaLuckySlotSymbolController sc in symbolControllers)
			{
				sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, Mathf.SmoothStep(sc.startY, sc.startY + targetDelta, percent), sc.transform.localPosition.z);
			}
			timeElapsed += dTime;
			yield return null;
		}
		// The snap lands exactly on startY+targetDelta, because SmoothStep stops one frame short
		// of percent 1.
		foreach(MegaLuckySlotSymbolController sc in symbolControllers)
		{
			sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.startY + targetDelta, sc.transform.localPosition.z);
		}
	}
	
	private void setStartY()
	{
		foreach(MegaLuckySlotSymbolController sc in symbolControllers)
		{
			sc.startY = sc.transform.localPosition.y;
		}
	}
	
	public virtual IEnumerator SpinReel(float spinSpeed)
	{
		normalSpinning = true;
		float dTime = Time.deltaTime;
		
		//reset the strip if we have one
		foreach(MegaLuckySlotSymbolController sc in symbolControllers)
		{
			// Undoes the forward z that PutSymbolsInFront or the stop applied.
			sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, sc.transform.localPosition.y, OriginalZPos);
		}
		
		if(reelStrip != null)
		{
			reelStrip.Reset();
			reelStrip.SetPointerRandom();
		}
		
		while(normalSpinning)
		{
			dTime = Time.deltaTime;
			dTime = (dTime > minimumTimestep) ? minimumTimestep : dTime; // protection from shortcuts due to big dTimes
			//move all symbols
			
			foreach(MegaLuckySlotSymbolController sc in symbolControllers)
			{
				float newY = sc.transform.localPosition.y - dTime * spinSpeed;
				if(newY < -symbolHeight) // if it's off the bottom edge
				{
					newY += reelHeight; // wrap down					
					
					if(reelStrip != null)
					{
						int symbol = reelStrip.FetchNext();
						// A position of -1 marks symbols that came from the strip during the spin,
						// as opposed to final result slots.
						sc.SetSymbol(symbol, -1, -1, false); 
					}
					else
					{
						sc.SetFakeSymbol(ref AvailableSpinningSymbols);			// set the symbol to a fake symbol
					}
				}
				sc.transform.localPosition = new Vector3(sc.transform.localPosition.x, newY, sc.transform.localPosition.z);
			}
			yield return null;
		}
	}
}
