/*
 * Plays a three-phase camera intro, each phase 1.5 s long and chained by coroutines through flags
 * that Update reads. First the object named "Camera" moves forward at 600 units/s (900 units),
 * then this transform turns 79.5°/s about its up axis and 20°/s about world right and is snapped
 * to fixed angles. Last, the camera moves forward at 500 units/s (750 units).
 */
using System.Collections;
using UnityEngine;

public class LionFestivalBonusCameraIntro : MonoBehaviour
{
  private GameObject cameraObject;
  private bool truckInOne;
  private bool rotateAround;
  private bool truckInTwo;

  private void Start()
  {
    // Looks the camera up by the name "Camera" once, at start.
    this.cameraObject = GameObject.Find("Camera");
    this.StartCoroutine(this.TruckInBeginning());
  }

  private void Update()
  {
    if (this.truckInOne)
    {
      this.cameraObject.transform.Translate(Vector3.forward * (Time.deltaTime * 600f));
    }
    else
    {
      if (this.rotateAround)
      {
        this.transform.Rotate(Vector3.up * (Time.deltaTime * 79.5f));
        this.transform.Rotate(Vector3.right * (Time.deltaTime * 20f), Space.World);
      }
      else
      {
        if (!this.truckInTwo)
          return;
        this.cameraObject.transform.Translate(Vector3.forward * (Time.deltaTime * 500f));
      }
    }
  }

  private IEnumerator TruckInBeginning()
  {
    this.truckInOne = true;
    yield return new WaitForSeconds(1.5f);
    this.truckInOne = false;
    this.StartCoroutine(this.RotateAroundMid());
  }

  private IEnumerator RotateAroundMid()
  {
    this.rotateAround = true;
    yield return new WaitForSeconds(1.5f);
    // Snaps to a fixed rotation so the end pose does not depend on frame timing.
    this.transform.eulerAngles = new Vector3(-14.47f, 116.565f, 26.565f);
    this.rotateAround = false;
    this.StartCoroutine(this.TruckInEnd());
  }

  private IEnumerator TruckInEnd()
  {
    this.truckInTwo = true;
    yield return new WaitForSeconds(1.5f);
    this.truckInTwo = false;
  }
}
