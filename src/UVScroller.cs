/*
 * Scrolls the renderer's main texture offset by the X and Y speeds times time accumulated from
 * TimeManager's DeltaTime, wrapping each axis with % 1.
 */
using UnityEngine;


public class UVScroller : MonoBehaviour
{
	public float scrollSpeedX;
	public float scrollSpeedY;
	
	private float timeElapsed;

	private void Update()
	{
		this.timeElapsed += TimeManager.GetInstance().DeltaTime;
		base.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(this.scrollSpeedX * this.timeElapsed % 1f, this.scrollSpeedY * this.timeElapsed % 1f);
	}
}
