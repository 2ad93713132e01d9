/*
 * Rating prompt. Awake points the OK, cancel and back buttons at the rate, no and later handlers
 * and shows the incentive amount. While the dialog exists, sound is switched off, and OnDestroy
 * switches it back on.
 */
using UnityEngine;
using System;

public class AppRatingDialog : Dialog
{
	public static string ReviewPageURL = String.Empty;
	public tk2dTextMesh ChipTotal;
	private bool shouldToggleSoundOnDestroy = false;

	protected override void Awake()
	{
		base.Awake();

		// The static URL is overwritten from config each time a dialog wakes.
		ReviewPageURL = ConfigManager.Config.AppStoreURL;

		if (okButton != null)
		{
			ScalingButton X = okButton.GetComponent<ScalingButton>();
			if (X != null)
			{
				X.targetObject = this.gameObject;
				X.messageName = "RateButtonPressed";
			}
		}

		if (cancelButton != null)
		{
			ScalingButton X = cancelButton.GetComponent<ScalingButton>();
			if (X != null)
			{
				X.targetObject = this.gameObject;
				X.messageName = "NoButtonPressed";
			}
		}

		if (backButton != null)
		{
			ScalingButton X = backButton.GetComponent<ScalingButton>();
			if (X != null)
			{
				X.targetObject = this.gameObject;
				X.messageName = "LaterButtonPressed";
			}
		}

		// Any cancel path, including Later's close if it reaches this callback, records a
		// deferral.
		this.cancelCallback += CloseDialogCallback;

		if (ChipTotal != null)
		{
			ChipTotal.text = RatingManager.GetInstance().Incentive.ToString();
		}
	}

	protected override void Start()
	{
		base.Start();

		// Sound is muted only when it was on, and the flag means OnDestroy re-enables it only
		// then, and only if it is still off.
		if (SoundManager.GetInstance().IsSoundEnabled())
		{
			SoundManager.GetInstance().ToggleSound();
			shouldToggleSoundOnDestroy = true;
		}

		// Only z changes, to -15, keeping the prompt in front of other content.
		this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -15.0f);
	}

	protected override void OnDestroy()
	{
		if (shouldToggleSoundOnDestroy && !SoundManager.GetInstance().IsSoundEnabled())
		{
			SoundManager.GetInstance().ToggleSound();
		}
		base.OnDestroy();
	}

	public void CloseDialogCallback(Dialog dlg)
	{
		RatingManager.GetInstance().PlayerDeferred();
	}

	public void RateButtonPressed()
	{
		Application.OpenURL(ReviewPageURL);
		// The OK button's world position is handed to the manager along with the agreement.
		RatingManager.GetInstance().PlayerAgreed(okButton.transform.position);
		OnOk();
	}

	public void NoButtonPressed()
	{
		RatingManager.GetInstance().PlayerDeclined();
		OnOk();
	}

	public void LaterButtonPressed()
	{
		OnClose(false);
	}
}
