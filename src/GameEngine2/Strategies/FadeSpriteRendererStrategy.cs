/*
 * Fades the alpha of a SpriteRenderer. FadeEvent parses from, to and duration out of its string
 * parameters and sets the alpha of FadeObject's renderer to from at once. It then waits on
 * AlphaTweenTo, which interpolates toward the target once per frame and finally writes the exact
 * target value.
 */
using System.Collections;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class FadeSpriteRendererStrategy : AFadeSpriteRendererStrategy
    {
        #region implemented abstract members of AFadeSpriteRendererStrategy
        public FadeSpriteRendererStrategy() : base()
        {
        }
        
        public override IEnumerator FadeEvent(string[] parameters)
        {
            // Missing parameters keep these defaults, so an empty array fades from 0 to 1 with
            // zero duration. With zero duration the tween loop is skipped and the alpha jumps to
            // the target after one frame.
            float from = 0.0f;
            float to = 1.0f;
            float duration = 0.0f;
            
            if ( parameters.Length > 0 )
            {
                // Invariant culture makes "0.5" parse the same way whatever the device locale is.
                from = float.Parse( parameters[0], System.Globalization.CultureInfo.InvariantCulture );
            }
            
            if ( parameters.Length > 1 )
            {
                to = float.Parse( parameters[1], System.Globalization.CultureInfo.InvariantCulture );
            }
            
            if ( parameters.Length > 2 )
            {
                duration = float.Parse( parameters[2], System.Globalization.CultureInfo.InvariantCulture );
            }

            SpriteRenderer sprite = FadeObject.GetComponent<SpriteRenderer>();
            sprite.color = new Color( sprite.color.r, sprite.color.g, sprite.color.b, from );
            yield return StartCoroutine( AlphaTweenTo( sprite, to, duration ) );
        }
        #endregion
        
        public static IEnumerator AlphaTweenTo( SpriteRenderer target, float alpha, float duration ) 
        {
            float timer = 0;
            float startAlpha = target.color.a;

            //wait a frame to let startAlpha initialize properly
            yield return null;

            // Progress is timer / duration. For example, with duration 2 and timer 1 the alpha
            // sits halfway between startAlpha and the target. The loop also ends early if the
            // renderer is destroyed, because Unity then compares the object equal to null.
            while( timer < duration && target != null )
            {
                target.color = new Color( target.color.r, target.color.g, target.color.b, Mathf.Lerp( startAlpha, alpha, timer / duration ) );
                timer += Time.deltaTime;
                yield return null;
            }

            if ( target != null )
            {
                // The loop exits before timer / duration reaches 1, so this line sets the exact
                // target alpha.
                target.color = new Color( target.color.r, target.color.g, target.color.b, alpha );
            }
        }
    }
}
