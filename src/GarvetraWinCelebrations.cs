/*
 * Plays a tiered big-win celebration chosen by a level string from Win_01 to Win_24: a rolling win
 * counter in a dialog and a level sound, plus a lead-in hit sound and a fireworks effect for
 * higher tiers. Play takes the roll-up and sound durations from two tables by level number, runs
 * the tier's sequence, waits two more seconds and invokes the callback. CleanUp stops the sound
 * named in soundToStop, hides the dialog and destroys the fireworks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GarvetraWinCelebrations : IManagedFx {
	private const float BLOCKING_PANEL_Z_OFFSET = 0.0f;
	private const float COINS_Z_OFFSET = -5.0f;
	private const float WINDOW_Z_OFFSET = -10.0f;	
	private const float FIREWORKS_Z_OFFSET = -20.0f;	
	private const float DOOBER_COLLIDER_Z_OFFSET = -250.0f;
	List<GameObject> m_ObjectsToClear = new List<GameObject>();	

	string m_level;
	
	long m_totalWin = 0;
	
	/// <summary>
	/// Set from outside; when null, no counter or dialog is shown but the sounds still play.
	/// </summary>
	public GameObject winDialogPrefab;

	string soundToStop = string.Empty;

	/// <summary>
	/// Indexed by level number minus one, like rollUpLengths. Each roll-up time is shorter than its
	/// sound, so the counter settles before the sound stops, as with Win_24 at 55.2 s against
	/// 58.644 s.
	/// </summary>
	float[] soundsLengths = new float[]{
		1.872f,
		2.016f,
		2.196f,
		2.268f,
		2.268f,
		2.628f,
		2.916f,
		3.024f,
		3.996f,
		4.14f,
		5.004f,
		5.688f,
		6.264f,
		7.704f,
		9.18f,
		11.052f,
		15.192f,
		18.684f,
		24.876f,
		29.772f,
		34.992f,
		38.304f,
		55.512f,
		58.644f
	};

	float[] rollUpLengths = new float[]{
		0.1f,
		0.2f,
		0.3f,
		0.4f,
		0.5f,
		0.9f,
		1.0f,
		1.02f,
		1.52f,
		2.14f,
		2.96f,
		3.8f,
		4f,
		5.8f,
		7.73f,
		9f,
		13.2f,
		16.7f,
		22.9f,
		27.86f,
		32.96f,
		36.38f,
		52.9f,
		55.2f
	};

	public GarvetraWinCelebrations(string level, long totalWin, bool isFreeSpin=false, int claimID=int.MinValue, bool playSFX=true)
	{
		m_totalWin = totalWin;
		m_level = level;
	}
	
	//=====================
	// IManagedFX Interface
	//=====================
	public string Group { get; set; }
	public FxCoroutainer Coroutainer { get; set; }

	public IEnumerator CleanUp()
	{
		yield return null;
		SoundManager.GetInstance().StopSoundEffect(soundToStop);

		if(winDialogPrefab)
		{
			winDialogPrefab.transform.Find("WinAmount").gameObject.SetActive(false);
			winDialogPrefab.SetActive(false);
		}

		foreach(GameObject obj in m_ObjectsToClear)
		{
			GameObject.Destroy(obj);
		}
	}
	
	public IEnumerator Play (fxCompleteCallback completeCallback)
	{
		// Characters 4 and 5 hold the level number: Win_07 gives 7, so index 6.
		int index = int.Parse(m_level.Substring (4,2))-1;
		float rollUpTime = rollUpLengths[index];
		float soundTime = soundsLengths[index];
		switch(m_level){
			case "Win_01":
			case "Win_02":
			case "Win_03":
			case "Win_04":
			case "Win_05":
			case "Win_06":
			case "Win_07":
			case "Win_08":
			case "Win_09":
			case "Win_10":
			case "Win_11":
			case "Win_12":
			case "Win_13":
			case "Win_14":
			case "Win_15":
			case "Win_16":
			case "Win_17":
				// ShowWinTextOverlay starts the counter without waiting for it, so the count runs
				// while the level sound plays.
				yield return Coroutainer.StartCoroutine(ShowWinTextOverlay(rollUpTime));
				soundToStop = "garvetra_"+m_level;
				SoundManager.GetInstance().PlaySoundEffect("main", "Audio/"+soundToStop, 0.5f);
				yield return new WaitForSeconds (soundTime);
				SoundManager.GetInstance().StopLoopingSoundEffect (soundToStop);
				break;

			case "Win_18":
			case "Win_19":
			case "Win_20":
			case "Win_21":

				// Levels 18 to 21 first play a 2.4 s hit sound before the counter.
				soundToStop = "garvetra_hitP1";
				SoundManager.GetInstance().PlaySoundEffect("main", "Audio/"+soundToStop, 0.5f);
				yield return new WaitForSeconds (2.4f);
				SoundManager.GetInstance().StopLoopingSoundEffect (soundToStop);

				yield return Coroutainer.StartCoroutine(ShowWinTextOverlay(rollUpTime));

				soundToStop = "garvetra_"+m_level;
				SoundManager.GetInstance().PlaySoundEffect("main", "Audio/"+soundToStop, 0.5f);
				yield return new WaitForSeconds (soundTime);
				SoundManager.GetInstance().StopLoopingSoundEffect (soundToStop);

				break;

			case "Win_22":
			case "Win_23":
			case "Win_24":

				soundToStop = "garvetra_hitP2";
				SoundManager.GetInstance().PlaySoundEffect("main", "Audio/"+soundToStop, 0.5f);
				yield return new WaitForSeconds (1.9f);
				SoundManager.GetInstance().StopLoopingSoundEffect (soundToStop);

				yield return Coroutainer.StartCoroutine(ShowWinTextOverlay(rollUpTime));

				// The fireworks object goes into m_ObjectsToClear so CleanUp destroys it.
				yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA,
																			   "FX/GarvetraFireworksCelebration01",
																			   (prefab) =>
																			   {
																					GameObject obj = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.LowerCenter);
																					m_ObjectsToClear.Add(obj);
																				}
																			   , false, false, false, true);
				soundToStop = "garvetra_"+m_level;
				SoundManager.GetInstance().PlaySoundEffect("main", "Audio/"+soundToStop, 0.5f);
				yield return new WaitForSeconds (soundTime);
				SoundManager.GetInstance().StopLoopingSoundEffect (soundToStop);
				
				break;
		}
		yield return new WaitForSeconds (2.0f);
		completeCallback(this);
	}

	IEnumerator ShowWinTextOverlay(float duration)
	{
		if(winDialogPrefab == null)
		{
			yield break;
		}

		winDialogPrefab.SetActive(true);
		GameObject text = winDialogPrefab.transform.Find ("WinAmount").gameObject;
		text.SetActive(true);

		text.GetComponent<tk2dTextMesh> ().text = 0.ToString ();

		// The text is shrunk to 1% of its scale and then tweened up, so it pops in while counting.
		text.transform.localScale *= 0.01f;
		text.transform.scaleTo(0.5f, 2.5f);

		Coroutainer.StartCoroutine (IncrementWinnings(text, 0, m_totalWin, duration));
	}

	IEnumerator IncrementWinnings(GameObject obj, long oldTotal, long newValue, float time=1.5f )
	{
		long growingTotal = oldTotal;
		float timeElapsed = 0.0f;
		
		while( timeElapsed < time )
		{
			timeElapsed += Time.deltaTime;
			// Mathf.Lerp clamps its fraction to 1, so overshooting time stops at newValue. The
			// value passes through float, so the exact SetText after the loop is what leaves the
			// true total shown.
			growingTotal = (long)Mathf.Lerp (oldTotal, newValue, timeElapsed/time);
			SetText (obj, Util.formatNumber(growingTotal), 1.0f);
			yield return null;
		}
		
		// Ensure final value is set
		SetText (obj, Util.formatNumber(newValue), 1.0f);	
	}

	void SetText(GameObject prefab, string msg, float scale=0.45f)
	{
		tk2dTextMesh label = prefab.GetComponent<tk2dTextMesh>();
		label.scale = new Vector3(1.0f, 1.0f, 1.0f) * scale;
		label.SetText(msg);
	}
}
