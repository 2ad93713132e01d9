/*
 * Coroutine helpers and direct setters for a sprite's alpha. Fade steps a 0-255 alpha in fixed
 * increments with waits, AlphaTweenTo lerps the colour alpha per frame, and
 * ShaderBasedAlphaTweenTo lerps a material's _Alpha float; the text methods also update a
 * tk2dTextMesh on a child named shadow. The IEnumerator methods do nothing until run as
 * coroutines.
 */
using UnityEngine;
using System.Collections;

public static class UnitySpriteUtils
{
    #region Methods
    public static IEnumerator Fade(this SpriteRenderer sprite,
        float targetAlpha,
        float fadeTime,
        float fadeIntervals = 5f,
        System.Action callback = null)
    {
        Color origColor = sprite.color;

        yield return null;
        if (fadeTime > 0f)
        {
            // Moves the current alpha onto the 0-255 scale targetAlpha uses; the cast truncates,
            // e.g. 0.5 becomes 127.
            int alpha = (int)(origColor.a * 255f);
            if (alpha < targetAlpha)
            {
                while (alpha <= targetAlpha)
                {
                    sprite.color = new Color(origColor.r, origColor.g, origColor.b, (float)Mathf.Min(alpha, 255) / 255f);

                    if (Time.timeScale > 0)
                    {
                        // The wait is scaled by Time.timeScale, and at timeScale 0 nothing is
                        // yielded, so the loop finishes within one frame.
                        yield return new WaitForSeconds((fadeTime / fadeIntervals) * Time.timeScale);
                    }
                    // Step is 255 over fadeIntervals, truncated: the default 5 gives 51, so fading
                    // 0 to 255 sets 0, 51, 102, 153, 204 and 255.
                    alpha += (int)(255 / fadeIntervals);
                }

            }
            else if (alpha > targetAlpha)
            {
                while (alpha >= targetAlpha)
                {
                    // Max keeps the last step from going below targetAlpha.
                    sprite.color = new Color(origColor.r, origColor.g, origColor.b, (float)Mathf.Max(alpha, targetAlpha) / 255f);
                    if (Time.timeScale > 0)
                    {
                        yield return new WaitForSeconds((fadeTime / fadeIntervals) * Time.timeScale);
                    }
                    alpha -= (int)(255 / fadeIntervals);
                }

            }

        }
        // Every path ends here at exactly targetAlpha, including a fadeTime of zero or less.
        sprite.color = new Color(origColor.r, origColor.g, origColor.b, targetAlpha / 255f);

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Takes alpha on the 0-1 scale, unlike Fade's 0-255 targetAlpha.
    /// </summary>
    public static void AlphaTo(SpriteRenderer target, float targetAlpha)
    {
        target.color = new Color(target.color.r, target.color.g, target.color.b, targetAlpha);
    }

    public static IEnumerator AlphaTweenTo(SpriteRenderer target, float alpha, float duration)
    {
        float timer = 0;
        // Start alpha is read before the first yield.
        float startAlpha = target.color.a;

        yield return null;
        // Stops early if the renderer is destroyed, using Unity's overloaded null check.
        while (timer < duration && target != null)
        {
            target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(startAlpha, alpha, timer / duration));
            timer += TimeManager.GetInstance().DeltaTime;

            yield return null;
        }

        if (target != null)
        {
            target.color = new Color(target.color.r, target.color.g, target.color.b, alpha);
        }

    }

    public static IEnumerator ShaderBasedAlphaTweenTo(SpriteRenderer coopBlackText, float alpha, float duration)
    {
        float timer       = 0;
        // The material's _Alpha start value is also used as the start for the shadow's colour
        // alpha.
        float startAlpha  = coopBlackText.gameObject.GetComponent<Renderer>().material.GetFloat("_Alpha");
        
        GameObject shadow = GameObjectUtils.GetChildGameObjectByName(coopBlackText.gameObject, "shadow");
        tk2dTextMesh shadowMesh = null;

        if (shadow != null)
        {
            shadowMesh = shadow.GetComponent<tk2dTextMesh>();
        }

        while (timer < duration)
        {
            coopBlackText.gameObject.GetComponent<Renderer>().material.SetFloat("_Alpha", Mathf.Lerp(startAlpha, alpha, (timer / duration)));

            if (shadowMesh != null)
            {
                shadowMesh.color = new Color(shadowMesh.color.r, shadowMesh.color.g, shadowMesh.color.b, Mathf.Lerp(startAlpha, alpha, (timer / duration)));
                shadowMesh.Commit();
            }
            timer += Time.deltaTime;

            // Advances once per frame, after rendering.
            yield return new WaitForEndOfFrame();
        }

        coopBlackText.gameObject.GetComponent<Renderer>().material.SetFloat("_Alpha", alpha);

    }

    /// <summary>
    /// Sets the shadow and sprite alpha together, skipping the shadow when the child or its
    /// tk2dTextMesh is absent.
    /// </summary>
    public static void SetTextAlpha(SpriteRenderer text, float alpha)
    {
        GameObject shadow = GameObjectUtils.GetChildGameObjectByName(text.gameObject, "shadow");
        tk2dTextMesh shadowMesh = null;

        if (shadow != null)
        {
            shadowMesh = shadow.GetComponent<tk2dTextMesh>();
        }
        
        if (shadowMesh != null)
        {
            shadowMesh.color = new Color(shadowMesh.color.r, shadowMesh.color.g, shadowMesh.color.b, alpha);
            shadowMesh.Commit();
        }

        text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
    }

    #endregion
}
