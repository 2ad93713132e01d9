/*
 * Ends a chip purchase effect. After a frame and a 0.5 s pause it can send ChipStack's children
 * flying; after another 1.2 s it destroys itself, stops looping sound effects and invokes the
 * optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

#pragma warning disable

public class ChipPurchaseEffectControllerScript : MonoBehaviour
{
    public IEnumerator FlyChipsOff(bool sendChipsToHUD, Action flyChipsOffComplete = null)
    {
		yield return null;
		if (ChipStack != null)
		{
			yield return new WaitForSeconds(FLYOFF_PAUSE_DELAY);
			if (sendChipsToHUD)
			{
                int i = 0;
				// Child 0 is taken on each pass because reparenting removes it from ChipStack, so
				// the loop ends once every child is moved.
				while(ChipStack.transform.childCount > 0)
                {
					ChipStackFly flyScript;
					flyScript = ChipStack.transform.GetChild(0).gameObject.AddComponent<ChipStackFly>();
					ChipStack.transform.GetChild(0).parent = transform.parent;
                    // Delays fall by 0.3 s per chip: 0.9, 0.6, 0.3 and 0 for the first four.
                    flyScript.delay = FLYOFF_CHIP_DELAY_BASE - i * FLYOFF_CHIP_DELAY_FACTOR;
                    i++;
                }
			}
		}
		yield return new WaitForSeconds(1.2f);
		Destroy(gameObject);
        SoundManager.GetInstance().StopAllLoopingSoundEffects();
        flyChipsOffComplete?.Invoke();
    }
	
    public GameObject ChipStack;

    // local constants
    const float FLYOFF_PAUSE_DELAY = 0.5f;
    const float FLYOFF_CHIP_DELAY_BASE = 0.9f;
    const float FLYOFF_CHIP_DELAY_FACTOR = 0.3f;
}
