/*
 * Pins this object's local x to the left or right edge of the screen's world width, plus xOffset.
 * LateUpdate moves it only when ScreenUtils.WorldWidth differs from the last width it applied.
 */
using System.Diagnostics;
using UnityEngine;

public class AlignToScreenPoint : MonoBehaviour
{
	#region Definitions

	public enum ScreenPosition
	{
		MiddleLeft,
		MiddleRight,
	}

	#endregion

	public ScreenPosition ScreenPos = ScreenPosition.MiddleLeft;
	public float xOffset = 0f; // for tweaking
	
	/// <summary>
	/// Last width applied. It starts at 0, so the first LateUpdate with a nonzero width places the
	/// object.
	/// </summary>
	private float CurWorldWidth;
	
	#region Unity lifecycle

	void Start () 
	{
		Trace.TraceInformation("WorldWidth: " + ScreenUtils.WorldWidth);
	}
	
	void LateUpdate () 
	{
		if(this.CurWorldWidth != ScreenUtils.WorldWidth)
		{
			this.CurWorldWidth = ScreenUtils.WorldWidth;
			switch(this.ScreenPos)
			{
				case ScreenPosition.MiddleLeft:
					// Example: a width of 10 with xOffset 0.5 gives x = -5 + 0.5 = -4.5, and y and
					// z are kept as they were.
					this.transform.localPosition = new Vector3(-this.CurWorldWidth * 0.5f + this.xOffset, this.transform.localPosition.y, this.transform.localPosition.z);
					break;
				
				case ScreenPosition.MiddleRight:
					this.transform.localPosition = new Vector3(this.CurWorldWidth * 0.5f + this.xOffset, this.transform.localPosition.y, this.transform.localPosition.z);
					break;
			}
		}
	}

	#endregion
}
