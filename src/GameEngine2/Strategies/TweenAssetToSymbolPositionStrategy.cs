/*
 * Moves tween objects onto slot symbols named by the reveal outcome or by string parameters. An
 * AReelAndSymbolIndicesGetter, which by default returns every overlay position of the first wild
 * feature, turns the outcome into (reel, row + 1) pairs. TweenToReelAndSymbolIndex maps each pair
 * to a symbol on ReelSet, and TweenToSymbol moves there along a line, along a Bezier arc or
 * instantly, and can then run the swap and animate cue-point strategies. Group tweens activate
 * pooled children of TweenObjectsParent and start one coroutine per target. They then poll the
 * shared tweensRemainingInGroup counter until every tween has decremented it, and finally
 * deactivate the children.
 */
using System.Collections;
using GameEngine2.ModelStrategies;
using UnityEngine;
using System.Collections.Generic;
using System;


namespace GameEngine2.Strategies
{
	public class TweenAssetToSymbolPositionStrategy : TweenAssetPositionStrategy
	{
		/// <summary>
		/// Once result passes its checks, this getter ignores startingSymbol and reads the reveal
		/// outcome model again from the game manager. It returns every overlay position in reel
		/// order. For example, [[0], [], [1, 2]] gives (0,1), (2,2), (2,3).
		/// </summary>
		public class DefaultReelAndSymbolIndicesGetter : AReelAndSymbolIndicesGetter
		{
			public DefaultReelAndSymbolIndicesGetter() : base()
			{
			}
			#region implemented abstract members of AReelAndSymbolIndicesGetter

			public override List<Vector2> GetReelAndSymbolIndices (ASlotSymbolStrategy startingSymbol,
			                                                       RevealOutcomesModelStrategy result)
			{
				List<Vector2> indices = new List<Vector2> ();
				if ((result != null) && (result.PossibleWildFeature != null) && (result.PossibleWildFeature.Length > 0)) {
					RevealOutcomesModelStrategy rOutcome = GE2GameManager	
												.GetInstance ()
												.GameModel
												.ComponentModel
												.getModel<RevealOutcomesModelStrategy> ();

					//We currently assume reveal outcome result has one overlay
					int[][] array = rOutcome.PossibleWildFeature [0].PerReelRowIndicesForOverlay;
					if (rOutcome.PossibleWildFeature [0].PerReelRowIndicesForOverlay != null) {
						for (int i = 0; i < array.Length; i++) {
							for (int j = 0; j < array [i].Length; j++) {
								int symbolIndex = array [i] [j] + 1;
								indices.Add (new Vector2 (i, symbolIndex));
							}
						}
					}
				} 
				return indices;
			}

			#endregion
		}
		
		/// <summary>
		/// Children of TweenObjectsParent activated for the current group; the list is emptied
		/// again when the group is deactivated.
		/// </summary>
		protected List<GameObject> tweenObjects;
		/// <summary>
		/// Shared countdown for a group. The group helper sets it to the number of targets, and
		/// each TweenToSymbol run decrements it at its end while it is above zero.
		/// </summary>
		protected int               tweensRemainingInGroup;
		
		/// <summary>
		/// Backs the ReelAndSymbolIndicesGetter property and can be replaced to change which
		/// positions are visited.
		/// </summary>
		public        AReelAndSymbolIndicesGetter reelAndSymbolIndicesGetter = new DefaultReelAndSymbolIndicesGetter();
		protected     string                      cuePointSymbolAnimationName = string.Empty;
		/// <summary>
		/// Only the exact, case-sensitive value "Bezier" selects the arc path; any other value
		/// tweens in a straight line.
		/// </summary>
		protected     string                      tweenType                   = "Linear";
		/// <summary>
		/// Lower bound of the random lift added to the Bezier control point, together with
		/// BezierHeightMax.
		/// </summary>
		protected     int                         bezierHeightMin             = 35;
		protected     int                         bezierHeightMax             = 75;
		/// <summary>
		/// When true, TweenToSymbol waits for the cue point strategies before it counts its tween
		/// as finished.
		/// </summary>
		protected     bool                        waitForSwapSymbolStrategy   = true;
		
		public TweenAssetToSymbolPositionStrategy() : base()
		{
		}
		
		#region Properties
		public AReelSetStrategy ReelSet { get; set; }
		
		public ASwapSymbolStrategy SwapSymbolStrategy { get; set; }
		
		public AnimateSymbolSubStrategy AnimateSymbolStrategy { get; set; }
		
		public GameObject TweenObjectsParent { get; set; }
		
		public AReelAndSymbolIndicesGetter ReelAndSymbolIndicesGetter
		{ 
		    get{ return reelAndSymbolIndicesGetter; }
		    set{ reelAndSymbolIndicesGetter = value; }
		}
		
		public string CuePointSymbolAnimationName
		{ 
		    get{ return cuePointSymbolAnimationName; }
		    set{ cuePointSymbolAnimationName = value; }
		}
		
		public string TweenType
		{ 
		    get{ return tweenType; }
		    set{ tweenType = value; }
		}
		
		public int BezierHeightMin
		{ 
		    get{ return bezierHeightMin; }
		    set{ bezierHeightMin = value; }
		}
		
		public int BezierHeightMax
		{ 
		    get{ return bezierHeightMax; }
		    set{ bezierHeightMax = value; }
		}
		
		public bool WaitForSwapSymbolStrategy
		{ 
		    get{ return waitForSwapSymbolStrategy; }
		    set{ waitForSwapSymbolStrategy = value; }
		}
		#endregion
		
		#region Helper
		/// <summary>
		/// When activating, it takes the first count children in order, enables them and places
		/// them at the symbol's LocalPosition. A count of zero activates none. When deactivating,
		/// it disables the children in tweenObjects and empties the list, so it needs an earlier
		/// activation.
		/// </summary>
		protected void ActivateTweenGroupObjects( ASlotSymbolStrategy symbol, bool active, int count )
		{
			if ( active )
			{
				// When there are too few children the method leaves tweenObjects empty and
				// returns, and the group helper then stops.
				if ( TweenObjectsParent.transform.childCount < count )
				{
					PSLog.LogError( "[ActivateTweenGroupObjects] " + TweenObjectsParent.name + " doesn't have enough children to activate within group.", true, false );
					tweenObjects = new List<GameObject>();
					return;
				}
				
				tweenObjects = new List<GameObject>();
				foreach( Transform child in TweenObjectsParent.transform )
				{
					if ( tweenObjects.Count == count )
					{
						break;
					}
					
					child.gameObject.SetActive( active );
					if ( symbol != null )
					{
						// A null symbol leaves each child at its current position.
						child.localPosition = symbol.LocalPosition;
					}
					tweenObjects.Add( child.gameObject );
				}
			}
			else
			{
				tweenObjects.ForEach( delegate( GameObject o ){
					o.SetActive( active );
				});
				tweenObjects.Clear();
			}
		}
		
		/// <summary>
		/// Only symbols with a ReelIndex above -1 can match. reelIndex is used directly as an index
		/// into ReelSet, so it must lie within the reel count.
		/// </summary>
		protected ASlotSymbolStrategy SlotReelSymbolAtPosition( int reelIndex, string symbolName )
		{
			if ( symbolName == string.Empty )
			{
				PSLog.LogError( "[SlotReelSymbolPostion] Symbol Name does not exist.", true, false );
				return null;
			}
			
			ASlotReelStrategy slotReel = ReelSet.SlotReelStrategies[ reelIndex ];
			foreach ( ASlotSymbolStrategy slotSymbol in slotReel.SlotSymbolStrategies )
			{
				//Currently on assumes visible symbols are displayed
				if ( slotSymbol.CurrentSymbolName == symbolName && IsSymbolVisibleOnReelSet( slotSymbol ) )
				{
					return slotSymbol;
				}
			}
			
			return null;
		}
		
		protected IEnumerator TweenToReelAndSymbolIndex( GameObject tweenObject, 
		                                                 Vector2 reelAndSymbolIndex,
		                                                 string rowColumnPositionOnly = "",
		                                                 bool triggerCuePointOnComplete = false )
		{
			ASlotReelStrategy reel = ReelSet.SlotReelStrategies[ ( int ) reelAndSymbolIndex.x ];
			// The pair's y is used directly as an index into the reel's symbol list, so a getter's
			// row + 1 value selects list entry row + 1.
			ASlotSymbolStrategy symbol = reel.SlotSymbolStrategies[ ( int ) reelAndSymbolIndex.y ];
			yield return StartCoroutine( TweenToSymbol( tweenObject, symbol, rowColumnPositionOnly, triggerCuePointOnComplete ) );
		}
		
		protected IEnumerator TweenToSymbol( GameObject tweenObject,
		                                     ASlotSymbolStrategy symbol,
		                                     string rowColumnPositionOnly = "",
		                                     bool triggerCuePointOnComplete = false )
		{
			// "row" keeps the moving tweenObject's x and "column" keeps its y.
			bool useRowOnly = rowColumnPositionOnly.CompareTo( "row" ) == 0 || rowColumnPositionOnly.CompareTo( "Row" ) == 0 ? true : false;
			// The comparisons are case-sensitive, so only "row"/"Row" and "column"/"Column" are
			// recognised. For example, "row" with the object at x 5 and the symbol at (40, 80)
			// targets (5, 80).
			bool useColumnOnly = rowColumnPositionOnly.CompareTo( "column" ) == 0 || rowColumnPositionOnly.CompareTo( "Column" ) == 0 ? true : false;
			
			Vector3 toPosition = Vector3.zero;
			if ( useColumnOnly || useRowOnly )
			{
				toPosition = new Vector3( useRowOnly ? tweenObject.transform.localPosition.x : 
											symbol.SlotSymbolObject.transform.localPosition.x, 
				                          useColumnOnly ? tweenObject.transform.localPosition.y : 
											symbol.SlotSymbolObject.transform.localPosition.y, 
				                          tweenObject.transform.localPosition.z );
			}
			else
			{
				toPosition = new Vector3( symbol.SlotSymbolObject.transform.localPosition.x, 
				                          symbol.SlotSymbolObject.transform.localPosition.y, 
				                          tweenObject.transform.localPosition.z );
			}
			
			if ( Duration > 0 )
			{
				// The Bezier path aims at the symbol's world position, so the row and column
				// restrictions do not apply to it.
				if ( TweenType.CompareTo( "Bezier" ) == 0 )
				{
					Vector3 middle = tweenObject.transform.position + ( symbol.SlotSymbolObject.transform.position - tweenObject.transform.position ) / 2.0f ;
					// The control point is the world-space midpoint lifted by a random amount. For
					// example, with the object at y 0, the symbol at y 100, min 35 and max 75, the
					// midpoint y is 50 and the lift lies between 35 and 175.
					middle += Vector3.up * UnityEngine.Random.Range( BezierHeightMin, symbol.SlotSymbolObject.transform.position.y + BezierHeightMax );
					
					yield return StartCoroutine( BezierCurve.BezierAnimation( tweenObject, Duration, symbol.SlotSymbolObject.transform.position, middle, middle, GoEaseLinear.EaseNone ) );
				 }
				else
				{
					yield return StartCoroutine( tweenObject.transform.localPositionTo( Duration, toPosition ).waitForCompletion() );
				}
			}
			else
			{
				tweenObject.transform.localPosition = toPosition;
			}
			
			if ( triggerCuePointOnComplete )
			{
				// When waiting, the cue point work delays the decrement below. Otherwise it runs
				// alongside and the tween counts as finished at once.
				if ( WaitForSwapSymbolStrategy )
				{
					yield return StartCoroutine( PlayCuePointStrategy( symbol ) );
				}
				else
				{
					StartCoroutine( PlayCuePointStrategy( symbol ) );
				}
			}
			
			if ( tweensRemainingInGroup > 0 )
			{
				// Runs for single-object tweens as well, so it also lowers any group countdown
				// that is above zero.
				tweensRemainingInGroup--;
			}
		}
		
		protected IEnumerator PlayCuePointStrategy( ASlotSymbolStrategy symbol )
		{
			//Handle swap symbol asset
			if ( SwapSymbolStrategy != null )
			{
				// The swap is awaited before animating, so Animate uses the symbol's name after
				// the swap.
				yield return StartCoroutine( SwapSymbolStrategy.SwapSymbolAsset( symbol, true ) );
			}
			//Handle animate symbol
			if ( AnimateSymbolStrategy != null )
			{
				AnimateSymbolStrategy.Init( symbol );
				AnimateSymbolStrategy.Animate( symbol.CurrentSymbolName, cuePointSymbolAnimationName );
			}
			yield return null;
		}

        protected bool IsSymbolVisibleOnReelSet(ASlotSymbolStrategy symbol)
        {
            // A symbol counts as visible when it has a reel index, meaning its ReelIndex is above
            // -1.
            return symbol.ReelIndex > -1;
        }
		#endregion
		
		/// <summary>
		/// Assumed order of parameters:
		/// 0 = reel index
		/// 1 = symbol name
		/// 2 = trigger cue point on complete
		/// 3 = row or column position only
		/// </summary>
		public IEnumerator TweenToSymbolPositionOnReel( string[] param )
		{
			// The parameters are parsed after the reference checks. int.Parse and bool.Parse throw
			// on malformed text, and bool.Parse accepts "true" or "false" in any letter case.
			if ( TweenObject == null )
			{
				PSLog.LogError( "[TweenToSymbolPosition] Tween Object has no reference", true, false );
				yield break;
			}
			
			if ( ReelSet == null  )
			{
				PSLog.LogError( "[TweenToSymbolPosition] Reel Set has no reference", true, false );
				yield break;
			}
			
			//Assume only one reel index
			int reelIndex = 0;
			if ( param.Length > 0 )
			{
				reelIndex = int.Parse( param[ 0 ] );
			}
			
			string symbolNameStr = string.Empty;
			if ( param.Length > 1 )
			{
				symbolNameStr = param[ 1 ];
			}
			
			bool hasCuePoints = false;
			if ( param.Length > 2 )
			{
				hasCuePoints = bool.Parse( param[ 2 ] );
			}
			
			string rowColPositionOnly = string.Empty;
			if ( param.Length > 3 )
			{
				rowColPositionOnly = param[ 3 ];
			}
			
			// Returns null for an empty name or when no visible symbol on that reel matches.
			ASlotSymbolStrategy symbol = SlotReelSymbolAtPosition( reelIndex, symbolNameStr );
			yield return StartCoroutine( TweenToSymbol( TweenObject, symbol, rowColPositionOnly, hasCuePoints ) );
		}
		
		//@override
		public override IEnumerator PlayToRevealOutcomePosition( string[] param )
		{
			if ( TweenObject == null )
			{
				PSLog.LogError( "[PlayToRevealOutcomePosition] Tween Object has no reference", true, false );
				yield break;
			}
			
			RevealOutcomesModelStrategy result = GetRevealOutcomeResult();
			if ( result == null )
			{
				PSLog.LogError( "[PlayToRevealOutcomePosition] Reveal Outcome Result does not exist.", true, false );
				yield break;
			}
			
			// No starting symbol is passed, so the configured getter has to work without one, as
			// the default getter does.
			List<Vector2> symbolIndicies = ReelAndSymbolIndicesGetter.GetReelAndSymbolIndices( null, result );
			if ( symbolIndicies == null )
			{
				PSLog.LogError( "[PlayToRevealOutcomePosition] Unabled to retreieve symbol positions from Reveal Outcome Result.", true, false );
				yield break;
			}
			
			// Defaults to "single" when no mode is given.
			string indexStr = "single";
			if ( param.Length > 0 )
			{
				indexStr = param[ 0 ];
			}
			
			bool hasCuePoints = false;
			if ( param.Length > 1 )
			{
				hasCuePoints = bool.Parse( param[ 1 ] );
			}
			
			string rowColPositionOnly = string.Empty;
			if ( param.Length > 2 )
			{
				rowColPositionOnly = param[ 2 ];
			}
			
			// "all" visits every position one after another. Any other value visits only the
			// first, if there is one.
			int length = indexStr.CompareTo( "all" ) == 0 ? symbolIndicies.Count : Math.Min( 1, symbolIndicies.Count ) ;
			// For example, three positions with "all" run three tweens one after another, "single"
			// runs one, and an empty list runs none.
			for ( int i = 0; i < length; i ++ )
			{
				yield return StartCoroutine( TweenToReelAndSymbolIndex( TweenObject, symbolIndicies[ i ], rowColPositionOnly, hasCuePoints ) );
			}
		}
		
		//Tween Objects from symbol position to reveal outcome position
		public IEnumerator TweenGroupFromSymbolPositionToRevealOutcomes( string[] param )
		{
			// Continues when either target exists. When both are set, TweenObject takes priority
			// below.
			if ( TweenObjectsParent == null && TweenObject == null )
			{
				PSLog.LogError( "[TweenGroupFromSymbolPositionToRevealOutcomes] TweenObjectsParent has no reference.", true, false );
				yield break;
			}
			
			RevealOutcomesModelStrategy result = GetRevealOutcomeResult();
			if ( result == null )
			{
				PSLog.LogError( "[TweenGroupFromSymbolPositionToRevealOutcomes] Reveal Outcome Result does not exist.", true, false );
				yield break;
			}
			
			//Assume only one reel index
			int reelIndex = 0;
			if ( param.Length > 0 )
			{
				reelIndex = int.Parse( param[ 0 ] );
			}
			
			string symbolNameStr = string.Empty;
			if ( param.Length > 1 )
			{
				symbolNameStr = param[ 1 ];
			}
			
			bool hasCuePoints = false;
			if ( param.Length > 2 )
			{
				hasCuePoints = bool.Parse( param[ 2 ] );
			}
			
			string rowColPositionOnly = string.Empty;
			if ( param.Length > 3 )
			{
				rowColPositionOnly = param[ 3 ];
			}
			
			// The named symbol is both the starting point handed to the getter and the place where
			// the tween objects start.
			ASlotSymbolStrategy symbol = SlotReelSymbolAtPosition( reelIndex, symbolNameStr );
			List<Vector2> symbolIndicies = ReelAndSymbolIndicesGetter.GetReelAndSymbolIndices( symbol, result );
			if ( symbolIndicies == null )
			{
				PSLog.LogError( "[TweenGroupFromSymbolPositionToRevealOutcomes] Unabled to retreieve symbol positions from Reveal Outcome Result.", true, false );
				yield break;
			}
			
			//Tween Objects
			Func<ASlotSymbolStrategy, List<Vector2>, string, bool, IEnumerator> TweenFunc = TweenGroupFromSymbolPositionToRevealOutcomesHelper;
			if ( TweenObject != null )
			{
				TweenFunc = TweenObjectFromSymbolPositionToRevealOutcomeHelper;
			}
			
			// Waits for the chosen helper to finish, so the caller resumes only after every
			// position has been visited.
			yield return StartCoroutine( TweenFunc( symbol, symbolIndicies, rowColPositionOnly, hasCuePoints ) );
			yield return null;
		}
		
		protected IEnumerator TweenGroupFromSymbolPositionToRevealOutcomesHelper( ASlotSymbolStrategy symbol,
		                                                                         List<Vector2> symbolIndicies, 
		                                                                         string rowColPositionOnly,
		                                                                         bool hasCuePoints )
		{
			// If too few children were available, tweenObjects is empty and the helper stops
			// before any tween starts.
			ActivateTweenGroupObjects( symbol, true, symbolIndicies.Count );
			if ( tweenObjects.Count < symbolIndicies.Count )
			{
				yield break;
			}
			// The counter is set before the coroutines start, and each of them decrements it when
			// it ends. Because all tweens run at the same time, the loop below polls once per
			// frame until the counter reaches zero.
			tweensRemainingInGroup = symbolIndicies.Count;
			for ( int i = 0; i < symbolIndicies.Count; i ++ )
			{
				StartCoroutine( TweenToReelAndSymbolIndex( tweenObjects[ i ], symbolIndicies[ i ], rowColPositionOnly, hasCuePoints ) );
			}
			
			while ( tweensRemainingInGroup > 0 )
			{
				yield return null;
			}
			
			// Hides the pooled children only after every tween, and any awaited cue point work,
			// has finished.
			ActivateTweenGroupObjects( symbol, false, symbolIndicies.Count );
			yield return null;
		}
		
		protected IEnumerator TweenObjectFromSymbolPositionToRevealOutcomeHelper( ASlotSymbolStrategy symbol,
		                                                                          List<Vector2> symbolIndicies,
			                                                                      string rowColPositionOnly,
			                                                                      bool hasCuePoints )
		{
			// The single object starts at the symbol's local position, visits each target in order
			// and waits for each tween, then is hidden.
			TweenObject.transform.localPosition = symbol.LocalPosition;
			TweenObject.SetActive( true );
			for ( int i = 0; i < symbolIndicies.Count; i ++ )
			{
				yield return StartCoroutine( TweenToReelAndSymbolIndex( TweenObject, symbolIndicies[ i ], rowColPositionOnly, hasCuePoints ) );
			}
			
			TweenObject.SetActive( false );
			yield return null;
		}
	}
}
