/*
 * Flies a free-spin doober from a spawn point to a destination and marks its arrival with a burst.
 * A caller starts InitParams as a coroutine to set the control points, destination, burst prefab
 * and optional Popsicle. Start records the start time and hides the sprite. LateUpdate waits out
 * startDelay, then shows the sprite, starts emitting and moves the object along the points using
 * ratio squared. After flyTime it spawns the burst once, hides itself and schedules its
 * destruction. The Popsicle's waitForSpin is set true on init and set false on arrival or expiry.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class FreeSpinDooberFlyScript : MonoBehaviour
{
	/// <summary>
	/// Set in Start; every elapsed-time test in LateUpdate measures from here, minus startDelay.
	/// </summary>
	protected float startTime;
	private float lifeTime = 10;
	public float flyTime = 1;
	public Vector3 Destination = Vector3.zero;
	/// <summary>
	/// Defaults to one second; InitParams sets it to zero for the second game-name check, but only
	/// after its 0.6 second wait.
	/// </summary>
	private float startDelay = 1.0f;
	public bool orientDoober = false;
	/// <summary>
	/// Eight points for BezierCurve.Bezier8; indexes 0 to 6 stay at the spawn point and only index
	/// 7 is moved.
	/// </summary>
	protected List<Vector3> cp;
	private bool hasStartedEmitting = false;
	private bool hasCreatedHitEffect = false;
	
	private tk2dAnimatedSprite animatedSprite;
	private tk2dSprite sprite;
	private GameObject spriteObj;
	protected string gameName;
	protected Popsicle currentPopsicle;
	protected GameObject meterBurstPrefab;
	
	public virtual void Start() {
		startTime = Time.time;
		
		animatedSprite = gameObject.GetComponentInChildren<tk2dAnimatedSprite>();
		sprite = gameObject.GetComponentInChildren<tk2dSprite>();
		if (animatedSprite != null) {
			spriteObj = animatedSprite.gameObject;
		} else if (sprite != null) {
			spriteObj = sprite.gameObject;
		}
		if (spriteObj != null) {
			// Stays hidden until LateUpdate passes startDelay.
			spriteObj.SetActive(false);
		}
	}
	
	public virtual IEnumerator InitParams(Vector3 pos, Vector3 dest, Vector3 offset,
		GameObject meterBurstPrefab, string _gameName = null, Popsicle popsicle = null)
	{
		if (popsicle != null)
		{
			currentPopsicle = popsicle;
			currentPopsicle.waitForSpin = true;
		}
		gameName = _gameName;
		this.meterBurstPrefab = meterBurstPrefab;
		// The spawn is shifted 120 units right of pos plus offset before the offsets to
		// Destination are taken.
		transform.position = pos + offset + Vector3.right * 120;
		Destination = dest;
		Vector3 xOffset = Vector3.right * (Destination - transform.position).x;
		Vector3 yOffset = Vector3.up * (Destination - transform.position).y;
		
		cp = new List<Vector3>();
		for (int i = 0; i < 8; ++i) {
			cp.Add(transform.position);
		}
		
		if (_gameName != null && _gameName.ToLower().Contains("ny"))
		{
			// xOffset plus yOffset puts cp[7] at Destination's x and y but keeps the spawn z; the
			// final snap to Destination sets z.
			cp[7] += xOffset + yOffset;
			gameObject.layer = 1;
			yield return new WaitForSeconds(0.6f);
			transform.localScale = Vector3.one * 0.3f;
			gameObject.layer = 8;
			var goTween = transform.scaleTo(0.8f, 120, false);
			goTween.easeType = GoEaseType.ExpoInOut;
			yield return new WaitForSeconds(1.2f);
			transform.scaleTo(0.9f, 60f, false);
		}
		else
		{
			cp[7] += xOffset + yOffset;
			gameObject.layer = 1;
			yield return new WaitForSeconds(0.6f);
			gameObject.layer = 8;
		}
		
        if (_gameName != null && _gameName.ToLower().Contains("mirage"))
        {
            startDelay = 0;
        }
		
		yield return null;
	}
	
	void LateUpdate()
	{
		if (!hasStartedEmitting && Time.time-startTime > startDelay) {
			if (GetComponent<ParticleEmitter>() != null) {
				GetComponent<ParticleEmitter>().emit = true;
			}
			hasStartedEmitting = true;
			if (spriteObj != null) {
				spriteObj.SetActive(true);
			}
			if (animatedSprite != null) {
				animatedSprite.Play();
			}
		}
		
		if (!hasStartedEmitting) {
			return;
		}
		float ratio = (Time.time - startTime - startDelay) / flyTime;
		// Squaring slows the start: ratio 0.5 gives t 0.25, and ratio 0.9 gives t 0.81.
		float t = (float)Math.Pow(ratio, 2);
		if (ratio <= 1 && cp.Count >= 8) {
			transform.position = BezierCurve.Bezier8(cp[0], cp[1], cp[2], cp[3], cp[4], cp[5], cp[6], cp[7], t);
		} else {
			transform.position = Destination;
		}
		if (animatedSprite == null && ratio <= 1) {
			Vector3 udd = BezierCurve.Bezier8(cp[0], cp[1], cp[2], cp[3], cp[4], cp[5], cp[6], cp[7], t + 0.02f);
			Vector3 dd = udd - transform.position;
			// This is dd turned a quarter turn in the xy plane, and it is used as the up vector so
			// the sprite turns to follow its path.
			Vector3 sd = new Vector3(dd.y, -dd.x, dd.z);
			if (orientDoober) {
				transform.LookAt(transform.position + Vector3.forward, sd);	
			}
		}
		
		if (Time.time - startTime - startDelay > lifeTime) {
			if (currentPopsicle != null)
			{
				currentPopsicle.waitForSpin = false;
			}
			UnityEngine.Object.Destroy(gameObject);
		}
		
		// Runs once because of hasCreatedHitEffect; the burst is registered with the win
		// celebration controller's clear list.
		if ((Time.time - startTime - startDelay) > flyTime && !hasCreatedHitEffect) {
			GameObject meterBurstIcon = UnityEngine.Object.Instantiate(meterBurstPrefab) as GameObject;
			meterBurstIcon.transform.position = Destination;
			hasCreatedHitEffect = true;
			EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.AddObjToClearList(meterBurstIcon);
			if (currentPopsicle != null)
			{
				currentPopsicle.waitForSpin = false;
			}
		}
		
		if (Time.time - startTime - startDelay > flyTime) {
			if (GetComponent<ParticleEmitter>() != null) {
				GetComponent<ParticleEmitter>().emit = false;
			}
			if (spriteObj != null) {
				spriteObj.SetActive(false);				
			}
			// Destruction is scheduled for the remaining lifetime, clamped at zero; arriving at
			// 1.05 seconds elapsed with lifeTime 10 gives 8.95 seconds.
			UnityEngine.Object.Destroy(gameObject, Mathf.Max(0f, lifeTime - (Time.time - startTime - startDelay)));
			gameObject.SetActive(false);	
			if (currentPopsicle != null)
			{
				currentPopsicle.waitForSpin = false;
			}
		}
	}
}
