/*
 * Plays a three-step camera intro driven by coroutines: a forward truck of the object named
 * "Camera", a rotation of this object, then a second forward truck. Each coroutine sets one flag
 * for 1.5 seconds and then starts the next, and Update moves things according to the flag that is
 * set, so the intro lasts about 4.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class ChinaMysteryBonusCameraIntro : MonoBehaviour {

	GameObject cameraObject;
	bool truckInOne = false;
	bool rotateAround = false;
	bool truckInTwo = false;
	
	
	void Start ()
	{
		cameraObject = GameObject.Find("Camera");
		StartCoroutine( TruckInBeginning() );
	}
	
	void Update ()
	{
		if (truckInOne == true)
		{
			cameraObject.transform.Translate(Vector3.forward * Time.deltaTime * 600.0f);
		}
		else if (rotateAround == true)
		{
			transform.Rotate(Vector3.up * Time.deltaTime * 79.5f);
			transform.Rotate(Vector3.right * Time.deltaTime * 20.0f, Space.World);
		}
		else if (truckInTwo == true)
		{
			cameraObject.transform.Translate(Vector3.forward * Time.deltaTime * 500.0f);
		}
	}
	
	
	IEnumerator TruckInBeginning ()
	{
		truckInOne = true;
		yield return new WaitForSeconds(1.5f);
		truckInOne = false;
		StartCoroutine( RotateAroundMid() );
	}
	
	IEnumerator RotateAroundMid ()
	{	
		rotateAround = true;
		yield return new WaitForSeconds(1.5f);
		// Snapping to fixed Euler angles after the timed rotation makes the final pose independent
		// of frame timing.
		transform.eulerAngles = new Vector3(-14.47f,116.565f,26.565f);
		rotateAround = false;
		StartCoroutine( TruckInEnd() );
	}
	
	IEnumerator TruckInEnd ()
	{	
		truckInTwo = true;
		yield return new WaitForSeconds(1.5f);
		truckInTwo = false;
	}
}
