/*
 * Shows a chip reward and then sends it off. Each object in ChipStack gets a ChipStackFly carrying
 * a share of Amount and a start delay staggered by ChipFlyInterval, the reward text fades out, and
 * the controller destroys itself. Set the amount before StartFlyOff, since the split reads Amount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable

public class ChipFlyOffController : MonoBehaviour
{
    private void Start()
    {
    }
    public void SetChipAmount(int amount) {
        Amount = amount;
        tk2dTextMeshUtils.SetText(RewardText, Amount.ToString() + " Chips");
    }

    public void StartFlyOff() {
        StartCoroutine(coStartFlyOff());
    }

    public IEnumerator coStartFlyOff() {
        if(ChipStack != null) {
            int index = 0;
            int remainder = Amount;
            foreach (GameObject chipTransform in ChipStack) {
                Transform child = chipTransform.transform;
                ChipStackFly flyScript;
                flyScript = child.gameObject.AddComponent<ChipStackFly>();
                flyScript.delay = index * ChipFlyInterval;
                index++;
                // Splits evenly and gives the leftover to the last chip: 100 over 3 chips gives
                // 33, 33 and 33 + 1 = 34.
                int updateAmount = Amount / ChipStack.Count;
                remainder -= updateAmount;
                if(index == ChipStack.Count) {
                    updateAmount += remainder;
                }
                flyScript.Amount = updateAmount;
            }
            tk2dSpriteUtils.AlphaTweenTo(RewardText, 0f, (3 * ChipFlyInterval + 0.3f) * 1.35f, 0f);
            // The wait is three intervals plus 0.3 s whatever the stack size, which is 0.75 s with
            // the default interval.
            yield return new WaitForSeconds((3 * ChipFlyInterval + 0.3f));
        }
        Destroy(gameObject, 0.25f);
    }


    public int Amount;
    public List<GameObject> ChipStack = new List<GameObject>();
    public float ChipFlyInterval = 0.15f;

    public tk2dTextMesh RewardText;
}
