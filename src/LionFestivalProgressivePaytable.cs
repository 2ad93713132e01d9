/*
 * Shows the LionFestivalProgressive paytable as a slider dialog of cards. The cards stay inactive
 * until the open animation completes, window sounds play on open, close and page turns, and each
 * drag past the threshold moves at most one card.
 */
using UnityEngine;

public class LionFestivalProgressivePaytable : SliderDialog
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
		// The card spacing is set, and the slider updated, before base.Awake runs.
		CARD_OFFSET = 1980.0f;
        this.gameName = "LionFestivalProgressive";
        this.shouldCreateDialogMask = false;
        this.UpdateSlider();
		base.Awake();
    }

    protected override void Start()
    {
        //We never want cards to client side pagate
        foreach(GameObject card in cards)
        {
            card.SetActive(false);
        }

        // Reapplies a close handler that was stored before Start, if any.
        if (this.storedCloseDelegate != null)
		{
			this.SetOnCloseButtonPressedEvent(this.storedCloseDelegate);	
		}

        if(this.alphaMaskSprite != null)
        {
            // When animating in, or when the mask is not wanted, the alpha mask starts fully
            // transparent.
            if (!this.shouldShowAlphaMask || this.shouldAnimateIn)
            {
                tk2dSpriteUtils.AlphaTo(this.alphaMaskSprite, 0.0f);
            }
        }

		if (this.shouldAnimateIn)
		{
			if (this.bodyTransform != null)
			{
				// The body starts at zero scale so that coAnimateIn can grow it.
				this.bodyTransform.localScale = Vector3.zero;
			}
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("LionFestivalProgressive"), SoundList.chinamystery_WindowOpen, 0.5f);
            StartCoroutine(this.coAnimateIn());
        }
        else
        {
			this.SetLayerForDialogItems(this.gameObject);
            // Without an animate-in, the cards are enabled at once through the completion path.
            this.OnAnimateInComplete();
        }
    }

    public override void OnAnimateInComplete()
    {
        foreach(GameObject card in cards)
        {
            // Reactivates the cards hidden in Start.
            card.SetActive(true);
        }
        
        base.OnAnimateInComplete();
    }

    public override void OnDeactivated(bool playCloseAnimation)
    {
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("LionFestivalProgressive"), SoundList.chinamystery_WindowClose, 0.5f);
        base.OnDeactivated(playCloseAnimation);
	}

    protected override void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
	{
		// A positive x drag steps back and a negative one steps forward, one card each, and
		// neither passes the first or last card. UpdateUI runs in every case, including drags
		// below the threshold.
		if (Mathf.Abs(dragOffset.x) > PAGE_DRAG_THRESHOLD)
		{
			if (dragOffset.x > 0)
			{
				if (this.cardIndex > 0)
				{
					--this.cardIndex;
					this.pageIndicator.ChangePage(-1);
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("LionFestivalProgressive"), SoundList.chinamystery_WindowPrev, 0.5f);
				}
			}
			else if (dragOffset.x < 0)
			{
				if (this.cardIndex < this.cards.Count - 1)
				{
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("LionFestivalProgressive"), SoundList.chinamystery_WindowNext, 0.5f);
					++this.cardIndex;
					this.pageIndicator.ChangePage(1);
				}
			}
		}
		this.UpdateUI();
	}
}
