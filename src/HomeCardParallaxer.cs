/*
 * Shifts a card's "Top/Foreground" child sideways against the horizontal drag, and tweens a short
 * jiggle on both the card and that foreground. Start caches the foreground and its resting local
 * position. That position is the baseline for DoParallax, DoJiggleParallax and UndoParallax, so
 * they rely on Start having run.
 */
using UnityEngine;

public class HomeCardParallaxer : Parallaxer
{
	//	Parallax constants
	private const float MAX_PARALLAX_FACTOR = 300f;
	private const float MAX_PARALLAX_X_OFFSET = 40f;
	private const float MAX_PARALLAX_Y_OFFSET = 20f;
    
    //  Jiggle parallax constants to achieve the Blackberry-esque shuffle animation
    //  when re-ordering cards.
    private const float JIGGLE_DURATION = 0.333f;
    private const float CARD_JIGGLE_OFFSET = 20f;
    private const float ITEM_JIGGLE_OFFSET = 30f;
  
	//	The foreground layer we parallax on.
	private Transform foreground;
	private Vector3 foregroundOriginalPosition;

	private void Start()
	{
		foreground = gameObject.transform.FindChild("Top/Foreground");
		foregroundOriginalPosition = foreground.localPosition;
	}
	
	public override void DoParallax(Vector2 dragOffset)
	{
		//	calculate relative distance dragged from the base
		float parallaxXOffset = Mathf.Lerp(-MAX_PARALLAX_X_OFFSET, MAX_PARALLAX_X_OFFSET, 0.5f + (Mathf.Clamp(-dragOffset.x, -MAX_PARALLAX_FACTOR, MAX_PARALLAX_FACTOR) / (MAX_PARALLAX_FACTOR * 2f)));
		// The vertical offset is fixed at zero, so only x moves.
		float parallaxYOffset = 0f;

		//	apply relative positions
		foreground.localPosition = new Vector3(foregroundOriginalPosition.x + parallaxXOffset, foregroundOriginalPosition.y + parallaxYOffset, foregroundOriginalPosition.z);
	}
	
	public override void DoJiggleParallax(float direction, float durationFactor = 1)
	{
		// Only the sign of direction matters. durationFactor scales both the offset and the tuned
		// duration, so a factor of 0.5 moves the card 10 units over the tuned 0.1665 seconds.
		GoTweenEffects.JiggleTransform(transform, transform.localPosition, new Vector3(direction < 0 ? -CARD_JIGGLE_OFFSET * durationFactor : CARD_JIGGLE_OFFSET * durationFactor, 0f, 0f), ConfigManager.Config.MasterAnimationTuner(JIGGLE_DURATION * durationFactor), GoEaseType.EaseInOutBack, 0f);
		// The foreground jiggle starts from its original x but its current y and z, which discards
		// any x offset left by DoParallax.
		GoTweenEffects.JiggleTransform(foreground, new Vector3(foregroundOriginalPosition.x, foreground.localPosition.y, foreground.localPosition.z), new Vector3(direction < 0 ? -ITEM_JIGGLE_OFFSET * durationFactor : ITEM_JIGGLE_OFFSET * durationFactor, 0f, 0f), ConfigManager.Config.MasterAnimationTuner(JIGGLE_DURATION * durationFactor), GoEaseType.EaseInOutBack, 0.03f);
	}
	
	public override void UndoParallax(float duration)
	{
		// A duration of zero or less snaps the foreground back at once instead of tweening.
		if (duration > 0f)
		{
			foreground.localPositionTo(duration, foregroundOriginalPosition);
		}
		else
		{
			foreground.localPosition = foregroundOriginalPosition;
		}
	}
}
