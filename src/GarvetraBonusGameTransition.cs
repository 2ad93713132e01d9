/*
 * Fades a Shroud child sprite to full opacity over one second when the bonus game transition shows
 * or prepares to load. It fades the Shroud back to transparent before the base end transition
 * runs. Hiding destroys the whole parent object instead of fading.
 */
using UnityEngine;
using System.Collections;

public class GarvetraBonusGameTransition : BonusGameTransition
{
	public GameObject Shroud;

	protected override void Awake()
	{
		Shroud    = transform.Find("Shroud").gameObject;
	}
	
	protected override IEnumerator PrepareToLoad()
	{
		yield return StartCoroutine(coShowTransition());
	}

	protected override void UpdateShareStatus()
	{
	}
	
	public override IEnumerator coShowTransition()
	{
		yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(Shroud.GetComponent<tk2dSprite>(), 1.0f, 1.0f));
	}
	
	public override IEnumerator coHideTransition()
	{
		yield return null;
		Destroy(transform.parent.gameObject);
	}
	
	public override IEnumerator coEndTransition()
	{
		yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(Shroud.GetComponent<tk2dSprite>(), 0.0f, 1.0f));
		yield return StartCoroutine(Base_BonusGameTransition_coEndTransition());
	}
}
