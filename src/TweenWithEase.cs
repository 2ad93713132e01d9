/*
 * Animates the sprite children of this object between recorded start and end poses (local
 * position, Euler rotation, scale and SpriteRenderer color) using selectable easing curves, and
 * previews those poses in the editor. On first enable it builds one TweenData per child that has a
 * SpriteRenderer, seeded from that child's current pose. Update rebuilds that list whenever the
 * number of sprite children changes. Each TweenData maps the shared timeline value to its own
 * window and passes every component through its ease delegate, which is looked up by EaseType in
 * dicTypes and must be re-bound after the enum changes. Update either previews a fixed time while
 * stopped or moves globalTimer forward or backward during playback, bounded by globalDuration.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class TweenWithEase : MonoBehaviour {
	[Serializable]
	public class TweenData {
		public GameObject obj;
		/// <summary>
		/// Timeline time at which this tween begins; at or before it, RunTween holds the start
		/// values.
		/// </summary>
		public float startTime;
		public float duration = 1.65f;
		/// <summary>
		/// Timeline value at which RunTween stops advancing and clamps. The clamp evaluates the
		/// curve at totalDuration - startTime, so the end values are reached exactly only when
		/// totalDuration equals startTime + duration.
		/// </summary>
		public float totalDuration = 1.65f;
		public EaseType easeType;

		public Vector3 posValueStart = Vector3.zero;
		public Vector3 posValueEnd = Vector3.zero;
		Vector3 posChange;
		Vector3 posResult;

		public Vector3 rotValueStart = Vector3.zero;
		public Vector3 rotValueEnd = Vector3.zero;
		Vector3 rotChange;
		Vector3 rotResult;
		Quaternion rotResultFinal;
		
		public Vector3 scaleValueStart = Vector3.one;
		public Vector3 scaleValueEnd = Vector3.one;
		Vector3 sclChange;
		Vector3 sclResult;
		
		public Color colorValueStart = Color.white;
		public Color colorValueEnd = Color.white;
		Color colChange;
		Color colResult;

		/// <summary>
		/// Defaults to Linear whatever easeType holds; easeTypeProperty, editTween,
		/// saveCurrentTween and OnEnable re-bind it from easeType.
		/// </summary>
		public TweenWithEase.ModularEaseFunc moduleFunc = Linear;

		/// <summary>
		/// Seeds start and end with the child's current local pose, so a new tween changes nothing
		/// until edited; color falls back to white when there is no SpriteRenderer.
		/// </summary>
		public TweenData(Transform objTransform) {
			obj = objTransform.gameObject;

			posValueStart = posValueEnd = objTransform.localPosition;
			rotValueStart = rotValueEnd = objTransform.localRotation.eulerAngles;
			scaleValueStart = scaleValueEnd = objTransform.localScale;

			if(obj.transform.GetComponent<SpriteRenderer>() != null) {
				colorValueStart = colorValueEnd = obj.transform.GetComponent<SpriteRenderer>().color;
			} else {
				colorValueStart = colorValueEnd = Color.white;
			}
		}

		public EaseType easeTypeProperty {
			get {
				return (this.easeType);
			}
			// Keeps the delegate in step with the enum; writing easeType directly leaves
			// moduleFunc unchanged until something re-binds it.
			set {
				this.easeType = value;

				this.moduleFunc = TweenWithEase.dicTypes[this.easeType];
			}
		}

		/// <summary>
		/// Changes are recomputed on each call, so edits to start or end values take effect at
		/// once. The timeline value gt falls into one of three ranges: at or before startTime the
		/// curve is evaluated at 0, inside the window at gt - startTime, and otherwise at
		/// totalDuration - startTime. Example with startTime 0.5, duration 1, totalDuration 1.5 and
		/// Linear: gt 1.0 gives local time 0.5 and a value halfway between start and end.
		/// </summary>
		public void RunTween(float gt) {

			posChange = posValueEnd - posValueStart;
			posResult = Vector3.zero;
			
			// Rotation is eased per Euler component, not along the shortest arc: start 350 and end
			// 10 give a change of -340, so the object turns almost a full circle backwards.
			rotChange = rotValueEnd - rotValueStart;
			rotResult = Vector3.zero;
			rotResultFinal = Quaternion.identity;
						
			sclChange = scaleValueEnd - scaleValueStart;
			sclResult = Vector3.zero;
						
			// Color subtraction is per channel; overshooting curves such as Back or Elastic can
			// push channels outside 0 to 1 mid-tween.
			colChange = colorValueEnd - colorValueStart;
			colResult = Color.white;

			if(gt <= startTime) {
				posResult.x = moduleFunc(0, posValueStart.x, posChange.x, duration);
				posResult.y = moduleFunc(0, posValueStart.y, posChange.y, duration);
				posResult.z = moduleFunc(0, posValueStart.z, posChange.z, duration);
				obj.transform.localPosition = posResult;
				
				rotResult.x = moduleFunc(0, rotValueStart.x, rotChange.x, duration);
				rotResult.y = moduleFunc(0, rotValueStart.y, rotChange.y, duration);
				rotResult.z = moduleFunc(0, rotValueStart.z, rotChange.z, duration);
				rotResultFinal = Quaternion.Euler(rotResult);
				obj.transform.localRotation = rotResultFinal;
				
				sclResult.x = moduleFunc(0, scaleValueStart.x, sclChange.x, duration);
				sclResult.y = moduleFunc(0, scaleValueStart.y, sclChange.y, duration);
				sclResult.z = moduleFunc(0, scaleValueStart.z, sclChange.z, duration);
				obj.transform.localScale = sclResult;
				
				colResult.r = moduleFunc(0, colorValueStart.r, colChange.r, duration);
				colResult.g = moduleFunc(0, colorValueStart.g, colChange.g, duration);
				colResult.b = moduleFunc(0, colorValueStart.b, colChange.b, duration);
				colResult.a = moduleFunc(0, colorValueStart.a, colChange.a, duration);
				if(obj.transform.GetComponent<SpriteRenderer>() != null) {
					obj.transform.GetComponent<SpriteRenderer>().color = colResult;
				}
			} else if(gt > startTime && gt < totalDuration) {
				gt -= startTime;
				
				posResult.x = moduleFunc(gt, posValueStart.x, posChange.x, duration);
				posResult.y = moduleFunc(gt, posValueStart.y, posChange.y, duration);
				posResult.z = moduleFunc(gt, posValueStart.z, posChange.z, duration);
				obj.transform.localPosition = posResult;

				rotResult.x = moduleFunc(gt, rotValueStart.x, rotChange.x, duration);
				rotResult.y = moduleFunc(gt, rotValueStart.y, rotChange.y, duration);
				rotResult.z = moduleFunc(gt, rotValueStart.z, rotChange.z, duration);				
				rotResultFinal = Quaternion.Euler(rotResult);
				obj.transform.localRotation = rotResultFinal;

				sclResult.x = moduleFunc(gt, scaleValueStart.x, sclChange.x, duration);
				sclResult.y = moduleFunc(gt, scaleValueStart.y, sclChange.y, duration);
				sclResult.z = moduleFunc(gt, scaleValueStart.z, sclChange.z, duration);
				obj.transform.localScale = sclResult;

				colResult.r = moduleFunc(gt, colorValueStart.r, colChange.r, duration);
				colResult.g = moduleFunc(gt, colorValueStart.g, colChange.g, duration);
				colResult.b = moduleFunc(gt, colorValueStart.b, colChange.b, duration);
				colResult.a = moduleFunc(gt, colorValueStart.a, colChange.a, duration);
				if(obj.transform.GetComponent<SpriteRenderer>() != null) {
					obj.transform.GetComponent<SpriteRenderer>().color = colResult;
				}
			} else {
				posResult.x = moduleFunc(totalDuration - startTime, posValueStart.x, posChange.x, duration);
				posResult.y = moduleFunc(totalDuration - startTime, posValueStart.y, posChange.y, duration);
				posResult.z = moduleFunc(totalDuration - startTime, posValueStart.z, posChange.z, duration);
				obj.transform.localPosition = posResult;
				
				rotResult.x = moduleFunc(totalDuration - startTime, rotValueStart.x, rotChange.x, duration);
				rotResult.y = moduleFunc(totalDuration - startTime, rotValueStart.y, rotChange.y, duration);
				rotResult.z = moduleFunc(totalDuration - startTime, rotValueStart.z, rotChange.z, duration);
				rotResultFinal = Quaternion.Euler(rotResult);
				obj.transform.localRotation = rotResultFinal;

				sclResult.x = moduleFunc(totalDuration - startTime, scaleValueStart.x, sclChange.x, duration);
				sclResult.y = moduleFunc(totalDuration - startTime, scaleValueStart.y, sclChange.y, duration);
				sclResult.z = moduleFunc(totalDuration - startTime, scaleValueStart.z, sclChange.z, duration);
				obj.transform.localScale = sclResult;

				colResult.r = moduleFunc(totalDuration - startTime, colorValueStart.r, colChange.r, duration);
				colResult.g = moduleFunc(totalDuration - startTime, colorValueStart.g, colChange.g, duration);
				colResult.b = moduleFunc(totalDuration - startTime, colorValueStart.b, colChange.b, duration);
				colResult.a = moduleFunc(totalDuration - startTime, colorValueStart.a, colChange.a, duration);
				if(obj.transform.GetComponent<SpriteRenderer>() != null) {
					obj.transform.GetComponent<SpriteRenderer>().color = colResult;
				}
			}
		}
	}

	//tween control variables
	public List<TweenData> Tweens = new List<TweenData>();
	/// <summary>
	/// Tween last selected with editTween; clearEditingValues keeps it but resets editingTweenNum
	/// to -1.
	/// </summary>
	public TweenData currentTween;
	/// <summary>
	/// Recomputed in each Update as the largest totalDuration; keeps its last value when Tweens is
	/// empty.
	/// </summary>
	public float globalDuration = 1.65f;
	/// <summary>
	/// Counts tweens passed through editTween. It grows by one whenever a selected index is at or
	/// above it, and it is not reset when Tweens is cleared.
	/// </summary>
	public int tweenCount = 0;
	/// <summary>
	/// Shared timeline position passed to every RunTween; playback moves it between 0 and
	/// globalDuration.
	/// </summary>
	public float globalTimer = 0f;
	public int editingTweenNum = -1;
	public bool playing = false;
	public bool initialized = false;
	public bool playForwardOnAwake = true;
	public bool playingForward;
	public bool playingBackward;
	public bool playBackwardOnAwake = false;

	//childcount references
	public int childCountHolder = 0;
	public int childCount = 0;

	/// <summary>
	/// While stopped, these make Update pose each tween at its own startTime or totalDuration; the
	/// start flag wins if both are set.
	/// </summary>
	public bool editingStartValues = false;
	public bool editingEndValues = false;

	public enum EaseType
	{
		Linear = 0,
		SineEaseIn = 1,
		SineEaseOut = 2,
		SineEaseInOut = 3,
		QuadEaseIn = 4,
		QuadEaseOut = 5,
		QuadEaseInOut = 6,
		CubicEaseIn = 7,
		CubicEaseOut = 8,
		CubicEaseInOut = 9,
		QuartEaseIn = 10,
		QuartEaseOut = 11,
		QuartEaseInOut = 12,
		QuintEaseIn = 13,
		QuintEaseOut = 14,
		QuintEaseInOut = 15,
		ExpoEaseIn = 16,
		ExpoEaseOut = 17,
		ExpoEaseInOut = 18,
		CircEaseIn = 19,
		CircEaseOut = 20,
		CircEaseInOut = 21,
		BackEaseIn = 22,
		BackEaseOut = 23,
		BackEaseInOut = 24,
		ElasticEaseIn = 25,
		ElasticEaseOut = 26,
		ElasticEaseInOut = 27,
        BounceEaseOut = 28
	};
	/// <summary>
	/// Signature shared by all ease functions: elapsed time, start value b, total change c and
	/// duration d. The standard curves return b at time 0 and b + c at time d.
	/// </summary>
	public delegate float ModularEaseFunc(float globalTimer, float b, float c, float d);

	/// <summary>
	/// Has an entry for each of the 29 EaseType values; a value cast from an int outside 0 to 28
	/// throws KeyNotFoundException on lookup.
	/// </summary>
	public static Dictionary<EaseType, ModularEaseFunc> dicTypes = new Dictionary<EaseType, ModularEaseFunc>
    {
		{ EaseType.Linear, Linear },
		{ EaseType.SineEaseIn, SineEaseIn },
		{ EaseType.SineEaseOut, SineEaseOut },
		{ EaseType.SineEaseInOut, SineEaseInOut },
		{ EaseType.QuadEaseIn, QuadEaseIn },
		{ EaseType.QuadEaseOut, QuadEaseOut },
		{ EaseType.QuadEaseInOut, QuadEaseInOut },
		{ EaseType.CubicEaseIn, CubicEaseIn },
		{ EaseType.CubicEaseOut, CubicEaseOut },
		{ EaseType.CubicEaseInOut, CubicEaseInOut },
		{ EaseType.QuartEaseIn, QuartEaseIn },
		{ EaseType.QuartEaseOut, QuartEaseOut },
		{ EaseType.QuartEaseInOut, QuartEaseInOut },
		{ EaseType.QuintEaseIn, QuintEaseIn },
		{ EaseType.QuintEaseOut, QuintEaseOut },
		{ EaseType.QuintEaseInOut, QuintEaseInOut },
		{ EaseType.ExpoEaseIn, ExpoEaseIn },
		{ EaseType.ExpoEaseOut, ExpoEaseOut },
		{ EaseType.ExpoEaseInOut, ExpoEaseInOut },
		{ EaseType.CircEaseIn, CircEaseIn },
		{ EaseType.CircEaseOut, CircEaseOut },
		{ EaseType.CircEaseInOut, CircEaseInOut },
		{ EaseType.BackEaseIn, BackEaseIn },
		{ EaseType.BackEaseOut, BackEaseOut },
		{ EaseType.BackEaseInOut, BackEaseInOut },
		{ EaseType.ElasticEaseIn, ElasticEaseIn },
		{ EaseType.ElasticEaseOut, ElasticEaseOut },
		{ EaseType.ElasticEaseInOut, ElasticEaseInOut },
        { EaseType.BounceEaseOut, BounceEaseOut }
	};

	/// <summary>
	/// Re-binds delegates first, because the field initializer leaves Linear whatever easeType
	/// holds. On the first enable only, it builds one tween per sprite child and registers each
	/// through editTween; initialized then blocks repeats. Auto-play comes after the build because
	/// editTween sets playing to false, and forward takes precedence over backward.
	/// </summary>
	void OnEnable() {
		Tweens.ForEach(td => td.moduleFunc = dicTypes[td.easeType]);

		childCount = transform.childCount;
		
		if(!initialized) {
			for(int i = 0; i < transform.childCount; i++) {
				if(transform.GetChild(i).transform.GetComponent<SpriteRenderer>() == null) {
					//DO NOTHING, CAN'T TWEEN IF NOT HAVING SPRITE RENDERER
				} else {
					Tweens.Add(new TweenData(transform.GetChild(i)));
					editTween(Tweens.Count - 1);
				}
			}
			initialized = true;
		}
		
		if(playForwardOnAwake) {
			playForward();
		} else if(playBackwardOnAwake) {
			playBackward();
		}
	}
	
	/// <summary>
	/// Puts each child back at its start pose and clears the play flags, so re-enabling starts from
	/// a known state.
	/// </summary>
	void OnDisable() {
		foreach(TweenData td in Tweens) {
			td.RunTween(0);
		}
		
		playing = false;
		playingForward = false;
		playingBackward = false;
	}

	/// <summary>
	/// Selects a tween by index and stops playback; throws if editNum is outside Tweens. tweenCount
	/// rises by one when editNum is at or above it, whatever the gap.
	/// </summary>
	public void editTween(int editNum) {
		playing = false;
		editingTweenNum = editNum;
		if(editingTweenNum >= tweenCount) {
			tweenCount++;
			currentTween = Tweens[editNum];	
			saveCurrentTween();
		}

		currentTween = Tweens[editNum];
		currentTween.moduleFunc = dicTypes[currentTween.easeType];
	}
	
	/// <summary>
	/// Only re-binds currentTween's delegate to its easeType; with no selection it logs a warning.
	/// </summary>
	public void saveCurrentTween() {
		if(currentTween != null) {
			currentTween.moduleFunc = dicTypes[currentTween.easeType];
		} else {
			Debug.Log(" WARNING: YOU MUST HAVE AN OBJECT ASSIGNED!");
		}
	}
	
	public void playForward() {
		playing = true;
		playingForward = true;
		playingBackward = false;
		globalTimer = 0;
		clearEditingValues();
	}
	
	/// <summary>
	/// Starts from the globalDuration computed by the last Update, so a totalDuration changed since
	/// then is not reflected in the starting time.
	/// </summary>
	public void playBackward() {
		playing = true;
		playingBackward = true;
		playingForward = false;
		globalTimer = globalDuration;
		clearEditingValues();
	}
	
	public void clearEditingValues() {
		if(currentTween != null) 
		{	
			saveCurrentTween();
		}
		editingTweenNum = -1;
	}

	/// <summary>
	/// Reapplies the pose at the current globalTimer to every tween without changing play state.
	/// </summary>
	public void reset() {
		foreach(TweenData td in Tweens) {
			td.RunTween(globalTimer);
		}
	}

	/// <summary>
	/// Also runs in edit mode, so rebuilds and stopped previews happen in the editor.
	/// </summary>
	public void Update() {
        if(Tweens.Count > 0) {
            globalDuration = Tweens.Max(d => d.totalDuration);
        }

		if(initialized == true) {
			childCount = transform.childCount;
			// Any change in sprite child count throws away all tweens and rebuilds them from current
			// child poses, losing edited values.
			if(transform.Cast<Transform>().Count(c => c.GetComponent<SpriteRenderer>() != null) != Tweens.Count) {
				Tweens.Clear();
				for(int i = 0; i < transform.childCount; i++) {
					if(transform.GetChild(i).transform.GetComponent<SpriteRenderer>() == null) {
						//DO NOTHING, CAN'T TWEEN IF NOT HAVING SPRITE RENDERER
					} else {
						Tweens.Add(new TweenData(transform.GetChild(i)));
						// editTween sets playing to false, so a rebuild during playback stops it.
						editTween(Tweens.Count - 1);
					}
				}
			}

			if(playing == false) {
				foreach(TweenData td in Tweens) {
					if(editingStartValues) {
						// globalTimer is overwritten for each tween and ends up holding the last
						// tween's value.
						globalTimer = td.startTime;
						td.RunTween(globalTimer);
					} else if(editingEndValues) {
						globalTimer = td.totalDuration;
						td.RunTween(globalTimer);
					} else {
						td.RunTween(globalTimer);
					}
				}
			}

			if(playing) {
				if(playingForward) {
					if(globalTimer < globalDuration) {
						foreach(TweenData td in Tweens) {
							td.RunTween(globalTimer);
						}
						// Advances by Time.fixedDeltaTime per Update call. With a step of 0.02 and
						// globalDuration 1.65, the timer runs 0, 0.02 … 1.64 over 83 calls, then
						// the next call snaps every tween to 1.65 and stops.
						globalTimer += Time.fixedDeltaTime;
					} else {
						foreach(TweenData td in Tweens) {
							td.RunTween(globalDuration);
						}
						playing = false;
						playingForward = false;
					}
				} else if(playingBackward) {
					if(globalTimer > 0) {
						foreach(TweenData td in Tweens) {
							td.RunTween(globalTimer);
						}
						// Mirror of forward play: counts down until the timer is at or below 0,
						// then poses every tween at 0 and stops.
						globalTimer -= Time.fixedDeltaTime;
					} else {
						foreach(TweenData td in Tweens) {
							td.RunTween(0);
						}
						playing = false;
						playingBackward = false;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Example: Linear(0.5, 2, 4, 1) = 4 * 0.5 / 1 + 2 = 4, halfway from 2 to 6.
	/// </summary>
	public static float Linear (float globalTimer, float b, float c, float d) {
		return c * globalTimer / d + b;
	}
	/// <summary>
	/// Sine curves map t/d onto a quarter turn; the InOut variant uses a half cosine over the whole
	/// duration.
	/// </summary>
	public static float SineEaseIn (float globalTimer, float b, float c, float d) {
		return -c * Mathf.Cos(globalTimer/d * (Mathf.PI/2)) + c + b;
	}
	public static float SineEaseOut (float globalTimer, float b, float c, float d) {
		return c * Mathf.Sin(globalTimer/d * (Mathf.PI/2)) + b;
	}
	public static float SineEaseInOut (float globalTimer, float b, float c, float d) {
		return -c/2 * (Mathf.Cos(Mathf.PI*globalTimer/d) - 1) + b;
	}
	public static float QuadEaseIn (float globalTimer, float b, float c, float d) {
		globalTimer /= d;
		return c*globalTimer*globalTimer + b;
	}
	public static float QuadEaseOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d;
		return -c * globalTimer*(globalTimer-2) + b;
	}
	/// <summary>
	/// InOut curves rescale time so that 0 to 2 spans the duration: the first half eases in to b +
	/// c/2 and the second mirrors it. Example: QuadEaseInOut(0.25, 0, 1, 1) gives t = 0.5 and 0.5 *
	/// 0.25 = 0.125.
	/// </summary>
	public static float QuadEaseInOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d/2;
		if (globalTimer < 1) return c/2*globalTimer*globalTimer + b;
		globalTimer--;
		return -c/2 * ((globalTimer)*(globalTimer-2) - 1) + b;
	}
	public static float CubicEaseIn (float globalTimer, float b, float c, float d) {
		globalTimer /= d;
		return c*globalTimer*globalTimer*globalTimer + b;
	}
	/// <summary>
	/// Out curves shift time to run from -1 to 0, so at t = d the polynomial term is 0 and the
	/// result is b + c.
	/// </summary>
	public static float CubicEaseOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d;
		globalTimer--;
		return c*(globalTimer*globalTimer*globalTimer + 1) + b;
	}
	public static float CubicEaseInOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d/2;
		if (globalTimer < 1) return c/2*globalTimer*globalTimer*globalTimer + b;
		globalTimer -= 2;
		return c/2*(globalTimer*globalTimer*globalTimer + 2) + b;
	}
	public static float QuartEaseIn (float globalTimer, float b, float c, float d) {
		globalTimer /= d;
		return c*globalTimer*globalTimer*globalTimer*globalTimer + b;
	}
	public static float QuartEaseOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d;
		globalTimer--;
		return -c * (globalTimer*globalTimer*globalTimer*globalTimer - 1) + b;
	}
	public static float QuartEaseInOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d/2;
		if (globalTimer < 1) return c/2*globalTimer*globalTimer*globalTimer*globalTimer + b;
		globalTimer -= 2;
		return -c/2 * (globalTimer*globalTimer*globalTimer*globalTimer - 2) + b;
	}
	public static float QuintEaseIn (float globalTimer, float b, float c, float d) {
		globalTimer /= d;
		return c*globalTimer*globalTimer*globalTimer*globalTimer*globalTimer + b;
	}
	public static float QuintEaseOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d;
		globalTimer--;
		return c*(globalTimer*globalTimer*globalTimer*globalTimer*globalTimer + 1) + b;
	}
	public static float QuintEaseInOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d/2;
		if (globalTimer < 1) return c/2*globalTimer*globalTimer*globalTimer*globalTimer*globalTimer + b;
		globalTimer -= 2;
		return c/2*(globalTimer*globalTimer*globalTimer*globalTimer*globalTimer + 2) + b;
	}
	/// <summary>
	/// The special case returns b exactly at time 0; the formula alone would give b + c/1024.
	/// </summary>
	public static float ExpoEaseIn (float globalTimer, float b, float c, float d) {
		return (globalTimer == 0) ? b : c * Mathf.Pow(2, 10 * (globalTimer/d - 1)) + b;
	}
	/// <summary>
	/// At t = d the formula alone would give b + c * (1 - 1/1024), so the end value is returned
	/// directly.
	/// </summary>
	public static float ExpoEaseOut (float globalTimer, float b, float c, float d) {
		return (globalTimer == d) ? b+c : c * (-Mathf.Pow(2, -10 * globalTimer/d) + 1) + b;
	}
	public static float ExpoEaseInOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d/2;
		if (globalTimer == 0) return b;
		if (globalTimer == d) return b+c;
		if (globalTimer < 1) return c/2 * Mathf.Pow(2, 10 * (globalTimer - 1)) + b;
		globalTimer--;
		return c/2 * (-Mathf.Pow(2, -10 * globalTimer) + 2) + b;
	}
	/// <summary>
	/// Times outside 0 to d make 1 - t*t negative, and Mathf.Sqrt then returns NaN, which would be
	/// written to the transform.
	/// </summary>
	public static float CircEaseIn (float globalTimer, float b, float c, float d) {
		globalTimer /= d;
		return -c * (Mathf.Sqrt(1 - globalTimer*globalTimer) - 1) + b;
	}
	public static float CircEaseOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d;
		globalTimer--;
		return c * Mathf.Sqrt(1 - globalTimer*globalTimer) + b;
	}
	public static float CircEaseInOut (float globalTimer, float b, float c, float d) {
		globalTimer /= d/2;
		if (globalTimer < 1) return -c/2 * (Mathf.Sqrt(1 - globalTimer*globalTimer) - 1) + b;
		globalTimer -= 2;
		return c/2 * (Mathf.Sqrt(1 - globalTimer*globalTimer) + 1) + b;
	}
	/// <summary>
	/// s sets the overshoot: the bracket (s + 1) * t - s is negative for t below s / (s + 1), about
	/// 0.63, so the value first dips below b.
	/// </summary>
	public static float BackEaseIn (float globalTimer, float b, float c, float d) {
		float s = 1.70158f;
		globalTimer /= d;
		return c*globalTimer*globalTimer*((s+1)*globalTimer - s) + b;
	}
	public static float BackEaseOut (float globalTimer, float b, float c, float d) {
		float s = 1.70158f;
		globalTimer /= d; 
		globalTimer--;
		return c*(globalTimer*globalTimer*((s+1)*globalTimer + s) + 1) + b;
	}
	/// <summary>
	/// s is scaled by 1.525 inside whichever branch runs, so only once per call.
	/// </summary>
	public static float BackEaseInOut (float globalTimer, float b, float c, float d) {
		float s = 1.70158f;
		globalTimer /= d/2;
		if (globalTimer < 1) 
			return c/2*(globalTimer*globalTimer*(((s*=(1.525f))+1)*globalTimer - s)) + b;
		
		globalTimer -= 2;
		return c/2*(globalTimer*globalTimer*(((s*=(1.525f))+1)*globalTimer + s) + 2) + b;
	}
	/// <summary>
	/// p is the oscillation period (0.3 of the duration), s is a quarter-period phase shift, and a
	/// is the amplitude, set to c; the early returns pin the exact end values.
	/// </summary>
	public static float ElasticEaseIn (float globalTimer, float b, float c, float d) {
		if (globalTimer == 0) return b;
		if ((globalTimer/=d) == 1) return b + c;
		float p = d*.3f;
		float a = c;
		float s = p/4;
		globalTimer--;
		return -(a*Mathf.Pow(2,10*globalTimer) * Mathf.Sin( (globalTimer*d-s)*(2f*Mathf.PI)/p )) + b;
	}
	public static float ElasticEaseOut (float globalTimer, float b, float c, float d){
		if (globalTimer == 0) return b;
		if ((globalTimer/=d) == 1) return b + c;
		float p = d*.3f;
		float a = c;
		float s = p/4;
		return (a*Mathf.Pow(2,-10*globalTimer) * Mathf.Sin( (globalTimer*d-s)*(2f*Mathf.PI)/p ) + c + b);
	}
	/// <summary>
	/// Uses a longer period, 0.45 of the duration, and halves the oscillation on each side.
	/// </summary>
	public static float ElasticEaseInOut (float globalTimer, float b, float c, float d) {
		if (globalTimer == 0) return b;
		if ((globalTimer/=d*0.5f) == 2) return b+c; 
		float p = d*(.3f*1.5f);
		float a = c;
		float s = p/4;
		if (globalTimer < 1) {
			globalTimer--;
			return -.5f*(a*Mathf.Pow(2,10*globalTimer) * Mathf.Sin( (globalTimer*d-s)*(2f*Mathf.PI)/p )) + b;
		}
		globalTimer--;
		return (a*Mathf.Pow(2,-10*globalTimer) * Mathf.Sin( (globalTimer*d-s)*(2f*Mathf.PI)/p ))*.5f + c + b;
	}
	/// <summary>
	/// Four parabolic arcs split at 1/2.75, 2/2.75 and 2.5/2.75 of the duration, each raised to a
	/// higher floor. At t = d the last arc gives 7.5625 * (0.125/2.75)^2 + 0.984375 = 0.015625 +
	/// 0.984375 = 1, so the result is b + c.
	/// </summary>
	public static float BounceEaseOut (float globalTimer, float b, float c, float d) {
		if ((globalTimer/=d) < (1/2.75f)) {
			return c*(7.5625f*globalTimer*globalTimer) + b;
		} else if (globalTimer < (2/2.75f)) {
			globalTimer-= 1.5f/2.75f;
			return c*(7.5625f*(globalTimer)*globalTimer + 0.75f) + b;
		} else if (globalTimer < (2.5f/2.75f)) {
			globalTimer-= 2.25f/2.75f;
			return c*(7.5625f*(globalTimer)*globalTimer + 0.9375f) + b;
		} else {
			globalTimer-= 2.625f/2.75f;
			return c*(7.5625f*(globalTimer)*globalTimer + 0.984375f) + b;
		};
	}
}
