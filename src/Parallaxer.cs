/*
 * Defines the contract for drag parallax, a direction-signed jiggle, and a timed or instant reset.
 */
using UnityEngine;

public abstract class Parallaxer : MonoBehaviour
{
	public abstract void DoParallax(Vector2 dragOffset);
	public abstract void DoJiggleParallax(float direction, float durationFactor = 1f);
	public abstract void UndoParallax(float duration);
}
