/*
 * Animates a double-XP reward icon and flies it into the XP meter. coShowReward stores an optional
 * completion callback, then either grows the icon to full size or flies it to screen centre. After
 * a pause it runs coDooberReward, which loads a Catmull-Rom path prefab, starts that path at this
 * object, tweens the icon along it while shrinking, and bursts an effect on the meter. The
 * callback fires as the icon reaches the meter, and the object destroys itself 1.5 s after the
 * doober sequence ends. Reveal is a separate, shorter sequence that shows the icon and shrinks it
 * to nothing.
 */
using UnityEngine;
using System.Collections;
using System;

public class DoubleXPReward : MonoBehaviour
{

    #region Constants

    protected const float DOOBER_PLAY_WAIT_TIME = 1.25f;

    #endregion

    #region SetupVariables

    public GameObject XPIcon;
    public Animator RotationEffect;

    [HideInInspector]
    public int GiftAmount;
    [HideInInspector]
    public bool ShouldMoveRewardToCenterWhenShowing;
    [HideInInspector]
    public float PostMoveScale = 1f;
    [HideInInspector]
    public float RewardFlyTime = 1f;
    
    #endregion

    #region TransientVariables

    private Action rewardComplete;

    #endregion

    #region ShowReward

    public Coroutine Reveal()
    {
        return StartCoroutine(coReveal());
    }

    protected virtual IEnumerator coReveal()
    {
        gameObject.SetActive(true);

        // Holds the icon visible for 0.9 s, then shrinks it to zero over 0.4 s; the object stays
        // active at zero scale.
        yield return new WaitForSeconds(0.9f);

        this.transform.scaleTo(0.4f, Vector3.zero).easeType = GoEaseType.BackEaseIn;

        yield return null;
    }

    protected Coroutine MoveRewardToCenter()
    {
        // Returns null when the icon is already at centre; a caller that yields on that null waits
        // only one frame.
        if (transform.position != ScreenUtils.ScreenCenterPosition)
        {
            return StartCoroutine(coFlyRewardToPoint(RewardFlyTime, PostMoveScale, ScreenUtils.ScreenCenterPosition));
        }
        return null;
    }

    protected virtual IEnumerator coFlyRewardToPoint(float time, float finalScale, Vector3 globalPosition)
    {
        
        // Keeps the current z, so only the position in the screen plane changes.
        var newGlobalPosition = new Vector3(globalPosition.x, globalPosition.y, transform.position.z);
        
        var scale = transform.scaleTo( time, finalScale );
        scale.easeType = GoEaseType.BackEaseOut;

        var move = transform.positionTo( time, newGlobalPosition );
        move.easeType = GoEaseType.BackEaseOut;

        // Scale and move share the same duration and easing, so waiting on the move alone covers
        // both.
        yield return StartCoroutine( move.waitForCompletion() );
    }

    public virtual IEnumerator coShowReward (Action rewardShowComplete = null)
    {
        rewardComplete = rewardShowComplete;
        this.gameObject.SetActive (true);
        yield return StartCoroutine (Base_coShowReward());
    }

    protected IEnumerator Base_coShowReward()
    {
        transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );

        // Show reward
        if( ShouldMoveRewardToCenterWhenShowing )
        {
            yield return MoveRewardToCenter();
        }
        else
        {
            var scaleUpTime = 0.75f;
            var scaleTween = transform.scaleTo (scaleUpTime, Vector3.one);
            scaleTween.easeType = GoEaseType.BackEaseOut;
            yield return StartCoroutine( scaleTween.waitForCompletion() );
        }

        // Timeline after the grow or fly: wait 1.25 s, run the doober, wait 0.5 s, then destroy
        // after a further 1 s.
        yield return new WaitForSeconds (DOOBER_PLAY_WAIT_TIME);
        yield return StartCoroutine (coDooberReward ());
        yield return new WaitForSeconds (0.5f);
        Destroy(gameObject,1.0f);
    }

    public AudioClip DooberSound;

    protected IEnumerator coDooberReward()
    {
        //Do sound effect
        if(DooberSound != null)
        {
            SoundManager.GetInstance().PlaySoundEffect(DooberSound, 0.5f, false, 0);
        }
        yield return null;

        //Grab doubleXP path
        GameObject pathPrefab = null;
        // pathPrefab is filled by the load callback and is used below, after the 0.2 s pause.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/2XP/DoubleXPPathCatMullRom",
            delegate(GameObject loadedFile)
            {
                pathPrefab = loadedFile;
            },
            false, false, false, true);

        //pause to let XP bar actually fill
        yield return new WaitForSeconds(0.2f);

        var flightTime = 1.0f;
        GameObject instantiantedPath = (GameObject)GameObject.Instantiate(pathPrefab);
        // The path instance serves only as a source of spline points, so it stays inactive under
        // the meter's bezier target.
        instantiantedPath.SetActive(false);
        instantiantedPath.transform.parent = XPMeter.instance.GetBezierTarget().transform;
        instantiantedPath.transform.localPosition = Vector3.zero;

        SplineCurveCatmullRom path = instantiantedPath.GetComponent<SplineCurveCatmullRom>();
        // Replacing the first control point with this object makes the spline start where the icon
        // currently is.
        path.controlPoints[0] = gameObject;

        GoTween tween = Go.to(gameObject.transform, flightTime, new GoTweenConfig()
            .positionPath(new GoSpline(path.GetSplinePointList()), false));
        tween.easeType = GoEaseType.QuadIn;
        RotationEffect.enabled = true;

        //scale down at the same time
        transform.scaleTo(flightTime, 0.33f).easeType = GoEaseType.QuadIn;
        
        // The path outlives the 1 s flight by half a second (1.0 × 1.5 = 1.5 s).
        Destroy(instantiantedPath, flightTime * 1.5f);

        // Waits 0.95 s, just short of the flight, so the burst and the callback land as the icon
        // arrives; the burst sits 140 units left of the meter and is destroyed after 10 s.
        yield return new WaitForSeconds(flightTime-0.05f);
        Destroy (EffectsManager.GetInstance ().SmallEffectsCtrller.CreateAndAttachEffects ("Bundles/main/prefabs/2XP/effects/DoubleXPMeterBurst", XPMeter.instance.gameObject, new Vector3 (-140, 0, 0)), 10);
        if (rewardComplete != null)
        {
            rewardComplete ();
        }
        XPIcon.SetActive(false);
        // Holds this coroutine 2 s more, which delays the 0.5 s wait and the destroy in
        // Base_coShowReward.
        yield return new WaitForSeconds(2f);
    }

    #endregion

}
