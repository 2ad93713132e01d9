/*
 * Shows free-spin banners whose count is a child object chosen by name. HideMessage, which Init
 * runs, turns both banner objects off. For the initial trigger, InitialMessageObject is preferred
 * and MessageObject is the fallback; a retrigger only uses MessageObject. In each case every child
 * of the counts container is deactivated, then the child named FreeSpinValuePrefix plus the count
 * is activated, and the banner itself is shown. The count is read from the triggered FreeSpinState
 * model.
 */
using System.Collections;
using System.Collections.Generic;
using GameEngine2;
using static GameEngine2.GameEvents;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class FreeSpinBannerMessageStrategy : AMessageStrategy
    {
        /// <summary>
        /// Used by retriggers, and by initial triggers when no InitialMessageObject is assigned.
        /// </summary>
        protected GameObject messageObject;
        protected GameObject initialMessageObject;
        /// <summary>
        /// Joined with the spin count to name a child, for example "Value" + 10 gives "Value10".
        /// </summary>
        protected string freeSpinValuePrefix = "Value";
        /// <summary>
        /// Name of the child transform whose children hold one object per possible count.
        /// </summary>
        protected string freeSpinCountsName = "FreeSpinCounts";

        #region Class Methods

        public FreeSpinBannerMessageStrategy()
        {
        }

        /// <summary>
        /// Both banner objects start hidden.
        /// </summary>
        public override IEnumerator Init()
        {
            // Make sure we start out with our message off.
            yield return StartCoroutine(HideMessage());
        }

        /// <summary>
        /// Returns returnedFreeSpins as an int when FreeSpinState is triggered and the model and
        /// value exist. Otherwise it returns -1, which produces the child name "Value-1".
        /// </summary>
        protected int GetInitialTriggerFreeSpinCount()
        {
            if (GE2GameManager.GetInstance().GameModel.ComponentModel.getTriggered("FreeSpinState"))
            {
                GameEngine2.ModelStrategies.FreeSpinStateModelStrategy freeSpinStateModelStrategy =
                    GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GameEngine2.ModelStrategies.FreeSpinStateModelStrategy>(string.Empty, string.Empty, true);
                if (freeSpinStateModelStrategy != null)
                {
                    if (freeSpinStateModelStrategy.returnedFreeSpins != null)
                    {
                        return (int)freeSpinStateModelStrategy.returnedFreeSpins;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Reads the same model field by the same steps as GetInitialTriggerFreeSpinCount.
        /// </summary>
        protected int GetRetriggerFreeSpinCount()
        {
            if (GE2GameManager.GetInstance().GameModel.ComponentModel.getTriggered("FreeSpinState"))
            {
                GameEngine2.ModelStrategies.FreeSpinStateModelStrategy freeSpinStateModelStrategy =
                    GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GameEngine2.ModelStrategies.FreeSpinStateModelStrategy>(string.Empty, string.Empty, true);
                if (freeSpinStateModelStrategy != null)
                {
                    if (freeSpinStateModelStrategy.returnedFreeSpins != null)
                    {
                        return (int)freeSpinStateModelStrategy.returnedFreeSpins;
                    }
                }
            }
            return -1;
        }

        public override GameObject MessageObject
        {
            get { return messageObject; }
            set { messageObject = value; }
        }

        public GameObject InitialMessageObject
        {
            get { return initialMessageObject; }
            set { initialMessageObject = value; }
        }

        public string FreeSpinValuePrefix
        {
            get { return freeSpinValuePrefix; }
            set { freeSpinValuePrefix = value; }
        }

        public string FreeSpinCountsName
        {
            get { return freeSpinCountsName; }
            set { freeSpinCountsName = value; }
        }

        /// <summary>
        /// Either object may be unassigned and is simply skipped, and one frame is yielded.
        /// </summary>
        public override IEnumerator HideMessage()
        {
            if (MessageObject != null)
            {
                MessageObject.SetActive(false);
            }
            if (InitialMessageObject != null)
            {
                InitialMessageObject.SetActive(false);
            }

            yield return null;
        }

        public override IEnumerator ShowMessage()
        {
            if (MessageObject != null)
            {
                MessageObject.SetActive(false);
            }

            yield return null;
        }

        public IEnumerator ShowInitialTriggerMessage()
        {
            // The count is read before the target object is chosen, so both branches show the same
            // value.
            int freeSpinsCount = GetInitialTriggerFreeSpinCount();

            //Ok - This one gets a little complicated as there are still the existing FT banners in the main game that are potentially in use
            //If there is an InitialMessageObject, meaning that we are not in the base game, set the children accordingly.
            if (InitialMessageObject != null)
            {
                Transform countsTransform = InitialMessageObject.transform.FindChild(FreeSpinCountsName);
                if (countsTransform != null)
                {
                    // Every count child is hidden first so that at most one count shows.
                    foreach (Transform childTransform in countsTransform)
                    {
                        childTransform.gameObject.SetActive(false);
                    }

                    // Let's find our count's transform/gameObject to enable.
                    Transform countValueTransform = countsTransform.FindChild(FreeSpinValuePrefix + freeSpinsCount);
                    if (countValueTransform != null)
                    {
                        countValueTransform.gameObject.SetActive(true);
                    }
                }
                // Activated even when the counts container is missing.
                InitialMessageObject.SetActive(true);
            }
            else
            {
                if (MessageObject == null)
                {
                    // Ends without yielding a frame when neither banner object is assigned.
                    yield break;
                }
                Transform countsTransform = MessageObject.transform.FindChild(FreeSpinCountsName);
                if (countsTransform != null)
                {
                    foreach (Transform childTransform in countsTransform)
                    {
                        childTransform.gameObject.SetActive(false);
                    }

                    // Let's find our count's transform/gameObject to enable.
                    Transform countValueTransform = countsTransform.FindChild(FreeSpinValuePrefix + freeSpinsCount);
                    if (countValueTransform != null)
                    {
                        countValueTransform.gameObject.SetActive(true);
                    }
                }
                MessageObject.SetActive(true);
            }

            yield return null;
        }

        public IEnumerator ShowRetriggerMessage()
        {
            // Never touches InitialMessageObject, so a retrigger banner needs MessageObject to be
            // assigned.
            int freeSpinsCount = GetRetriggerFreeSpinCount();

            //If a message object doesn't exist, then just skip it and don't worry about FT banners.
            if (MessageObject == null)
            {
                yield break;
            }
            Transform countsTransform = MessageObject.transform.FindChild(FreeSpinCountsName);
            if (countsTransform != null)
            {
                foreach (Transform childTransform in countsTransform)
                {
                    childTransform.gameObject.SetActive(false);
                }

                // Let's find our count's transform/gameObject to enable.
                Transform countValueTransform = countsTransform.FindChild(FreeSpinValuePrefix + freeSpinsCount);
                if (countValueTransform != null)
                {
                    countValueTransform.gameObject.SetActive(true);
                }
            }
            MessageObject.SetActive(true);

            yield return null;
        }

        #endregion

        /// <summary>
        /// This class never assigns TextMesh, because its banners show counts by toggling child
        /// objects.
        /// </summary>
        public override void SetTextMesh()
        {
            //Do nothing
           
        }
    }
}
