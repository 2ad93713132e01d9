/*
 * Fades the colour of one randomly chosen text mesh in two steps after a delay. OnEnable picks the
 * entry, stores its colour and starts spawnTimer when the disabled flag is set; the flag starts
 * true, so the first enable always starts it. The timer waits startDelay, fades to targetColor1,
 * pauses, then fades on to targetColor2. Each fade snaps to its target at the end. OnDisable
 * resets the shared timing fields and, if resetImageColorAfterwards is set, restores the stored
 * colour.
 */
using System.Collections;
using UnityEngine;

////////////
//		tk2dTextMeshColorControl should be placed as a standalone game object in the scene.   DO NOT put it inside of Window Prefabs
////////////

public class tk2dTextMeshColorControl : MonoBehaviour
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

	tk2dTextMesh mesh;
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
		// Only the chosen entry's text mesh is animated. An entry without one leaves startColor1
		// white, and spawnTimer stops after the delay.
		mesh = imagesToAnimate[imageIndex].GetComponent<tk2dTextMesh>();
		if (mesh != null)
		{
			startColor1 = mesh.color;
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
		if (resetImageColorAfterwards && mesh != null)
		{
			mesh.color = startColor1;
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
		if (mesh == null)
		{
			yield break;
		}
		yield return StartCoroutine(meshColorChange(animDuration1, mesh, startColor1, targetColor1));
		// The second fade starts from whatever colour the first fade left.
		startColor2 = mesh.color;
		yield return new WaitForSeconds(timeBetweenAnims);
		yield return StartCoroutine(meshColorChange(animDuration2, mesh, startColor2, targetColor2));
	}


	IEnumerator meshColorChange(float animDuration, tk2dTextMesh mesh, Color startColor, Color targetColor)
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
			mesh.color = Color.Lerp(startColor, targetColor, timeRatio);
			accumilatedTime += deltaTime;
			yield return null;
			// The delta is read after the yield, so each step adds the duration of the frame that
			// just ended.
			deltaTime = ignorePause ? TimeManager.GetInstance().DeltaTime : Time.deltaTime;
		} while (accumilatedTime <= animDuration); 
		mesh.color = targetColor;
	}
}
