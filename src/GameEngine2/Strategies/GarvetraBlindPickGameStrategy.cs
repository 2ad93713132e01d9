/*
 * Drives a blind-pick screen: Init wires every pick object's button to Pick, Show reactivates and
 * enables them, and WaitForPick yields each frame until a pick is made. Pick reads the already
 * chosen value from the blind-pick model. It plays a selected animation on the pressed object,
 * shows the other values on the rest, and disables their buttons. hasPicked is the shared flag:
 * Show clears it and Pick sets it, so Show must run before waiting on a new pick.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameEngine2.Strategies
{
	class GarvetraBlindPickGameStrategy : ASinglePickGameStrategy
	{
	    protected bool hasPicked = false;
		
		public GarvetraBlindPickGameStrategy()
		{
		}

		public override void Init()
		{
			for (int index = 0; index < PickObjects.Count; index++)
			{
				PickObjects[index].GetComponentInChildren<ScalingButton>(true).ButtonPressedEvent += Pick;
			}
		}

        protected void Pick(BaseButton button)
        {
            var model = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ModelStrategies.GarvetraBlindPickModelStrategy>(string.Empty, string.Empty, true);
            // Without the model nothing animates and hasPicked stays false, so WaitForPick keeps
            // waiting.
            if (model == null)
                return;

            int pickValue = model.PickedValue;
            List<int> values = model.AllPickValues.ToList();

            // Only one occurrence of the picked value is removed, so any duplicates can still
            // appear on unpicked objects.
            values.Remove(pickValue);
            System.Random rand = new System.Random();
            // The comparer returns -1 or 0 at random, so the order of values shown on unpicked
            // objects can differ between picks.
            values.Sort((x, y) => rand.Next(-1, 1));

            foreach (GameObject pickObj in PickObjects)
            {
                // Do animation stuff
                Animator animator = pickObj.GetComponentInChildren<Animator>();
                // Objects lacking an Animator or a BaseButton are skipped: their buttons stay
                // enabled and they use up no value.
                if (animator == null)
                    continue;
                BaseButton contextButton = pickObj.GetComponentInChildren<BaseButton>();
                if (contextButton == null)
                    continue;
				
		        contextButton.SetButtonEnabled(false);
				
                if (contextButton == button)
                {
                    animator.Play("Selected_" + pickValue);
                }
                else
                {
                    animator.Play("NotSelected_" + values.FirstOrDefault());
                    // Each unpicked object takes the next value, so the list is consumed in object
                    // order.
                    values.RemoveAt(0);
                }
            }

		    hasPicked = true;
        }

		public override void Show()
		{
		    hasPicked = false;
            foreach (GameObject pickObj in PickObjects)
            {
                pickObj.SetActive(true);
                BaseButton button = pickObj.GetComponentInChildren<BaseButton>(true);
                if (button != null) button.SetButtonEnabled(true);
            }
		}

        public override void Hide()
		{
			foreach (GameObject pickObj in PickObjects)
			{
				pickObj.SetActive(false);
			}
		}

	    public override IEnumerator WaitForPick()
	    {
	        while (!hasPicked)
	        {
	            yield return null;
	        }
	    }
	}



}
