/*
 * Copies sortingLayer into the renderer's sortingOrder once, in Start.
 */
using UnityEngine;

public class EffectsLayering : MonoBehaviour
{

	public int sortingLayer;

	private GameObject obj;
	private Renderer r;
	void Start()
	{
		obj = gameObject;
		r = obj.GetComponent<Renderer>();
		r.sortingOrder = sortingLayer;
	}

}
