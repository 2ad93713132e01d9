/*
 * FadeTo stops any fade still running, then starts Fade, which moves every collected sprite and
 * text mesh from the current alpha to the target once a frame and sets the target exactly at the
 * end. Fade steps on Time.deltaTime, so it stalls while timeScale is 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades the alpha of every tk2d sprite and text mesh under this object. GetAlphableComponents
/// collects them again (for children added later); a fade started while another runs replaces it.
/// </summary>
public class tk2dFade : MonoBehaviour
{
	private List<tk2dBaseSprite> sprites = new List<tk2dBaseSprite>();
	private List<tk2dTextMesh> textMeshes = new List<tk2dTextMesh>();
	private Coroutine fadeRoutine;

	public void GetAlphableComponents()
	{
		sprites = new List<tk2dBaseSprite>(GetComponentsInChildren<tk2dBaseSprite>(true));
		textMeshes = new List<tk2dTextMesh>(GetComponentsInChildren<tk2dTextMesh>(true));
	}

	public void FadeOutTo0(float duration)
	{
		FadeTo(0f, duration);
	}

	public void FadeInTo1(float duration)
	{
		FadeTo(1f, duration);
	}

	private void FadeTo(float targetAlpha, float duration)
	{
		// The components are gathered here only while both lists are empty, so children added
		// later are picked up only by calling GetAlphableComponents.
		if (sprites.Count == 0 && textMeshes.Count == 0)
		{
			GetAlphableComponents();
		}

		if (fadeRoutine != null)
		{
			StopCoroutine(fadeRoutine);
		}
		fadeRoutine = StartCoroutine(Fade(targetAlpha, duration));
	}

	private IEnumerator Fade(float targetAlpha, float duration)
	{
		// The start is read from the first sprite, else the first text mesh: a fade cut off at 0.4
		// goes on from 0.4.
		float startAlpha = CurrentAlpha();
		float elapsed = 0f;
		while (elapsed < duration)
		{
			elapsed += Time.deltaTime;
			// Clamp01 stops an overshoot on the last frame: with a duration of 1 and an elapsed
			// time of 1.02, the lerp gives the target.
			SetAlpha(Mathf.Lerp(startAlpha, targetAlpha, Mathf.Clamp01(elapsed / duration)));
			yield return null;
		}
		SetAlpha(targetAlpha);
		fadeRoutine = null;
	}

	private float CurrentAlpha()
	{
		if (sprites.Count > 0 && sprites[0] != null)
		{
			return sprites[0].color.a;
		}
		if (textMeshes.Count > 0 && textMeshes[0] != null)
		{
			return textMeshes[0].color.a;
		}
		return 1f;
	}

	private void SetAlpha(float alpha)
	{
		foreach (tk2dBaseSprite sprite in sprites)
		{
			if (sprite != null)
			{
				Color c = sprite.color;
				c.a = alpha;
				sprite.color = c;
			}
		}
		foreach (tk2dTextMesh textMesh in textMeshes)
		{
			if (textMesh != null)
			{
				Color c = textMesh.color;
				c.a = alpha;
				textMesh.color = c;
			}
		}
	}
}
