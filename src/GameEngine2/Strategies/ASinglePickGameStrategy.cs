/*
 * Abstract base for a view that presents a single pick. It holds the pickable objects, an endpoint
 * string and a list of server-call strings as plain get/set state. Subclasses supply Init, Show,
 * Hide and the WaitForPick coroutine, and they decide how that state is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameEngine2;

namespace GameEngine2.Strategies
{
	/// <summary>
	/// This is the view abstraction
	/// </summary>
	public abstract class ASinglePickGameStrategy : AViewStrategy 
	{
		#region protected members

		protected List<GameObject> pickObjects;
		protected string endPoint;
		protected List<string> serverCall;

		#endregion

		#region constructors

		protected ASinglePickGameStrategy()
		{
		}
		#endregion
		
		#region public methods
	
		public List<GameObject> PickObjects { get { return this.pickObjects; } set { this.pickObjects = value;}}

		public string EndPoint { get { return this.endPoint; } set { this.endPoint = value;}}

		public List<string> ServerCall { get { return this.serverCall; } set { this.serverCall = value;}}

		#region public abstracts
		
		public abstract void Init ();
		
		public abstract void Show();

		public abstract void Hide();

		/// <summary>
		/// Returns an IEnumerator so callers can drive it as a Unity coroutine and resume when the
		/// subclass's enumerator finishes.
		/// </summary>
		public abstract IEnumerator WaitForPick();

		#endregion
		#endregion
	}
}
