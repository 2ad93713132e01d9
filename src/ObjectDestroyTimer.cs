/*
 * Destroys its own GameObject once LifeTime seconds have passed since Start. It uses TimeManager's
 * RealTime when an UnpausableEffect component is present and Time.time otherwise, and a LifeTime
 * of zero or less keeps the object alive.
 */
using UnityEngine;

public class ObjectDestroyTimer : MonoBehaviour {

	public float LifeTime = 15f;

	protected float startTime;

	void Start()
	{
		var unpausableEffect = gameObject.GetComponent<UnpausableEffect>();
		if(unpausableEffect != null)
			startTime = TimeManager.GetInstance().RealTime;
		else
			startTime = Time.time;
	}

	void Update () {
		controllerUpdate();
	}


	protected virtual void controllerUpdate()
	{
		var unpausableEffect = gameObject.GetComponent<UnpausableEffect>();
		if(unpausableEffect != null)
		{
			if(LifeTime > 0 && (TimeManager.GetInstance().RealTime - startTime > LifeTime))
			{
				// destroy ourselves!
				Destroy(gameObject);
			}
		}
		else if(LifeTime > 0 && (Time.time - startTime > LifeTime))
		{
			// destroy ourselves!
			Destroy(gameObject);
		}
	}

}
