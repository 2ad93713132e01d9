/*
 * Resizes a tiled sprite's dimensions in two timed steps. OnEnable looks up the sprite, records
 * its size and starts spawnTimer when the disabled flag is set. The timer waits startDelay on
 * TimeManager's delta, grows the sprite to targetDimension1 over animDuration1, waits
 * timeBetweenAnims, then grows it from the size it reached toward targetDimension2. OnDisable
 * clears the timing fields and can put back the size recorded on enable.
 */
using System.Collections;
using UnityEngine;

////////////
//		tk2dTiledSpriteGrowthControl should be placed as a standalone game object in the scene.   DO NOT put it inside of Window Prefabs
////////////

public class tk2dTiledSpriteGrowthControl : MonoBehaviour
{
	public GameObject tiledImageToGrow;
	public float startDelay;
	public Vector2 targetDimension1;
	public Vector2 targetDimension2;
	public float animDuration1 = 1.0f;
	public float animDuration2 = 1.0f;
	public float timeBetweenAnims;
	/// <summary>
	/// This flag controls whether OnDisable restores startDimension1.
	/// </summary>
	public bool resetImageColorAfterwards = true;
	public bool ignorePause;

	tk2dTiledSprite sprite;
	Vector2 startDimension1;
	Vector2 startDimension2;
	float accumilatedTime;
	float deltaTime;
	float timeRatio;
	float timeIncrement;
	bool disabled = true;


	void OnEnable()
	{		
		sprite = tiledImageToGrow.GetComponent<tk2dTiledSprite>();
		if (sprite != null)
		{
			startDimension1 = sprite.dimensions;
		}
		else
		{
			// Without a tk2dTiledSprite the start size is zero.
			startDimension1 = new Vector2(0,0);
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
			sprite.dimensions = startDimension1;
		}
	}


	IEnumerator spawnTimer()
	{
		while(true)
		{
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
		yield return StartCoroutine(tiledSpriteGrowth(animDuration1, sprite, startDimension1, targetDimension1));
		startDimension2 = sprite.dimensions;
		yield return new WaitForSeconds(timeBetweenAnims);
		yield return StartCoroutine(tiledSpriteGrowth(animDuration2, sprite, startDimension2, targetDimension2));
	}


	IEnumerator tiledSpriteGrowth(float animDuration, tk2dTiledSprite sprite, Vector2 startDimension, Vector2 targetDimension)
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
			timeRatio = accumilatedTime / animDuration;
			// Halfway through, moving from (100,40) toward (200,40) gives (150,40).
			sprite.dimensions = Vector2.Lerp(startDimension, targetDimension, timeRatio);
			// Here the delta is read before the yield, so each step adds the current frame's time.
			// The size ends at the last lerped value.
			deltaTime = ignorePause ? TimeManager.GetInstance().DeltaTime : Time.deltaTime;
			accumilatedTime += deltaTime;
			yield return null;
		} while (accumilatedTime <= animDuration); 
	}
}
