/*
 * Controls the daily bonus menu button. Pressing it asks the timed bonus manager to show the daily
 * wheel; if that is refused, a tooltip shows the time left. Awake finds the ScalingButton on this
 * object or a child, builds the tooltip, and subscribes to the press and to daily bonus
 * completion; OnDestroy removes both. CheckCanShow greys the button when the bonus is unavailable
 * and sets a flag. Update polls that flag each frame and restores the button's colors once the
 * bonus becomes available.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyBonusMenuButtonController : MonoBehaviour
{
	private const string tooltipPrefabPath = "Prefabs/Widgets/Tooltip";

	private ScalingButton scalingButton;
	private Transform buttonTransform;
	private Tooltip tooltip;

	private Vector3 tooltipDefaultPos = new Vector3(0f, 0f, -10f);

	/// <summary>
	/// Static, so it is shared by every instance: set by CheckCanShow and cleared by whichever
	/// instance's Update first sees the bonus available.
	/// </summary>
	private static bool isCheckCoroutineRunning = false;

	private void Awake()
	{
		scalingButton = GetComponent<ScalingButton>();
		if (scalingButton == null)
		{
			scalingButton = GetComponentInChildren<ScalingButton>();
			if (scalingButton == null)
			{
				PSLog.LogError("Can't find ScalingButton component associated with DailyBonusMenuButton!");
				// Returning here skips the tooltip and both subscriptions.
				return;
			}
		}

		buttonTransform = this.transform;

		CreateTooltip();

		scalingButton.ButtonPressedEvent += OnViewDailyWheel;

		EventManager.DailyBonusComplete += EventManager_DailyBonusComplete;
	}

	private void Start()
	{
		CheckCanShow();
	}

	private void CreateTooltip()
	{
		GameObject tooltipPrefab = (GameObject)Resources.Load(tooltipPrefabPath);
		if (tooltipPrefab == null)
		{
			PSLog.LogError("Failed to load tooltip prefab. Make sure that it's at: Prefabs/Widgets/Tooltip");
			return;
		}

		GameObject tooltipObject = Instantiate(tooltipPrefab, tooltipDefaultPos, Quaternion.identity) as GameObject;
		if (tooltipObject == null)
		{
			PSLog.LogError("Failed to instantiate tooltip gameobject!");
			return;
		}

		tooltipObject.transform.parent = buttonTransform;
		// Sits 10 units back along z from the button, since Vector3.back is (0, 0, -1).
		tooltipObject.transform.localPosition = Vector3.back * 10f;

		tooltip = tooltipObject.GetComponent<Tooltip>();
	}

	/// <summary>
	/// Refreshes the tooltip text once, one second later. Days are dropped: 1 day 3 h 5 m 9 s shows
	/// as 03:05:09.
	/// </summary>
	private IEnumerator UpdateWheelTooltip()
	{
		yield return new WaitForSeconds(1f);
		TimeSpan timeRemaining = TimedBonusManager.GetInstance().TimeSpanToDailyBonus();
		TimeSpan formattedSpan = new TimeSpan(0, timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
		string timeString = formattedSpan.ToString();


		if (tooltip != null)
		{
			tooltip.SetText(timeString);
		}
	}

	/// <summary>
	/// Checks the can show status of the wheel
	/// </summary>
	private void CheckCanShow()
	{
		// Set even when the bonus is available, in which case the next Update clears it and
		// restores the colors.
		isCheckCoroutineRunning = true;
		if (!TimedBonusManager.GetInstance().CanShowDaily())
		{
			scalingButton.ColorButtonDeactivated(deactivate : true);
			// Stops the button from resetting its own color on release, so the grey stays until
			// Update restores it.
			scalingButton.IsHandlingButtonUpColor = false;
		}
	}

	/// <summary>
	/// Toggles the button's enabled state
	/// </summary>
	/// <param name="enable"></param>
	private void EnableButton(bool enable)
	{
		if (scalingButton == null)
		{
			PSLog.LogError("Can't set scaling button to enable/disable, component is missing!");
			return;
		}

		scalingButton.SetButtonEnabled(enable);
	}

	private void EventManager_DailyBonusComplete()
	{
		CheckCanShow();
	}

	private void Update()
	{
		if (isCheckCoroutineRunning)
		{
			if (TimedBonusManager.GetInstance().CanShowDaily())
			{
				scalingButton.ColorButtonDeactivated(deactivate : false);
				isCheckCoroutineRunning = false;
				scalingButton.IsHandlingButtonUpColor = true;
			}
		}
	}

	private void OnDestroy()
	{
		EventManager.DailyBonusComplete -= EventManager_DailyBonusComplete;

		if (scalingButton != null)
		{
			scalingButton.ButtonPressedEvent -= OnViewDailyWheel;
		}
	}

	/// <summary>
	/// Sets where this button is on screen
	/// </summary>
	/// <param name="newPosition"></param>
	public void SetPosition(Vector3 newPosition, bool local = true)
	{
		if (local)
		{
			transform.localPosition = newPosition;
		}
		else
		{
			transform.position = newPosition;
		}
	}

	/// <summary>
	/// Shows the wheel
	/// </summary>
	/// <param name="button"></param>
	public void OnViewDailyWheel(BaseButton button)
	{
		// When the wheel cannot be shown, the tooltip shows the remaining time, which is then
		// refreshed once after a second.
		if (!TimedBonusManager.GetInstance().TryShowDaily())
		{
			TimeSpan timeRemaining = TimedBonusManager.GetInstance().TimeSpanToDailyBonus();
			TimeSpan formattedSpan = new TimeSpan(0, timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
			string timeString = formattedSpan.ToString();

			if (tooltip != null)
			{
				tooltip.Show(timeString, 0f, 2f);
			}

			StartCoroutine(UpdateWheelTooltip());
		}
	}
}
