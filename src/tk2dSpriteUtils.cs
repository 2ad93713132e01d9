using UnityEngine;
using System.Collections;
using System.Diagnostics;

/// <summary>
/// Utility methods for tk2dSprite.
/// </summary>
public class tk2dSpriteUtils {

    /// <summary>
    /// Static Coroutine that fades a sprite's alpha over a specified amount of time.
    /// </summary>
    /// <param name="sprite">The sprite you wish to fade.</param>
    /// <param name="targetAlpha">The alpha value you wish the sprite to end up at</param>
    /// <param name="fadeTime">The amount of time you would like the fade to take.</param>
    /// <param name="fadeIntervals">The number of discreet intervals you would like your fade to happen in. Default value is 5.</param>
    /// <param name="callback">If you want to do something at the end of the fade, set this everything runs inside here if you need it.</param>
    /// <returns></returns>
    public static IEnumerator Fade(tk2dSprite sprite, float targetAlpha, float fadeTime, float fadeIntervals = 5f, System.Action callback = null) {
        // The colour is captured before the one-frame wait, so RGB and the starting alpha come
        // from the moment of the call, and every step reuses that RGB.
        Color origColor = sprite.color;

        // Need to wait a frame to make sure the call to this method isn't setting the alpha
        yield return null;

        // Do the fade blend
        if (fadeTime > 0) {
            // Alpha is stepped as an integer from 0 to 255. For example, an alpha of 0.5 becomes
            // (int)127.5 = 127.
            int alpha = (int)(origColor.a * 255);
            if (alpha < targetAlpha * 255f) {
                while (alpha <= targetAlpha * 255f) {
                    // Mathf.Min keeps the upward steps from going past 255.
                    sprite.color = new Color(origColor.r, origColor.g, origColor.b, Mathf.Min(alpha, 255) / 255f);
                    if (Time.timeScale > 0) {
                        // WaitForSeconds counts scaled time, and the wait is also multiplied by
                        // timeScale. With fadeTime 1, 5 intervals and timeScale 0.5, each step
                        // waits 0.2 * 0.5 = 0.1 scaled seconds. At timeScale 0 there is no wait,
                        // so the whole loop runs within one frame.
                        yield return new WaitForSeconds((fadeTime / fadeIntervals) * Time.timeScale);
                    }
                    // The step size is truncated. With 5 intervals it is (int)(255 / 5) = 51,
                    // giving 0, 51, 102 and so on.
                    alpha += (int)(255f / fadeIntervals);
                }
            } else if(alpha > targetAlpha * 255f) {
                while (alpha >= targetAlpha * 255f) {
                    // Mathf.Max clamps the last downward step so the alpha never drops below
                    // targetAlpha.
                    sprite.color = new Color(origColor.r, origColor.g, origColor.b, Mathf.Max(alpha, targetAlpha * 255f) / 255f);
                    if (Time.timeScale > 0) {
                        yield return new WaitForSeconds((fadeTime / fadeIntervals) * Time.timeScale);
                    }
                    alpha -= (int)(255f / fadeIntervals);
                }
            }
        }

        // Make sure we ended up at the desired blend value
        sprite.color = new Color(origColor.r, origColor.g, origColor.b, targetAlpha);

        // The callback runs only after the final colour is set, and it also runs when fadeTime is
        // zero or negative.
        if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Instantaneously set a speicified alpha value without any lerping or tweening.
    /// </summary>
    /// <param name="target">Sprite you are affecting.</param>
    /// <param name="targetAlpha">Targeted alpha value (0 - 1)</param>
    public static void AlphaTo(tk2dBaseSprite target, float targetAlpha) {
        // The alpha is on a 0–1 scale, and RGB keeps its current values.
        target.color = new Color(target.color.r, target.color.g, target.color.b, targetAlpha);
    }

    public static void AlphaTo(tk2dTextMesh target, float alpha)
    {
        // The drop shadow is an optional child named "shadow" or "NP-shadow". The label and its
        // shadow are given the same alpha.
        GameObject shadow = tk2dSpriteUtils.GetChildGameObjectByName(target.gameObject, "shadow");
        tk2dTextMesh shadowMesh = null;
        if (shadow != null)
        {
            // A child found under that name is expected to carry a tk2dTextMesh.
            shadowMesh = shadow.GetComponent<tk2dTextMesh>();
            shadowMesh.color = new Color(shadowMesh.color.r, shadowMesh.color.g, shadowMesh.color.b, alpha);
            // tk2d text changes take effect only after Commit rebuilds the mesh.
            shadowMesh.Commit();
        }

        target.color = new Color(target.color.r, target.color.g, target.color.b, alpha);
        target.Commit();
    }

    /// <summary>
    /// Tween the alpha value of a sprite to a targeted value over a duration time.
    /// </summary>
    /// <param name="target">Sprite you are affecting.</param>
    /// <param name="targetAlpha">Targeted alpha value (0 - 1)</param>
    /// <param name="duration">The amount of time to lerp to the desired alpha.</param>
    /// <returns></returns>
    public static IEnumerator AlphaTweenTo(tk2dBaseSprite target, float alpha, float duration)
    {
        float timer = 0;
        // The start alpha is read before the wait frame.
        float startAlpha = target.color.a;

        yield return null;

        // Unity reports a destroyed object as null, so the tween stops if the sprite is destroyed
        // partway through.
        while (timer < duration && target != null)
        {
            target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(startAlpha, alpha, (timer / duration)));
            // Time.deltaTime is scaled, so while timeScale is 0 the timer does not advance and the
            // tween does not finish.
            timer += Time.deltaTime;
            yield return null;
        }

        if (target != null)
        {
            target.color = new Color(target.color.r, target.color.g, target.color.b, alpha);
        }
    }

    /// <summary>
    /// Tween the alpha value of a text object to a targeted value over a duration time.
    /// </summary>
    /// <param name="target">Sprite you are affecting.</param>
    /// <param name="targetAlpha">Targeted alpha value (0 - 1)</param>
    /// <param name="duration">The amount of time to lerp to the desired alpha.</param>
    /// <returns></returns>
    public static IEnumerator AlphaTweenTo(tk2dTextMesh target, float alpha, float duration, float delay = 0)
    {
        // The delay counts scaled time.
        yield return new WaitForSeconds(delay);

        float timer = 0;
        float startAlpha = target.color.a;

        GameObject shadow = tk2dSpriteUtils.GetChildGameObjectByName(target.gameObject, "shadow");
        tk2dTextMesh shadowMesh = null;
        if (shadow != null)
        {
            shadowMesh = shadow.GetComponent<tk2dTextMesh>();
        }

        // A duration of zero or less skips the loop and sets the final alpha straight away.
        while(timer < duration) {
            target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(startAlpha, alpha, (timer / duration)));
            target.Commit();

            if (shadowMesh != null)
            {
                // The shadow is lerped from the label's start alpha, not its own, so the shadow
                // ends up tracking the label's alpha.
                shadowMesh.color = new Color(shadowMesh.color.r, shadowMesh.color.g, shadowMesh.color.b, Mathf.Lerp(startAlpha, alpha, (timer / duration)));
                shadowMesh.Commit();
            }

            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        
        target.color = new Color(target.color.r, target.color.g, target.color.b, alpha);
        target.Commit();

        if (shadowMesh != null)
        {
            shadowMesh.color = new Color(shadowMesh.color.r, shadowMesh.color.g, shadowMesh.color.b, alpha);
            shadowMesh.Commit();
        }
    }

    /// <summary>
    /// Tween the alpha value of a text object to a targeted value over a duration time, timeScale independent.
    /// </summary>
    /// <param name="target">Sprite you are affecting.</param>
    /// <param name="targetAlpha">Targeted alpha value (0 - 1)</param>
    /// <param name="duration">Time independent, The amount of time to lerp to the desired alpha.</param>
    /// <returns></returns>
    public static IEnumerator AlphaTweenToTimeIndependent(tk2dTextMesh target, float alpha, float duration, float delay = 0)
    {
        // Both the delay and the tween use unscaled time, so they still progress while the game is
        // paused or slowed.
        float waitTime = Time.unscaledTime;
        while (Time.unscaledTime - waitTime < delay)
        {
            yield return null;
        }

        float timer = 0;
        float startAlpha = target.color.a;

        GameObject shadow = tk2dSpriteUtils.GetChildGameObjectByName(target.gameObject, "shadow");
        tk2dTextMesh shadowMesh = null;
        if (shadow != null)
        {
            shadowMesh = shadow.GetComponent<tk2dTextMesh>();
        }

        // The clock restarts here so the delay is not counted as part of the tween.
        waitTime = Time.unscaledTime;
        while (timer < duration)
        {
            target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(startAlpha, alpha, (timer / duration)));
            target.Commit();

            if (shadowMesh != null)
            {
                shadowMesh.color = new Color(shadowMesh.color.r, shadowMesh.color.g, shadowMesh.color.b, Mathf.Lerp(startAlpha, alpha, (timer / duration)));
                shadowMesh.Commit();
            }

            // The timer is recomputed from elapsed real time instead of accumulated, so uneven
            // frame times cause no drift.
            timer = Time.unscaledTime - waitTime;
            yield return new WaitForEndOfFrame();
        }

        target.color = new Color(target.color.r, target.color.g, target.color.b, alpha);
        target.Commit();

        if (shadowMesh != null)
        {
            shadowMesh.color = new Color(shadowMesh.color.r, shadowMesh.color.g, shadowMesh.color.b, alpha);
            shadowMesh.Commit();
        }
    }

    /// <summary>
    /// Tween the alpha value of a text object to a targeted value over a duration time, timeScale independent.
    /// </summary>
    /// <param name="target">Sprite you are affecting.</param>
    /// <param name="targetAlpha">Targeted alpha value (0 - 1)</param>
    /// <param name="duration">Time independent, The amount of time to lerp to the desired alpha.</param>
    /// <returns></returns>
    public static IEnumerator AlphaTweenToTimeIndependent(tk2dBaseSprite target, float alpha, float duration, float delay = 0)
    {
        float waitTime = Time.unscaledTime;
        while (Time.unscaledTime - waitTime < delay)
        {
            yield return null;
        }

        float timer = 0;
        float startAlpha = target.color.a;

        waitTime = Time.unscaledTime;
        while (timer < duration)
        {
            target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(startAlpha, alpha, (timer / duration)));

            timer = Time.unscaledTime - waitTime;
            yield return new WaitForEndOfFrame();
        }
        target.color = new Color(target.color.r, target.color.g, target.color.b, alpha);
    }

    /// <summary>
    /// Tween the alpha value of a text object to a targeted value over a duration time using a shader.
    /// </summary>
    /// <param name="target">Sprite you are affecting.</param>
    /// <param name="targetAlpha">Targeted alpha value (0 - 1)</param>
    /// <param name="duration">The amount of time to lerp to the desired alpha.</param>
    /// <returns></returns>
    public static IEnumerator ShaderBasedAlphaTweenTo(tk2dTextMesh coopBlackText, float alpha, float duration)
    {
        float timer = 0;
        // The label's alpha comes from the material's "_Alpha" float. Renderer.material returns a
        // material instance owned by this renderer.
        float startAlpha = coopBlackText.gameObject.GetComponent<Renderer>().material.GetFloat("_Alpha");

        GameObject coopBlackShadow = tk2dSpriteUtils.GetChildGameObjectByName(coopBlackText.gameObject, "shadow");
        tk2dTextMesh coopBlackShadowText = null;
        if (coopBlackShadow != null)
        {
            coopBlackShadowText = coopBlackShadow.GetComponent<tk2dTextMesh>();
        }

        while (timer < duration)
        {
            coopBlackText.gameObject.GetComponent<Renderer>().material.SetFloat("_Alpha", Mathf.Lerp(startAlpha, alpha, (timer / duration)));

            if (coopBlackShadowText != null)
            {
                // The shadow uses vertex colour, unlike the label, but it is lerped from the
                // label's shader start value.
                coopBlackShadowText.color = new Color(coopBlackShadowText.color.r, coopBlackShadowText.color.g, coopBlackShadowText.color.b, Mathf.Lerp(startAlpha, alpha, (timer / duration)));
                coopBlackShadowText.Commit();
            }

            timer += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        coopBlackText.gameObject.GetComponent<Renderer>().material.SetFloat("_Alpha", alpha);
    }

    /// <summary>
    /// A missing shadow child, or a shadow child without a tk2dTextMesh, is skipped.
    /// </summary>
    public static void SetTextAlpha(tk2dTextMesh text, float alpha) {
        GameObject shadow = tk2dSpriteUtils.GetChildGameObjectByName(text.gameObject, "shadow");
        tk2dTextMesh shadowMesh = null;
        if (shadow != null) {
            shadowMesh = shadow.GetComponent<tk2dTextMesh>();
        }

        if (shadowMesh != null) {
            shadowMesh.color = new Color(shadowMesh.color.r, shadowMesh.color.g, shadowMesh.color.b, alpha);
            shadowMesh.Commit();
        }

        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
        text.Commit();
    }

    /// <summary>
    /// Returns the approximate bounding box of a gameObject, taking into account slicing, and non-real scaling values.
    /// </summary>
    /// <returns>The bounds of the desired gameObject</returns>
    /// <param name="objectToSize">The gameObject you would like to get the bounds of. This gameObject is expected to have a tk2dSprite component on itself or it's children.</param>
    public static Bounds Gettk2dBounds(GameObject objectToSize)
    {
        // GetComponentsInChildren includes the object itself and skips inactive children.
        tk2dBaseSprite[] sprites = objectToSize.GetComponentsInChildren<tk2dBaseSprite>();
        if (sprites.Length == 0) {
            // With no sprites found, a zero-size Bounds at the origin is returned.
            Trace.TraceError("tk2dSpriteUtils::Gettk2dBounds() - Trying to get the bounds of a game object with no tk2dBaseSprite components!");
            return new Bounds();
        }
        float width = 0;
        float height = 0;
        // Each axis takes the largest single sprite rather than a union, and positions are
        // ignored. For example, sprites of 100x20 and 40x60 give 100x60.
        for (int i = 0; i < sprites.Length; i++) {
            if (sprites[i] is tk2dSlicedSprite) {
                // Sliced sprites use their set dimensions instead of mesh bounds.
                Vector2 dimensions = ((tk2dSlicedSprite)sprites[i]).dimensions;
                if (dimensions.x > width)
                    width = dimensions.x;
                if (dimensions.y > height)
                    height = dimensions.y;
            } else {
                Bounds bounds = sprites[i].GetBounds();
                if (bounds.size.x > width)
                    width = bounds.size.x;
                if (bounds.size.y > height)
                    height = bounds.size.y;
            }
        }

        // The result is always centred at the origin, with a fixed depth of 1.
        return new Bounds(Vector3.zero, new Vector3(width, height, 1f));
    }

    public static GameObject GetChildGameObjectByName(GameObject objectToSearch, string childName)
    {
        if (objectToSearch == null)
        {
            Trace.TraceError("Can't get child gameobject, parent object is NULL!");
            return null;
        }
        GameObject child = null;

        // FindChild looks only at direct children, or at a slash-separated path.
        Transform childTransform = objectToSearch.transform.FindChild(childName);
        if (childTransform != null)
            child = childTransform.gameObject;

        if (child == null)
        {
            // A child named with the "NP-" prefix is tried only when the plain name is not found.
            childTransform = objectToSearch.transform.FindChild("NP-" + childName);
            if (childTransform != null)
                child = childTransform.gameObject;
        }

        return child;
    }

}
