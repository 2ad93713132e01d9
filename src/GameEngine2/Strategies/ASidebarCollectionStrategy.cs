/*
 * Declares the sidebar contract. It has coroutine-based Init, Show, Hide and HideInstant,
 * tag-driven lock and force-show calls, four edge lists, and the timing and magnitude used for
 * slides. Subclasses fill HideList and ShowList as shared state: HideList holds a hide direction
 * per object and ShowList holds each object's resting position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public abstract class ASidebarCollectionStrategy : AViewStrategy
	{
		/// <summary>
		/// Holds tags whose objects Show and Hide skip. It is null until a subclass creates it.
		/// </summary>
		protected List<string> LockedObjects;
		public abstract IEnumerator Init ();
		public abstract IEnumerator Show ();
		public abstract void ForceShowByTag(string[] stringParams);
		public abstract IEnumerator HideInstant ();
		public abstract IEnumerator Hide ();
		public abstract void LockItems(string[] stringParams);
		public abstract void UnlockItems(string[] stringParams);
		public abstract void UnlockAllItems();
		public abstract IEnumerator AddTag(string[] stringParam);
		
		protected Dictionary<GameObject,Vector3> HideList = new Dictionary<GameObject, Vector3>();
		protected Dictionary<GameObject,Vector3> ShowList = new Dictionary<GameObject, Vector3>();
		
		public virtual List<GameObject> TopBar { get; set; }
		public virtual List<GameObject> LeftBar { get; set; }
		public virtual List<GameObject> RightBar { get; set; }
		public virtual List<GameObject> BottomBar { get; set; }
		
		public virtual float Timing { get; set; }
		public virtual float Magnitude { get; set; }
	}
}
