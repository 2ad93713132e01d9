/*
 * Countdown timer component driven by TimeManager's DeltaTime. CreateSimpleTimer puts each timer
 * on its own object under a shared "Timers" object and initializes it, but StartTimer must still
 * be called. Update then subtracts elapsed time, fires the expiry action once the remaining time
 * drops below zero, and passes the remaining time to a single tick listener every TickInterval.
 */
using System;
using UnityEngine;

public class SimpleTimer : MonoBehaviour
{
	public float TickInterval = 1.0f;

	private Action timeExpired;
	private Action<TimeSpan> tick;
	private float tickCounter;
	private TimeManager timeManager;

	public static SimpleTimer CreateSimpleTimer(string name, TimeSpan span, Action expiredAction = null, float tickInterval = 1)
	{
		// Find the timer container in the scene
		GameObject timerParent = GameObject.Find( "Timers" );

		// If the container is not found (first time), create one
		if ( timerParent == null )
		{
			timerParent = new GameObject( "Timers" );
		}

		GameObject timerHolder = new GameObject(name);
		timerHolder.transform.parent = timerParent.transform;
		SimpleTimer timer = timerHolder.AddComponent<SimpleTimer>();

		timer.Initialize(span, expiredAction, tickInterval);

		// Return the Timer Component
		return timer;
	}
	
	// Properties
	public TimeSpan TimeRemaining { get; private set; }
	public bool Running { get; private set; }
	
	// Methods
	public void Initialize(TimeSpan span, Action expiredAction = null, float tickInterval = 1)
	{
		TimeRemaining = span;
		TickInterval = tickInterval;
		timeExpired = expiredAction;
		timeManager = TimeManager.GetInstance();
	}
	
	public void StartTimer()
	{
		// A zero or negative span never starts, so its expiry action never fires.
		if ( TimeRemaining.TotalSeconds > 0 )
		{
			Running = true;
		}
	}
	
	public void StopTimer()
	{
		Running = false;
	}
	
	public void SetTimer(TimeSpan newTime)
	{
		TimeRemaining = newTime;
		StartTimer();
	}
	
	public void Destroy()
	{
		Destroy( gameObject );
	}

	public void RegisterForTick(Action<TimeSpan> tickAction)
	{
		tick = tickAction;
	}
	
	private void Update()
	{
		if( Running )
		{
			// Expiry is checked before subtracting, so it fires on the frame after the time goes
			// negative; exactly zero still counts down once more.
			if(TimeRemaining.TotalMilliseconds < 0)
			{
				Running = false;

				if(timeExpired != null)
				{
					timeExpired();
				}
			}
			else
			{
				TimeRemaining = TimeRemaining.Subtract( TimeSpan.FromSeconds( timeManager.DeltaTime ) );
			}

			tickCounter += timeManager.DeltaTime;
			if(tickCounter >= TickInterval && tick != null)
			{
				tickCounter = 0;
				tick(TimeRemaining);
			}
		}
	}
}
