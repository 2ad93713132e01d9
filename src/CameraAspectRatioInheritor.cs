/*
 * On each enable, fits this camera to the main camera's tk2d target resolution: wider aspect
 * ratios narrow the 60° field of view and pull the camera back in z from the z saved in Awake.
 */
using UnityEngine;

#pragma warning disable

[RequireComponent(typeof(Camera))]
public class CameraAspectRatioInheritor : MonoBehaviour
{
	private Camera mainCam;
	private float mainHeight;
	private float mainWidth;
	private float ratio = 1f;
	private float baseZ;

	private void Awake()
	{
		baseZ = transform.localPosition.z;
	}

	private void OnEnable()
	{
		mainCam = CameraManager.GetInstance().GetMainCamera();
		mainHeight = mainCam.transform.GetComponent<tk2dCamera>().TargetResolution.y;
		mainWidth = mainCam.transform.GetComponent<tk2dCamera>().TargetResolution.x;
		ratio = mainWidth / mainHeight;

		// For 16:9 (ratio ≈ 1.778): FOV term 46.67, DeltaRatio 2.469, reducer ≈ 18.9, so the FOV
		// becomes ≈ 41.1 and z moves back by 18.9² / 1.65 ≈ 216.5. A ratio of 1 leaves 60° and
		// baseZ.
		float FOV = 60f * ratio - 60f;
		float DeltaRatio = (ratio * ratio + ratio) / 2f;
		float FOVReducer = FOV / DeltaRatio;
		float newFOV = 60f - FOVReducer;
		transform.GetComponent<Camera>().fieldOfView = newFOV;
		float newZ = baseZ - FOVReducer * FOVReducer / 1.65f;
		Vector3 newPos = new Vector3(transform.localPosition.x, transform.localPosition.y, newZ);
		transform.localPosition = newPos;
	}
}
