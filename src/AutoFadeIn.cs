/*
 * On Start, waits Delay seconds, then tweens the attached tk2dBaseSprite's alpha to 1 over
 * TimeToFade seconds; without such a sprite it does nothing.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable

public class AutoFadeIn : MonoBehaviour
{
    protected IEnumerator coFadeIn()
    {
        tk2dBaseSprite alpha = gameObject.GetComponent<tk2dBaseSprite>();
        if(alpha == null)
        {
            yield break;
        }
        yield return new WaitForSeconds(Delay);
        yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(alpha, 1f, TimeToFade));
    }



    public float Delay;
    public float TimeToFade = 1f;

    void Start()
    {
        StartCoroutine(coFadeIn());
    }
}
