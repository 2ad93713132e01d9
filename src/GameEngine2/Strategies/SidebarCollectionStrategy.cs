/*
 * Slides UI objects, grouped in four edge lists, off screen and back. RefreshList turns list
 * membership into HideList, a unit direction per object that is summed when an object is on two
 * edges. It also records each object's first-seen local position in ShowList. Hide moves objects
 * by direction times Magnitude and Show tweens them back to the recorded spot. Both skip objects
 * with a locked TagComponent tag and defer to a SidebarCollectionOverrideComponent when one is
 * attached. Init must run first: it creates the lock list and missing bar lists and registers for
 * ADD_TO_SIDEBAR_COLLECTION and LEAVE_GAME.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	public class SidebarCollectionStrategy : ASidebarCollectionStrategy
	{
		private List<GameObject> topBar;
		private List<GameObject> leftBar;
		private List<GameObject> rightBar;
		private List<GameObject> bottomBar;
		
		/// <summary>
		/// Seconds per slide, and the final wait at the end of each show and hide.
		/// </summary>
		private float timing = 0.25f;
		/// <summary>
		/// Distance in local units applied to each hide direction, e.g. a left-bar object moves by
		/// (-850, 0, 0).
		/// </summary>
		private float magnitude = 850.00f;
		
		public SidebarCollectionStrategy()
		{
		}

		protected void Handle_ADD_TO_SIDEBAR_COLLECTION(object eventData)
		{
			// Any other payload, null included, is only reported as an error and adds nothing.
			if(eventData is Dictionary<GameObject, eBarTypes>)
			{
				Dictionary<GameObject, eBarTypes> collectionTable = eventData as Dictionary<GameObject, eBarTypes>;
				
				foreach(KeyValuePair<GameObject, eBarTypes> kvp in collectionTable)
				{
					AddObjectToList(kvp.Key, kvp.Value);
				}
				
				RefreshList ();
			}
			else
			{
				System.Diagnostics.Trace.TraceError("Event ADD_TO_SIDEBAR_COLLECTION Requires eventData in the form of a Dictionary<GameObject, eBarTypes>");
			}
		}
		
		protected void Handle_LEAVE_GAME(object eventData)
		{
			StartCoroutine(Hide());
		}
		
		/// <summary>
		/// An object is added at most once per bar but may sit in several. An eBarTypes value
		/// outside the four cases is ignored.
		/// </summary>
		protected void AddObjectToList(GameObject go, eBarTypes type)
		{
			switch (type) 
			{
				case eBarTypes.eTopBar:
					if (!TopBar.Contains (go)) 
					{
						TopBar.Add(go);
					}
				break;
				
				case eBarTypes.eLeftBar:
					if (!LeftBar.Contains (go)) 
					{
						LeftBar.Add(go);
					}
				break;

				case eBarTypes.eRightBar:
					if (!RightBar.Contains (go)) 
					{
						RightBar.Add(go);
					}
				break;

				case eBarTypes.eBottomBar:
					if (!BottomBar.Contains (go)) 
					{
						BottomBar.Add(go);
					}
				break;
			}
		}
		
		protected void RefreshList()
		{
			// Only HideList is rebuilt, and ShowList keeps its earlier entries. An object in both
			// TopBar and LeftBar ends up with direction (-1, 1, 0).
			HideList.Clear();
			
			foreach (GameObject v in TopBar)
				HideList.Add(v, new Vector3(0.00f,  1.00f, 0.00f));
			
			foreach (GameObject v in LeftBar)
			{
				if (!HideList.ContainsKey(v))
					HideList.Add(v, new Vector3(-1.00f, 0.00f, 0.00f));
				else
					HideList[v] += new Vector3(-1.00f, 0.00f, 0.00f);
			}
			
			foreach (GameObject v in RightBar)
			{
				if (!HideList.ContainsKey(v))
					HideList.Add(v, new Vector3( 1.00f, 0.00f, 0.00f));
				else
					HideList[v] += new Vector3(1.00f, 0.00f, 0.00f);
			}
			
			foreach (GameObject v in BottomBar)
			{
				if (!HideList.ContainsKey(v))
					HideList.Add(v, new Vector3(0.00f, -1.00f, 0.00f));
				else
					HideList[v] += new Vector3(0.00f, -1.00f, 0.00f);
			}
			
			foreach(KeyValuePair<GameObject, Vector3> kvp in HideList)
			{
				if (!ShowList.ContainsKey(kvp.Key))
				{
					// The position is read at the first refresh that sees the object, so
					// refreshing while it is hidden would record the hidden spot as home.
					ShowList.Add(kvp.Key, kvp.Key.transform.localPosition);
				}
			}
		}

		#region Properties
		public override List<GameObject> TopBar
		{
			get
			{
				return(topBar);
			}
			
			set
			{
				topBar = value;
			}
		}
		
		public override List<GameObject> LeftBar
		{
			get
			{
				return(leftBar);
			}
			
			set
			{
				leftBar = value;
			}
		}
		
		public override List<GameObject> RightBar
		{
			get
			{
				return(rightBar);
			}
			
			set
			{
				rightBar = value;
			}
		}
		
		public override List<GameObject> BottomBar
		{
			get
			{
				return(bottomBar);
			}

			set
			{
				bottomBar = value;
			}
		}
		
		public override float Timing
		{
			get
			{
				return(timing);
			}
			
			set
			{
				timing = value;
			}
		}
		
		public override float Magnitude
		{
			get
			{
				return(magnitude);
			}
			
			set
			{
				magnitude = value;
			}
		}
		#endregion		

		public override IEnumerator Init ()
		{
			// Replaces any earlier list, so a second Init clears all locks.
			LockedObjects = new List<string>();
			
			if(TopBar == null) { TopBar = new List<GameObject>(); }
			if(LeftBar == null) { LeftBar = new List<GameObject>(); }
			if(RightBar == null) { RightBar = new List<GameObject>(); }
			if(BottomBar == null) { BottomBar = new List<GameObject>(); }
			
			// Events are registered only after the lists exist, since the add handler writes into
			// them.
			RefreshList();
			
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.ADD_TO_SIDEBAR_COLLECTION, Handle_ADD_TO_SIDEBAR_COLLECTION);
			GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.LEAVE_GAME, Handle_LEAVE_GAME);
			
			yield return null;
		}
		
		public void OnDestroy()
		{
			if(!GE2GameManager.isApplicationQuitting)
				GE2GameManager.GetInstance().Events.UnRegisterAll(this);
		}
		
		public override IEnumerator Show ()
		{
			foreach (KeyValuePair<GameObject, Vector3> ele in ShowList)
			{
				// Destroyed objects compare equal to null in Unity and are skipped, but their
				// entries remain.
				if(ele.Key != null)
				{	
					TagComponent tag = ele.Key.GetComponent<TagComponent>();
					if((tag != null) && LockedObjects.Contains(tag.Tag))
					{
						continue;
					}					
					SidebarCollectionOverrideComponent comp = ele.Key.GetComponent<SidebarCollectionOverrideComponent>();
					if(comp != null)
					{
						// The override's return value is ignored. An override without a show
						// method leaves the object untouched instead of tweening it.
						comp.Show ();
					} else {
						ele.Key.transform.localPositionTo(Timing, ele.Value);
					}
				}
			}
			
			// Tweens run side by side, and this single wait lets a caller that yields on Show
			// resume once they have had Timing seconds.
			yield return new WaitForSeconds(Timing);
		}
		/// <summary>
		/// Unlike Show, this ignores locks and returns without waiting. A tag listed twice starts
		/// the same move twice.
		/// </summary>
		public override void ForceShowByTag(string[] stringParams)
		{
			if(stringParams == null || stringParams.Length == 0)
			{
				return;
			}
			
			foreach (KeyValuePair<GameObject, Vector3> ele in ShowList)
			{
				if(ele.Key != null)
				{
					TagComponent tagComponent = ele.Key.GetComponent<TagComponent>();
					if(tagComponent != null)
					{
						foreach(string tag in stringParams) 
						{
							if(tag == tagComponent.Tag)
							{
								SidebarCollectionOverrideComponent comp = ele.Key.GetComponent<SidebarCollectionOverrideComponent>();
								if(comp != null)
								{
									comp.Show ();
								} else {
									ele.Key.transform.localPositionTo(Timing, ele.Value);
								}
							}
						}
					}
				}
			}
		
		}
		public override IEnumerator HideInstant ()
		{	
			// Timing is copied at the start, so changing it mid-wait has no effect on this call.
			float timeToProcess = Timing;
			foreach (KeyValuePair<GameObject, Vector3> ele in HideList)
			{
				if(ele.Key == null)
				{
					continue;
				}
				
				TagComponent tag = ele.Key.GetComponent<TagComponent>();
				if((tag != null) && LockedObjects.Contains(tag.Tag))
				{
					continue;
				}					
				
				SidebarCollectionOverrideComponent comp = ele.Key.GetComponent<SidebarCollectionOverrideComponent>();
				if(comp != null)
				{
					comp.Hide ();
				} else {
					// Moves instantly, and still waits
					// Timing seconds before ending.
					ele.Key.transform.localPosition += ele.Value * Magnitude;
				}
			}
			
			yield return new WaitForSeconds(timeToProcess);
		}	
		public override IEnumerator Hide ()
		{	
			float timeToProcess = Timing;
			foreach (KeyValuePair<GameObject, Vector3> ele in HideList)
			{
				if(ele.Key != null)
				{
					TagComponent tag = ele.Key.GetComponent<TagComponent>();
					if((tag != null) && LockedObjects.Contains(tag.Tag))
					{
						continue;
					}
					
					SidebarCollectionOverrideComponent comp = ele.Key.GetComponent<SidebarCollectionOverrideComponent>();
					if(comp != null)
					{
						comp.Hide ();
					} else {
						// At 0.01 s or less the object jumps instead of tweening: Timing 0 adds
						// (0, 850, 0) to a top-bar object at once.
						if (timeToProcess > 0.01f)
						{
							ele.Key.transform.localPositionTo(timeToProcess, ele.Value * Magnitude, true);
						}
						else
						{
							ele.Key.transform.localPosition += ele.Value * Magnitude;
						}
					}
					// stagger the timing a bit, good enough for now.
					yield return new WaitForSeconds(0.05f);	
				}
			}
			
			// Total time is 0.05 s per handled object plus the copied Timing, e.g. 10 objects with
			// 0.25 take about 0.75 s. Locked and destroyed objects add no stagger.
			yield return new WaitForSeconds(timeToProcess);
		}
		
		public override void LockItems(string[] stringParams)
		{
			foreach(string tag in stringParams)
			{
				// Duplicates are kept, and UnlockItems removes one copy per name, so a tag locked
				// twice needs two unlocks.
				LockedObjects.Add (tag);
			}
		}
		
		public override void UnlockItems(string[] stringParams)
		{		
			foreach(string tag in stringParams)
			{
				LockedObjects.Remove (tag);
			}
		}
		
		public override void UnlockAllItems()
		{
			LockedObjects.Clear ();
		}

		/// <summary>
		/// Needs both a tag and a location. The location is matched by case-insensitive substrings,
		/// so "TopLeft" adds the object to both TopBar and LeftBar. RefreshList runs even when
		/// nothing was added.
		/// </summary>
		public override IEnumerator AddTag (string[] stringParam)
		{
			string tag = string.Empty;
			if(stringParam.Length > 0)
			{
				tag = stringParam[0];
			}

			string location = string.Empty;
			if(stringParam.Length > 1)
			{
				location = stringParam[1];
			}
			
			if((tag != string.Empty) && (location != string.Empty))
			{
				GameObject go = TagComponent.GetObjectByTag(tag);
				if(go != null)
				{
					if(location.ToLower ().Contains("top"))
					{
						AddObjectToList(go, eBarTypes.eTopBar);
					}
					if(location.ToLower ().Contains("bottom"))
					{
						AddObjectToList(go, eBarTypes.eBottomBar);
					}
					if(location.ToLower ().Contains("left"))
					{
						AddObjectToList(go, eBarTypes.eLeftBar);
					}
					if(location.ToLower ().Contains("right"))
					{
						AddObjectToList(go, eBarTypes.eRightBar);
					}
				}
			}
			
			RefreshList();
			yield return null;
		}
	}
}
