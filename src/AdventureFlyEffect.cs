/*
 * Celebration effect that flies chips out of their stacks. WaitToFlyoff waits half a second and
 * gives every chip in each stack a ChipStackFly with a staggered delay. It then fades and removes
 * the alpha sprite and this object once the slowest stack has had time to finish. EndEffect
 * refreshes the chip display and removes the object shortly after.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class AdventureFlyEffect : CelebrationEffect
{
    public const float FLYINTERVAL = .25f;

    public static AdventureFlyEffect CreateFlyEffect(GameObject parent)
    {
        return parent.AddComponent<AdventureFlyEffect>();
    }

    public IEnumerator WaitToFlyoff(List<GameObject> chipStacks, tk2dSprite alpha = null)
    {
        // A null list does nothing, and this object is then left in place.
        if (chipStacks != null)
        {
            yield return new WaitForSeconds(.5f);

            float totalWorstStackFlyTime = 0f;

            foreach (GameObject stack in chipStacks)
            {
                int i = 0;
                int totalStackCount = stack.transform.childCount;
                float randomStartBase = UnityEngine.Random.Range(0, FLYINTERVAL);
                // Moving each child to this object's parent takes it out of the stack, which ends
                // this loop. It also keeps the chips alive when this object is destroyed.
                while (stack.transform.childCount > 0)
                {
                    Transform child = stack.transform.GetChild(0);
                    ChipStackFly flyScript = child.gameObject.AddComponent<ChipStackFly>();
                    child.parent = this.transform.parent;
                    // Example: a base of 0.1 with four chips gives delays 0.1, 0.35, 0.6 and 0.85,
                    // and this stack counts as 0.1 + 4 × 0.25 = 1.1 seconds below.
                    flyScript.delay = randomStartBase + i * FLYINTERVAL;
                    i++;
                }

                if (totalWorstStackFlyTime < randomStartBase + totalStackCount * FLYINTERVAL)
                {
                    totalWorstStackFlyTime = randomStartBase + totalStackCount * FLYINTERVAL;
                }
            }

            if (alpha != null)
            {
                
                StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(alpha, 0f, totalWorstStackFlyTime));
            }

            if (alpha != null)
                UnityEngine.Object.Destroy(alpha.gameObject, totalWorstStackFlyTime + .15f);

            // The extra 0.15 seconds lets the fade end before the objects go.
            UnityEngine.Object.Destroy(this.gameObject, totalWorstStackFlyTime + .15f);
        }
    }

    public override IEnumerator EndEffect()
    {
        EventManager.OnUpdateChipDisplay(true, true);
        yield return null;

        UnityEngine.Object.Destroy(this.gameObject, .15f);
    }
}
