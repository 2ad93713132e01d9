/*
 * A SliderDialog paytable for the LionFestival game that uses web-style arrow buttons, plays the
 * theme's window sounds and pages through its cards by drag. Start hides every card, and
 * OnAnimateInComplete turns them back on. When no animate-in is wanted, Start calls
 * OnAnimateInComplete directly. Drags past PAGE_DRAG_THRESHOLD move cardIndex and the page
 * indicator by one card.
 */
using UnityEngine;

public class LionFestivalPaytable : SliderDialog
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
        // These values are set before UpdateSlider and base.Awake are called, so both run with
        // this card offset and with no dialog mask.
        CARD_OFFSET = 1980f;
        gameName = "LionFestival";
        shouldCreateDialogMask = false;
        UpdateSlider();
        base.Awake();
    }

    protected override void Start()
    {
        //do NOT show the actual pages, wait for the animation
        foreach (GameObject card in cards)
        {
            card.SetActive(false);
        }

        // Set the OnCloseButtonPressed delegate if we've been given one.
        if (storedCloseDelegate != null)
        {
            SetOnCloseButtonPressedEvent(storedCloseDelegate);
        }

        if (alphaMaskSprite != null)
        {
            // The alpha mask starts fully transparent when it is not to be shown, and also
            // whenever the dialog animates in.
            if (!shouldShowAlphaMask || shouldAnimateIn)
            {
                tk2dSpriteUtils.AlphaTo(alphaMaskSprite, 0.0f);
            }
        }

        if (shouldAnimateIn)
        {
            if (bodyTransform != null)
            {
                // The body starts at zero scale while the dialog animates in.
                bodyTransform.localScale = Vector3.zero;
            }

            //play paytable opening sound
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("LionFestival"), SoundList.chinamystery_WindowOpen, .5f);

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
        foreach (GameObject card in cards)
        {
            card.SetActive(true);
        }
        base.OnAnimateInComplete();
    }

    public override void OnDeactivated(bool playCloseAnimation)
    {
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("LionFestival"), SoundList.chinamystery_WindowClose, .5f);
        base.OnDeactivated(playCloseAnimation);
    }

    protected override void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
    {
        // A drag no longer than PAGE_DRAG_THRESHOLD changes no page. A positive x drag goes back
        // and a negative one goes forward, unless that would pass the first or last card. For
        // example, on card 0 a +x drag stays on card 0.
        if (Mathf.Abs(dragOffset.x) > PAGE_DRAG_THRESHOLD)
        {
            if (dragOffset.x > 0 && cardIndex > 0)
            {
                cardIndex--;
                pageIndicator.ChangePage(-1);
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("LionFestival"), SoundList.chinamystery_WindowPrev, .5f);
            }
            else if (dragOffset.x < 0 && cardIndex < cards.Count - 1)
            {
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("LionFestival"), SoundList.chinamystery_WindowNext, .5f);
                cardIndex++;
                pageIndicator.ChangePage(1);
            }
        }

        // UpdateUI runs after every drag, even when the page did not change.
        UpdateUI();
    }
}
