/*
 * Paged paytable dialog with custom arrow prefabs and window sounds. Awake sets up paging before
 * base setup, and Start hides the cards and close button and begins the animate-in.
 * OnAnimateInComplete then reveals the cards and close button.
 */
using UnityEngine;

public class GarvetraPaytable : SliderDialog
{
	public string gameName = string.Empty;

	protected override string LeftButtonPrefabLocation
	{
		get { return "prefabs/widgets/WebLeftButton"; }
	}

	protected override string RightButtonPrefabLocation
	{
		get { return "prefabs/widgets/WebRightButton"; }
	}


	protected override void Awake()
	{
		// Set before UpdateSlider and base.Awake run, with the dialog mask switched off
		// beforehand.
		CARD_OFFSET = 1980;

		UpdateSlider();
		shouldCreateDialogMask = false;

		base.Awake();

		// Arrow buttons stay only on desktop; other platforms page by dragging.
		if (shouldCreateLeftRightButtons && !DorveRo.Network.AuthenticationUtils.IsDesktopPlatform )
		{
			HideLeftRightButtons();
		}
	}

	protected override void Start()
	{
		foreach(GameObject card in cards)
		{
			card.SetActive(false);
		}
		
		if(storedCloseDelegate != null)
		{
			SetOnCloseButtonPressedEvent(storedCloseDelegate);
		}

		closeButton.SetActive(false);

		if(alphaMaskSprite != null)
		{
			// The mask starts transparent when it should not show, or when the dialog animates in.
			if(!shouldShowAlphaMask || shouldAnimateIn)
			{
				tk2dSpriteUtils.AlphaTo(alphaMaskSprite, 0.0f);
			}
		}

		if(shouldAnimateIn)
		{
			if(bodyTransform != null)
			{
				bodyTransform.localScale = Vector3.zero;
			}
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_WindowOpen, 0.5f, 0f, false, true, null, null);
			StartCoroutine(coAnimateIn());
		}
		else
		{
			SetLayerForDialogItems(gameObject);
			OnAnimateInComplete();
		}
	}

	public override void OnAnimateInComplete()
	{
		foreach(GameObject card in cards)
		{
			card.SetActive(true);
		}

		closeButton.SetActive(true);

		base.OnAnimateInComplete();
	}

	public override void OnDeactivated(bool playCloseAnimation)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_WindowClose, 0.5f, 0f, false, true, null, null);
		base.OnDeactivated(playCloseAnimation);
	}

	protected override void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
	{
		if (Mathf.Abs(dragOffset.x) > PAGE_DRAG_THRESHOLD)
		{
			// A rightward drag past the threshold goes back one card and a leftward drag goes
			// forward one, each bounded by the first and last card. UpdateUI runs even for short
			// drags.
			if (dragOffset.x > 0 && cardIndex > 0)
			{
				cardIndex--;
				pageIndicator.ChangePage(-1);
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_WindowPrev, 0.5f, 0f, false, true, null, null);

			}
			else if (dragOffset.x < 0 && cardIndex < cards.Count - 1)
			{
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_WindowNext, 0.5f, 0f, false, true, null, null);
				cardIndex++;
				pageIndicator.ChangePage(1);
			}
		}
		UpdateUI();
	}
}
