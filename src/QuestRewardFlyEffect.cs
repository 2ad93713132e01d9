/*
 * Flies quest reward chips off their stacks as a CelebrationEffect component attached to the
 * reward parent. WaitToFlyoff gives each chip a ChipStackFly with a staggered delay, fades out the
 * alpha sprite, and destroys its own GameObject once the slowest stack should have finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestRewardFlyEffect : CelebrationEffect
{
    public const float FLYINTERVAL = 0.25f;

    public static QuestRewardFlyEffect CreateQuestRewardFlyEffect(GameObject parent)
    {        
        QuestRewardFlyEffect questRewardEffect = parent.AddComponent<QuestRewardFlyEffect>();

        return questRewardEffect;
    }

    public IEnumerator WaitToFlyoff(List<GameObject> chipStacks, tk2dSprite alpha = null)
    {
        if (chipStacks != null)
        {
            yield return new WaitForSeconds(0.5f);

            float totalWorstStackFlyTime = 0;

            //drop stacks into chip flyoff ordered layer
            foreach (var stack in chipStacks)
            {
                var i = 0;
                var totalStackCount = stack.transform.childCount;

                var randomStartBase =  Random.Range(0, FLYINTERVAL);
                // Always takes child 0 and moves it to this object's parent, so childCount drops
                // on each pass and the chips outlive this GameObject. Delays step by FLYINTERVAL
                // from a random base: four chips with a base of 0.1 get delays of 0.1, 0.35, 0.6
                // and 0.85.
                while(stack.transform.childCount > 0)
                {
                    var child = stack.transform.GetChild(0);
                    var flyScript = child.gameObject.AddComponent<ChipStackFly>();
                    child.parent = this.transform.parent;
                    flyScript.delay = randomStartBase + ((i) * FLYINTERVAL);
                    i++;
                }

                // A stack's estimate is its base plus count times FLYINTERVAL, 1.1 in that
                // example. The largest estimate across all stacks sets the fade time and the
                // destroy time.
                if (totalWorstStackFlyTime < randomStartBase + (totalStackCount * FLYINTERVAL))
                    totalWorstStackFlyTime = randomStartBase + (totalStackCount * FLYINTERVAL);
            }

            if (alpha != null)
                StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(alpha, 0, totalWorstStackFlyTime));
           
            if (alpha != null)
                Destroy(alpha.gameObject, totalWorstStackFlyTime + 0.15f );


            Destroy(this.gameObject, totalWorstStackFlyTime + 0.15f);
        } 
    }
        
    public override IEnumerator EndEffect()
    {
      EventManager.OnUpdateChipDisplay(true, true);
      yield return null;
      Destroy(this.gameObject, 0.15f);
    }
}
