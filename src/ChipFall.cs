using UnityEngine;
using System.Collections;

/*
A component to randomly fall from the top of the screen.
*/

public class ChipFall : MonoBehaviour {

	// How many seconds to take to fall
	private const float	FALL_INTERVAL   = 0.5f;

	public Vector3 targetPosition = Vector3.zero;

	// Use this for initialization
	private void Start() 
	{
		StartCoroutine (coFall());
	}

	private IEnumerator coFall()
	{
		Vector3 startPos = transform.localPosition;
		float timeAccum = 0;

		// Quartic ease-in: at half the time the chip has covered only 1/16 of the distance,
		// accelerating like a drop.
		while (timeAccum < FALL_INTERVAL)
		{
			// Clamped so the last frame lands exactly on targetPosition.
			timeAccum = Mathf.Min(timeAccum + TimeManager.GetInstance().DeltaTime, FALL_INTERVAL);
			transform.localPosition = Vector3.Lerp(startPos, targetPosition, Mathf.Pow(timeAccum/FALL_INTERVAL, 4));
			yield return new WaitForEndOfFrame();
		}
		
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForStore(ConfigManager.Config.BUNDLE_STORE_DEFAULT), SoundList.SFX_ui_chip_fall, 1f);
	}
}
