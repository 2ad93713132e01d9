/*
 * Destroys its object LifeTime seconds after Start, timing with TimeManager real time when an
 * UnpausableEffect is attached and with scaled Time.time otherwise.
 */
using UnityEngine;

public class EffectsControllerScriptBase : MonoBehaviour
{
	protected float startTime;

	public float LifeTime = 15;

	void Start()
	{
		if (gameObject.GetComponent<UnpausableEffect>() != null)
		{
			startTime = TimeManager.GetInstance().RealTime;
		}
		else
		{
			startTime = Time.time;
		}
	}

	//-----------------------------------------
	//Controller
	//-----------------------------------------
	void Update()
	{
		controllerUpdate();
	}

	protected virtual void controllerUpdate()
	{
		if (gameObject.GetComponent<UnpausableEffect>() != null)
		{
			// A LifeTime of zero or less keeps the object alive.
			if (LifeTime > 0 && TimeManager.GetInstance().RealTime - startTime > LifeTime)
			{
				Destroy(gameObject);
			}
		}
		else
		{
			if (LifeTime > 0 && Time.time - startTime > LifeTime)
			{
				Destroy(gameObject);
			}
		}
	}
}
