/*
 * Animates a doober sprite flying to a target. After a 0.75 s pause it lerps to a point offset
 * from the target while making one full turn, then plays a gong, pulses the target's scale, spawns
 * a burst effect parented to the target, and drops and fades the sprite while it spins back.
 * InitParams starts the flight, and CleanUp destroys the spawned burst.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChinaMysteryDooberFlyScript : MonoBehaviour 
{
	protected Popsicle CurrentPopsicle;
	protected GameObject MeterBurstPrefab;
	protected GameObject MeterBurstPrefabInstant;
	public Vector3 Destination = Vector3.zero;
	
	public void InitParams(GameObject target, Vector3 offset, GameObject meterBurstPrefab, Popsicle popsicle = null)
	{
		if (popsicle != null)
		{
			CurrentPopsicle = popsicle;
			// The popsicle is stored and flagged only when one is passed.
			CurrentPopsicle.waitForSpin = true;
		}
		
		MeterBurstPrefab = meterBurstPrefab;
		Destination = target.transform.position;
		StartCoroutine(MoveToPosition(target, Destination, 0.2f, meterBurstPrefab));
	}
	
	public virtual IEnumerator MoveToPosition(GameObject target, Vector3 newPosition, float time, GameObject meterBurstPrefab)
	{
		float elapsedTime = 0.0f;
		Vector3 startingPos = transform.position;
		
		// The end point is 105 units right of and 25 units below the destination, keeping the
		// target's z; for example, a target at (0,0,5) gives (105,-25,5).
		newPosition = new Vector3(newPosition.x + 105.0f, newPosition.y - 25.0f, target.transform.position.z);
		
		yield return new WaitForSeconds(0.75f);
		
		float angleZ = 0.0f;
		float deltaT = 0.0f;
		
		while (elapsedTime < time)
		{
			deltaT = (elapsedTime / time);
			transform.position = Vector3.Lerp(startingPos, newPosition, deltaT);
			angleZ =  Mathf.Lerp(0, 360.0f, deltaT);
			transform.rotation = Quaternion.Euler(0.0f, 0.0f, angleZ);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		SoundManager.GetInstance().PlaySoundEffect("main",SoundList.garvetra_Gong, 0.5f);
		
		//FIRE GONG SHAKE FX HERE!!!
		StartCoroutine(GongShakeFX(target));
		
		
		MeterBurstPrefabInstant = (GameObject)Instantiate(meterBurstPrefab);
		MeterBurstPrefabInstant.transform.parent = target.transform;
		MeterBurstPrefabInstant.transform.localPosition = Vector3.zero;
		yield return null;
		
		// The loop exits before deltaT reaches 1, so the sprite is snapped to the exact end point
		// and angle here.
		transform.position = newPosition;
		transform.rotation = Quaternion.Euler(0.0f, 0.0f, 360.0f);
		
		transform.localPositionTo(1.0f, transform.localPosition + Vector3.down * 165.0f);

		StartCoroutine(RotateFinal(1.0f));
		StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(GetComponent<tk2dSprite>(), 0, 1.0f));
	}
	
	public void CleanUp()
	{
		if (MeterBurstPrefab)
		{
			GameObject.Destroy(MeterBurstPrefabInstant);
		}
	}
	
	private IEnumerator RotateFinal(float time)
	{
		float angleZ = 0.0f;
		float deltaT = 0.0f;
		float elapsedTime = 0.0f;
		
		while (elapsedTime < time)
		{
			deltaT = (elapsedTime / time);
			
			// Sweeps from 350 down to -120 degrees over the given time, running alongside the fall
			// and fade started with it.
			angleZ =  Mathf.Lerp(350.0f, -120.0f, deltaT);
			transform.rotation = Quaternion.Euler(0.0f, 0.0f, angleZ);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}
	
	//---SHAKE---
	private IEnumerator GongShakeFX(GameObject target)
	{
		for (int i = 0; i < 6; i++)
		{
			// Even steps scale up and odd steps scale down, each 0.01 closer to 1: 1.06, 0.95,
			// 1.04, 0.97, 1.02, 0.99, before the scale is reset to one.
			target.transform.scaleTo(0.05f, ((i % 2 == 0) ? (1.06f - (0.01f * i) ) : (0.94f + (0.01f * i)) ));
			yield return new WaitForSeconds(0.05f);
		}
		target.transform.localScale = Vector3.one;
		yield return null;
	}
}
