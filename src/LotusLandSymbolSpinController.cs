/*
 * Shows symbols by scrolling the vertical texture offset of a Shape child's material, where a
 * strip of SymbolNames.Count symbols puts symbol i at offset i divided by the count. Update
 * advances the offset only while SpinState is Spinning. setSymbol jumps straight to a symbol,
 * while stopSpin eases to it through several extra turns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LotusLandSymbolSpinController : MonoBehaviour {

	public enum State {
		Stopped = 1, Spinning = 2, Stopping = 3
	}
	public string SoundBundleName;
	public string SpinDownSoundName;
	public SoundList SpinDownSoundListEnum;
	public string SpinDownMelodyName;
	public SoundList SpinDownMelodyListEnum;
	public float SpinDownSoundDelay=0f;
	public State SpinState = State.Stopped;
	public float SpinSpeed = 10.0f;
	public List<string> SymbolNames = new List<string>();
	/// <summary>
	/// Whole texture turns that stopSpin adds before settling on the target symbol.
	/// </summary>
	public int SpinDownRotations = 5;
	public float SpinDownTime = 3.0f;
	public float SpinDownSoundVolume = 0.5f;
	public string SymbolName = "";
	public string StopSpinTargetName = "";
	public bool Stopped = true;

	void Update() {
		Transform shapeTransform = transform.Find("Shape");
		Vector2 initialOffsets = shapeTransform.gameObject.GetComponent<Renderer>().material.GetTextureOffset ("_MainTex");
		if (SpinState == State.Spinning) {
			initialOffsets.y += SpinSpeed * Time.deltaTime;
			shapeTransform.gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", initialOffsets);
		}
	}

	public void init(
		List<string> symbolNames, 
		string soundBundleName,
		SoundList spinDownMelodyListEnum,
		string spinDownMelodyName,
		SoundList spinDownSoundListEnum,
		string spinDownSoundName
	){
		this.SymbolNames = symbolNames;
		this.SoundBundleName = soundBundleName;
		this.SpinDownMelodyListEnum = spinDownMelodyListEnum;
		this.SpinDownMelodyName = spinDownMelodyName;
		this.SpinDownSoundListEnum = spinDownSoundListEnum;
		this.SpinDownSoundName = spinDownSoundName;
		this.SpinState = State.Stopped;
	}

	public void setSymbol(string symbolName) {
		Transform shapeTransform = transform.Find("Shape");
		int symbolIndex = SymbolNames.IndexOf(symbolName);
		// With 4 names, the third name (index 2) gives offset 0.5.
		float yOffset = symbolIndex / (float)SymbolNames.Count;
		Vector2 initialOffsets = shapeTransform.gameObject.GetComponent<Renderer>().material.GetTextureOffset ("_MainTex");
		initialOffsets.y = yOffset;
		shapeTransform.gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", initialOffsets);
		SymbolName = symbolName;
		SpinState = State.Stopped;
	}

	public IEnumerator stopSpin(string symbolName) {
		Transform shapeTransform = transform.Find("Shape");
		int symbolIndex = SymbolNames.IndexOf(symbolName);
		SymbolName = symbolName;
		StopSpinTargetName = symbolName;
		float yOffset = symbolIndex / (float)SymbolNames.Count;
		Vector2 initialOffsets = shapeTransform.gameObject.GetComponent<Renderer>().material.GetTextureOffset ("_MainTex");
		Vector2 targetOffsets = initialOffsets;
		Vector2 currentOffsets = initialOffsets;
		// Leaving Spinning halts Update's constant scroll, so only the easing below moves the
		// offset.
		SpinState = State.Stopping;
		
		// Truncates the current offset, then adds whole turns and the symbol's fraction: from 7.3
		// with 5 rotations and offset 0.25, the target is 12.25, a distance of 4.95.
		targetOffsets.y = ((int)(initialOffsets.y) + SpinDownRotations) + yOffset;
		
		float yOffsetDelta = targetOffsets.y - initialOffsets.y;
		
		float spinDownStartTime = Time.time;
		float currentTime = 0f;
		
		// Timed from Time.time at the start, so the ease runs over SpinDownTime seconds whatever
		// the frame rate.
		while (currentTime < SpinDownTime) {
			currentTime = Time.time - spinDownStartTime;
			currentOffsets.y = GoEaseBack.EaseOutSmallBounce(currentTime, initialOffsets.y, yOffsetDelta, SpinDownTime);
			shapeTransform.gameObject.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", currentOffsets);
			
			yield return null;
		}
		
		//Return to initial state
		SpinState = State.Stopped;		
	}
}
