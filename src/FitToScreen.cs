using UnityEngine;

public class FitToScreen : MonoBehaviour 
{
	public bool fitX = true;
	public bool fitY = true;
	public bool centerOnScreen = false;
	public tk2dBaseSprite sprite;
    public SpriteRenderer spriteRenderer;
	private Vector3 spriteSize;

	/// <summary>
	/// Sprite size is captured only here. If both are set, the SpriteRenderer size wins. Fitted
	/// axes then get local position 0.
	/// </summary>
	protected void Start()
	{
		// Get the local sprite size of the sprite
		if(sprite != null)
			spriteSize = sprite.GetBounds().size;
        if (spriteRenderer != null)
            spriteSize = spriteRenderer.bounds.size;

        // scale to screen size
        Scale();

		// force it to be in an anchors location if not scaled
		transform.localPosition = new Vector3(fitX ? 0 : transform.localPosition.x, fitY ? 0 : transform.localPosition.y, transform.localPosition.z);
		
		//anchor if necessary
		if(centerOnScreen)
		{
			// Centres through the current subview's anchors without reparenting.
			ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.AnchorWithoutParenting(this.gameObject, NinePointAnchor.Location.MiddleCenter, Vector3.zero);
		}
	}
	
	public void Scale()
	{
        // Scale the object so that it covers the screen
        tk2dCamera uiCamera = GameObject.Find("UICamera").GetComponent<tk2dCamera>();
        // Needs a GameObject named "UICamera" that has a tk2dCamera.
        Vector2 screenBounds = new Vector2(uiCamera.ScreenExtents.width, uiCamera.ScreenExtents.height);

        if (sprite == null && spriteRenderer == null)
		{
			// With no sprite, the scale is half the screen extent, so a width of 1024 gives x
			// scale 512.
			transform.localScale = new Vector3(fitX ? screenBounds.x / 2 : transform.localScale.x, fitY ? screenBounds.y / 2 : transform.localScale.y, transform.localScale.z);
		}
        else if (spriteSize.x != 0 && spriteSize.y != 0)
        {
            // Scale is screen size over sprite size, so 1024 over 256 gives 4. A zero size leaves
            // the scale unchanged.
            transform.localScale = new Vector3(fitX ? screenBounds.x / spriteSize.x : transform.localScale.x, fitY ? screenBounds.y / spriteSize.y : transform.localScale.y, transform.localScale.z);
        }
    }
}
