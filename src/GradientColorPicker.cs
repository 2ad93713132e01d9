/*
 * Holds a two-color gradient that can be read from a scene object and written to a
 * GradientController.
 */
using System;
using UnityEngine;

[Serializable]
public class GradientColorPicker
{
	public Color startColor;
	public Color endColor;
	
	#region Setup

	/// <summary>
	/// Sets the color of the gradient controller.
	/// </summary>
	/// <param name="controller">Controller.</param>
	public void setGradientControllerColors (GradientController controller)
	{
		controller.SetGradient(GradientController.Direction.TopToBottom, startColor, endColor, true);
		controller.RefreshGradient();
	}

	#endregion

	public void populateValuesFromObject (Transform o)
	{
		// Without a GradientController, both colors come from the tk2dSprite, so the gradient is
		// flat; the object needs one of the two components.
		if (o.GetComponent<GradientController> () == null) {
			this.startColor = o.GetComponent<tk2dSprite> ().color;
			this.endColor = o.GetComponent<tk2dSprite> ().color;
		} else {
			this.startColor = o.GetComponent<GradientController> ().startColor;
			this.endColor = o.GetComponent<GradientController> ().endColor;
		}
	}

}
