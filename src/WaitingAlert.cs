using UnityEngine;

/**
 * @class	WaitingAlert
 *
 * @brief	An alert type that is to be used in situations where the users shouldn't dismiss the alert.
 */

public class WaitingAlert : Alert {

	/** @brief	true if the component has already called Start. */
	private bool alreadyStarted = false;

	/** @brief	true if the alert blocks user input. */
	private bool isBlocking = true;

	/**
	 * @fn	protected override void Start()
	 *
	 * @brief	Start is called on the frame when a script is enabled just before any of the update methods is
	 * 			called the first time.
	 */

	protected override void Start()
	{
		// This lets SetBlocking know whether it must also apply the mask change immediately.
		alreadyStarted = true;

		// A blocking alert sits at z 0 with its alpha mask shown. A non-blocking one moves to z
		// 125 with no mask.
		if (isBlocking)
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);

			if (alphaMaskSprite != null && alphaMaskSprite.gameObject != null)
			{
				alphaMaskSprite.gameObject.SetActive(true);
			}
		}
		else
		{
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 125);

			if (alphaMaskSprite != null && alphaMaskSprite.gameObject != null)
			{
				alphaMaskSprite.gameObject.SetActive(false);
			}
		}

		base.Start();
		
		// This replaces the top ray limit with 10. It runs after base.Start so that this
		// replacement is the last one applied.
		if (!isBlocking)
		{
			RaycastManager raycastManager = RaycastManager.GetInstance();
			raycastManager.PopRayLimit();
			raycastManager.PushRayLimit(10);
		}
	}

	/**
	 * @fn	public void SetBlocking(bool isBlocking)
	 *
	 * @brief	Sets a value indicating whether the alert should block user input.
	 *
	 * @param	isBlocking	true to block user input.
	 */

	public void SetBlocking(bool isBlocking)
	{
		// Before Start, only the flags are set and Start applies them. After Start, the mask is
		// also toggled here.
		this.isBlocking = isBlocking;

		shouldShowAlphaMask = isBlocking;
		shouldHideAlphaMask = isBlocking;
		shouldPauseGame = isBlocking;

		if (alreadyStarted && alphaMaskSprite != null)
		{
			if (isBlocking
				&& alphaMaskSprite.transform != null)
			{
				alphaMaskSprite.transform.localScale = Vector3.one;
			}

			if (alphaMaskSprite.gameObject != null)
			{
				alphaMaskSprite.gameObject.SetActive(isBlocking);
			}
		}
	}

	/**
	 * @fn	public bool IsBlocking()
	 *
	 * @brief	Gets a value indicating whether this WaitingAlert is blocking.
	 *
	 * @return	true if this WaitingAlert is blocking, false if not.
	 */

	public bool IsBlocking()
	{
		return isBlocking;
	}

	/**
	 * @fn	public override bool OnAndroidBackButtonPressed()
	 *
	 * @brief	Called when the android back button is pressed
	 *
	 * @return	true if we handled the back button
	 */

	public override bool OnAndroidBackButtonPressed()
	{
		if (!isBlocking)
		{
			OnCancel();
		}

		// The back button is always reported as handled. A blocking alert therefore swallows it
		// without closing.
		return true;
	}
}
