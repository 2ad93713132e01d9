/*
 * On Start, waits Delay seconds, tweens the attached tk2dBaseSprite's alpha to 0 over TimeToFade
 * seconds and, if DestroyWhenFinished is set, destroys the object 0.05 s later; without a sprite
 * it does nothing.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable

public class AutoFadeOut : MonoBehaviour
{
    protected IEnumerator coFadeOut()
    {
        tk2dBaseSprite alpha = gameObject.GetComponent<tk2dBaseSprite>();
        if(alpha == null)
        {
            yield break;
        }
        yield return new WaitForSeconds(Delay);
        yield return StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(alpha, 0f, TimeToFade));
        if (DestroyWhenFinished == true)
        {
            Destroy(gameObject, 0.05f);
        }
    }



    public bool DestroyWhenFinished;
    public float TimeToFade = 1f;
    public float Delay = 1f;

    void Start()
    {
        StartCoroutine(coFadeOut());
    }
}
