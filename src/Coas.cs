/*
 * Steers an object along a wandering path. Each frame it is pulled toward a child "Carrot" point,
 * while it repeatedly turns toward random rotations taken from a separate "Stick" object. The
 * moving and adjusting flags coordinate the coroutines: Update starts a new turn whenever none is
 * running and no collision response is in progress. PushDirection cancels everything, nudges the
 * object sideways, then backs it up for a while before forward motion resumes.
 */
using UnityEngine;
using System.Collections;

public class Coas : MonoBehaviour 
{
	private GameObject piggy;
	private GameObject stick;
	private GameObject carrot;
	/// <summary>
	/// Stick lives under ObjectHolder rather than the piggy, so its random local rotation is a
	/// target independent of the piggy's current rotation.
	/// </summary>
	private GameObject objHolder;

	private Collider piggyCollider;
	private Rigidbody piggyRB;

	private bool moving;
	private bool adjusting;

	public float speed = 10;
	public Vector3 minRotation = new Vector3(0,0,-360);
	public Vector3 maxRotation = new Vector3(0,0,360);
	public float minRotationDuration = 1;
	public float maxRotationDuration = 3;
	public float bumperWaitTime = 1.0f;
	public float backingUpSpeed = 10;
	public float backingUpTime = 0.5f;
	public bool BounceLeftOrRightOnCollision = true;
	
	private void OnEnable()
	{
		moving = false;
		adjusting = false;

		if(GameObject.Find("ObjectHolder")!=null)
		{
			objHolder = GameObject.Find ("ObjectHolder");
		}
		else
		{
			objHolder = new GameObject();
            objHolder.name = "ObjectHolder";
			objHolder.transform.localPosition = Vector3.zero;
		}

		piggy = this.gameObject;

		stick = new GameObject();
		stick.name = "Stick";
		stick.transform.localPosition = Vector3.zero;
		stick.transform.parent = objHolder.transform;

		carrot = new GameObject();
		carrot.name = "Carrot";
		carrot.transform.parent = piggy.transform;
		// The carrot is a child, so it stays ahead along the piggy's local up axis and turns with
		// it. Lerping toward it by DeltaTime moves about speed * DeltaTime per frame, roughly
		// speed units per second.
		carrot.transform.localPosition = new Vector3(0,speed,0);
		carrot.transform.localRotation = Quaternion.identity;

		if(piggy.GetComponent<Collider>() == null)
		{
			piggy.AddComponent<BoxCollider>();
			piggyCollider = piggy.GetComponent<BoxCollider>();
			piggyCollider.enabled = false;
		}
		else
		{
			piggyCollider = piggy.GetComponent<Collider>();
		}
		piggyCollider.isTrigger = false;

		if(piggy.GetComponent<Rigidbody>() == null)
		{
			piggy.AddComponent<Rigidbody>();
			piggyRB = piggy.GetComponent<Rigidbody>();
		}
		else
		{
			piggyRB = piggy.GetComponent<Rigidbody>();
		}
		// Continuous detection lets fast movement still register the collisions that bumpers react
		// to.
		piggyRB.useGravity = false;
		piggyRB.angularDrag = 0;
		piggyRB.collisionDetectionMode = CollisionDetectionMode.Continuous;

		StartCoroutine(PiggyMoveForward());
	}

	private void OnDisable()
	{
		DestroyObject(stick);
		DestroyObject(carrot);

		StopAllCoroutines();
	}
	
	private void Update ()
	{
		// moving clears when a turn finishes, and adjusting is set during a collision response; a
		// new random turn starts only when both are false.
		if(!moving && !adjusting)
		{
			StopCoroutine(PiggyChaseTheStick());
			StartCoroutine(PiggyChaseTheStick());
			moving = true;
		}
	}

	private IEnumerator PiggyMoveForward()
	{
		StopCoroutine("PiggyChaseTheStick");
		StartCoroutine(PiggyChaseTheStick());
		moving = true;
		carrot.transform.localPosition = new Vector3(0,speed,0);

		while (true)
		{
			Vector3 carrotPos = carrot.transform.position;
			Vector3 piggyPos = piggy.transform.position;
			piggy.transform.position = Vector3.Lerp(piggyPos,carrotPos,TimeManager.GetInstance().DeltaTime);

			if(adjusting)
				break;

			yield return null;
		}
	}

	private IEnumerator PiggyMoveBackward()
	{
		float timeIncrement = 0;
		while(true)
		{
			timeIncrement+= TimeManager.GetInstance().DeltaTime;
			if(timeIncrement >= bumperWaitTime)
				break;
			yield return null;
		}

		StopCoroutine("PiggyChaseTheStick");
		StartCoroutine(PiggyChaseTheStick());
		moving = true;
		if(BounceLeftOrRightOnCollision)
		{
			// The integer overload excludes its max, so this returns only -1 or 0, and each side
			// is picked about half the time; 0 bounces to the right.
			float randBounce = Random.Range(-1,1);
			float newDir = backingUpSpeed/2;
			if(randBounce>=0)
			{
				carrot.transform.localPosition = new Vector3(newDir,-backingUpSpeed,0);
			}
			else
			{
				carrot.transform.localPosition = new Vector3(-newDir,-backingUpSpeed,0);
			}
		}
		else
		{
			carrot.transform.localPosition = new Vector3(0,-backingUpSpeed,0);
		}

		while (true)
		{
			Vector3 carrotPos = carrot.transform.position;
			Vector3 piggyPos = piggy.transform.position;
			piggy.transform.position = Vector3.Lerp(piggyPos,carrotPos,TimeManager.GetInstance().DeltaTime);

			// Backing up lasts until coAdjustDirection clears adjusting.
			if(!adjusting)
				break;

			yield return null;
		}
	}

	private IEnumerator PiggyChaseTheStick()
	{
		float duration = Random.Range(minRotationDuration,maxRotationDuration);
		
		float randStartRotationOffsetX = Random.Range(minRotation.x,maxRotation.x);
		float randStartRotationOffsetY = Random.Range(minRotation.y,maxRotation.y);
		float randStartRotationOffsetZ = Random.Range(minRotation.z,maxRotation.z);

		Quaternion startRotation = Quaternion.Euler(randStartRotationOffsetX,randStartRotationOffsetY,randStartRotationOffsetZ);
		stick.transform.localRotation = startRotation;
		float elapsedTime = 0;
		// This is read after setting the stick's local rotation, so it gives the world-space
		// target to turn toward.
		Quaternion rotationFinal = stick.transform.rotation;
		Quaternion beginRotation = piggy.transform.rotation;
		
		while (elapsedTime < duration)
		{
			float t = elapsedTime/duration;
			// Smoothstep easing: t = 0.25 becomes 0.25 * 0.25 * (3 - 0.5) = 0.15625, while t = 0.5
			// stays 0.5, so turns start and end slowly.
			t = t*t*(3f - 2f*t);
			piggy.transform.rotation = Quaternion.Lerp(beginRotation,rotationFinal,t);
			elapsedTime += TimeManager.GetInstance().DeltaTime;
			yield return null;
		}
		moving = false;
		yield return null;
	}

	public IEnumerator coAdjustDirection()
	{
		yield return null;

		StartCoroutine(PiggyMoveBackward());
		// WaitForSeconds uses scaled game time, while the backup coroutine counts TimeManager
		// DeltaTime for its bumperWaitTime pause; the total covers that pause plus backingUpTime.
		yield return new WaitForSeconds(backingUpTime + bumperWaitTime);
		// Clearing adjusting ends PiggyMoveBackward's loop and lets Update start turns again.
		adjusting = false;
		StopCoroutine("PiggyMoveBackward");

		yield return null;
		StartCoroutine(PiggyMoveForward());
	}

	public void PushDirection()
	{
		// Cancels the forward, backward and turning coroutines, so a new collision restarts the
		// response from the beginning.
		StopAllCoroutines();
		StartCoroutine(coPushDirection());
	}

	public IEnumerator coPushDirection()
	{
		adjusting = true;
		float speedUp = speed*1.5f;
		// Returns -1 or 0: -1 pushes the carrot right by 1.5 * speed and 0 pushes it left, still
		// keeping speed forward.
		float randAngle = Random.Range(-1,1);
		
		if(randAngle<0)
		{
			carrot.transform.localPosition = new Vector3(speedUp,speed,0);
		}
		else{
			carrot.transform.localPosition = new Vector3(-speedUp,speed,0);
		}


		Vector3 carrotPos = carrot.transform.position;
		Vector3 piggyPos = piggy.transform.position;
		piggy.transform.position = Vector3.Lerp(piggyPos,carrotPos,TimeManager.GetInstance().DeltaTime);
		yield return null;

		StartCoroutine(coAdjustDirection());
	}
}
