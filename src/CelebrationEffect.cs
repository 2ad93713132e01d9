/*
 * Base for celebration effects; the default EndEffect only waits one frame.
 */
using System.Collections;
using UnityEngine;

#pragma warning disable

public class CelebrationEffect : MonoBehaviour
{
    public virtual IEnumerator EndEffect()
    {
        yield return null;
    }
}
