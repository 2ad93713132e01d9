/*
 * On Awake, gives the tk2dCameraAnchor on this object either the main or the sub-view tk2dCamera,
 * both looked up by scene path, as chosen by cameraChoice.
 */
using UnityEngine;

public class AutoAnchor : MonoBehaviour
{
	public CameraChoice cameraChoice = CameraChoice.Main;
	
	public enum CameraChoice
	{
		Main,
		SubView
	}
	
	void Awake()
	{
		tk2dCamera tk2dCamera = GameObject.Find("Viewport/MainCamera").GetComponent<tk2dCamera>();
		tk2dCameraAnchor _camAnchor = gameObject.GetComponent<tk2dCameraAnchor>();
		
		tk2dCamera tk2dCameraSub = null;
		GameObject subCam = GameObject.Find("Viewport/SubViewCamera");
		if(subCam != null)
		{
			tk2dCameraSub = subCam.GetComponent<tk2dCamera>();
		}
		
		if (_camAnchor!=null) 
		{
			switch (cameraChoice)
			{
			case CameraChoice.Main:
				_camAnchor.tk2dCamera = tk2dCamera;
				break;

			case CameraChoice.SubView:
				// Null when Viewport/SubViewCamera is absent, which leaves the anchor without a
				// camera.
				_camAnchor.tk2dCamera = tk2dCameraSub;
				break;
			}
		}
		
	}
}
