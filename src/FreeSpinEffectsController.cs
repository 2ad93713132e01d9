using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Effects controller for Free Spin game effects.
/// </summary>
public class FreeSpinEffectsController : EffectsControllerBase
{
	/// <summary>
	/// Stored here so the screen-effect loader can build the bundle and prefab path for this game.
	/// </summary>
	private	string	gameName;

	/// <summary>
	/// Change the effect timings to what is needed for this game
	/// </summary>
	/// <returns>The trigger slots effects.</returns>
	/// <param name="planePos">Plane position.</param>
	/// <param name="btn">Button that is used to activate this effect</param>
	/// <param name="gameName">Name of the game the effects belong to.</param>
	/// <param name="enabled">If set to <c>true</c> enables free spin effects. Otherwise it will cleanup effects.</param>
	public IEnumerator coTriggerFreeSpinEffects(Vector3 planePos, GameObject btn, string gameName, bool enabled)
	{
		this.gameName = gameName;
		// Background objects are looked up once per call; objects tagged later are not dimmed by
		// this run.
		GameObject[] BG = GameObject.FindGameObjectsWithTag("SlotsBG");

		if (enabled)
		{
			createButtonParticleEffect(btn); //Create ParticleFX on the Button.

			float alpha = 1.0f;
			// Dims from 1 toward 0.5 at about one alpha unit per second, so roughly half a second;
			// the last value written stays just above 0.5.
			while (alpha > 0.5f)
			{
				for (int i = 0; i < BG.Length; i++)
				{
					ScreenUtils.DimObjectRecursively(BG[i], alpha);
				}

				yield return new WaitForSeconds(0.01f);
				// Steps by the frame's deltaTime, not the 0.01 s wait, so the fade speed follows
				// the frame rate.
				alpha -= 1 * Time.deltaTime;
			}

			GameObject buttonIdleObj = EffectsManager.GetInstance().BtnIdleObj;
			if (buttonIdleObj != null)
			{
				buttonIdleObj.SetActive(false); //disable BtnIdle Prefab for Fs button.
			}
		} 
		else if (!enabled)
		{
			// Cleanup runs before the fade back so the particle effects vanish immediately rather
			// than during the undimming.
			ClearEffects();

			float alpha = 0.5f;
			// Mirrors the dim: alpha rises from 0.5 and the last value written stays just below
			// 1.0.
			while (alpha < 1.0f)
			{
				for (int i = 0; i < BG.Length; i++)
				{
					ScreenUtils.DimObjectRecursively(BG[i], alpha);
				}

				yield return new WaitForSeconds(0.01f);
				alpha += 1 * Time.deltaTime;
			}

			GameObject buttonIdleObj = EffectsManager.GetInstance().BtnIdleObj;
			if (buttonIdleObj != null)
			{
				buttonIdleObj.SetActive(true);//enable BtnIdle Prefab for Fs button.
			}
		}
	}

	private void createScreenParticleEffect(Vector3 pos)
	{
		try
		{
			AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(gameName), "prefabs/Slots/MPF/FreeSpinEffect" + gameName,
				(GameObject go) =>
				{
					GameObject gameEffect = (GameObject)GameObject.Instantiate(go);
					// Z is fixed at 340 regardless of the given position, placing the effect at a
					// set depth.
					gameEffect.transform.position = new Vector3(pos.x, pos.y, 340.0f);
					AddObjToClearList(gameEffect);
				});
		} 
		catch
		{
			return;
		}

	}
	
	private void createButtonParticleEffect(GameObject obj)
	{
		AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/FreeSpinButtonEffect",
			(GameObject go) =>
			{
				GameObject buttonEffect = (GameObject)GameObject.Instantiate(go);
				// Registered for cleanup before being parented, so ClearEffects can still reach it
				// after it moves under the button.
				AddObjToClearList(buttonEffect);
				buttonEffect.transform.SetParent(obj.transform);
				buttonEffect.transform.localPosition = new Vector3(-10.0f, 4.0f, -5.0f);
			});
	}
	
	
	/// <summary>
	/// Creates a free spin text effect.
	/// The text stays up for a bit and then will go away
	/// </summary>
	/// <returns>The create free spin text.</returns>
	/// <param name="messageTop">Text to use for the top line</param>
	/// <param name="messageBottom">Text to use for the bottom line</param>
	/// <param name="topScale">scaling for the text fields</param>
	/// <param name="bottomScale">scaling for the text fields</param>
	public IEnumerator coCreateFreeSpinText(string messageTop, string messageBottom, float topScale = 0.7f, float bottomScale = 0.7f)
	{
		GameObject freeSpinText = null;
		GameObject descText = null;

		// Both text objects are created from the same prefab inside this callback; the code below
		// assumes the callback has already run by the time this yield returns.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", 
			"prefabs/widgets/ChipWinMedium",
			(GameObject prefab) =>
			{
				freeSpinText = GameObjectUtils.AddAndPosition(prefab,
				             ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.middleCenter.gameObject);

				descText = GameObjectUtils.AddAndPosition(prefab,
				                                          ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.middleCenter.gameObject);
			});

		EffectsControllerScriptBase script = freeSpinText.AddComponent<EffectsControllerScriptBase>();
		script.LifeTime = 3.5f;

		tk2dTextMesh textComp = freeSpinText.GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(textComp, messageTop);
		// Raises the top line 100 units plus 150 for every unit of scale above 0.7; a topScale of
		// 1.0 moves it 145.
		freeSpinText.transform.Translate(new Vector3(0.0f, 100.0f + (topScale - 0.7f) * 150.0f, 0.0f));

		EffectsControllerScriptBase desc_script = descText.AddComponent<EffectsControllerScriptBase>();
		desc_script.LifeTime = 3.5f;

		tk2dTextMesh descComp = descText.GetComponent<tk2dTextMesh>();
		tk2dTextMeshUtils.SetText(descComp, messageBottom);
		descText.transform.position = freeSpinText.transform.position;
		// Bounds are read while the scale is still the prefab's, before the bounce tweens start,
		// so the gap does not follow the final scales.
		descText.transform.Translate(new Vector3(0.0f, -(freeSpinText.GetComponent<Renderer>().bounds.extents.y + descText.GetComponent<Renderer>().bounds.extents.y/2), 0.0f));

		AddObjToClearList(freeSpinText);
		AddObjToClearList(descText);

		StartCoroutine(coScaleBounceIn(freeSpinText, topScale));
		StartCoroutine(coScaleBounceIn(descText, bottomScale));

		// Callers waiting on this coroutine resume after 3 s, half a second before the 3.5 s
		// LifeTime runs out.
		yield return new WaitForSeconds(3.0f);
	}

	/// <summary>
	/// Scales a GameObject up the scale slightly and back down to its normal scale
	/// This is just for animation effects
	/// </summary>
	/// <returns>null</returns>
	/// <param name="go">the game object to change the scale of</param>
	/// <param name="targetScale">the scale to up to and settle on</param>
	private IEnumerator coScaleBounceIn(GameObject go, float targetScale)
	{
		go.transform.localScale = new Vector3(0.0f, 0.0f, 1.0f);

		// First we are going to scale up so it comes in faster making it appear smoother
		GoTween tween = go.transform.scaleTo(0.4f, new Vector3((targetScale * 1.3f), (targetScale * 1.3f), 1.0f));
		tween.easeType = GoEaseType.QuadOut;

		yield return new WaitForSeconds(0.4f);

		// Just settle down to the final scale
		tween = go.transform.scaleTo(0.3f, new Vector3(targetScale, targetScale, 1.0f));
		tween.easeType = GoEaseType.QuadInOut;
		yield return new WaitForSeconds(0.3f);
	}
}
