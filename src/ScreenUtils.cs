using UnityEngine;


/// <summary>
/// Static helpers that convert between screen pixels and world units, and that locate meters, the
/// spin button and subviews in the scene.
/// </summary>
public class ScreenUtils
{
	/// <summary>
	/// Returns the center of the device's screen, in 3D world coordinates.
	/// </summary>
	/// <value>The screen center position.</value>
	public static Vector3 ScreenCenterPosition
	{
		get
		{
			return new Vector3(WorldWidth / 2, WorldHeight / 2, 0);
		}
	}

	/// <summary>
	/// Returns the current screen Width in pixels
	/// </summary>
	/// <value>The screen width.</value>
	public static float screenWidth
	{
		get
		{
			// do not return 0 if no camera
			if(CameraManager.GetInstance() == null)
			{
				return 1024;
			}
			return Screen.width;
		}
	}
	
	public static float screenHeight
	{
		get
		{
			// do not return 0 if no camera
			if(CameraManager.GetInstance() == null)
			{
				return 512;
			}		
			return Screen.height;
		}		
	}


	/// <summary>
	/// Returns the Width of the world space visible to the main camera
	/// </summary>
	/// <returns>The the world width.</returns>
	public static float WorldWidth
	{
		get
		{
			return (screenWidth * ScreenToWorldFactor);
		}
	}
	/// <summary>
	/// Returns the Height of the world space visible to the main camera
	/// </summary>
	/// <returns>The world height.</returns>
	public static float WorldHeight
	{
		get 
		{
			return (screenHeight * ScreenToWorldFactor);
		}

	}
	
	/// <summary>
	/// Returns the multiplication factor to go from Screen to World Space
	///  ie  worldSize = screenSize * returned Factor
	/// </summary>
	public static float ScreenToWorldFactor
	{
		get
		{
			// CameraManager.GetInstance() is null checked here, as in
			// screenWidth and screenHeight.
			if(CameraManager.GetInstance() == null)
			{
				return 1;
			}
			Camera cam = CameraManager.GetInstance().GetMainCamera();
			
			if(cam == null)
			{
				return 1;
			}
			
			// This is the world distance spanned by one screen pixel along x. It is used for both
			// axes, which assumes square pixels and an unrotated camera.
			Vector3 screenPoint = cam.ScreenToWorldPoint(Vector3.one) - cam.ScreenToWorldPoint(Vector3.zero);
			return screenPoint.x;			
		}
	}

	/// <summary>
	/// Gets the resource position.
	/// </summary>
	/// <returns>The resource position.</returns>
	/// <param name="resourceType">Resource type.</param>
	public static Vector3 GetResoPos(ResourceFlyOffManager.ResourceFlyOffType resourceType)
	{
		Vector3 pos = Vector3.zero;
		switch(resourceType)
		{
		case ResourceFlyOffManager.ResourceFlyOffType.Chip:
			Transform target = ChipMeter.instance.GetBezierTarget().transform;
			pos = target.position;
			break;	

		case ResourceFlyOffManager.ResourceFlyOffType.Loyalty:
			target = LoyaltyMeter.instance.GetBezierTarget().transform;
			pos = target.position;
			break;
			
		case ResourceFlyOffManager.ResourceFlyOffType.Token:
			target = TokenMeter.instance.GetBezierTarget().transform;
			pos = target.position;
			break;			
			
		case ResourceFlyOffManager.ResourceFlyOffType.Xp:
			target = XPMeter.instance.GetBezierTarget().transform;
			pos = target.position;
			break;
		}
		
		return pos;
	}

	public static int FingersTouching()
	{
		int numTouching = 0;
		foreach(Touch touch in Input.touches)
		{
			// Touches that are still down, moving or stationary are counted. Touches that ended or
			// were cancelled this frame are not.
			if(touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
			{
				numTouching++;
			}
		}				
		return numTouching;
	}
	
	public static GameObject GetReelsCenter()
	{
		return ViewManager.GetInstance().GetDialogAnchor();
	}
	
	/// <summary>
	/// Returns the spin button game object
	/// </summary>
	public static GameObject GetSpinButton()
	{
		return GameObject.Find ("spinButton(Clone)");
	}


	/// <summary>
	/// Returns the spin button position, or the WheelCenter position if there is no Spin Button, or zero if neither exists
	/// </summary>
	public static Vector3 GetSpinButtonPos()
	{
		GameObject spinButton = GameObject.Find ("spinButton(Clone)");
		if(spinButton == null)
		{
			spinButton = GameObject.Find ("SpinButton(Clone)");
		}
		
		if(spinButton == null)
		{
			spinButton = GameObject.Find ("WheelCenter(Clone)");
		}
		
		if(spinButton == null)
		{
			return Vector3.zero;
		}
		
		return spinButton.transform.position;
	}


	/// <summary>
	/// Returns the transform of the subview if any
	/// </summary>
	/// <returns>The subview.</returns>
	public static Transform GetSubview()
	{
		View view = ViewManager.GetInstance().GetViewController().GetSubview();
		if(view == null)
		{
			return null;
		}
		
		SubViewController subview = ViewManager.GetInstance().GetViewController().GetSubview();
		if(subview == null)
		{
			return null;
		}
		
		return subview.transform;
	}

	/// <summary>
	/// Applies the color to every tk2dSprite in the whole hierarchy, depth first. Objects without a
	/// sprite are skipped, but their children are still visited.
	/// </summary>
	public static void SetColorRecursively(GameObject gameObjectToSet, Color color)
	{
		if(gameObjectToSet == null)
		{
			return;
		}
		tk2dSprite sprite = gameObjectToSet.GetComponent<tk2dSprite>();
		if(sprite != null)
		{
			sprite.color = color;
		}									
		for(int i = 0; i < gameObjectToSet.transform.childCount; i++)
		{
			SetColorRecursively(gameObjectToSet.transform.GetChild(i).gameObject, color);
		}
		
	}

	public static void DimObjectRecursively(GameObject gameObjectToSet, float dimValue)
	{
		if(gameObjectToSet == null)
		{
			return;
		}
		tk2dSprite sprite = gameObjectToSet.GetComponent<tk2dSprite>();
		if(sprite != null)
		{
			// Dimming sets RGB to a single gray level with alpha fixed at 1. Any earlier tint or
			// transparency is lost, and a dimValue of 1 gives plain white.
			sprite.color = new Color(dimValue, dimValue, dimValue, 1.0f);
		}									
		for(int i = 0; i < gameObjectToSet.transform.childCount; i++)
		{
			DimObjectRecursively(gameObjectToSet.transform.GetChild(i).gameObject, dimValue);
		}
	}

	
	public static void DimObjectNonRecursively(GameObject gameObjectToSet, float dimValue)
	{
		if(gameObjectToSet == null)
		{
			return;
		}
		tk2dSprite sprite = gameObjectToSet.GetComponent<tk2dSprite>();
		if(sprite != null)
		{
			sprite.color = new Color(dimValue, dimValue, dimValue, 1.0f);
		}									
	}

	/// <summary>
	/// Whether main should block when spinning ended. Currently never blocks.
	/// </summary>
	/// <returns>The at main.</returns>
	public static bool shouldBlockAtMain()
	{
		return false;
	}
}
