using UnityEngine;
using System;
using System.Collections;

// This class is responsible for implementing the logic and assorted structure of a HUD item in the Core HUD, which is any element that players use to
// interact with the Core Gameplay (not specific game UI elements related to the outcomes of that game like slots - but can be a HUD item that appears
// throughout those game elements on the HUD, like a toggle to change that game element, and related UI objects like Autospin UI, Bet UI, and Purse UI.
// The class contains logic to show and hide items in a uniform way.
public class HUDItem : MonoBehaviour {

    // Used to adjust the speed of all lerps to equal distances to keep position animation speeds consistent across all HUD objects and Screens.
    public const float POSITION_INTERVAL = 0.25f; //.25 world units

    // Registers if the HUD Item is currently animating to show or hide
    public bool IsTransitioning { get; private set; }

    // This shows if the Item is enabled, even if it is hiding (transitioning to hide)
    protected bool shown = false;

    // Provides the visual references to what the item should be according to this class, not every item's "endpoint"/position/state will look the same -- CoolBucks for example aren't fully shown until an amount is populated,
    // Or, CBUI Items will be moved off-screen or to a position screen order.
    public Vector3 showingPosition;
    public Vector3 hidingPosition;
    public Vector3 visiblePosition;

    public bool isShown()
    {
        return shown;
    }

    public bool transitioningToShow { get; private set; }
    public bool transitioningToHide { get; private set; }

    // Basic functionality behind the hide method, using a callback to execute logic after the hide completes
    public virtual void Hide(Action callback=null)
    {
        // Hiding an inactive item does nothing, and the callback is not invoked in that case.
        if (gameObject.activeSelf == true)
        {
            transitioningToHide = true;
            StartCoroutine(coHide(callback));
        }
    }

    // Coroutine allows for Active state adjustment to execute at end of a played HUD Item animation, this exposes an extra level of expected function behavior in child classes that might not require that delay before performing the default behavior/logic to hide a HUD item.
    virtual protected IEnumerator coHide(Action callback=null)
    {
        yield return StartCoroutine(Base_Hide_HUDItem(callback));
    }

    // All support we need for the base hide.
    protected IEnumerator Base_Hide_HUDItem(Action callback=null)
    {
        IsTransitioning = true;
        // The tween duration is the base interval passed through the global animation tuner, so
        // every HUD item slides at the same tuned speed.
        var t = transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(POSITION_INTERVAL), hidingPosition);
        t.easeType = GoEaseType.CubicOut;
        yield return StartCoroutine(t.waitForCompletion());

        // The object is deactivated only after the slide completes. The flags are cleared before
        // the callback, so the callback sees a settled state.
        gameObject.SetActive(false);
        shown = false;

        IsTransitioning = false;
        transitioningToHide = false;

        if (callback != null)
        {
            callback();
        }
    }

    // Sets basic support for a logical show of a HUD Item, without or with some animation (the animation determined by  coShow)
    public virtual void Show()
    {
	    // The flags are set before the coroutine starts, so callers see the transition at once.
	    // Any slide still in progress is cancelled so it cannot deactivate the item later.
	    StopAllCoroutines();
	    Go.killAllTweensWithTarget(transform);
	    transitioningToHide = false;
	    IsTransitioning = true;
        transitioningToShow = true;
        // The item snaps to its start position before it becomes visible, then tweens to
        // visiblePosition.
        transform.localPosition = showingPosition;
        gameObject.SetActive(true);
        StartCoroutine(coShow());
    }

    
    protected IEnumerator Base_Show_HUDItem()
    {
        var t = transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(POSITION_INTERVAL), visiblePosition);
        t.easeType = GoEaseType.CubicIn;
        yield return StartCoroutine(t.waitForCompletion());
        shown = true;
        IsTransitioning = false;

        transitioningToShow = false;
    }

    // Lets an item that extends this class show with an animation that does more than simply adjust the HUD Item's position.
    virtual protected IEnumerator coShow()
    {
        yield return StartCoroutine(Base_Show_HUDItem());
    }
}
