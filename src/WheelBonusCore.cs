using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#pragma warning disable 0414


/// <summary>
/// A wheel that builds its wedges, ramps up with GoKit, spins at constant speed, decelerates onto a
/// chosen wedge and settles against the flipper. currentAngle is relative to offsetAngle, and the z
/// rotation shown is their sum.
/// </summary>
public abstract class WheelBonusCore : MonoBehaviour {



	// VARS //
	protected Color[] wedgeIndexColors; 	// an array containing the colors of each wedge (card) of the wheel
	protected tk2dTextMesh[] wheelTexts;   	// an array containing all tk2dTextMesh ("Text") objects for each wedge (card) of the wheel
	
	protected List<GameObject> 	wheelPiecesReference; 	// list of 12 or so GameObjects for pooling everything in, easy access
	public List<GameObject> 	WheelPiecesReference
	{
		get
		{
			// Created on first access, so wedges can be added before anything else touches the
			// list.
			if (wheelPiecesReference == null)
			{
				wheelPiecesReference = new List<GameObject>();
			}
			return wheelPiecesReference;
		}
	}
	
	//wheel vars
	public float rampUpTime = 1f;					// How long the ramp up time for the speed of the wheel is.
	public float rampUpTargetAngle = 90f;			// After this much rotation, the speed of the wheel is locked at a max (since it's ramping up).
	public int wheelSections = 10;					// How many divisions (or "wedges" or "cards") there are.
	public float wheelStopAnglePad = 90f; 			// Max number of degrees this wheel could move before it runs out of speed and starts evening out with target. 
	public float excessVelocityScale = 1f;			// If we overshoot our target angle, we use this to slow down and stop rotation in time

	protected float _currentAngle = 0; 				// The angle of the wheel. All these vars are used for the actual GoSpline tweening.
	public float currentAngle
	{
		get	{ return _currentAngle; }
		
		set	{ _currentAngle = value; }
	}

	protected float singleWedgeRotation; // how many degrees of rotation is there between each divider ("wedge" or "card")

	public float offsetAngle = 0; 	//if the wheel has to start rotated 

	public bool horizontalDisplay = false; //do the values and labels read horizontally or vertically ?
	
	public float DefaultAngle = 0;	//the angle where the wheel will rest.


	//state
	protected bool isSpinning = false; 	// is the wheel in the spinning state or in the idle state
	
	protected float rotationalVelocity; //how fast is the wheel rotating
	
	protected float lastTime; //helper var to calulate deltaTime

	protected bool  stopping = false; //are we in the process of stopping 
	public float rampDownSectionsDelta = 6f; //how many sections we approach the wheel stop, we need to rampdown the speed 
	
	
	//invoked from the wheel flipper
	protected System.Func<float> requestRotateBackValue;  //the flipper would like the wheel to rotate back to make way for the next spin cycle 

	protected int lastLargestSlice; 

	public float wheelStartOffsetAngle = 4.5f;  //if it starts rotating from a slightly different position. Not intended to be used if there is a rampup.
	public float targetAngle = 0; //how much the wheel should stop at. Used by the flipper. 



	// INIT //
	//wedgeIndexColors has x+1 entries where index 0 is for the background
	//its invoked only once (when we start spinning)
	public abstract void setWedgeIndexColors();

	//a method to return the offset so that the glint on the idle wheel gets proper z-depth
	public abstract Vector3 getGlintOffset();
	//to update the model skin material
	public abstract void updateWedgeColor(int i);


	//this is also invoked by a method in the wheels bonus idle skin
	public void SetMaxWedgeColor(int largestIndex)
	{
		// Bail out if we're already showing it
		if (largestIndex == lastLargestSlice) return;

		// The previous highlight takes the colour largestIndex had, and largestIndex gets the
		// highlight. The early return matters: repeating an index would read the highlight as the
		// original colour and lose that colour on the next swap.
		Color origWedgeColor = wedgeIndexColors[largestIndex];
		// Note that the change in wedge colors happens to move from top to bottom
		wedgeIndexColors[lastLargestSlice] = origWedgeColor;
		wedgeIndexColors[largestIndex] = new Color(Util.col(255.0f), Util.col(255.0f), Util.col(255.0f));
		lastLargestSlice = largestIndex;
	}
	
	
	//The wheel flipper can setup following a rotateback request w.r.t. the value 
	public void setRotateBackRequest(System.Func<float> cbk)
	{
		requestRotateBackValue = cbk;
	}
	
	
	//Invokes the following :
	// IdlePass();
	//GetWedgePrefab() - instantiates the wedge pieces based on index value
	//ApplyTreatmentToWedgeAtIndex()
	//BuildDecor(); - builds the decoration and the texts for each wedge.
	public virtual IEnumerator BuildWheel()
	{
		// Colours must exist before IdlePass and the wedge treatment read them.
		setWedgeIndexColors();
		// IdlePass never ends, so every BuildWheel call adds another glint loop.
		StartCoroutine(IdlePass());

		wheelTexts = new tk2dTextMesh[wheelSections];
		// Ten sections give 36 degrees per wedge.
		singleWedgeRotation = (360.0f / (float)wheelSections);
		
		for (int i = 0; i < wheelSections; i++)
		{
			GameObject go = null;
			// If the prefab is null, go stays null and nothing is added, so later wedges shift
			// down in WheelPiecesReference.
			yield return StartCoroutine(GetWedgePrefab(i, delegate(GameObject obj)
			{
				GameObject prefab = obj;
				if (prefab != null)
				{
					go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
					go.transform.parent = this.transform;
					// Keep our wheels inside the parent wheel, duh!
					go.transform.localPosition = new Vector3(0.0f, 0.0f, 5f);
					// Wedge i is turned by -i * singleWedgeRotation. For example, wedge 3 of 10
					// sits at -108 degrees.
					go.transform.eulerAngles = new Vector3(0.0f, 0.0f, -i * singleWedgeRotation);

					WheelPiecesReference.Add(go);
				}
			}));
		
			yield return StartCoroutine(ApplyTreatmentToWedgeAtIndex(go, i));
		}
		

		yield return StartCoroutine(BuildDecor());

		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, wheelStartOffsetAngle);
	}

	public GameObject GetWedge(int i)
	{
		// Reads the field rather than the property, so this fails before BuildWheel has run.
		return wheelPiecesReference[i];
	}

	//this is to ensure the typeface matches the exact coloring demands for the wheels text
	public virtual void SetColorToTextAtIndex(int index, Color color)
	{
		//Overridden in sub-classes
	}	

	public virtual IEnumerator GetWedgePrefab(int index, AssetBundleManager.AssetLoadedCallback<GameObject> callback) {
		yield return null;
		PSLog.LogError(this, "GetWedgePrefab needs to be overridden in subclass!", true, false);	
		callback(null);		
	}

	public virtual IEnumerator ApplyTreatmentToWedgeAtIndex(GameObject wedgeGO, int index)
	{
		yield return null;
	}
	
	public virtual IEnumerator BuildDecor()
	{
		yield return null;
		PSLog.LogError(this, "BuildDecor needs to be overridden in subclass!", true, false);	
	}



	// MISC //
	public bool IsSpinning()
	{
		return isSpinning;
	}
	


	// SPIN /STOP //
	
	public void SetStatusStopped()
	{
		isSpinning = false;
		stopping = false;
	}

	//request to roll should be initiated via spin buttons in subviews
	//ideally these buttons call this method ~ Spin().
	// Once spin is invoked then we should first execute the ramp up
	//after ramping up, we are going to be smoothly rotating until the StopSpinAtWedgeIndex invoked.
	public virtual void Spin()
	{
		StartCoroutine(SpinHelper());

	}

	//the core logic for spinning is coded into a coroutine
	protected virtual IEnumerator SpinHelper()
	{
		isSpinning = true;
		// Cleared so a stop request waits for this spin's ramp to finish.
		rotationalVelocity = 0f;

		// offsetAngle is the starting z and currentAngle restarts at 0, so the tween target is
		// just rampUpTargetAngle. From z 4.5 with the default 90, the wheel ends the ramp at 94.5.
		float lastAngle = offsetAngle = transform.eulerAngles.z;

		float startTime = lastTime = Time.time;
		
		// We're going to use GoKit to control the speed ramping up of the wheel
		currentAngle = 0;
		GoTween rampUpTween = Go.to(this, rampUpTime, new GoTweenConfig().floatProp("currentAngle", lastAngle + rampUpTargetAngle - offsetAngle, false));
		// BackIn dips backwards before accelerating forward.
		rampUpTween.easeType = GoEaseType.BackIn;
		// Paused so GoKit does not advance it; the loop below steps it by real elapsed time each
		// frame.
		rampUpTween.pause();
		
		while(rampUpTween.completedIterations == 0)
		{
			lastAngle = currentAngle + offsetAngle;
			rampUpTween.update(Time.time - lastTime);

			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentAngle + offsetAngle);

			// When the tween completes, lastTime stays at the previous frame, so the velocity
			// below measures that final step.
			if (rampUpTween.completedIterations == 0)
			{
				lastTime = Time.time;
			}
			yield return null;
		}
		if (rampUpTween != null)
		{
			rampUpTween.destroy();
		}
		
		// The ramp's exit speed is the last step's angle over the time left to the tween's
		// scheduled end. Moving 5 degrees from 0.98 s with a 1 s ramp gives 250 degrees per
		// second. The constant phase keeps that rate, so there is no jump.
		rotationalVelocity = ((currentAngle + offsetAngle) - lastAngle) / ((startTime + rampUpTime) - lastTime);
		
		// Now spin the wheel at that constant rate until we're told to stop
		while (! stopping)
		{
			currentAngle += rotationalVelocity * (Time.time - lastTime);
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentAngle + offsetAngle);
			lastTime = Time.time;
			yield return null;
		}
	}

	//request to stop should be initiated from outside via StopSpinAtWedgeIndex 
	public virtual IEnumerator StopSpinAtWedgeIndex(int index)
	{
		// direction divides by rotationalVelocity, so this waits while the velocity is near zero.
		while (Mathf.Approximately(rotationalVelocity, 0f))
		{
			yield return null;
		}

		stopping = true;

		float direction = rotationalVelocity/Mathf.Abs(rotationalVelocity);

		float initialAngle = transform.eulerAngles.z;
		
		float newAngle = initialAngle;
		
		// A random offset of up to a third of a wedge either way keeps stops from always landing
		// dead centre. With 36-degree wedges that is up to 12 degrees. Random.Range(0, 10) is even
		// half the time.
		float randPadOnOneSide = Random.Range(0f, singleWedgeRotation/3f) * ((UnityEngine.Random.Range(0, 10) % 2 == 0) ? 1 : -1);
		
		// Wedge 3 of 10 with DefaultAngle 0 and a pad of 5 targets 113 degrees.
		targetAngle = index * (360.0f / (float)wheelSections) + randPadOnOneSide + DefaultAngle;
		

		// Deceleration begins wheelStopAnglePad degrees before the target.
		float targetStopAngle = targetAngle - wheelStopAnglePad * direction;
		
		// Whole turns are added until the deceleration start lies ahead of the wheel. At z 200, a
		// 113 target and a 90 pad give a start of 23, which moves to 383 with the target at 473.
		while ((targetStopAngle) * direction < newAngle)
		{
			targetAngle += 360f*direction;
			targetStopAngle += 360f*direction;
		}

		// newAngle follows the wheel in the same unwrapped space as targetAngle, and currentAngle
		// moves by the same amount.
		while (newAngle * direction < (targetStopAngle)* direction)
		{
			currentAngle = currentAngle + rotationalVelocity * (Time.time - lastTime);	
			
			newAngle += rotationalVelocity * (Time.time - lastTime);
			
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentAngle + offsetAngle);

			lastTime = Time.time;
			yield return null;
		}
		
		float deltaAngle = (targetAngle - newAngle) * direction;
		
		float initialVelocity = 	rotationalVelocity;	

		// Ends within 1 degree of the target, because speed approaches zero there.
		while (deltaAngle > 1f)
		{
			// The Lerp factor is the share of the pad already covered, so speed falls linearly
			// with the distance left. With 45 of 90 degrees left at 250 degrees per second, speed
			// is 125. Mathf.Lerp clamps the factor to 0..1.
			rotationalVelocity = Mathf.Lerp(initialVelocity, 0f, 1f - (deltaAngle / (targetAngle - targetStopAngle) ) * direction);
			rotationalVelocity *= excessVelocityScale;				
			// Keeps an excessVelocityScale above 1 from pushing speed past the entry speed.
			if (rotationalVelocity * direction > initialVelocity * direction)
			{
				rotationalVelocity = initialVelocity;
			}
			currentAngle += rotationalVelocity * Time.deltaTime;
			newAngle += rotationalVelocity * Time.deltaTime;
			
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentAngle + offsetAngle);
			
			deltaAngle = (targetAngle - newAngle) * direction;
			
			lastTime = Time.time;
		
			yield return null;
			
			
		}
		
		
		// Rebased to where the wheel actually is, then nudged by the flipper's rotate-back amount,
		// or by 2 degrees without a flipper.
		targetAngle = currentAngle + offsetAngle;

		//this delegation is used by the wheels to communicate to the flipper
		float timeGiven = 0.5f;		

		if (requestRotateBackValue != null)
		{
			// Both calls happen in the same frame. A rotate-back of 9 degrees gives 1.6 s to
			// settle, and 4.5 gives 0.8 s.
			targetAngle += requestRotateBackValue();

			//This is really sloppy, but it works and it prevents the flipper from extending past the invisible wheel
			timeGiven = 1.6f * (requestRotateBackValue() / 9);
		}
		else
		{
			targetAngle += 2f;			
		}
		
		// BounceInOut makes the wheel bob against the flipper as it settles. Like the ramp, the
		// tween is stepped by hand.
		GoTween rampUpTween = Go.to(this, timeGiven, new GoTweenConfig().floatProp("currentAngle", targetAngle - offsetAngle, false));
		rampUpTween.easeType = GoEaseType.BounceInOut;
		rampUpTween.pause();
		
		while(rampUpTween.completedIterations == 0)
		{

			rampUpTween.update(Time.time - lastTime);

			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, currentAngle + offsetAngle);
			if (rampUpTween.completedIterations == 0)
			{
				lastTime = Time.time;
			}
			yield return null;
		}
		
		if (rampUpTween != null)
		{
			rampUpTween.destroy();
		}

	}

	// UPDATE MODEL SKINS //
	public virtual IEnumerator updateDisplayValues(string[] values, bool shouldShowEffects = false)
	{
		if (shouldShowEffects)
		{
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_xcal_bonuswheel_sliceflash, 0.5f, 0f, false, true, null, null);
		}

		// BuildDecor must have filled wheelTexts, and values must not outnumber wheelSections.
		for (int i = 0; i < values.Length; i++)
		{	
			updateWedgeColor(i);


			tk2dTextMeshUtils.SetText(wheelTexts[i], values[i]);

			// Horizontal labels get an effectively unlimited wrap width and vertical ones a width
			// of 1. Labels containing an X always stay on one line.
			wheelTexts[i].wordWrapWidth = horizontalDisplay ? 100000 : 1;
         

         	if (wheelTexts[i].text.Contains("X"))
			{
				wheelTexts[i].wordWrapWidth = 100000;
			}

            // Scale and wrap width are reset on every call.
            wheelTexts[i].scale = Vector3.one * ((horizontalDisplay) ? 0.4f : 0.3f);
            // COLLECT labels also get a material, colour and position that later calls never
            // reset, even if the label changes.
            if (wheelTexts[i].text.Contains("COLLECT"))
            {
               wheelTexts[i].scale = Vector3.one * 0.2f;
               wheelTexts[i].GetComponent<Renderer>().material = Resources.Load("System_CoopBlackShaded-Whitematerial") as Material; 
               wheelTexts[i].color = Color.black; 
                
               wheelTexts[i].transform.localPosition = new Vector3(0f, 350f, -1f);
            }

			wheelTexts[i].Commit();

         
			if (shouldShowEffects)
			{
				// With effects on, labels appear 0.05 s apart, which is 0.5 s for ten wedges.
				yield return new WaitForSeconds(0.05f);
			}
		}
	}



	public virtual void updateDisplayValue(string val, int index)
	{
		tk2dTextMeshUtils.SetText(wheelTexts[index], val);
	}




	// Idle pass //
	protected virtual IEnumerator IdlePass()
	{					
		// Shows a glint every 5 seconds while the wheel sits still, and any change in currentAngle
		// restarts the count. Runs for the wheel's lifetime.
		float timePassed = 0f;
		float lastCurrentAngle = currentAngle;
		while (true)
		{
			if (timePassed > 5f)
			{
				EffectsManager.GetInstance().ShowWheelGlint(getGlintOffset());
				timePassed = 0f;
			}
			if (currentAngle != lastCurrentAngle)
			{
				timePassed = 0;
			}
			lastCurrentAngle = currentAngle;
			yield return null;
			timePassed += Time.deltaTime;
		}
	}




	
}
