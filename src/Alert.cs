/*
 * Dialog variant that dismisses itself through AlertManager before running the OK or cancel
 * callback, and ignores the Android back button.
 */
using UnityEngine;

public class Alert : Dialog
{

	public override void OnOk()
	{
		AlertManager.GetInstance().DismissAlert();
		if (okCallback != null) okCallback(this);
	}

	public override void OnCancel()
	{
		AlertManager.GetInstance().DismissAlert();
		if (cancelCallback != null) cancelCallback(this);
	}

	public override bool OnAndroidBackButtonPressed()
	{
		return false;
	}

}
