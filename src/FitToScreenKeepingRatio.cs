using UnityEngine;

/// <summary>
/// Scales x and y by the same ratio, taken from one axis, so the aspect ratio is kept. Exactly one
/// of fitX and fitY must be true.
/// </summary>
public class FitToScreenKeepingRatio : MonoBehaviour 
{
	public bool fitX = false;
	public bool fitY = false;
	public bool centerOnScreen = false;
	public tk2dBaseSprite sprite;
    public SpriteRenderer spriteRenderer;
	private Vector3 spriteSize;

	
	protected void Start() 
	{
		Scale();
		
		if(centerOnScreen)
		{
			ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.AnchorWithoutParenting(this.gameObject, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
		}
	}
	
	public void Scale() 
	{
		// Fitting both axes would need two ratios, so the scale is left as it is.
		if(fitX && fitY) 
		{
			PSLog.LogError("Can't have both FitX and FitY true. Returning", true, false);
			return;
		}
		
		if(!fitX && !fitY) 
		{
			PSLog.LogWarning("FitX and FitY are false. Returning", false, false);
			return;
		}

		// if we have a sprite
		if(sprite != null)
		{
			//get the size of the sprite
			spriteSize = sprite.GetBounds().size;
		}
        // If both are set, the SpriteRenderer size overrides the tk2d sprite size.
        if (spriteRenderer != null)
        {
            //get the size of the sprite
            spriteSize = spriteRenderer.bounds.size;
        }

        // Scale the object so that it covers the screen
        tk2dCamera uiCamera = GameObject.Find("UICamera").GetComponent<tk2dCamera>();
        Vector2 screenBounds = new Vector2(uiCamera.ScreenExtents.width, uiCamera.ScreenExtents.height);
        
        float defRatio;
		//if there is no sprite or sprite renderer, use the default value.
		if(sprite == null && spriteRenderer == null)
		{
			if(fitX) 
			{
				defRatio = screenBounds.x / 2.0f;
	            // The ratio multiplies the current scale, so calls compound: two calls at ratio 2
	            // give four times the scale.
	            transform.localScale = new Vector3(transform.localScale.x * defRatio, transform.localScale.y * defRatio, transform.localScale.z);
			} 
			else if(fitY) 
			{
				defRatio = screenBounds.y / 2.0f;
	            transform.localScale = new Vector3(transform.localScale.x  * defRatio, transform.localScale.y * defRatio, transform.localScale.z);
			}
		}
		// if the sprite size is nonzero, scale up the image to fit.
		else if(fitX && spriteSize.x != 0) 
		{
			// A screen width of 1024 and a sprite width of 512 give ratio 2, so x and y both
			// double while z stays.
			defRatio = screenBounds.x / spriteSize.x;
            transform.localScale = new Vector3(transform.localScale.x * defRatio, transform.localScale.y * defRatio, transform.localScale.z);
		} 
		else if(fitY && spriteSize.y != 0) 
		{
			defRatio = screenBounds.y / spriteSize.y;
            transform.localScale = new Vector3(transform.localScale.x * defRatio, transform.localScale.y * defRatio, transform.localScale.z);
		}
    }

    /// <summary>
    /// Rescales when the measured size differs from the one last stored by Scale().
    /// </summary>
    void Update()
    {
        // If our local sprite size has changed then rescale
		if((sprite != null && spriteSize != sprite.GetBounds().size) || (spriteRenderer != null && spriteSize != spriteRenderer.bounds.size))
		{
			Scale();
		}
    }
}
