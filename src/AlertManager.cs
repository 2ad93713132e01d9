using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class AlertManager : DialogManager
{

	private static AlertManager instance;
	/// <summary>
	/// Set when the quit alert opens and cleared only by its cancel button; IsQuitAlertVisible also
	/// checks IsDialogVisible, so a stale true still reads as hidden.
	/// </summary>
	private bool quitAlertVisible = false;
	public static AlertManager GetInstance()
	{
		return GetInstance<AlertManager>(ref instance);
	}

	/// <summary>
	/// Waits one frame before the fade so the alert's own dismiss can finish first.
	/// </summary>
	private IEnumerator AsyncQuitApplication()
	{
		yield return null;

		CameraManager.FadeCallback fadeCallback = () =>
		{
			// remove all objects
			GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
			// Every GameObject is destroyed only after the fade ends, so the screen is already
			// covered.
			if (allObjects.Length > 0)
			{
				foreach (GameObject named in allObjects)
				{
					Destroy(named);
				}
			}

			switch (Application.platform)
			{
				// On Android the process is killed outright; every other platform uses
				// Application.Quit.
				case RuntimePlatform.Android:
				{
					System.Diagnostics.Process.GetCurrentProcess().Kill();
					break;
				}
				default:
				{
					Application.Quit();
					break;
				}
			}
		};

		// fade out before quitting
		CameraManager.GetInstance().Fade(ConfigManager.Config.QUIT_FADE_COLOR, ConfigManager.Config.QUIT_FADE_TIME, true, fadeCallback);
	}

	// Override to not push the active dialog onto the stack
	protected override void PushActiveDialog()
	{
		// Do not push alerts on stack
	}

	// Override to modify active dialog status and alert raylimit when it's shown
	protected override void OnDialogActivated(Dialog d)
	{
        // Alerts push a ray limit of 10 so touches reach only the alert while it is shown.
        RaycastManager.GetInstance().PushRayLimit(10f);
		// Passes true only when the dialog list is empty, that is, when no normal dialog is open
		// under the alert.
		d.OnActivated(dialogList.Count == 0);
	}

	// Override to attach _my_ kind of anchor to this dialog's transform and to set local position to zero
	protected override void AttachToAnchor(Dialog d)
	{
		GameObject alertAnchor = ViewManager.GetInstance().GetAlertAnchor();
		// Alerts sit under the alert anchor at zero offset, apart from the normal dialog anchor.
		d.transform.parent = alertAnchor.transform;
		d.transform.localPosition = Vector3.zero;
	}

	public bool IsAlertVisible()
	{
		return (IsDialogVisible());
	}

	public bool IsQuitAlertVisible()
	{
        return (quitAlertVisible && IsDialogVisible());
    }

    /* A wrapper function to show a Alert dialog,
     * load alert prefab from an asset bundle and return created Alert with a callback function
     * 
     * Will DismissAlert so only one alert is on stack */
    public void ShowAlertInAssetBundle(string bundleName, string alertPrefabPath,
        Action<Alert> loadedCallback)
    {
        DismissAlert();
        ShowDialogInAssetBundle(bundleName,
                                alertPrefabPath,
                                (Dialog d) => { if (loadedCallback != null) loadedCallback((Alert)d); },
                                DialogTagEnum.None);
    }

    /* A wrapper function to show a Alert dialog,
     * load alert with passed in prefab and return created Alert
     * 
     * Will DismissAlert so only one alert is on stack */
    public Alert ShowAlert(GameObject alertPrefab)
	{
		DismissAlert();
		// The cast fails if the prefab's dialog component is not an Alert.
		return (Alert)ShowDialog(alertPrefab, DialogTagEnum.None);
	}

    /* A wrapper function to show a Alert dialog with optional localization params,
     * message max line width, message wrap text, button text szie, and with parameters
     * needed for alert, then load alert and return created Alert
     * 
     * Will DismissAlert so only one alert is on stack */
    public Alert ShowAlert(bool useKeys, string titleOrKey, string messageOrKey,
                                    Dictionary<string, string> messageLocalizationParams,
                                    float messageMaxLineWidth, bool messageWrapText, float messageScale,
                                    string okTextOrKey, string cancelTextOrKey,
                                    Action<Dialog> okCallback, Action<Dialog> cancelCallback)
	{
		DismissAlert();
		Alert alert = null;
		// When the generic prefab is missing, an error is logged and null is returned, so callers
		// must allow for null.
		GameObject alertObject = Resources.Load("Prefabs/Alerts/GenericAlert") as GameObject;
		if (alertObject == null)
		{
			PSLog.LogError(this, "Prefab for alert at path[Prefabs/Alerts/GenericAlert] not found");
		}
		else
		{
			alert = (Alert)ShowDialog(alertObject, useKeys, titleOrKey, messageOrKey, messageLocalizationParams, messageMaxLineWidth, messageWrapText, messageScale,
									okTextOrKey, cancelTextOrKey, okCallback, cancelCallback, false, true, DialogTagEnum.None);
		}
		return alert;
	}

	public void ShowQuitAlert()
	{
		// Stops the quit alert from stacking when it is asked for again while it is open.
		if (!IsQuitAlertVisible())
		{
			quitAlertVisible = true;
			ShowAlert(true,
				null, // title
				 "ALERT_QUIT_MESSAGE",
				null,
				-1,
				false,
				1f,
				"ALERT_QUIT_CANCEL",
				"ALERT_QUIT_OK",
				(Dialog dialog) =>
				{
					quitAlertVisible = false;
				},
				(Dialog dialog) =>
				{
					StartCoroutine(AsyncQuitApplication());
				});
		}
	}

	public void DismissAlert()
	{
		DeactivateActiveDialog();
	}

}
