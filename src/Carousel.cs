/*
 * A carousel base class: it reparents the given items under itself, and its rotation coroutines
 * only wait one frame, for subclasses to override.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Carousel : MonoBehaviour
{	
	[Header("Object Scaling")]
	public float SelectedScaleFactor = 1f;
	public float UnSelectedScaleFactor = 0.75f;
	public Vector3 ItemSpacing = Vector3.zero;
	
	public List<GameObject> CarouselObjects { get; protected set; }
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public virtual void InitializeCarousel(List<GameObject> items)
	{
		// Keeps the caller's list itself, so later changes to that list show here.
		CarouselObjects = items;

		foreach (GameObject item in CarouselObjects)
		{
			item.transform.parent = transform;
		}
	}

	public virtual IEnumerator RotateLeftByOne()
	{
		yield return null;
	}

	public virtual IEnumerator RotateRightByOne()
	{
		yield return null;
	}
}
