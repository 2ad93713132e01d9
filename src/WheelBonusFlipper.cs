using UnityEngine;

/// <summary>
/// A flipper that tilts with the wheel once per notch and clicks as notches pass.
/// </summary>
public class WheelBonusFlipper : MonoBehaviour
{
	[HideInInspector]
	public Transform targetWheel;
	
	protected WheelBonusCore wheelInfo;
	//the flipper follows the wheel's rotation, ticking against each notch
	//and asks the wheel to rotate back when it stops.
	
	public float flipperMinAngle = 0f;
	public float flippeMaxAngle = -32f;
	public float degreesBetweenNotches = 9f;
	
	// Flipper Clicker SFX for lucky shot
	protected int			currentNotch;
	protected int			lastNotch;
	protected float			timer;
	protected float			flipperRatio;
	protected bool			shouldPlaySFX;
	
	public virtual void setTargetWheel(WheelBonusCore newWheel)
	{
		wheelInfo = newWheel;
		targetWheel = newWheel.transform;
		// Registering rotateBackValue makes the stopping wheel settle back by the flipper's
		// deflection. setWheelInfo skips this step, so the wheel uses 2 degrees instead.
		wheelInfo.setRotateBackRequest(rotateBackValue);
	}


	public virtual void setWheelInfo(WheelBonusCore newWheel)
	{
		wheelInfo = newWheel;
	}
	
	void LateUpdate()
	{
		if (wheelInfo == null)
		{
			return;
		}
		UpdateFlipper();
	}
	
	public float sanitizeAngle(float input)
	{
		float result = input;
		if (result < 0f)
		{
			// Maps to [0, 360): -30 becomes 330 and 725 becomes 5.
			result = 360f - (-result % 360f);
		}
		else
		{
			result = result % 360f;
		}
		return result;
	}
	private float rotateBackValue()
	{
		return ((Mathf.DeltaAngle(0f, transform.localEulerAngles.z) / flippeMaxAngle) * -degreesBetweenNotches) - 0.01f;
	}
	
	protected virtual void UpdateFlipper()
	{
		// At currentAngle 40 with 9-degree notches the ratio is 4/9, giving a tilt of about -14.2.
		// The tilt snaps back to the minimum at each notch. C# % keeps the sign, so negative
		// angles give a negative ratio.
		flipperRatio = wheelInfo.currentAngle % degreesBetweenNotches / degreesBetweenNotches;
		
		float targetRotation = flipperRatio * flippeMaxAngle + flipperMinAngle;
		
		transform.localEulerAngles = new Vector3(0f, 0f, targetRotation);
		
		// Flipper Clicker SFX
		// Play SFX on a notch change plus a small amount of time has passed (so we don't play too many SFX)
		lastNotch = currentNotch;
		currentNotch = Mathf.FloorToInt(wheelInfo.currentAngle / degreesBetweenNotches);
		
		if (currentNotch != lastNotch)
		{
			shouldPlaySFX = true;
		}
		
		// Plays at most one click per 0.045 s. A notch change inside that window stays pending
		// rather than being dropped.
		if (shouldPlaySFX && timer > 0.045f)
		{
			shouldPlaySFX = false;
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_bonuswheel_clicker_V2, 0.6f, 0f, false, true, null, null);
			timer = 0;
		}
		
		timer += Time.deltaTime;
	}
}
