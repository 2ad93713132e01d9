using UnityEngine;

public class CameraUtils
{
    /// <summary>
    /// Uses the active camera's tk2d screen extents when it has a tk2dCamera, and falls back to the
    /// raw pixel size of the screen otherwise.
    /// </summary>
    public static Vector2 GetScaledResolution()
    {
        tk2dCamera activeCam = CameraManager.GetInstance().ActiveCamera().gameObject.GetComponent<tk2dCamera>();
        if ( activeCam != null )
        {
            return new Vector2( activeCam.ScreenExtents.width, activeCam.ScreenExtents.height );
        }
        else
        {
            return new Vector2( Screen.width, Screen.height );
        }
    }

    public static Vector2 GetDefaultScreen()
    {
        return new Vector2( Screen.width, Screen.height );
    }

    /// <summary>
    /// Sets given layer on GameObject and children recursively (so the game object traverses its whole hierarchy).
    /// </summary>
    /// <param name="gameObjectToSet"><c>GameObject</c>The GameObject whose layer (and all the layers of its children) should be set</param>
    /// <param name="layer">The <c>int</c>layer that the GameObject will be set to</param>
    public static void SetLayerRecursively(GameObject gameObjectToSet, int layer) {
        if (gameObjectToSet == null)
        {
            return;
        }
        
        gameObjectToSet.layer = layer;
        
        // Recursion
        for (int i = 0; i < gameObjectToSet.transform.childCount; ++i)
            SetLayerRecursively(gameObjectToSet.transform.GetChild(i).gameObject, layer);
    }


    public static Vector3 SubviewPositionToMainPosition( Vector3 pos )
	{
		Vector3 dir = pos - CameraManager.GetInstance().GetSubViewCamera().transform.position;

		// Only x is rescaled, by 37/22: an x offset of 11 becomes 18.5. The y and z offsets pass
		// through unchanged.
		Vector3 mainDir = new Vector3( ( dir.x / 22.0f ) * 37.0f, dir.y, dir.z );

		Camera mainCam = CameraManager.GetInstance().GetMainCamera();
		Vector3 delta = ScreenUtils.GetReelsCenter().transform.position - mainCam.transform.position;

		// The result is offset from the main camera by the scaled direction plus the reels
		// centre's offset from that camera.
		return mainCam.transform.position + mainDir + delta;
	}
}
