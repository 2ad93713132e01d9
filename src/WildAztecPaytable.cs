/*
 * A paged slider dialog for the paytable, with web-style arrow buttons and one page turned per
 * drag. Awake sets the card spacing and flags before the slider update and base Awake run. Start
 * hides every card until the open animation ends. OnAnimateInComplete then shows the cards again
 * before handing over to the base class.
 */
using UnityEngine;

/// <summary>
/// Paytable with several pages that the user can swipe left and right through.
/// </summary>
public class WildAztecPaytable: SliderDialog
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
        // CARD_OFFSET and the mask flag are set before UpdateSlider and base.Awake, so those calls
        // see a spacing of 1980 between cards.
        CARD_OFFSET = 1980f;
        this.gameName = "WildAztec";
        shouldCreateDialogMask = false;
        UpdateSlider();
        base.Awake();
    }

    protected override void Start()
    {
        //Hide all cards to prevent flashing
        foreach (var card in this.cards)
        {
            // Cards stay hidden while the body scales up from zero; OnAnimateInComplete turns them
            // back on.
            card.SetActive(false);
        }

        if (storedCloseDelegate != null)
        {
            SetOnCloseButtonPressedEvent(storedCloseDelegate);
        }

        if (this.alphaMaskSprite != null )
        {
            // The alpha mask starts fully transparent when it should not show, or when an open
            // animation will run.
            if (!shouldShowAlphaMask || shouldAnimateIn )
            {
                tk2dSpriteUtils.AlphaTo(this.alphaMaskSprite, 0f);
            }
        }

        if (shouldAnimateIn)
        {
            if( this.bodyTransform != null)
            {
                this.bodyTransform.localScale = Vector3.zero;          
            }
            StartCoroutine(coAnimateIn());
        }
        else
        {
            // With no animation, the layers are set and completion runs at once, so the cards
            // appear in this same call.
            SetLayerForDialogItems(this.gameObject);
            OnAnimateInComplete();
        }
    }

    public override void OnAnimateInComplete()
    {
        foreach (var card in this.cards)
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
        // A drag no longer than PAGE_DRAG_THRESHOLD changes no page. A longer drag to the right
        // goes back one page and a drag to the left goes forward, clamped to the first and last
        // card. UpdateUI runs in every case.
        if (Mathf.Abs(dragOffset.x) > PAGE_DRAG_THRESHOLD)
        {
            if (dragOffset.x > 0 && this.cardIndex > 0)
            {
                this.cardIndex--;
                this.pageIndicator.ChangePage(-1);
            }
            else if (dragOffset.x < 0 && this.cardIndex < (this.cards.Count - 1))
            {
                this.cardIndex++;
                this.pageIndicator.ChangePage(1);
            }
        }

        UpdateUI();
    }
}
