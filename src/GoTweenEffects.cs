/*
 * Builds GoKit tween chains that move a Transform's local position through an overshoot-and-settle
 * path, plays them at once and returns the chain to the caller. Each chain is set to remove itself
 * when it completes. The two bounce methods share one three-leg path and differ only in that the
 * real-time one updates independently of the time scale. The jiggle method adds a start delay and
 * uses four legs that close in on the target.
 */
using UnityEngine;

public class GoTweenEffects 
{
    public static AbstractGoTween BounceTransform(Transform transform, Vector3 targetPosition, Vector3 bounceOffset, float moveDuration, float bounceDuration, GoEaseType moveEaseType = GoEaseType.BackOut, GoEaseType bounceOutEaseType = GoEaseType.QuadOut, GoEaseType bounceInEaseType = GoEaseType.QuadIn) 
    {
        GoTween goTween;
		GoTweenChain chain = new GoTweenChain();
		chain.autoRemoveOnComplete = true;
		// The first leg overshoots the target by bounceOffset over moveDuration. For example,
		// target (0,0,0) with offset (0,10,0) goes to y=10, then y=-20, then y=0, taking
		// moveDuration plus bounceDuration in total.
		goTween = new GoTween(transform, moveDuration, new GoTweenConfig().localPosition(targetPosition+ bounceOffset)); 
		goTween.easeType = moveEaseType;
		chain.append( goTween );
        
     // The second and third legs each take half of bounceDuration, swinging to twice the offset on
     // the far side before settling on the target.
     goTween = new GoTween(transform, bounceDuration/2.0f, new GoTweenConfig().localPosition(targetPosition-  bounceOffset * 2)); 
		goTween.easeType = bounceOutEaseType;
		chain.append( goTween );

		goTween = new GoTween(transform, bounceDuration/2.0f, new GoTweenConfig().localPosition(targetPosition)); 
		goTween.easeType = bounceInEaseType;
		chain.append( goTween );

		chain.play();

		return chain;

    }


    public static AbstractGoTween BounceTransformRealTime(Transform transform, Vector3 targetPosition, Vector3 bounceOffset, float moveDuration, float bounceDuration, GoEaseType moveEaseType = GoEaseType.BackOut, GoEaseType bounceOutEaseType = GoEaseType.QuadOut, GoEaseType bounceInEaseType = GoEaseType.QuadIn)
    {
        GoTween goTween;
		GoTweenCollectionConfig collectionConfig = new GoTweenCollectionConfig();
		// Updating independently of the time scale keeps the bounce running while the game's time
		// scale is slowed or set to zero.
		collectionConfig.setUpdateType( GoUpdateType.TimeScaleIndependentUpdate );
		GoTweenChain chain = new GoTweenChain( collectionConfig );

		chain.autoRemoveOnComplete = true;
		goTween = new GoTween(transform, moveDuration, new GoTweenConfig().localPosition(targetPosition + bounceOffset)); 
		goTween.easeType = moveEaseType;
		chain.append( goTween );
        
     goTween = new GoTween(transform, bounceDuration/2.0f, new GoTweenConfig().localPosition(targetPosition -  bounceOffset * 2)); 
		goTween.easeType = bounceOutEaseType;
		chain.append( goTween );

		goTween = new GoTween(transform, bounceDuration/2.0f, new GoTweenConfig().localPosition(targetPosition)); 
		goTween.easeType = bounceInEaseType;
		chain.append( goTween );

		chain.play();

		return chain;

    }   

    public static AbstractGoTween JiggleTransform(Transform transform, Vector3 targetPosition, Vector3 jiggleOffset, float jiggleDuration, GoEaseType jiggleEaseType = GoEaseType.Linear,  float delay = 0) 
    {
        GoTween goTween;
        GoTweenChain chain = new GoTweenChain();
        chain.autoRemoveOnComplete = true;
        chain.prependDelay(delay);
        // The first leg is measured from the position at the time of the call, not from where it
        // is when the delay ends, while the later legs are measured from targetPosition.
        goTween = new GoTween(transform, jiggleDuration, new GoTweenConfig().localPosition(transform.localPosition + jiggleOffset)); 
        goTween.easeType = jiggleEaseType;
        chain.append( goTween );
        
        goTween = new GoTween(transform, jiggleDuration/2.0f, new GoTweenConfig().localPosition(targetPosition - jiggleOffset/4f)); 
        goTween.easeType = jiggleEaseType;
        chain.append( goTween );

        // Leg durations shrink to 1/2, 1/3 and 1/4 of jiggleDuration and offsets to a quarter and
        // then a tenth. With 1.2 seconds the legs run 1.2, 0.6, 0.4 and 0.3, for 2.5 seconds after
        // the delay.
        goTween = new GoTween(transform, jiggleDuration/3, new GoTweenConfig().localPosition(targetPosition + jiggleOffset/10f)); 
        goTween.easeType = jiggleEaseType;
        chain.append( goTween );

        goTween = new GoTween(transform, jiggleDuration/4, new GoTweenConfig().localPosition(targetPosition)); 
        goTween.easeType = jiggleEaseType;
        chain.append( goTween );


        chain.play();

        return chain;

    }
}
