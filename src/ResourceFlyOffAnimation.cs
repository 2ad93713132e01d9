/*
 * Moves a spawned resource icon along a quadratic Bezier curve in its parent's local space, from
 * where it appears to targetPosition, then destroys it and pulses the matching meter's target.
 * ResourceFlyOffManager adds this component and sets targetPosition and flyOffType right after
 * adding it.
 */
using UnityEngine;
using System.Collections;

public class ResourceFlyOffAnimation : MonoBehaviour
{
	public Vector3 targetPosition;

	public Vector3 controlDelta = new Vector3(-600, -50 ,0);
	
	public ResourceFlyOffManager.ResourceFlyOffType flyOffType;

	private Vector3 startingPosition;
	
	private Vector3 controlPosition;
	
	// Use this for initialization
	void Start()
	{
		StartCoroutine(Animate());
	}

	/// <summary>
	/// Time advances by twice the frame delta, so the flight takes about half a second. The prefab
	/// must carry a Rigidbody, which is made kinematic so physics does not fight the curve.
	/// </summary>
	IEnumerator Animate()
	{
		yield return null;
		startingPosition = transform.localPosition;

		controlPosition = startingPosition + controlDelta;
		
		gameObject.GetComponent<Rigidbody>().useGravity = false;
		gameObject.GetComponent<Rigidbody>().isKinematic = true;
		
		float bezierTime = 0;
		while (bezierTime < 1)
		{
			transform.localPosition = BezierCurve.Bezier2(startingPosition, controlPosition, targetPosition, bezierTime);
			bezierTime += Time.deltaTime * 2; 
			
			yield return null;
		}

		// Destroy takes effect at the end of the frame, so the pulse below still runs.
		Destroy(gameObject);

		PulseResource(flyOffType);
	}

	private void PulseResource(ResourceFlyOffManager.ResourceFlyOffType resourceType)
	{
		GameObject bezierTarget = null;

		// Only Chip and Loyalty pulse a meter; Xp and Token leave bezierTarget null and nothing
		// happens.
		switch (resourceType)
		{
			case ResourceFlyOffManager.ResourceFlyOffType.Chip :
				bezierTarget = ChipMeter.instance.GetBezierTarget();
				break;
			case ResourceFlyOffManager.ResourceFlyOffType.Loyalty :
				bezierTarget = LoyaltyMeter.instance.GetBezierTarget();
				break;
		}

		if (bezierTarget != null)
		{
			PulseScale pulseScale = bezierTarget.GetComponent<PulseScale>();
			if (pulseScale == null)
			{
				pulseScale = bezierTarget.AddComponent<PulseScale>();
			}
			pulseScale.pulseSpeed = 8;
			pulseScale.Pulse();
		}
	}
}
