/*
 * Shifts a game card's foreground and logo sideways against a drag to give a parallax effect, and
 * jiggles the card and those layers with tweens. Initialize has to run first, because it records
 * each layer's resting local position. DoParallax, DoJiggleParallax and UndoParallax all offset
 * from those positions or return to them, and they skip any layer that was passed in as null.
 */
using UnityEngine;

public class GameCardParallaxer : Parallaxer
{
	protected const float MAX_PARALLAX_FACTOR = 300f;

	protected const float MAX_PARALLAX_X_OFFSET = 40f;

	protected const float MAX_PARALLAX_Y_OFFSET = 20f;

	protected const float JIGGLE_DURATION = 0.333f;

	protected const float CARD_JIGGLE_OFFSET = 20f;

	protected const float ITEM_JIGGLE_OFFSET = 30f;

	private Transform logo;

	private Transform foreground;

	private Vector3 logoOriginalPosition;

	private Vector3 foregroundOriginalPosition;

	public void Initialize(Transform foreground, Transform logo)
	{
		if (foreground != null)
		{
			this.foreground = foreground;
			foregroundOriginalPosition = foreground.localPosition;
		}
		if (logo != null)
		{
			this.logo = logo;
			logoOriginalPosition = logo.localPosition;
		}
	}

	public override void DoParallax(Vector2 dragOffset)
	{
		// The drag x is negated, clamped to ±300 and mapped to 0..1 as 0.5 + v/600, then lerped to
		// ±40. For example, dragOffset.x = 150 gives 0.5 − 0.25 = 0.25, so x = −20.
		float x = Mathf.Lerp(-MAX_PARALLAX_X_OFFSET, MAX_PARALLAX_X_OFFSET, 0.5f + Mathf.Clamp(0f - dragOffset.x, -MAX_PARALLAX_FACTOR, MAX_PARALLAX_FACTOR) / 600f);
		// Vertical offset stays zero; only x moves.
		float y = 0f;
		if (foreground != null)
		{
			foreground.localPosition = new Vector3(foregroundOriginalPosition.x + x, foregroundOriginalPosition.y + y, foregroundOriginalPosition.z);
		}
		if (logo != null)
		{
			logo.localPosition = new Vector3(logoOriginalPosition.x + x, logoOriginalPosition.y + y, logoOriginalPosition.z);
		}
	}

	public override void DoJiggleParallax(float direction, float durationFactor = 1f)
	{
		// direction only picks the sign. The card moves ±20 × durationFactor over 0.333 ×
		// durationFactor seconds, passed through MasterAnimationTuner; a factor of 2 gives ±40
		// over 0.666 s.
		GoTweenEffects.JiggleTransform(base.transform, base.transform.localPosition, new Vector3((direction < 0f) ? (0f - CARD_JIGGLE_OFFSET * durationFactor) : (CARD_JIGGLE_OFFSET * durationFactor), 0f, 0f), ConfigManager.Config.MasterAnimationTuner(JIGGLE_DURATION * durationFactor), GoEaseType.ExpoIn, 0f);
		if (foreground != null)
		{
			// The layers jiggle farther, ±30 × durationFactor, from their resting x but their
			// current y and z.
			GoTweenEffects.JiggleTransform(foreground, new Vector3(foregroundOriginalPosition.x, foreground.localPosition.y, foreground.localPosition.z), new Vector3((direction < 0f) ? (0f - ITEM_JIGGLE_OFFSET * durationFactor) : (ITEM_JIGGLE_OFFSET * durationFactor), 0f, 0f), ConfigManager.Config.MasterAnimationTuner(JIGGLE_DURATION * durationFactor), GoEaseType.ExpoIn, 0.03f);
		}
		if (logo != null)
		{
			GoTweenEffects.JiggleTransform(logo, new Vector3(logoOriginalPosition.x, logo.localPosition.y, logo.localPosition.z), new Vector3((direction < 0f) ? (0f - ITEM_JIGGLE_OFFSET * durationFactor) : (ITEM_JIGGLE_OFFSET * durationFactor), 0f, 0f), ConfigManager.Config.MasterAnimationTuner(JIGGLE_DURATION * durationFactor), GoEaseType.ExpoIn, 0.03f);
		}
	}

	public override void UndoParallax(float duration)
	{
		// A positive duration tweens back; zero or less snaps the layers to their resting
		// positions at once.
		if (duration > 0f)
		{
			if (foreground != null)
			{
				foreground.localPositionTo(duration, foregroundOriginalPosition);
			}
			if (logo != null)
			{
				logo.localPositionTo(duration, logoOriginalPosition);
			}
		}
		else
		{
			if (foreground != null)
			{
				foreground.localPosition = foregroundOriginalPosition;
			}
			if (logo != null)
			{
				logo.localPosition = logoOriginalPosition;
			}
		}
	}
}
