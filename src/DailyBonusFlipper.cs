/*
 * Clones a highlight sprite under the target wheel. On each flipper update, it rotates the sprite
 * to follow the flipper rather than the wheel.
 */
using UnityEngine;

public class DailyBonusFlipper : WheelBonusFlipper
{
    public GameObject segmentHighlightSprite;
	
    // Called on wheel change
	public override void setTargetWheel(WheelBonusCore newWheel)
	{
		base.setTargetWheel(newWheel);
		segmentHighlightSprite = (GameObject)Instantiate(segmentHighlightSprite);
		segmentHighlightSprite.transform.parent = targetWheel;
		segmentHighlightSprite.transform.localPosition = new Vector3(0.0f,0.0f,-3.0f);
		segmentHighlightSprite.transform.localRotation = Quaternion.identity;
	}

    // Called to update the indicator
	override protected void UpdateFlipper()
	{
		base.UpdateFlipper();
		// Subtracting the wheel's z cancels its spin: a wheel at 30°, ratio 0.5 and 36° notches
		// gives local -12°, world 18°.
		segmentHighlightSprite.transform.localRotation = Quaternion.Euler(new Vector3(0.0f,0,-targetWheel.localEulerAngles.z + flipperRatio*degreesBetweenNotches));
	}

}
