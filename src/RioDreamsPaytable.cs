/*
 * A paged paytable dialog for this game, with the cards laid out CARD_OFFSET apart. Cards stay
 * hidden until the animate-in finishes, or are shown straight away when there is no animation. A
 * drag longer than the threshold moves one card left or right, within the ends of the card list.
 */
using UnityEngine;

public class RioDreamsPaytable : SliderDialog
{
	public string gameName;

	protected override string LeftButtonPrefabLocation
	{
		get
		{
			return "prefabs/widgets/WebLeftButton";
		}
	}

	protected override string RightButtonPrefabLocation
	{
		get
		{
			return "prefabs/widgets/WebRightButton";
		}
	}

	protected override void Awake()
	{
		// These fields are set, and UpdateSlider is run, before base.Awake, so the base setup sees
		// the values chosen here.
		CARD_OFFSET = 1980f;
		gameName = "RioDreams";
		shouldCreateDialogMask = false;
		UpdateSlider();
		base.Awake();
	}

	protected override void Start()
	{
		// Cards are hidden here so they do not show during the animate-in. OnAnimateInComplete
		// turns them back on.
		foreach (GameObject card in cards)
		{
			card.SetActive(false);
		}
		if (storedCloseDelegate != null)
		{
			SetOnCloseButtonPressedEvent(storedCloseDelegate);
		}
		if (alphaMaskSprite != null && (!shouldShowAlphaMask || shouldAnimateIn))
		{
			tk2dSpriteUtils.AlphaTo(alphaMaskSprite, 0f);
		}
		if (shouldAnimateIn)
		{
			if (bodyTransform != null)
			{
				bodyTransform.localScale = Vector3.zero;
			}
			StartCoroutine(coAnimateIn());
			// Returns early because the coroutine calls OnAnimateInComplete when it finishes; the
			// code below covers only the case with no animation.
			return;
		}
		SetLayerForDialogItems(base.gameObject);
		OnAnimateInComplete();
	}

	public override void OnAnimateInComplete()
	{
		foreach (GameObject card in cards)
		{
			card.SetActive(true);
		}
		base.OnAnimateInComplete();
	}

	public override void OnDeactivated(bool playCloseAnimation)
	{
		base.OnDeactivated(playCloseAnimation);
	}

	protected override void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
	{
		// A positive x drag goes back one card and a negative drag goes forward one, never past
		// the first or last card. UpdateUI runs even when the page does not change.
		if (Mathf.Abs(dragOffset.x) > PAGE_DRAG_THRESHOLD)
		{
			if (dragOffset.x > 0f && cardIndex > 0)
			{
				cardIndex--;
				pageIndicator.ChangePage(-1);
			}
			else if (dragOffset.x < 0f && cardIndex < cards.Count - 1)
			{
				cardIndex++;
				pageIndicator.ChangePage(1);
			}
		}
		UpdateUI();
	}
}
