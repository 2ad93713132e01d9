using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps the two clocks of the game apart: game time, which stops while a dialog or transition
/// pauses it (Time.timeScale 0), and real time, which always runs. Effects that must keep moving
/// while the game is paused step by DeltaTime and time themselves on RealTime. It also keeps the
/// last time the server reported in a response's Date header.
/// </summary>
public class TimeManager : Manager
{
	private static TimeManager instance = null;

	private bool gameTimePaused = false;
	private float timeScaleBeforePause = 1f;

	private bool hasServerTime = false;
	private DateTime lastServerTime;

	public static TimeManager GetInstance()
	{
		return Manager.GetInstance<TimeManager>(ref instance);
	}

	/// <summary>
	/// Seconds since the last frame, not scaled and not stopped by a pause.
	/// </summary>
	public float DeltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}

	/// <summary>
	/// Seconds since the start, not scaled and not stopped by a pause.
	/// </summary>
	public float RealTime
	{
		get { return Time.realtimeSinceStartup; }
	}

	/// <summary>
	/// Stops game time (timeScale 0) or gives back the time scale it had before the pause.
	/// Repeat calls with the same value change nothing.
	/// </summary>
	public void PauseGameTime(bool paused)
	{
		if (paused == this.gameTimePaused)
		{
			return;
		}

		this.gameTimePaused = paused;
		if (paused)
		{
			this.timeScaleBeforePause = Time.timeScale;
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = this.timeScaleBeforePause;
		}
	}

	/// <summary>
	/// A wait of the given seconds of real time, to yield on; it runs on while game time is paused.
	/// </summary>
	public Coroutine WaitForSecondsRealTime(float seconds)
	{
		return StartCoroutine(this.coWaitRealTime(seconds));
	}

	/// <summary>
	/// Calls the method by name on the target after the given seconds of real time. The wait runs on
	/// the target's component that has the method, so that component can stop it with the returned
	/// coroutine.
	/// </summary>
	public Coroutine InvokeRealtime(GameObject target, string methodName, float delay)
	{
		MonoBehaviour runner = this;
		foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
		{
			if (behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
			{
				runner = behaviour;
				break;
			}
		}
		return runner.StartCoroutine(this.coInvokeRealtime(target, methodName, delay));
	}

	/// <summary>
	/// Keeps the server time from a response's Date header (RFC 1123, UTC). A value that can't be
	/// read is ignored.
	/// </summary>
	public void setServerTime(string dateHeader)
	{
		DateTime parsed;
		if (DateTime.TryParse(dateHeader, CultureInfo.InvariantCulture,
			DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out parsed))
		{
			this.lastServerTime = parsed;
			this.hasServerTime = true;
		}
	}

	/// <summary>
	/// The last server time received (UTC); the device clock until the server has sent one.
	/// </summary>
	public DateTime GetLastServerTime()
	{
		return this.hasServerTime ? this.lastServerTime : DateTime.UtcNow;
	}

	private IEnumerator coWaitRealTime(float seconds)
	{
		float startTime = this.RealTime;
		while (this.RealTime - startTime < seconds)
		{
			yield return null;
		}
	}

	private IEnumerator coInvokeRealtime(GameObject target, string methodName, float delay)
	{
		float startTime = this.RealTime;
		while (this.RealTime - startTime < delay)
		{
			yield return null;
		}
		if (target != null)
		{
			target.SendMessage(methodName);
		}
	}
}
