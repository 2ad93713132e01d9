/*
 * Shows the Mayan Chief paytable as a slider dialog of cards. Awake sets the card spacing and game
 * name and turns off the dialog mask before base.Awake. Start keeps every card inactive until the
 * animate-in completes, or right away when there is no animation. A drag past the threshold moves
 * one card, bounded by the first and last card.
 */
using UnityEngine;

public class MayanChiefPaytable : SliderDialog
{
	public string gameName;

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
        CARD_OFFSET = 1980f;
        gameName = "MayanChief";

        shouldCreateDialogMask = false;
		UpdateSlider();

        base.Awake();
    }

    protected override void Start()
	{		
		// Cards stay hidden during the animate-in and are reactivated in OnAnimateInComplete.
		foreach(GameObject card in cards)
		{
			card.SetActive(false);
		}
		
		if (storedCloseDelegate != null)
        {
            SetOnCloseButtonPressedEvent(storedCloseDelegate);
        }

        if (alphaMaskSprite != null)
        {
            if (!shouldShowAlphaMask || shouldAnimateIn)
            {
                tk2dSpriteUtils.AlphaTo(alphaMaskSprite, 0f);
            }
        }

        if (shouldAnimateIn)
        {
            if (bodyTransform != null)
            {
                bodyTransform.localScale = Vector3.zero;
            }
            
			StartCoroutine(coAnimateIn());
		}
        else
        {
            // Without animation, the layers are set and the completion handler runs at once, which
            // activates the cards.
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
		
        base.OnAnimateInComplete();
    }
	
	public override void OnDeactivated(bool playCloseAnimation)
    {
        base.OnDeactivated(playCloseAnimation);
    }

	
	/// <summary>
	/// A rightward drag past the threshold steps back, and a leftward one steps forward; on the
	/// first or last card the index stays put, and UpdateUI runs even for short drags that do not
	/// page.
	/// </summary>
	protected override void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
    {
        if (Mathf.Abs(dragOffset.x) > PAGE_DRAG_THRESHOLD)
        {
            if (dragOffset.x > 0 && cardIndex > 0) //Backwards
            {
                cardIndex--;
                pageIndicator.ChangePage(-1);
            }
            else if (dragOffset.x < 0 && cardIndex < cards.Count - 1) //Forward
            {
                cardIndex++;
                pageIndicator.ChangePage(1);
            }
        }

        UpdateUI();
    }
}
