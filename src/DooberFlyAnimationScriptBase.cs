/*
 * Shared tuning for doober fly animations: tornado size as fractions of world width and height,
 * timings in seconds, and ShrinkFactor as the final size ratio.
 */
using UnityEngine;

public abstract class DooberFlyAnimationScriptBase : MonoBehaviour
{
	public Vector3 Destination;
	public abstract void setClaimId(int id);
	public abstract void SetNumberOfParticles(float number);

	public float TournadoWidth = 0.2f;
	public float TournadoHeight = 0.6f;
	public float TimeWaitOnStart = 3f;
	public float ShrinkFactor = 0.7f;
	public float EmitTime = 1f;
	public float LifeTime = 15f;
}
