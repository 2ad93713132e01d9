/*
 * Keeps the sprites under FadeTargets invisible until the mouse hovers, fading them to full alpha
 * over 0.3 s on enter and back to zero on exit. Each new fade first stops the running ones;
 * SetEnabled(false) stops them all and hides the sprites at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Fades a sprite to 0 alpha when hovered over
/// </summary>
public class FadeMouseHover : MonoBehaviour 
{
	public GameObject[] FadeTargets;
	
	private tk2dBaseSprite[] ChildSprites;

	private List<Coroutine> FadeRoutines;

	private bool HoverDisabled;
	
	public void SetEnabled(bool enableState)
	{
		HoverDisabled = !enableState;

		if (HoverDisabled)
		{
			ClearRoutines();
			HideSprites();
		}
	}
	
	private void Awake()
	{
		// Gathered once in Awake, so sprites added under the targets later are not faded.
		ChildSprites = FadeTargets.SelectMany(x => x.GetComponentsInChildren<tk2dBaseSprite>()).ToArray();

		HideSprites();

		FadeRoutines = new List<Coroutine>();
	}
	
	private void HideSprites()
	{
		foreach (tk2dBaseSprite sprite in ChildSprites) sprite.AlphaTo(0f);
	}
	
	private void OnMouseEnter()
	{
		if (!HoverDisabled)
		{
			ClearRoutines();

			foreach (tk2dBaseSprite sprite in ChildSprites)
			{
				FadeRoutines.Add(StartCoroutine(sprite.AlphaTweenTo(1f, 0.3f)));
			}
		}
	}
	
	private void OnMouseExit()
	{
		if (!HoverDisabled)
		{
			ClearRoutines();

			foreach (tk2dBaseSprite sprite in ChildSprites)
			{
				FadeRoutines.Add(StartCoroutine(sprite.AlphaTweenTo(0f, 0.3f)));
			}
		}
	}

	private void ClearRoutines()
	{
		// Stops and removes the first entry until the list is empty.
		while (FadeRoutines.Count > 0) 
		{
			StopCoroutine(FadeRoutines[0]);
			FadeRoutines.Remove(FadeRoutines[0]);
		}
	}
}
