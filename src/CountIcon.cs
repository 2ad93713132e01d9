using System.Collections;
using UnityEngine;

/// <summary>
/// This class is required by the BonusGameAccumulator to create a grid of icons that the accumulator can fill in on a bonus victory
/// </summary>
public class CountIcon : MonoBehaviour
{
	private GameObject filledIcon;
	
	private GameObject emptyIcon;

	private GameObject iconSparkleBurstPrefab;

	public bool IsFilled { get; private set; }

	private bool visible = true;
	
	/// <summary>
	/// The filled icon starts invisible on top of the always-shown empty icon; filling only fades
	/// it in.
	/// </summary>
	public void Initialize(GameObject iconFilledPrefab, GameObject iconEmptyPrefab, GameObject iconSparkleBurstPrefab)
	{
		filledIcon = GameObjectUtils.AddAndPosition(iconFilledPrefab, gameObject);
		filledIcon.GetComponent<tk2dSprite>().AlphaTo(0f);

		// HOTFIX to ensure that medium accumulator icons render on top of grid icons
		filledIcon.transform.Translate(new Vector3(0, 0, -2f));

		emptyIcon = GameObjectUtils.AddAndPosition(iconEmptyPrefab, gameObject);
		this.iconSparkleBurstPrefab = iconSparkleBurstPrefab;
	}

	/// <summary>
	/// Sets the icon filled state
	/// </summary>
	/// <param name="fill">If set to <c>true</c> fill.</param>
	public void SetIcon(bool fill)
	{
		// Only fades when the state actually changes and the icon is visible; the state is
		// recorded either way.
		if (fill && !IsFilled && visible)
		{
			filledIcon.GetComponent<tk2dSprite>().AlphaTo(1f);
		}
		else if (!fill && IsFilled && visible)
		{
			filledIcon.GetComponent<tk2dSprite>().AlphaTo(0f);
		}

		IsFilled = fill;
	}
	
	public void FillIcon()
	{
		IsFilled = true;

		filledIcon.GetComponent<tk2dSprite>().AlphaTo(1f);
		
		// Pops the filled icon from zero scale to full over 0.3 seconds.
		filledIcon.transform.localScale = new Vector3(0, 0, 1);
		filledIcon.transform.scaleTo(0.3f, new Vector3(1, 1, 1));
		
		if (iconSparkleBurstPrefab != null)
		{
			GameObject iconSparkleBurst = GameObjectUtils.AddAndPosition(iconSparkleBurstPrefab, gameObject);
			iconSparkleBurst.transform.Translate(new Vector3(0, 0, -100f));
		}
	}

	/// <summary>
	/// Used to hide this icon and its emptyIcon
	/// </summary>
	/// <param name="isVisible"></param>
	public void SetVisible(bool isVisible)
	{
		visible = isVisible;
		if (isVisible)
		{
			if (IsFilled)
			{
				filledIcon.GetComponent<tk2dSprite>().AlphaTo(1f);
			}
			emptyIcon.GetComponent<tk2dSprite>().AlphaTo(1f);
		}
		else
		{
			if (IsFilled)
			{
				filledIcon.GetComponent<tk2dSprite>().AlphaTo(0f);
			}
			emptyIcon.GetComponent<tk2dSprite>().AlphaTo(0f);
		}
	}

	/// <summary>
	/// Used to fade this icon and its emptyIcon, instead of just hiding them
	/// </summary>
	public void Fade(bool fadeIn, float fadeTime = 0.15f)
	{
		StartCoroutine(coFade(fadeIn, fadeTime));
	}
	
	private IEnumerator coFade(bool fadeIn, float fadeTime = 0.15f)
	{
		float fadeTo = (fadeIn) ? 1 : 0;

		if (IsFilled)
		{
			StartCoroutine(filledIcon.GetComponent<tk2dSprite>().AlphaTweenTo(fadeTo, fadeTime));
		}

		StartCoroutine(emptyIcon.GetComponent<tk2dSprite>().AlphaTweenTo(fadeTo, fadeTime));

		// Hidden icons stay hidden on later SetIcon calls until faded in again.
		visible = (fadeIn) ? true : false ;
		
		yield return null;
	}
}
