using System.Runtime.CompilerServices;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives up to four cameras from the RUMBLE flag: each false-to-true flip starts one shake toward
/// a random offset, and true-to-false eases the cameras back to where Start found them.
/// </summary>
public class EffectsRumbleCamera : MonoBehaviour
{
	[Space(10)] // Creates a space in the inspector so it isn't all crammed together
	public bool RUMBLE;
	[Space(10)]
	public float intensity = 10;
	public float magnitude = 1;
	public bool rumbleMainCamera = true;
	public bool rumbleDialogCamera = false;
	public bool rumbleUICamera = false;
	public bool rumbleEffectsCamera = false;
	[Space(10)] // Creates a space in the inspector so it isn't all crammed together
	public bool rumbleOnlyIn2d = true;
	/// <summary>
	/// Starts true so Update cannot launch a coroutine before Start has found the cameras and
	/// stored their original positions.
	/// </summary>
	private bool rumbling = true; //Used to deactivate the regular Update() and tie it to Coroutines instead

	private Vector3 randAmount;
	private bool systemSwitch;
	private GameObject mainCam;
	private GameObject dialogCam;
	private GameObject uiCam;
	private GameObject effectsCam;

	private Vector3 mainCamOrigPos;
	private Vector3 dialogCamOrigPos;
	private Vector3 uiCamOrigPos;
	private Vector3 effectsCamOrigPos;

	void Start()
	{
		systemSwitch = true;
		mainCam = CameraManager.GetInstance().GetMainCamera().gameObject;
		mainCamOrigPos = mainCam.transform.position;
		dialogCam = CameraManager.GetInstance().GetDialogCamera().gameObject;
		dialogCamOrigPos = dialogCam.transform.position;
		uiCam = GameObject.Find("UICamera").gameObject;
		uiCamOrigPos = uiCam.transform.position;
		effectsCam = GameObject.Find("EffectsCamera").gameObject;
		effectsCamOrigPos = effectsCam.transform.position;
		// Only now may Update react to RUMBLE, since every camera reference and original position
		// is set.
		rumbling = false;
	}

	void OnEnable()
	{
		systemSwitch = true;
	}

	void OnDisable()
	{
		systemSwitch = false;
		rumbling = false;
		// OnDisable also runs before Start if the object begins disabled, and then these
		// references are still null.
		mainCam.transform.position = mainCamOrigPos; //Make sure camera position gets reset
		dialogCam.transform.position = dialogCamOrigPos;//Make sure camera position gets reset
		uiCam.transform.position = uiCamOrigPos;//Make sure camera position gets reset
		effectsCam.transform.position = effectsCamOrigPos;//Make sure camera position gets reset
	}

	void Update()
	{
		// Starting the shake cancels any reset in progress, so the shake's start positions are
		// wherever the reset left the cameras.
		if (rumbling == false && RUMBLE == true && systemSwitch == true)
		{
			StopCoroutine("ResetCameraPositions");
			StartCoroutine("RumbleCamera");
			rumbling = true;
		}
		if (rumbling == true && RUMBLE == false && systemSwitch == true)
		{
			StopCoroutine("RumbleCamera");
			StartCoroutine("ResetCameraPositions");
			rumbling = false;
		}
	}

	protected IEnumerator RumbleCamera()
	{
		// RumbleCamera sets this back to false when its single pass ends, so while RUMBLE stays
		// true Update starts another shake with a new random offset each time.
		rumbling = true; //Put to true to stop going into normal update() function
		float amount = intensity;
		if (magnitude > 0)
		{
			// Duration is the reciprocal of magnitude: magnitude 2 gives a 0.5 second pass. A
			// magnitude of zero or less skips the shake entirely.
			float rumbleTime = 1 / magnitude;
			randAmount = GetRandomVector(amount);

			//These variables will be used to figure out
			Vector3 startPositionMainCam = mainCam.transform.position;
			Vector3 startPositionDialogCam = dialogCam.transform.position;
			Vector3 startPositionUICam = uiCam.transform.position;
			Vector3 startPositionEffectsCam = effectsCam.transform.position;
			// End points are measured from the stored original positions, not the current ones, so
			// repeated passes stay within intensity of home instead of drifting.
			Vector3 endPositionMainCam = mainCamOrigPos + randAmount;
			Vector3 endPositionDialogCam = dialogCamOrigPos + randAmount;
			Vector3 endPositionUICam = uiCamOrigPos + randAmount;
			Vector3 endPositionEffectsCam = effectsCamOrigPos + randAmount;
			if (rumbleOnlyIn2d == true)
			{
				endPositionMainCam.z = mainCamOrigPos.z; //Have to make sure no zoom happens
				endPositionDialogCam.z = dialogCamOrigPos.z; //Have to make sure no zoom happens
				endPositionUICam.z = uiCamOrigPos.z; //Have to make sure no zoom happens
				endPositionEffectsCam.z = effectsCamOrigPos.z; //Have to make sure no zoom happens
			}

			float elapsedTime = 0;
			// t never reaches 1 inside the loop, so the last frame stops just short of the end
			// position.
			while (elapsedTime < rumbleTime)
			{
				// OnDisable clears systemSwitch, but Unity already stops a disabled behaviour's
				// coroutines, so this only runs if the flag is cleared some other way.
				if (systemSwitch == false)
				{//Check if the system gets turned off before it finishes the rumble
					mainCam.transform.position = mainCamOrigPos; //Make sure camera position gets reset
					dialogCam.transform.position = dialogCamOrigPos;//Make sure camera position gets reset
					uiCam.transform.position = uiCamOrigPos;//Make sure camera position gets reset
					effectsCam.transform.position = effectsCamOrigPos;//Make sure camera position gets reset
					elapsedTime = 0;
					break; //Break out of the while loop because the system was forced to turn off
				}
				float t = elapsedTime / rumbleTime; //figure out in which stage of the shake we are at

				//Lerp all the camera's position to be somewhere between their start and end positions
				if (rumbleMainCamera == true) { mainCam.transform.position = Vector3.Lerp(startPositionMainCam, endPositionMainCam, t); }
				if (rumbleDialogCamera == true) { dialogCam.transform.position = Vector3.Lerp(startPositionDialogCam, endPositionDialogCam, t); }
				if (rumbleUICamera == true) { uiCam.transform.position = Vector3.Lerp(startPositionUICam, endPositionUICam, t); }
				if (rumbleEffectsCamera == true) { effectsCam.transform.position = Vector3.Lerp(startPositionEffectsCam, endPositionEffectsCam, t); }
				elapsedTime += Time.deltaTime;
				yield return null;
			}
		}

		rumbling = false;
	}

	protected IEnumerator ResetCameraPositions()
	{
		// Reset uses the same 1 / magnitude duration, so a magnitude of zero gives an infinite
		// duration and the ease back never finishes.
		float rumbleTime = 1 / magnitude;

		Vector3 startPositionMainCam = mainCam.transform.position;
		Vector3 startPositionDialogCam = dialogCam.transform.position;
		Vector3 startPositionUICam = uiCam.transform.position;
		Vector3 startPositionEffectsCam = effectsCam.transform.position;

		float elapsedTime = 0;
		while (elapsedTime < rumbleTime) //Duration of reset
		{
			if (systemSwitch == false)
			{//Check if the system gets turned off before it finishes the rumble
				mainCam.transform.position = mainCamOrigPos; //Make sure camera position gets reset
				dialogCam.transform.position = dialogCamOrigPos;
				uiCam.transform.position = uiCamOrigPos;
				effectsCam.transform.position = effectsCamOrigPos;
				elapsedTime = 0;
				break; //Break out of the while loop because the system was forced to turn off
			}
			float t = elapsedTime / rumbleTime; //figure out in which stage of the shake we are at

			//Lerp all the camera's position back to where they should be
			if (rumbleMainCamera == true) { mainCam.transform.position = Vector3.Lerp(startPositionMainCam, mainCamOrigPos, t); }
			if (rumbleDialogCamera == true) { dialogCam.transform.position = Vector3.Lerp(startPositionDialogCam, dialogCamOrigPos, t); }
			if (rumbleUICamera == true) { uiCam.transform.position = Vector3.Lerp(startPositionUICam, uiCamOrigPos, t); }
			if (rumbleEffectsCamera == true) { effectsCam.transform.position = Vector3.Lerp(startPositionEffectsCam, effectsCamOrigPos, t); }
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		//Just make sure the camera goes back to its original position
		mainCam.transform.position = mainCamOrigPos;
		dialogCam.transform.position = dialogCamOrigPos;
		uiCam.transform.position = uiCamOrigPos;
		effectsCam.transform.position = effectsCamOrigPos;
	}

	protected Vector3 GetRandomVector(float amount)
	{
		// Each axis is drawn independently in [-amount, amount], so intensity 10 can move a camera
		// up to about 17.3 units diagonally.
		return new Vector3(UnityEngine.Random.Range(-amount, amount), UnityEngine.Random.Range(-amount, amount), UnityEngine.Random.Range(-amount, amount));
	}
}
