/*
 * Emits instances of prefabs picked at random from objectsToSpawn as a timed physics effect.
 * OnEnable creates an ObjectHolder object and starts spawnTimer, which waits spawnDelay and then
 * calls spawnObjectRandomly every 1/rate seconds. It does this forever when loop is set, otherwise
 * for systemDuration. Each spawn receives random placement, rotation, size, velocity, spin and
 * drag, plus coroutines that fade it, rescale it and finally remove it, spawning death objects
 * where it stood. spawnedObjects tracks the live instances so that OnDisable can destroy them
 * together with the holder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectSpawner : MonoBehaviour {
	
	public GameObject[] objectsToSpawn;
	public GameObject[] attachedObjects;
	public GameObject[] deathObjects;
	/// <summary>
	/// Passed as LifeTime to the EffectsControllerScriptBase component added to each death object.
	/// </summary>
	public float deathObjectLifeDuration = 3;
	[Space(10)] 
	public float systemDuration = 1;
	public bool loop = true;
	/// <summary>
	/// Spawns per second; the interval is 1/rate, so a rate of 4 spawns one object every 0.25
	/// seconds.
	/// </summary>
	public float rate = 1;
	public float spawnDelay;
	//Can Set
	public float minLifeTime = 1;
	public float maxLifeTime = 1;
	public float minDragAmount;
	public float maxDragAmount;
	//in relation to host object or on the object if parent is set.
	public bool useSizeOverTime;
	/// <summary>
	/// The start and end percentages are fractions from 0 to 1 of a spawned object's scale. Values
	/// outside that range are overwritten at spawn time.
	/// </summary>
	public float minStartSizePercentage;
	public float maxStartSizePercentage;
	public float minSize = 1;
	public float maxSize = 1;
	public float minEndSizePercentage = 1;
	public float maxEndSizePercentage = 1;
	/// <summary>
	/// Fraction of each object's random lifetime over which its scale changes.
	/// </summary>
	public float sizeOverTimeDurationPercentage = .5f;
	public float fadeInTime;
	public float fadeOutTime;
	/// <summary>
	/// Full extents of the spawn box; positions are drawn within plus or minus half of each axis
	/// around the spawner.
	/// </summary>
	public Vector3 shape;
	public Vector3 minStartRotation;
	public Vector3 maxStartRotation;
	public Vector3 minDirectionVelocity;
	public Vector3 maxDirectionVelocity;
	public Vector3 minRotationVelocity;
	public Vector3 maxRotationVelocity;
	public bool orientSpawnedObjects;
	public bool useGravity;
	public bool useWorldSpace;
	public bool useTargetObjectLocalSpace;
	public GameObject parentObjectHolder = null; // Only set this if your selecting 'useTargetObjectLocalSpace'
	
	private int spawnObjectIndex;
	private float timeIncrement;
	private float systemTimer;
	private bool disabled = true;
	//Used when the 'UseWorldSpace' is turned on.
	private GameObject objHolder;
	/// <summary>
	/// Entries are removed in removeObject when an object expires, so the list only holds instances
	/// that are still alive.
	/// </summary>
	private List<GameObject> spawnedObjects = new List<GameObject>();

	void OnEnable()
	{
		timeIncrement = 0;
		// A new GameObject has no parent, so this holder sits at the world origin and does not
		// follow the spawner.
		objHolder = new GameObject ();
		objHolder.name = "ObjectHolder";
		objHolder.transform.localPosition = Vector3.zero;
		if(disabled)
			StartCoroutine(spawnTimer());
		disabled = false;
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
		Destroy (objHolder);
		foreach(GameObject g in spawnedObjects)
		{
			if(g != null)
				Destroy(g);
		}
		spawnedObjects.Clear();
		disabled = true;
	}
	
	IEnumerator spawnTimer()
	{
		
		while(true)
		{
			timeIncrement += TimeManager.GetInstance().DeltaTime;
			if (timeIncrement >= spawnDelay)
			{
				timeIncrement -= spawnDelay; //this approach retains any extra time from the last frame calculation
				break;
			}
			
			yield return null;
		}
		
		if(loop)
		{
			float cachedRate = 1f / rate;
			while(true)
			{
				timeIncrement += TimeManager.GetInstance().DeltaTime;
				
				// A while rather than an if lets one long frame catch up. With rate 10, a 0.35
				// second frame spawns three objects and carries 0.05 seconds over.
				while (timeIncrement >= cachedRate)
				{

					spawnObjectRandomly();
					
					timeIncrement -= cachedRate; //this approach retains any extra time from the last frame calculation
				}
				
				yield return null;
			}
		}else
		{
			// This branch spawns at most one object per frame and then ends. Objects already
			// spawned live on through their own coroutines.
			systemTimer = 0;
			float cachedRate = 1f / rate;
			
			while (systemTimer < systemDuration)
			{
				systemTimer += TimeManager.GetInstance().DeltaTime;
				timeIncrement += TimeManager.GetInstance().DeltaTime;
				
				if (timeIncrement >= cachedRate)
				{

					spawnObjectRandomly();
					
					timeIncrement -= cachedRate; //this approach retains any extra time from the last frame calculation
				}

				yield return null;
			}
		}
	}
	
	
	void spawnObjectRandomly()
	{
		// Halving each axis centres the spawn box on the spawner.
		float xShape = shape.x / 2;
		float yShape = shape.y / 2;
		float zShape = shape.z / 2;

		float xStartRandomLocation = Random.Range (-xShape, xShape);
		float yStartRandomLocation = Random.Range (-yShape, yShape); 
		float zStartRandomLocation = Random.Range (-zShape, zShape);
		
		float xStartRandomRotation = Random.Range (minStartRotation.x, maxStartRotation.x);			// X spawn rotation angle
		float yStartRandomRotation = Random.Range (minStartRotation.y, maxStartRotation.y);			// Y spawn rotation angle
		float zStartRandomRotation = Random.Range (minStartRotation.z, maxStartRotation.z);			// Z spawn rotation angle
		
		float xRandomVelocity = Random.Range(minDirectionVelocity.x, maxDirectionVelocity.x);					// random spawn velocity x
		float yRandomVelocity = Random.Range(minDirectionVelocity.y, maxDirectionVelocity.y);					// random spawn velocity y
		float zRandomVelocity = Random.Range(minDirectionVelocity.z, maxDirectionVelocity.z);					// random spawn velocity z
		
		float xRandomRotation = Random.Range (minRotationVelocity.x, maxRotationVelocity.x);			// Rotation angle x
		float yRandomRotation = Random.Range (minRotationVelocity.y, maxRotationVelocity.y);			// Rotation angle y
		float zRandomRotation = Random.Range (minRotationVelocity.z, maxRotationVelocity.z);			// Rotation angle z

		//Size is used when not using size over time options
		float randomSize = Random.Range (minSize, maxSize);												// How big or small the object is when spawned.
		Vector3 randomSizeVector3 = new Vector3(randomSize, randomSize, randomSize);
		
		//LifeTime allows us to set the duration of a spawned objects life.
		float randomLifeTime = Random.Range (minLifeTime, maxLifeTime);
		
		// The rotation-velocity draws go into the variable named velocity, which becomes
		// angularVelocity. The direction draws go into rotation, which becomes linear velocity
		// below.
		Vector3 velocity = new Vector3 (xRandomRotation, yRandomRotation, zRandomRotation);
		Vector3 rotation = new Vector3 (xRandomVelocity, yRandomVelocity, zRandomVelocity);
		Vector3 objectLocation = new Vector3(xStartRandomLocation, yStartRandomLocation, zStartRandomLocation);
		Quaternion objectRotation = Quaternion.Euler(xStartRandomRotation, yStartRandomRotation, zStartRandomRotation);

		float dragAmount = Random.Range (minDragAmount, maxDragAmount);
		
		// The integer overload of Random.Range excludes its maximum, so the index runs from 0 to
		// Length - 1.
		spawnObjectIndex = Random.Range(0, objectsToSpawn.Length);
		GameObject obj = objectsToSpawn[spawnObjectIndex];

		GameObject spawnedObj = Instantiate(obj) as GameObject;
		// Attached objects are added before any renderer or trail lookup, so the fades and trail
		// scaling below include their children too.
		addParticles(spawnedObj);
		spawnedObjects.Add(spawnedObj);

		// Adding a Rigidbody when none exists guarantees the body that the velocity, drag and
		// gravity settings below require.
		if(spawnedObj.GetComponent<Rigidbody>() == null)
			spawnedObj.AddComponent<Rigidbody>();
		
		Renderer[] spawnedObjMaterials = spawnedObj.GetComponentsInChildren<Renderer>(true);
		TrailRenderer[] spawnObjTrails = spawnedObj.GetComponentsInChildren<TrailRenderer>(true);
		// Trail widths follow the random size, so with size 2 a start width of 0.1 becomes 0.2.
		foreach(TrailRenderer t in spawnObjTrails)
		{
			float startWidth = t.startWidth;
			float endWidth = t.endWidth;
			
			float newStart = startWidth * randomSize;
			float newEnd= endWidth * randomSize;
			
			t.startWidth = newStart;
			t.endWidth = newEnd;
		}

	
		if(fadeInTime > 0)
		{
			// Renderer.material returns a per-renderer material instance, so each spawned object
			// fades on its own.
			foreach(Renderer r in spawnedObjMaterials)
				StartCoroutine(fadeIn(r.material, fadeInTime));
		}

		// Parenting to the spawner first makes the random position, rotation and scale relative to
		// it. Setting transform.parent later keeps that world pose.
		spawnedObj.transform.parent = transform;
		spawnedObj.transform.localPosition = objectLocation;	
		spawnedObj.transform.localRotation = objectRotation;	
		spawnedObj.transform.localScale = randomSizeVector3;			// This is only kept when 'useSizeOverTime' is toggled off

		if(useWorldSpace)
		{
			// Under the holder, the object keeps its spawn pose but no longer moves with the
			// spawner.
			spawnedObj.transform.parent = objHolder.transform;
		}
		else if(useTargetObjectLocalSpace)
		{
			if(parentObjectHolder != null)
			{
				spawnedObj.transform.parent = parentObjectHolder.transform;
			}
			else
			{
				Debug.Log("Apply a target game object for the spawned objects to attache to!");
			}
		}
		
		spawnedObj.GetComponent<Rigidbody>().velocity = rotation;
		spawnedObj.GetComponent<Rigidbody>().angularVelocity = velocity;
		spawnedObj.GetComponent<Rigidbody>().drag = dragAmount;
		spawnedObj.GetComponent<Rigidbody>().useGravity = useGravity;
		
		if(fadeOutTime > 0)
		{
			StartCoroutine(fadeOutStart(spawnedObjMaterials, randomLifeTime));
		}

		// Out-of-range values are written back to the public fields, so each correction persists
		// and logs only on the spawn that finds it. For example, a minimum start of 1.5 becomes 0.
		if(useSizeOverTime)
		{
			//checks user set values for errors
			if(minStartSizePercentage > 1 || minStartSizePercentage < 0)
			{
				minStartSizePercentage = 0f;
				Debug.Log("'Minimun Start Size Percentage' can only be equal to a number between 0 and 1");
			}
			if(maxStartSizePercentage > 1 || maxStartSizePercentage < 0)
			{
				maxStartSizePercentage = 1;
				Debug.Log("'Maximum Start Size Percentage' can only be equal to a number between 0 and 1");
			}
			if(minEndSizePercentage > 1 || minEndSizePercentage < 0)
			{
				minEndSizePercentage = 0;
				Debug.Log("'Minimum End Size Percentage' can only be equal to a number between 0 and 1");
			}
			if(maxEndSizePercentage > 1 || maxEndSizePercentage < 0)
			{
				maxEndSizePercentage = 1;
				Debug.Log("'Maximum End Size Percentage' can only be equal to a number between 0 and 1");
			}
			if(sizeOverTimeDurationPercentage > 1 || sizeOverTimeDurationPercentage < 0)
			{
				sizeOverTimeDurationPercentage = 1;
				Debug.Log("'Size Over TimeDuration Percentage' can only be equal to a number between 0 and 1");
			}
			
			float startSize = Random.Range(minStartSizePercentage, maxStartSizePercentage); // only used when 'useSizeOverTimeScale' toggle is on
			float endSize = Random.Range(minEndSizePercentage, maxEndSizePercentage);		// only used when 'useSizeOverTimeScale' toggle is on
			// With a lifetime of 4 and a duration percentage of 0.5, the scale changes over the
			// first 2 seconds.
			float sizeLifetime = randomLifeTime * sizeOverTimeDurationPercentage;			// only used when 'useSizeOverTimeScale' toggle is on
			
			StartCoroutine(sizeOverTime(spawnedObj, startSize, endSize, sizeLifetime));
		}else
		{
			spawnedObj.transform.localScale = randomSizeVector3;
		}

		spawnedObj.SetActive(true);
		// I set the objects to spawn in the inactive mood.  That way we could determine if they have rigid bodies 
		// and have them set properly.  If we don't do this then the rigid body object doesn't move and the drag makes it look like 
		// it slows down in the middle of the air.
		
		StartCoroutine(removeObject(spawnedObj, randomLifeTime));
	}

	/// <summary>
	/// Waits until the remaining life equals fadeOutTime. With a lifetime of 3 and a fade of 1, the
	/// fade runs from 2 to 3 seconds. A fade at least as long as the lifetime starts on the first
	/// frame.
	/// </summary>
	public IEnumerator fadeOutStart(Renderer[] childObjectMaterails, float lifeTime)
	{
		float timer = 0;
		
		while(true)
		{
			timer += TimeManager.GetInstance().DeltaTime;
			if(timer >= lifeTime - fadeOutTime)
				break;
			
			yield return null;
		}
		
		foreach(Renderer mat in childObjectMaterails)
		{
			StartCoroutine(fadeOut(mat.material, fadeOutTime));
		}
	}
	
	/// <summary>
	/// The end scale is taken from the scale before startSize is applied. A scale of 2 with start
	/// 0.5 and end 0.25 grows from 1 down to 0.5. When overTime is 0, the loop is skipped and the
	/// object jumps straight to the end scale.
	/// </summary>
	public IEnumerator sizeOverTime(GameObject obj, float startSize, float endSize, float overTime)
	{
		float timeElapse = 0;
		
		Vector3 cachedSize = obj.transform.localScale;
		
		float objEndX = cachedSize.x * endSize;
		float objEndY = cachedSize.y * endSize;
		float objEndZ = cachedSize.z * endSize;
		
		obj.transform.localScale *= startSize;
		Vector3 objScale = obj.transform.localScale;
		
		float objStartX = objScale.x;
		float objStartY = objScale.y;
		float objStartZ = objScale.z;
		
		while(timeElapse < overTime)
		{
			float scaleX = Mathf.Lerp(objStartX, objEndX, timeElapse / overTime);
			float scaleY = Mathf.Lerp(objStartY, objEndY, timeElapse / overTime);
			float scaleZ = Mathf.Lerp(objStartZ, objEndZ, timeElapse / overTime);
			
			objScale = new Vector3(scaleX, scaleY, scaleZ);
			obj.transform.localScale = objScale;
			
			timeElapse += TimeManager.GetInstance().DeltaTime;

			yield return null;
		}
		
		objScale = new Vector3(objEndX, objEndY, objEndZ);
		obj.transform.localScale = objScale;
	}
	
	/// <summary>
	/// Works on the shader's _TintColor property. It blanks the colour first, then restores the
	/// original RGB while raising alpha from 0 to its original value.
	/// </summary>
	public IEnumerator fadeIn(Material mat, float fadeTime)
	{
		float timeElapse = 0;
		
		Color tintColor = mat.GetColor("_TintColor");
		
		float alphaValue = tintColor.a;
		float redValue = tintColor.r;
		float greenValue = tintColor.g;
		float blueValue = tintColor.b;
		
		mat.SetColor("_TintColor", new Color(0, 0, 0, 0));
		
		while(timeElapse < fadeTime)
		{
			float alpha = Mathf.Lerp(0, alphaValue, timeElapse / fadeTime);
			mat.SetColor("_TintColor", new Color(redValue, greenValue, blueValue, alpha));
			
			timeElapse += TimeManager.GetInstance().DeltaTime ;

			yield return null;
			
		}
		
		mat.SetColor("_TintColor", new Color(redValue, greenValue, blueValue, alphaValue));
	}
	
	/// <summary>
	/// Keeps the current RGB and lowers the alpha from its current value to 0 over fadeTime, ending
	/// exactly at 0.
	/// </summary>
	public IEnumerator fadeOut(Material mat, float fadeTime)
	{
		float timeElapse = 0;
		
		Color tintColor = mat.GetColor("_TintColor");
		
		float alphaValue = tintColor.a;
		float redValue = tintColor.r;
		float greenValue = tintColor.g;
		float blueValue = tintColor.b;
		
		while(timeElapse < fadeTime)
		{
			float alpha = Mathf.Lerp(alphaValue, 0, timeElapse / fadeTime);
			mat.SetColor("_TintColor", new Color(redValue, greenValue, blueValue, alpha));
			
			timeElapse += TimeManager.GetInstance().DeltaTime;

			yield return null;
		}
		
		mat.SetColor("_TintColor", new Color(redValue, greenValue, blueValue, 0));
	}

	/// <summary>
	/// Waits until t + 0.005 seconds have elapsed. When orientSpawnedObjects is set, on the first
	/// frame it points the object along the velocity read at the start.
	/// </summary>
	public IEnumerator removeObject(GameObject obj , float t)
	{
		bool setRotation = true;
		
		Vector3 direction = obj.GetComponent<Rigidbody>().velocity;
		
		float timer = 0;
		
		while(true)
		{
			timer += TimeManager.GetInstance().DeltaTime;
			
			if(orientSpawnedObjects && setRotation)
			{
				obj.transform.rotation = Quaternion.LookRotation(direction);
				setRotation = false;
			}
			
			if(timer >= t + 0.005f)
			{
				// The position is read before Destroy, so the death objects appear where the
				// spawned object was last.
				StartCoroutine(spawnDeathObject(obj.transform.position));
				// Removing the object from the list before destroying it keeps OnDisable from
				// handling it a second time.
				spawnedObjects.Remove(obj);
				Destroy(obj);
				timer -= t;
				break;
			}
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Attached objects are placed on each spawned instance, as a prefab asset's transform takes
	/// no children.
	/// </summary>
	public void addParticles(GameObject spawnedObj)
	{		
		for(int i = 0; i < attachedObjects.Length; i++)
		{
			// One instance of every attached prefab per spawn, each centred on the spawned
			// object's origin.
			GameObject attachedObj = Instantiate(attachedObjects[i]) as GameObject;
			attachedObj.transform.parent = spawnedObj.transform;
			attachedObj.transform.localPosition = Vector3.zero;
		}		
	}
	
	/// <summary>
	/// Gives death objects the same parenting rules as spawned objects. Because the world position
	/// is set before reparenting, it is kept. The coroutine ends after a single yield.
	/// </summary>
	public IEnumerator spawnDeathObject(Vector3 deathLoc)
	{
		if(deathObjects.Length > 0)
		{
			for(int i = 0; i < deathObjects.Length; i++)
			{
				GameObject deathObject = Instantiate(deathObjects[i]) as GameObject;
				deathObject.transform.position = deathLoc;
				deathObject.transform.parent = transform;

				if(useWorldSpace)
				{
					deathObject.transform.parent = objHolder.transform;
				}
				else if(useTargetObjectLocalSpace)
				{
					if(parentObjectHolder != null)
					{
						deathObject.transform.parent = parentObjectHolder.transform;
					}
					else
					{
						Debug.Log("Apply a target game object for the spawned objects to attache to!");
					}
				}

				deathObject.SetActive(true);
				// Each death object receives a fresh EffectsControllerScriptBase whose LifeTime is
				// deathObjectLifeDuration.
				deathObject.AddComponent<EffectsControllerScriptBase>();
				deathObject.GetComponent<EffectsControllerScriptBase>().LifeTime = deathObjectLifeDuration;
				
			}	
		}
		
		yield return null;
	}
}
