/*
 * Moves one doober sprite from its start to a destination and then removes it. InitParams places
 * the object, finds its sprite and starts MoveToPosition, which plays any animation, waits 1.1 s,
 * lerps to the target, spawns a burst, hides the sprite and destroys the object. A given popsicle
 * has waitForSpin held true for the whole trip and released at the end.
 */
using UnityEngine;
using System.Collections;

public class DooberFlyScript : MonoBehaviour
{
	protected tk2dSprite Sprite;

	protected Popsicle CurrentPopsicle;
	protected GameObject MeterBurstPrefab;

	protected GameObject SpriteObj;
	protected tk2dAnimatedSprite animatedSprite;

	public Vector3 Destination = Vector3.zero;
	protected string gameName;

	// Use this for initialization
	public virtual void InitParams(Vector3 pos, Vector3 dest, Vector3 offset, GameObject meterBurstPrefab, Popsicle popsicle)
	{
		if (popsicle != null)
		{
			CurrentPopsicle = popsicle;
			CurrentPopsicle.waitForSpin = true;
		}

		animatedSprite = gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
		Sprite = gameObject.GetComponentInChildren<tk2dSprite>();

		if (animatedSprite != null)
		{
			SpriteObj = animatedSprite.gameObject;
		}
		else if (Sprite != null)
		{
			SpriteObj = Sprite.gameObject;
		}

		// The start is shifted 120 units right of pos plus offset.
		transform.position = pos + offset + Vector3.right * 120;
		MeterBurstPrefab = meterBurstPrefab;

		Destination = dest;
		StartCoroutine(MoveToPosition(gameObject, Destination, 0.2f, meterBurstPrefab));
	}

	public virtual IEnumerator MoveToPosition(GameObject target, Vector3 newPosition, float time, GameObject meterBurstPrefab)
	{
		float elapsedTime = 0;

		Vector3 startingPos = transform.position;

		// Keeps the target's own z so only x and y move.
		newPosition = new Vector3(newPosition.x, newPosition.y, target.transform.position.z);

		bool animationPlayed = false;

		if (SpriteObj != null)
		{
			SpriteObj.SetActive(true);
		}

		if (animatedSprite != null)
		{
			animatedSprite.Play();
			animationPlayed = true;

			// Yields one frame after starting the animation.
			yield return new WaitForSeconds(0);
		}

		//wait for spring delay
		yield return new WaitForSeconds(1.1f);

		//lerp
		while (elapsedTime < time)
		{
			if (animatedSprite == null || animationPlayed)
			{
				// Fraction elapsedTime / time; with time 0.2, at 0.1 s the object is halfway.
				target.transform.position = Vector3.Lerp(startingPos, newPosition, (elapsedTime / time));
				elapsedTime += Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		}

		// Snaps to the exact end, since the loop exits before the fraction reaches 1.
		target.transform.position = newPosition;

		//Burst effect
		if (meterBurstPrefab != null)
		{
			GameObject prefab = Instantiate(meterBurstPrefab) as GameObject;
			prefab.transform.position = target.transform.position;
		}

		//hide sprite
		if (SpriteObj != null)
		{
			SpriteObj.SetActive(false);
		}

		//destroy object
		Destroy(target);

		// Destroy takes effect at end of frame, so this still runs and releases the spin hold.
		if (CurrentPopsicle != null)
		{
			CurrentPopsicle.waitForSpin = false;
		}

	}
}
