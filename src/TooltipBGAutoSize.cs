using UnityEngine;
using System;

// Causes the background Tiling sprite to be resized based on size of the text field.
public class TooltipBGAutoSize : MonoBehaviour 
{
	private const float SCALE_TIME = 0.1f;  ///< time it takes to scale to a new slize
	public tk2dSlicedSprite background; 
	public tk2dTextMesh text;
	
	/// finds the necessary reference in children if missing
	private void FindRef()
	{
		Transform child = null;
		
		// Background
		child = transform.Find("Background");
		if (child != null)
			this.background = child.GetComponent<tk2dSlicedSprite>();
			
		// Text
		child = transform.Find("Text");
		if(child != null)
			this.text = child.GetComponent<tk2dTextMesh>();
	}

	// Resize the background based on the Text contents.
	public void Show(string message)
	{
		// References are looked up again on every call and replace any set in the inspector when
		// the child is found.
		FindRef();

		tk2dTextMeshUtils.SetText(text, message);
		
        float maxLength = 0;
        var strings = message.Split(new char[] { '\n' });
		
		//figure out how much space the text will take up.
		foreach (string line in strings)
		{
            var size = tk2dTextMeshUtils.GetTextWidth(null, text, line);

			if( size > maxLength ) 
			{
				maxLength = size; 
			}
		}

        // The height is the number of lines times the font line height times the vertical text
        // scale.
        var height = strings.Length * text.font.lineHeight * text.scale.y;
		
		//change size to accomodate text.
        if (background != null)
        {
            // The padding comes from the same config values the Tooltip uses, so both size alike.
            background.dimensions = new Vector2(
                maxLength + ConfigManager.Config.TOOLTIP_WIDTH_ADJUSTMENT, 
                height + ConfigManager.Config.TOOLTIP_HEIGHT_ADJUSTMENT);
        }
	}

}
