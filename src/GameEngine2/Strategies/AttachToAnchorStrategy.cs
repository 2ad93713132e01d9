/*
 * Moves UI objects onto anchor points of a view and removes them again. AttachToAnchorStrategy
 * keeps an anchor location, set as an enum name, and an offset. Attach finds a NinePointAnchor on
 * a ViewAnchors child of the grandparent transform, then parents each object there at that offset.
 * Remove destroys the objects. AttachToAnchorStrategyList.RemoveAll runs Remove on each strategy
 * in its list in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public abstract class AAttachToAnchorStrategyList: AViewStrategy
	{
		public abstract IEnumerator RemoveAll();
	
		protected List<AUIIntegrationStrategy> attachedStrategyList { get; set; }
		
		#region Properties
		public List<AUIIntegrationStrategy> AttachedStrategyList
		{
			get
			{
				return(attachedStrategyList);
			}
			
			set
			{
				attachedStrategyList = value;
			}
		}
		#endregion
	}
	
	public abstract class AUIIntegrationStrategy : AViewStrategy
	{
		public abstract List<GameObject> AttachObjects { get; set; }
		public abstract IEnumerator Attach();
		public abstract IEnumerator Remove();
	}

	public class AttachToAnchorStrategy : AUIIntegrationStrategy
	{
		protected List<GameObject> attachObjects;
		protected NinePointAnchor.Location anchorLocation;
		protected Vector3 offset;
		
		public AttachToAnchorStrategy()
		{
		}
		
		#region Properties
		public override List<GameObject> AttachObjects
		{
			get
			{
				return(attachObjects);
			}
			
			set
			{
				attachObjects = value;
			}
		}
		
		public string AnchorLocation
		{
			get
			{
				return(anchorLocation.ToString());
			}
			
			set
			{
				try
				{
					// Parsing ignores case. An unknown name is logged and leaves the previous
					// location in place, which starts as the enum's default value.
					anchorLocation = (NinePointAnchor.Location) Enum.Parse(typeof(NinePointAnchor.Location), value, true);
				}
				catch (ArgumentException)
				{
					PSLog.LogError("Anchor Location: [" + value + "] not found in Enum NinePointAnchor.Location");
				}
				
			}
		}
		
		public Vector3 Offset
		{
			get
			{
				return(offset);
			}
			
			set
			{
				offset = value;
			}
		}
		#endregion

		public override IEnumerator Attach ()
		{
			// Expects this component two levels below the view root. If the ViewAnchors child or
			// its NinePointAnchor is absent, nothing is attached and the coroutine still ends
			// normally.
			Transform ViewRoot = transform.parent.parent;
			Transform ViewAnchorGo = ViewRoot.FindChild("ViewAnchors");
			NinePointAnchor ViewAnchor = null;
			
			if (ViewAnchorGo != null)
			{
				ViewAnchor = ViewAnchorGo.GetComponent<NinePointAnchor>();
			}
		    
			if (ViewAnchor != null)
	     	{
				foreach(GameObject attachObject in attachObjects)
				{
					ViewAnchor.SetParent(attachObject, anchorLocation);
					// Set after reparenting, so the offset is relative to the anchor point.
					attachObject.transform.localPosition = Offset;
				}
			}
			
			yield return null;
		}
		
		public override IEnumerator Remove ()
		{
			if(attachObjects != null)
			{
				foreach(GameObject attachObject in attachObjects)
				{
					UnityEngine.Object.Destroy(attachObject);
				}
			}
			yield return null;
		}
	}
	
	public class AttachToAnchorStrategyList : AAttachToAnchorStrategyList
	{
		public AttachToAnchorStrategyList()
		{
		}
	
		public override IEnumerator RemoveAll()
		{
			foreach (AUIIntegrationStrategy strategy in AttachedStrategyList)
			{
				// Each child coroutine is awaited, so one Remove finishes before the next starts.
				yield return StartCoroutine(strategy.Remove ());
			}
		}
	}
}
