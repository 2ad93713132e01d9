using System;
using UnityEngine;
using System.Collections;

public class AccumulatorCoin : MonoBehaviour {

	// Constants
	private const float coinFullHeight = 93.5f;
	private const float coinFullWidth = 88.5f;
	/// <summary>
	/// With fill measured from 0 to 1, a full 0-to-1 fill takes 2 seconds and a 0.25 change takes
	/// 0.5 seconds.
	/// </summary>
	private const float coinFillRate = 0.5f;		// Rate of Fill in Normalized Space per second

	// Objects
	private GameObject coinFull;
	private GameObject fillEffect;
	private ParticleSystem fillParticles;

	// Variables
	private float currentCoinFill;

	public void Initialize() {
		coinFull = transform.Find("Coin_filled").gameObject;
		fillEffect = transform.Find("LoyaltyFishBowl_Effect").gameObject;
		fillParticles = fillEffect.transform.Find("Sparkles").gameObject.GetComponent<ParticleSystem>();
		SetCoinFill(0);
	}

	/// <summary>
	/// Fill runs from 0 to 1; at 0.5 the mask is 88.5 x 46.75 and the effect sits at (0.5, -2.5).
	/// </summary>
	public void SetCoinFill(float newFill) {
		// Update the size of the coin mask
		coinFull.GetComponent<tk2dTiledSprite>().dimensions = new Vector2(coinFullWidth, coinFullHeight * newFill);
		coinFull.GetComponent<tk2dTiledSprite>().Build();

		// Update the position of the effects
		fillEffect.transform.localPosition = new Vector3(-21.0f + (43.0f * newFill), -96.0f + (187.0f * newFill), fillEffect.transform.localPosition.z);

		// Update gaussian on particles
		float particleScale = getGaussianPoint(newFill, .4f, .35f, .5f);
		var particleRate = fillParticles.emission.rate;
		particleRate.constantMin = (getGaussianPoint(newFill, .4f, .35f, .5f)) * 45.0f;
		particleRate.constantMax = (getGaussianPoint(newFill, .4f, .35f, .5f)) * 45.0f;
		fillParticles.gameObject.transform.localScale = new Vector3(particleScale, 1.0f, 1.0f);

		// Update them on and off
		if (newFill == 0.0f || newFill == 1.0f) {
			var emission = fillParticles.emission;
			emission.enabled = false;
		}
		else {
			var emission = fillParticles.emission;
			emission.enabled = true;
		}

		currentCoinFill = newFill;
	}

	/// <summary>
	/// Normal density curve; the b argument is not used, and 6.28 approximates 2π.
	/// </summary>
	private float getGaussianPoint(float x, float a = .4f, float b = .2f, float u = .5f) {
		float start = 1 / (a * Mathf.Sqrt(6.28f));
		float rest = (x - u) / a;
		return start * Mathf.Pow(Mathf.Exp(1), -.5f * rest * rest);
	}

	// Hard fill coin to new value. Function will take time depending on the previous value
	public IEnumerator FillCoinTo(float newFill) {
		// When the target equals the current fill, fillDiff is zero, the step becomes infinite and
		// the loop ends after one frame.
		float fillDiff = System.Math.Abs(newFill - currentCoinFill);
		float startingFill = currentCoinFill;
		float currentLerp = 0;
		float fillGrowth = 0;

		while (currentLerp < 1.0f) {
			fillGrowth = Mathf.Lerp(startingFill, newFill, currentLerp);
			currentLerp += Time.deltaTime * coinFillRate / fillDiff;
			SetCoinFill(fillGrowth);
			yield return null;
		}

		// The loop stops just short of the target, so the exact value is set at the end.
		SetCoinFill(newFill);
	}

	// Hard fill coin to a new value in duration time
	public IEnumerator CoinFillInTime(float newFill, float duration) {

		float startTime = Time.time;
		float startingFill = currentCoinFill;

		// A zero or negative duration skips the loop and jumps straight to the target.
		while (Time.time < startTime + duration) {
			float normalTime = Math.Abs((Time.time - startTime) / duration);
			SetCoinFill(Mathf.Lerp(startingFill, newFill, normalTime));
			yield return null;

		}

		SetCoinFill(newFill);
	}

    public void ToggleParticles(bool isEnabled)
    {
        fillParticles.gameObject.SetActive(isEnabled);
    }
}
