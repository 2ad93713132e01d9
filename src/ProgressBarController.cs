using System.Collections;
using UnityEngine;
using System;

/// <summary>
/// Drives a meter built from a background window, optional left end cap, sliced middle fill and
/// right end cap, with an optional flash copy of the fill pieces. Progress is a fraction in [0,1].
/// </summary>
public class ProgressBarController : MonoBehaviour
{
    /// <summary>
    /// When true, BaseSpriteSize.x and the end cap cutoffs come from MeterPixelWidth and the two
    /// custom percentages instead of the background sprite.
    /// </summary>
    public bool useCustomWidth = false;
    // Before filling solely the middle meter piece, we fill both end caps which are
    // half of the base width of the middle meter piece. This is that percentage [0,pct)
    public float customLeftEndCapPercentage = 0f;
    // Before filling solely the right meter, we fill both end caps which are half
    // of the base width of the middle meter piece. This is that percentage
    // (pct,1.0]
    public float customRightEndCapPercentage = 0f;
    private tk2dSlicedSprite progressBG = null;
    private tk2dClippedSprite rightEndCap = null;
    private tk2dClippedSprite leftEndCap = null;
    private tk2dSlicedSprite mainProgressMeter = null;
    private tk2dClippedSprite rightEndCapFlash = null;
    private tk2dClippedSprite leftEndCapFlash = null;
    private tk2dSlicedSprite mainProgressMeterFlash = null;
    private GameObject progressFlash = null;
    private tk2dSlicedSprite fillHilight = null;

    /// <summary>
    /// Last value applied by SetProgressMeter, already clamped to [0,1]; TweenMeterProgress starts
    /// from it.
    /// </summary>
    private float percentProgress = 0f;

    /// <summary>
    /// Not read by anything in this class; scaling goes through SetMeterScale.
    /// </summary>
    public float MeterScaleHeight = 1f;
    public Vector2 BaseSpriteSize = new Vector2();  // Contains the size of the meter when configured without a scale. if meter reduces to this size
    // it will appear at its minimum state.
    public float MeterPixelWidth = 0f;

    /// <summary>
    /// Setup runs here so the sprite references exist before any other component sets width, colour
    /// or progress.
    /// </summary>
    private void Awake()
    {
        Setup();
    }

    public float PercentProgress
    {
        get
        {
            return percentProgress;
        }
        set
        {
            percentProgress = value;
        }
    }

    /// <summary>
    /// Finds child sprites by path. ProgressFill/MainFill, ProgressFill/RightEndCap and
    /// ProgressBarBG must exist; the background, highlight, left cap and flash group are
    /// null-checked. If ProgressFlash exists, all three of its children must exist too.
    /// </summary>
    public void Setup()
    {
        percentProgress = 0f;

        if ( GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressBarBG" ) != null )
        {
            progressBG = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressBarBG" ).GetComponent<tk2dSlicedSprite>();
        }
        if ( GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressHilite" ) != null )
        {
            fillHilight = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressHilite" ).GetComponent<tk2dSlicedSprite>();
        }
        mainProgressMeter = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressFill/MainFill" ).GetComponent<tk2dSlicedSprite>();

        if ( GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressFill/LeftEndCap" ) != null )
            leftEndCap = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressFill/LeftEndCap" ).GetComponent<tk2dClippedSprite>();
        rightEndCap = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressFill/RightEndCap" ).GetComponent<tk2dClippedSprite>();
        progressFlash = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressFlash" );
        if ( progressFlash != null )
        {
            mainProgressMeterFlash = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressFlash/MainFill" ).GetComponent<tk2dSlicedSprite>();
            leftEndCapFlash = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressFlash/LeftEndCap" ).GetComponent<tk2dClippedSprite>();
            rightEndCapFlash = GameObjectUtils.GetChildGameObjectByName( this.gameObject, "ProgressFlash/RightEndCap" ).GetComponent<tk2dClippedSprite>();
            // The flash copy stays hidden until coFlashMeter toggles it.
            progressFlash.SetActive( false );
        }

        // We only track the width and height of the sprite components.
        // "Untrimmed" means the original, unstripped sprite bounds.
        var progressBGboundsUntrimmed = this.progressBG.GetCurrentSpriteDef().GetUntrimmedBounds();
        // With a custom width, MeterPixelWidth must be set in the inspector before Awake, because
        // it becomes the minimum width.
        if ( useCustomWidth )
        {
            BaseSpriteSize = new Vector2( MeterPixelWidth, progressBGboundsUntrimmed.size.y );
        }
        else
        {
            BaseSpriteSize = new Vector2( progressBGboundsUntrimmed.size.x, progressBGboundsUntrimmed.size.y );
        }
    }

    public void SetMeterColor( Color newColor )
    {
        mainProgressMeter.color = newColor;
        rightEndCap.color = newColor;
        GradientController gradientController = mainProgressMeter.gameObject.GetComponent<GradientController>();
        if ( gradientController != null )
        {
            gradientController.SetGradient( GradientController.Direction.TopToBottom, newColor, newColor, false );
        }
        if ( leftEndCap != null )
        {
            leftEndCap.color = newColor;
            gradientController = leftEndCap.gameObject.GetComponent<GradientController>();
            if ( gradientController != null )
            {
                gradientController.SetGradient( GradientController.Direction.TopToBottom, newColor, newColor, false );
            }
        }

        gradientController = rightEndCap.gameObject.GetComponent<GradientController>();
        if ( gradientController != null )
        {
            gradientController.SetGradient( GradientController.Direction.TopToBottom, newColor, newColor, false );
        }
    }

    public void SetMeterColorGradient( Color newColorTop, Color newColorBottom )
    {
        mainProgressMeter.color = newColorTop;
        rightEndCap.color = newColorTop;
        GradientController gradientController = mainProgressMeter.gameObject.GetComponent<GradientController>();
        if ( gradientController != null )
        {
            if ( gradientController.gameObject.activeInHierarchy )
            {
                gradientController.SetGradient( GradientController.Direction.TopToBottom, newColorTop, newColorBottom, false );
            }
            else
            {
                bool wasActive = gradientController.gameObject.activeSelf;
                gradientController.gameObject.SetActive( true );
                gradientController.SetGradient( GradientController.Direction.TopToBottom, newColorTop, newColorBottom, false );
                gradientController.gameObject.SetActive( wasActive );
            }
        }
        if ( leftEndCap != null )
        {
            leftEndCap.color = newColorTop;
            gradientController = leftEndCap.gameObject.GetComponent<GradientController>();
            if ( gradientController != null )
            {
                if ( gradientController.gameObject.activeInHierarchy )
                {
                    gradientController.SetGradient( GradientController.Direction.TopToBottom, newColorTop, newColorBottom, false );
                }
                else
                {
                    bool wasActive = gradientController.gameObject.activeSelf;
                    gradientController.gameObject.SetActive( true );
                    gradientController.SetGradient( GradientController.Direction.TopToBottom, newColorTop, newColorBottom, false );
                    gradientController.gameObject.SetActive( wasActive );
                }
            }
        }

        gradientController = rightEndCap.gameObject.GetComponent<GradientController>();
        if ( gradientController != null )
        {
            if ( gradientController.gameObject.activeInHierarchy )
            {
                gradientController.SetGradient( GradientController.Direction.TopToBottom, newColorTop, newColorBottom, false );
            }
            else
            {
                bool wasActive = gradientController.gameObject.activeSelf;
                gradientController.gameObject.SetActive( true );
                gradientController.SetGradient( GradientController.Direction.TopToBottom, newColorTop, newColorBottom, false );
                gradientController.gameObject.SetActive( wasActive );
            }
        }
    }

    public void SetMeterFlashColor( Color newColor )
    {
        if ( progressFlash != null )
        {
            mainProgressMeterFlash.color = newColor;
            leftEndCapFlash.color = newColor;
            rightEndCapFlash.color = newColor;
        }
    }

    // Sets the width of the meter. The window (progressBG) will be adjusted to contain the
    // specified pixel width, including its full width. If a widt hless than the window minimum
    // is specified, the minimum window width will be selected.
    // The pixelwidth of the meter - the length of the left and right end caps - are included
    // in the specified pixel width.
    public void SetMeterWidth( float pixels )
    {
        // Widths below the base sprite width are raised to it, so the window never gets smaller
        // than its unscaled art.
        if ( pixels < BaseSpriteSize.x )
        {
            pixels = BaseSpriteSize.x;
        }

        // With a custom width, the window keeps its size and MeterPixelWidth is left as
        // configured.
        if ( useCustomWidth == false )
        {
            MeterPixelWidth = pixels;
            progressBG.dimensions = new Vector2( MeterPixelWidth, progressBG.dimensions.y );
        }

        if ( fillHilight != null )
            fillHilight.dimensions = new Vector2( MeterPixelWidth, progressBG.dimensions.y );

        // The right end cap is placed at the window's right edge, so it always sits at the end of
        // the meter.
        rightEndCap.transform.localPosition = new Vector3( progressBG.dimensions.x, rightEndCap.transform.localPosition.y, rightEndCap.transform.localPosition.z );

        if ( progressFlash != null )
        {
            rightEndCapFlash.transform.localPosition = new Vector3( MeterPixelWidth, rightEndCapFlash.transform.localPosition.y, rightEndCapFlash.transform.localPosition.z );
        }
    }

    // Scales every element of the progress by the specified meter scales. 
    // The base size dimensions of the window and its images and pieces stored
    // in BaseSpriteSize remain (oddly) based on the unscaled size. 
    public void SetMeterScale( Vector2 meterScale )
    {
        Vector3 v3ProgressBarScale = new Vector3(
            meterScale.x,
            meterScale.y, 1f );
        this.gameObject.transform.localScale = v3ProgressBarScale;
    }

    /// <summary>
    /// Values outside [0,1] are clamped. The meter is drawn in three states: left cap only, growing
    /// middle fill, and full fill with the right cap revealed.
    /// </summary>
    public void SetProgressMeter( float progress )
    {
        if ( progress > 1.0f )
        {
            progress = 1f;
        }
        else if ( progress < 0f )
        {
            progress = 0f;
        }

        // Here we derive the current width of the mian meter portion ("MainFill") of the
        // meters by setting the width of the sliced sprite's size (ultimately, relative to window
        // origin). We could use ClippedSprites, which would save us from having to Build() the mesh,
        // but they give us only 45 degree cuts in their clipping, as opposed to the truly orthogonal 90
        // degree cuts of sliced sprites, so sliced sprites are preferable.
        float leftEndCapCutoffPercentage;
        float rightEndCapCutoffPercentage;

        // We may provide custom percentages for the location of the meter's end caps which do not
        // match the defined meter and window width in pixels up front.
        if ( useCustomWidth )
        {
            leftEndCapCutoffPercentage = customLeftEndCapPercentage;
            rightEndCapCutoffPercentage = customRightEndCapPercentage;
        }
        else
        {
            // We split up the cutoff for the end caps to evenly span the beginning and end of the meter's
            // sides for he calculations.
            leftEndCapCutoffPercentage = 0.5f * BaseSpriteSize.x / MeterPixelWidth;
            // Example: base width 40 and meter width 400 give a left cutoff of 0.05 and a right
            // cutoff of 0.95.
            rightEndCapCutoffPercentage = 1f - leftEndCapCutoffPercentage;
        }

        if ( ( leftEndCap != null ) && ( progress <= leftEndCapCutoffPercentage ) )
        {
            // Here we display only the meter's left end cap.
            this.rightEndCap.gameObject.SetActive( false );
            this.mainProgressMeter.gameObject.SetActive( false );
            this.leftEndCap.gameObject.SetActive( true );

            // The provided progress percentage gives the amount to show of the end cap.
            float currentEndCapProgressPercentage = ( progress / leftEndCapCutoffPercentage ) * 0.5f;     // [0.0, 0.5]
            // The clip width runs from 0 to 0.5, so at most the left half of the cap sprite is
            // shown in this state.
            leftEndCap.ClipRect = new Rect( 0, 0, currentEndCapProgressPercentage, 1 );

            GradientController gradientController = leftEndCap.gameObject.GetComponent<GradientController>();

            if ( progressFlash != null )
            {
                this.rightEndCapFlash.gameObject.SetActive( false );
                this.mainProgressMeterFlash.gameObject.SetActive( false );
                this.leftEndCapFlash.gameObject.SetActive( true );
                leftEndCapFlash.ClipRect = new Rect( 0, 0, currentEndCapProgressPercentage, 1 );
            }

            if ( gradientController != null )
            {
                gradientController.RefreshGradient();
            }
        }
        else if ( ( progress > leftEndCapCutoffPercentage && progress <= rightEndCapCutoffPercentage ) || ( this.leftEndCap == null && progress <= rightEndCapCutoffPercentage ) )
        {
            // Here, we display the beginning of the middle portion of the progress bar. This also occurs when
            // there is no end cap to the meter.
            rightEndCap.gameObject.SetActive( false );
            mainProgressMeter.gameObject.SetActive( true );

            float progressPercentageInRange;
            float currentProgressMeterWidthInPixels;
            if ( leftEndCap != null )
            {
                this.leftEndCap.gameObject.SetActive( false );

                // The units for the percentages are in the range 0.0 to 1.0 for a subrange.
                progressPercentageInRange = ( progress - leftEndCapCutoffPercentage ) / ( rightEndCapCutoffPercentage - leftEndCapCutoffPercentage );
                // The fill starts at the base width when progress reaches the left cutoff, so it
                // continues where the capped half left off. Example: 400 wide, base 40, progress
                // 0.5 gives 220 px.
                currentProgressMeterWidthInPixels = ( MeterPixelWidth - BaseSpriteSize.x ) * progressPercentageInRange + BaseSpriteSize.x;
            }
            else
            {
                // With no end caps, the unit to use for the progress percentage is basically the entire width of
                // the meter.
                progressPercentageInRange = progress;
                // Without a left cap the fill scales from zero. The extra (1 - right cutoff) share
                // widens the fill past MeterPixelWidth at the cutoff.
                currentProgressMeterWidthInPixels = ( MeterPixelWidth + MeterPixelWidth * ( 1f - rightEndCapCutoffPercentage ) ) * progressPercentageInRange;
            }

            mainProgressMeter.dimensions = new Vector2( currentProgressMeterWidthInPixels, mainProgressMeter.dimensions.y );

            if ( progressFlash != null )
            {
                this.rightEndCapFlash.gameObject.SetActive( false );
                this.mainProgressMeterFlash.gameObject.SetActive( true );
                this.leftEndCapFlash.gameObject.SetActive( false );
                mainProgressMeterFlash.dimensions = new Vector2( currentProgressMeterWidthInPixels, mainProgressMeterFlash.dimensions.y );
            }
            // A sliced sprite does not redraw after its dimensions change until Build() rebuilds
            // the mesh.
            mainProgressMeter.Build();

            GradientController gradientController = mainProgressMeter.gameObject.GetComponent<GradientController>();
            if ( gradientController != null )
            {
                gradientController.RefreshGradient();
            }
            if ( progressFlash != null )
            {
                mainProgressMeterFlash.Build();
            }
        }
        else if ( progress > rightEndCapCutoffPercentage )
        {
            // Here we are showing the entirety of the middle meter, and the entirety of the right meter.
            rightEndCap.gameObject.SetActive( true );
            mainProgressMeter.gameObject.SetActive( true );

            if ( leftEndCap != null )
            {
                this.leftEndCap.gameObject.SetActive( false );
            }

            // Gets slightlybigger to account for right endcap overlap.
            mainProgressMeter.dimensions = new Vector2( MeterPixelWidth + 1f, mainProgressMeter.dimensions.y );
            mainProgressMeter.Build();
            // As .setprogressmeter is triggered by a coroutine which updates the progress meter, if we don't enable the
            // main progressmeter and rebuild it when we show the right end cap, the meter will appear as it did before the right edn cap reached
            // its cutoff apex, until the next update closes the meter further and allows for the main meter to be completed.

            if ( progressFlash != null )
            {
                this.rightEndCapFlash.gameObject.SetActive( true );
                this.mainProgressMeterFlash.gameObject.SetActive( true );
                this.leftEndCapFlash.gameObject.SetActive( false );
                mainProgressMeterFlash.dimensions = new Vector2( MeterPixelWidth, mainProgressMeterFlash.dimensions.y );
                mainProgressMeterFlash.Build();
            }

            GradientController gradientController = mainProgressMeter.gameObject.GetComponent<GradientController>();
            if ( gradientController != null )
            {
                gradientController.RefreshGradient();
            }

            // The remainder of operations deal with updating the clipping of the end cap to hide the
            // side of the end cap resting acros the middle meter piece.
            float currentEndCapProgressPercentage;
            if ( leftEndCap != null )
            {
                // The clip width runs from 0 down to -0.5 as progress goes from the right cutoff
                // to 1. A negative width starting at 0.5 reveals the cap's right half.
                currentEndCapProgressPercentage = ( ( progress - rightEndCapCutoffPercentage ) / ( 1f - rightEndCapCutoffPercentage ) ) * -0.5f;
            }
            else
            {
                currentEndCapProgressPercentage = ( ( progress - rightEndCapCutoffPercentage ) / ( 1f - rightEndCapCutoffPercentage ) ) * -0.5f;
            }
            // Both the real cap and the flash cap use the same clip, so the flash outline matches
            // the meter.
            rightEndCap.ClipRect = new Rect( 0.5f, 0, currentEndCapProgressPercentage, 1 );
            if ( progressFlash != null )
            {
                rightEndCapFlash.ClipRect = new Rect( 0.5f, 0, currentEndCapProgressPercentage, 1 );
            }

            gradientController = this.rightEndCap.gameObject.GetComponent<GradientController>();
            if ( gradientController != null )
            {
                gradientController.RefreshGradient();
            }
        }

        // Only the clamped value is stored.
        percentProgress = progress;
    }

    public void SetProgressBarAlpha( float alpha )
    {
        tk2dSpriteUtils.AlphaTo( this.progressBG, alpha );
        tk2dSpriteUtils.AlphaTo( this.mainProgressMeter, alpha );
        // fillHilight is passed without a null check here and in TweenProgressBarAlpha, so the
        // highlight child is expected when alpha is changed.
        tk2dSpriteUtils.AlphaTo( this.fillHilight, alpha );
        tk2dSpriteUtils.AlphaTo( this.rightEndCap, alpha );
        if ( this.leftEndCap != null )
        {
            tk2dSpriteUtils.AlphaTo( this.leftEndCap, alpha );
        }

        if ( progressFlash != null )
        {
            tk2dSpriteUtils.AlphaTo( this.mainProgressMeterFlash, alpha );
            tk2dSpriteUtils.AlphaTo( this.rightEndCapFlash, alpha );
            tk2dSpriteUtils.AlphaTo( this.leftEndCapFlash, alpha );
        }
    }

    public void TweenProgressBarAlpha( float alpha, float time )
    {
        this.StartCoroutine( tk2dSpriteUtils.AlphaTweenTo( this.progressBG, alpha, time ) );
        this.StartCoroutine( tk2dSpriteUtils.AlphaTweenTo( this.fillHilight, alpha, time ) );
        this.StartCoroutine( tk2dSpriteUtils.AlphaTweenTo( this.mainProgressMeter, alpha, time ) );
        this.StartCoroutine( tk2dSpriteUtils.AlphaTweenTo( this.rightEndCap, alpha, time ) );
        if ( this.leftEndCap != null )
        {
            this.StartCoroutine( tk2dSpriteUtils.AlphaTweenTo( this.leftEndCap, alpha, time ) );
        }
        if ( progressFlash != null )
        {
            this.StartCoroutine( tk2dSpriteUtils.AlphaTweenTo( this.mainProgressMeterFlash, alpha, time ) );
            this.StartCoroutine( tk2dSpriteUtils.AlphaTweenTo( this.rightEndCapFlash, alpha, time ) );
            this.StartCoroutine( tk2dSpriteUtils.AlphaTweenTo( this.leftEndCapFlash, alpha, time ) );
        }
    }

    //
    // Coroutine which fills the progress bar over a time interval toward a goal progress percentage 
    // from whatever it was.
    //
    public IEnumerator TweenMeterProgress( float endProgress, float duration )
    {
        // Remember the start values.
        float startTime = Time.time;
        float startProgress = PercentProgress;

        // Each frame interpolates linearly from the starting progress. A duration of zero or less
        // skips the loop and sets the end value directly.
        while ( Time.time < ( startTime + duration ) )
        {
            // Compute the normal progress between the start progress and goal progress.
            float normalTime = Math.Abs( ( Time.time - startTime ) / duration );

            // Compute the current progress with interpolation.
            SetProgressMeter( Mathf.Lerp( startProgress, endProgress, normalTime ) );

            // Wait until next frame.
            yield return null;
        }

        // Close out the meter precisely at the end amount.
        SetProgressMeter( endProgress );

        yield return null;
    }

    public void FlashMeter( int flashes, float duration )
    {
        if ( progressFlash != null )
        {
            StartCoroutine( this.coFlashMeter( flashes, duration ) );
        }
    }

    public IEnumerator coFlashMeter( int flashes, float duration )
    {
        // Waits one frame before flashing, so any progress or activation change made in the same
        // frame is applied first.
        yield return null;

        // Determine how long a flash lasts. Flashing simply requires us to alternatively hide and show the flash meter
        // until the number of times the flash has to alternate has elapsed.
        int intervalCount = flashes * 2;
        // Each flash is one show and one hide. Example: 3 flashes over 1.5 s give 6 intervals of
        // 0.25 s.
        float interval = duration / intervalCount;

        // The whole ProgressFlash group is toggled through the left end cap's parent, so the left
        // end cap flash child must exist.
        GameObject flashMeter = leftEndCapFlash.gameObject.transform.parent.gameObject;
        bool meterFlash = false;

        while ( intervalCount > 0 )
        {
            intervalCount--;
            meterFlash = !meterFlash;
            flashMeter.SetActive( meterFlash );
            yield return new WaitForSeconds( interval );
        }
        // The group always finishes hidden, whatever the count.
        flashMeter.SetActive( false );
    }
}
