using UnityEngine;
using System.Collections.Generic;

/// Provides a way to easily swap out doublesided buttons of different sizes
public class ButtonSizer : MonoBehaviour
{

	/// List of available parts to choose from in designer
	public List<tk2dSlicedSprite> buttonParts;
	
	/// <summary>
	/// Gives every part the same size. Build() regenerates the sliced mesh, and the gradient is
	/// refreshed after it so it matches the new dimensions.
	/// </summary>
	public void SetButtonSize( float width, float height )
	{
		foreach (tk2dSlicedSprite s in buttonParts)
		{
			s.dimensions = new Vector2( width, height );
			s.Build();
			
			GradientController gradCtrlr = s.gameObject.GetComponent<GradientController>();

			if(gradCtrlr != null)
			{
				gradCtrlr.RefreshGradient();
			}
		}
	}
	
}
