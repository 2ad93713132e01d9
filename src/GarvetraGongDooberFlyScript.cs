/*
 * Flies a sprite to a point offset from a target, spinning once on the way. On arrival it shakes
 * the target, spawns a burst effect under it, and lets the sprite fall, rotate and fade out.
 * InitParams starts the sequence, and CleanUp removes the spawned burst.
 */
using UnityEngine;
using System.Collections;

public class GarvetraGongDooberFlyScript : MonoBehaviour {
	protected Popsicle CurrentPopsicle;
	protected GameObject MeterBurstPrefab;
	protected GameObject MeterBurstPrefabInstant;
	public Vector3 Destination = Vector3.zero;
	
	public void InitParams(GameObject target, Vector3 offset, GameObject meterBurstPrefab, Popsicle popsicle=null)
	{
		if(popsicle != null)
		{
			CurrentPopsicle = popsicle;
			CurrentPopsicle.waitForSpin = true;
		}

		MeterBurstPrefab = meterBurstPrefab;
		Destination = target.transform.position;
		StartCoroutine( MoveToPosition( target, Destination, 0.2f, meterBurstPrefab ) );
	}
	
	public virtual IEnumerator MoveToPosition( GameObject target, Vector3 newPosition, float time, GameObject meterBurstPrefab)
	{
		float elapsedTime = 0f;
		Vector3 startingPos = transform.position;
		
		// The endpoint is shifted 105 right and 25 down from the target and takes the target's z.
		newPosition = new Vector3(newPosition.x + 105.0f, newPosition.y - 25.0f, target.transform.position.z);
		
		yield return new WaitForSeconds(0.75f);
		
		float angleZ = 0.0f;
		float deltaT = 0f;
		while (elapsedTime < time)
		{
			deltaT = (elapsedTime / time);
			transform.position = Vector3.Lerp(startingPos, newPosition, deltaT);
			angleZ = Mathf.Lerp(0.0f, 360.0f, deltaT);
			transform.rotation = Quaternion.Euler(0, 0, angleZ);
			elapsedTime += Time.deltaTime;
			
			yield return null;
		}
		
		StartCoroutine(GongShakeFX(target));
		
		MeterBurstPrefabInstant = Instantiate(meterBurstPrefab) as GameObject;
		MeterBurstPrefabInstant.transform.parent = target.transform;
		MeterBurstPrefabInstant.transform.localPosition = Vector3.zero;
		
		yield return null;
		
		// The loop above exits before deltaT reaches 1, so position and rotation are snapped to
		// their end values here.
		transform.position = newPosition;
		transform.rotation = Quaternion.Euler(0, 0, 360.0f);
		
		transform.localPositionTo(1.0f, transform.localPosition + 165.0f*Vector3.down);
		StartCoroutine( RotateFinal(1.0f) );
		StartCoroutine( tk2dSpriteUtils.AlphaTweenTo(GetComponent<tk2dSprite>(), 0.0f, 1.0f) );
	}

	public void CleanUp()
	{
		if(MeterBurstPrefab)
		{
			Destroy(MeterBurstPrefabInstant);
		}
	}
	
	private IEnumerator RotateFinal( float time )
	{
		float elapsedTime = 0f;
		float angleZ = 0f;
		float deltaT = 0f;
		
		while( elapsedTime < time )
		{
			deltaT = (elapsedTime / time);
			// Starting at 350 and ending at -120, the falling sprite turns back through 470
			// degrees over the given time.
			angleZ = Mathf.Lerp(350.0f, -120.0f, deltaT);
			transform.rotation = Quaternion.Euler(0, 0, angleZ);
			elapsedTime += Time.deltaTime;
			
			yield return null;
		}
	}
	
	private IEnumerator GongShakeFX( GameObject target )
	{
		int i;
		
		for(i = 0; i < 6; i++)
		{
			// Scale alternates above and below 1 with a shrinking swing: 1.06, 0.95, 1.04, 0.97,
			// 1.02, 0.99, each step 0.05 s, before resetting to exactly one.
			target.transform.scaleTo(0.05f, (i%2==0)? (1.06f-(0.01f*i)) : (0.94f+(0.01f*i)));
			
			yield return new WaitForSeconds(0.05f);
		}
		
		target.transform.localScale = Vector3.one;
		
		yield return null;
	}
}
