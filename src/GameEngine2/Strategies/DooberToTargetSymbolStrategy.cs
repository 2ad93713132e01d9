/*
 * Sends a child "doober" object from each matching symbol across to a target object. Play scans
 * every reel for placed symbols whose current name equals SymbolNameToDoober. For each match it
 * activates the named child, waits StartDelay, and starts a move toward the target's world
 * position. After the last move has started it waits Duration, then hides all moved children and
 * puts them back at local zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine2.Strategies
{
	public class DooberToTargetSymbolStrategy : AViewStrategy
	{
		/// <summary>
		/// Name of the child searched for under the symbol's object. It can be changed through
		/// DooberChildName.
		/// </summary>
		protected string dooberName = "Doober";
		public GameObject targetObj;		
		public AGameObjectGettor objGettor;
		/// <summary>
		/// Reused across calls, and cleared at the start of each Play.
		/// </summary>
		protected List<GameObject> dooberingObjects = new List<GameObject>();
		protected float delay;

		public DooberToTargetSymbolStrategy()
		{
		}
		
		public AReelSetStrategy ReelSet { get; set; }
		public string SymbolNameToDoober { get; set; }
		public string DooberChildName
		{
			get
			{
				return dooberName;
			}
			set
			{
				dooberName = value;
			}
		}
		public GameObject TargetObj
		{
			get
			{
				return targetObj;
			}
			set
			{
				targetObj = value;
			}
		}
		public AGameObjectGettor ObjectGettorStrategy
		{
			get
			{
				return objGettor;
			}
			set
			{
				objGettor = value;
			}
		}
		public float Duration { get; set; }
		public float StartDelay
		{
			get
			{
				return delay;
			}
			set
			{
				delay = value;
			}
		}
		
		public IEnumerator Play()
		{
			dooberingObjects.Clear();
			// Requires ReelSet to be set.
			foreach(ASlotReelStrategy reel in ReelSet.SlotReelStrategies)
			{
				foreach(ASlotSymbolStrategy symbol in reel.SlotSymbolStrategies)
				{
					if(symbol.RowIndex > -1 && symbol.CurrentSymbolName == SymbolNameToDoober)
					{
                        GameObject target = targetObj;
						// When a gettor is set it overrides targetObj, and it is asked again for
						// every matching symbol.
						if(objGettor != null)
						{
							target = objGettor.GetGameObject();
						}
						if(target == null)
						{
							PSLog.LogError("Null Target", true, false);
							continue;
						}
						// Indexing SymbolDictionary requires an entry for SymbolNameToDoober on
						// every matching symbol.
						Transform doober = symbol.SymbolDictionary[SymbolNameToDoober].transform.Find(dooberName);
                        if (doober != null)
						{
							doober.gameObject.SetActive(true);
							// The delay is awaited per match, so the delays add up. With three
							// matches and StartDelay 0.2, the last move begins 0.6 seconds after
							// the first.
							yield return new WaitForSeconds(StartDelay);
							doober.positionTo(Duration, target.transform.position, false);
							dooberingObjects.Add(doober.gameObject);
						}
                        else
						{
                            PSLog.LogError("Symbol [" + symbol.CurrentSymbolName + "] does not containg a doober object.", true, false);
							continue;
						}
					}
				}
			}
			// Only the Duration after the last start is awaited. Children that started earlier
			// have had longer than Duration by then.
			if(dooberingObjects.Count > 0)
			{
				yield return new WaitForSeconds (Duration);
				dooberingObjects.ForEach (delegate(GameObject go) {
					go.SetActive(false);
					go.transform.localPosition = Vector3.zero;
				});
			}
		}
	}
}
