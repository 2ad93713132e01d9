/*
 * Tints one randomly chosen sprite in two steps after a delay. OnEnable picks the target,
 * remembers its colour and starts spawnTimer only if the component was last marked disabled, so a
 * second enable without a disable starts no second timer. spawnTimer waits startDelay, lerps to
 * targetColor1 over animDuration1, pauses for timeBetweenAnims, then lerps from the colour it
 * reached to targetColor2. OnDisable clears the timing fields and can restore the first colour.
 */
using System.Collections;
using UnityEngine;

public class tk2dSpriteColorControl : MonoBehaviour
{
	public GameObject[] imagesToAnimate;
	public float startDelay;
	public Color targetColor1 = Color.white;
	public Color targetColor2 = Color.white;
	public float animDuration1 = 1.0f;
	public float animDuration2 = 1.0f;
	public float timeBetweenAnims;
	public bool resetImageColorAfterwards = true;
	public bool ignorePause;

	tk2dSprite sprite;
	Color startColor1;
	Color startColor2;
	float accumilatedTime;
	float deltaTime;
	float timeRatio;
	int imageIndex;
	float timeIncrement;
	bool disabled = true;


	void OnEnable()
	{
		imageIndex = Random.Range(0, imagesToAnimate.Length);
		sprite = imagesToAnimate[imageIndex].GetComponent<tk2dSprite>();
		if (sprite != null)
		{
			startColor1 = sprite.color;
		}
		else
		{
			startColor1 = Color.white;
		}
		if (disabled)
		{
			StartCoroutine(spawnTimer());
		}
		disabled = false;
	}


	void OnDisable()
	{
		disabled = true;
		accumilatedTime = 0;
		deltaTime = 0;
		timeRatio = 0; 
		timeIncrement = 0;
		if (resetImageColorAfterwards && sprite != null)
		{
			sprite.color = startColor1;
		}
	}


	IEnumerator spawnTimer()
	{
		while(true)
		{
			// The delay always runs on TimeManager's delta, whatever ignorePause is set to.
			timeIncrement += TimeManager.GetInstance().DeltaTime;
			if (timeIncrement >= startDelay)
			{
				timeIncrement -= startDelay;	
				break;
			}
			yield return null;
		}
		if (sprite == null)
		{
			yield break;
		}
		yield return StartCoroutine(spriteColorChange(animDuration1, sprite, startColor1, targetColor1));
		startColor2 = sprite.color;
		// WaitForSeconds counts Unity's scaled time.
		yield return new WaitForSeconds(timeBetweenAnims);
		yield return StartCoroutine(spriteColorChange(animDuration2, sprite, startColor2, targetColor2));
	}


	IEnumerator spriteColorChange(float animDuration, tk2dSprite sprite, Color startColor, Color targetColor)
	{
		timeIncrement = 0;
		if (ignorePause)
		{
			deltaTime = TimeManager.GetInstance().DeltaTime;
		}
		else
		{
			deltaTime = Time.deltaTime;
		}
		accumilatedTime = 0;
		do
		{
			// With animDuration 2 and 0.5 s accumulated, the sprite is a quarter of the way to the
			// target. The first pass draws the start colour at ratio 0.
			timeRatio = accumilatedTime / animDuration;
			sprite.color = Color.Lerp(startColor, targetColor, timeRatio);
			accumilatedTime += deltaTime;
			yield return null;
			deltaTime = ignorePause ? TimeManager.GetInstance().DeltaTime : Time.deltaTime;
		} while (accumilatedTime <= animDuration); 
		// Snaps to the exact target, since the last lerp step can stop short of it.
		sprite.color = targetColor;
	}
}
