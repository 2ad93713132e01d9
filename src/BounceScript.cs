/*
 * Makes an object pop: an accepted bounce moves it to another layer, shifts it by an offset,
 * scales it up and back over 0.2 s each, holds for shownTime, then shifts it back. activeBounces
 * counts bounces in progress, so the saved layer is restored only when the last one ends, or in
 * OnDisable if the coroutines were cut off.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable

public class BounceScript : MonoBehaviour
{
    public void Bounce(int newLayer, float scale, Vector3 offset, float shownTime)
    {
        StartCoroutine(CoBounce(newLayer, scale, offset, shownTime));
    }

    private IEnumerator CoBounce(int newLayer, float scale, Vector3 offset, float shownTime)
    {
        // Bounces less than 0.5 s after the last accepted one are skipped; e.g. last at 3.0 s, a
        // call at 3.3 s only resets the scale.
        if (Time.time - lastTime > 0.5)
        {
            if (originalScale == Vector3.zero)
            {
                originalScale = transform.localScale;
            }
            // Only the first of overlapping bounces records the layer, since later ones would
            // record newLayer.
            if (activeBounces == 0)
            {
                defaultLayer = gameObject.layer;
            }
            activeBounces++;
            CameraUtils.SetLayerRecursively(gameObject, newLayer);
            transform.Translate(offset);
            lastTime = Time.time;
            var scaleTween = transform.scaleTo(0.2f, originalScale * scale);
            scaleTween.easeType = GoEaseType.Linear;
            yield return new WaitForSeconds(0.2f);
            var scale1 = transform.scaleTo(0.2f, originalScale);
            scale1.easeType = GoEaseType.Linear;
            yield return new WaitForSeconds(shownTime + 0.2f);
            activeBounces--;
            if (activeBounces == 0)
            {
                CameraUtils.SetLayerRecursively(gameObject, defaultLayer);
            }
            transform.Translate(-offset);
        }
        transform.localScale = originalScale;
    }

    void OnDisable()
    {
        // Disabling stops the bounces before they restore the layer, so it is restored here.
        if (activeBounces > 0)
        {
            activeBounces = 0;
            CameraUtils.SetLayerRecursively(gameObject, defaultLayer);
        }
    }


    float lastTime;
    int defaultLayer;
    int activeBounces;
    Vector3 originalScale = Vector3.zero;
}
